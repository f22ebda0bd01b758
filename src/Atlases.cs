/*
 * Supplies the label lists of five segmentation atlases, looked up by acronym and built anew on
 * every lookup. Two atlases use their fixed lists as they stand. The other three are built from
 * one list of region names per atlas: Interleave appends a side suffix and keeps each region's two
 * labels together, while Hemispheres prepends a hemisphere prefix and puts all left labels before
 * all right ones. An atlas's Size is its label count, and ConnectomeScene.Build reads it for each
 * atlas name to decide how many segments that atlas's brain prefab gets.
 */
using System.Collections.Generic;

namespace BrainConnectivityLeap
{
    /// <summary>
    /// The atlases a segmentation can use, each with its published labels in its published order.
    /// </summary>
    public static class Atlases
    {
        #region VARIABLES

        /// <summary>
        /// Automated Anatomical Labeling: its 45 cerebral regions, each left then right.
        /// </summary>
        private static readonly string[] AutomatedAnatomicalLabelingRegions =
        {
            "Precentral", "Frontal_Sup", "Frontal_Sup_Orb", "Frontal_Mid", "Frontal_Mid_Orb",
            "Frontal_Inf_Oper", "Frontal_Inf_Tri", "Frontal_Inf_Orb", "Rolandic_Oper", "Supp_Motor_Area",
            "Olfactory", "Frontal_Sup_Medial", "Frontal_Med_Orb", "Rectus", "Insula",
            "Cingulum_Ant", "Cingulum_Mid", "Cingulum_Post", "Hippocampus", "ParaHippocampal",
            "Amygdala", "Calcarine", "Cuneus", "Lingual", "Occipital_Sup",
            "Occipital_Mid", "Occipital_Inf", "Fusiform", "Postcentral", "Parietal_Sup",
            "Parietal_Inf", "SupraMarginal", "Angular", "Precuneus", "Paracentral_Lobule",
            "Caudate", "Putamen", "Pallidum", "Thalamus", "Heschl",
            "Temporal_Sup", "Temporal_Pole_Sup", "Temporal_Mid", "Temporal_Pole_Mid", "Temporal_Inf"
        };

        /// <summary>
        /// Harvard-Oxford cortical areas.
        /// </summary>
        private static readonly string[] HarvardOxfordCorticalLabels =
        {
            "Frontal Pole", "Insular Cortex", "Superior Frontal Gyrus", "Middle Frontal Gyrus",
            "Inferior Frontal Gyrus, pars triangularis", "Inferior Frontal Gyrus, pars opercularis",
            "Precentral Gyrus", "Temporal Pole", "Superior Temporal Gyrus, anterior division",
            "Superior Temporal Gyrus, posterior division", "Middle Temporal Gyrus, anterior division",
            "Middle Temporal Gyrus, posterior division", "Middle Temporal Gyrus, temporooccipital part",
            "Inferior Temporal Gyrus, anterior division", "Inferior Temporal Gyrus, posterior division",
            "Inferior Temporal Gyrus, temporooccipital part", "Postcentral Gyrus", "Superior Parietal Lobule",
            "Supramarginal Gyrus, anterior division", "Supramarginal Gyrus, posterior division", "Angular Gyrus",
            "Lateral Occipital Cortex, superior division", "Lateral Occipital Cortex, inferior division",
            "Intracalcarine Cortex", "Frontal Medial Cortex",
            "Juxtapositional Lobule Cortex (formerly Supplementary Motor Cortex)", "Subcallosal Cortex",
            "Paracingulate Gyrus", "Cingulate Gyrus, anterior division", "Cingulate Gyrus, posterior division",
            "Precuneous Cortex", "Cuneal Cortex", "Frontal Orbital Cortex", "Parahippocampal Gyrus, anterior division",
            "Parahippocampal Gyrus, posterior division", "Lingual Gyrus", "Temporal Fusiform Cortex, anterior division",
            "Temporal Fusiform Cortex, posterior division", "Temporal Occipital Fusiform Cortex",
            "Occipital Fusiform Gyrus", "Frontal Operculum Cortex", "Central Opercular Cortex",
            "Parietal Operculum Cortex", "Planum Polare", "Heschl's Gyrus (includes H1 and H2)", "Planum Temporale",
            "Supracalcarine Cortex", "Occipital Pole"
        };

        /// <summary>
        /// Harvard-Oxford subcortical structures.
        /// </summary>
        private static readonly string[] HarvardOxfordSubcorticalLabels =
        {
            "Left Cerebral White Matter", "Left Cerebral Cortex", "Left Lateral Ventrical", "Left Thalamus",
            "Left Caudate", "Left Putamen", "Left Pallidum", "Brain-Stem", "Left Hippocampus", "Left Amygdala",
            "Left Accumbens", "Right Cerebral White Matter", "Right Cerebral Cortex", "Right Lateral Ventricle",
            "Right Thalamus", "Right Caudate", "Right Putamen", "Right Pallidum", "Right Hippocampus",
            "Right Amygdala", "Right Accumbens"
        };

        /// <summary>
        /// Desikan-Killiany cortical regions of one hemisphere.
        /// </summary>
        private static readonly string[] DesikanKillianyRegions =
        {
            "bankssts", "caudalanteriorcingulate", "caudalmiddlefrontal", "cuneus", "entorhinal", "fusiform",
            "inferiorparietal", "inferiortemporal", "isthmuscingulate", "lateraloccipital", "lateralorbitofrontal",
            "lingual", "medialorbitofrontal", "middletemporal", "parahippocampal", "paracentral", "parsopercularis",
            "parsorbitalis", "parstriangularis", "pericalcarine", "postcentral", "posteriorcingulate", "precentral",
            "precuneus", "rostralanteriorcingulate", "rostralmiddlefrontal", "superiorfrontal", "superiorparietal",
            "superiortemporal", "supramarginal", "frontalpole", "temporalpole", "transversetemporal", "insula"
        };

        /// <summary>
        /// Destrieux cortical gyri and sulci of one hemisphere.
        /// </summary>
        private static readonly string[] DestrieuxRegions =
        {
            "G_and_S_frontomargin", "G_and_S_occipital_inf", "G_and_S_paracentral", "G_and_S_subcentral",
            "G_and_S_transv_frontopol", "G_and_S_cingul-Ant", "G_and_S_cingul-Mid-Ant", "G_and_S_cingul-Mid-Post",
            "G_cingul-Post-dorsal", "G_cingul-Post-ventral", "G_cuneus", "G_front_inf-Opercular",
            "G_front_inf-Orbital", "G_front_inf-Triangul", "G_front_middle", "G_front_sup",
            "G_Ins_lg_and_S_cent_ins", "G_insular_short", "G_occipital_middle", "G_occipital_sup",
            "G_oc-temp_lat-fusifor", "G_oc-temp_med-Lingual", "G_oc-temp_med-Parahip", "G_orbital",
            "G_pariet_inf-Angular", "G_pariet_inf-Supramar", "G_parietal_sup", "G_postcentral", "G_precentral",
            "G_precuneus", "G_rectus", "G_subcallosal", "G_temp_sup-G_T_transv", "G_temp_sup-Lateral",
            "G_temp_sup-Plan_polar", "G_temp_sup-Plan_tempo", "G_temporal_inf", "G_temporal_middle",
            "Lat_Fis-ant-Horizont", "Lat_Fis-ant-Vertical", "Lat_Fis-post", "Pole_occipital", "Pole_temporal",
            "S_calcarine", "S_central", "S_cingul-Marginalis", "S_circular_insula_ant", "S_circular_insula_inf",
            "S_circular_insula_sup", "S_collat_transv_ant", "S_collat_transv_post", "S_front_inf", "S_front_middle",
            "S_front_sup", "S_interm_prim-Jensen", "S_intrapariet_and_P_trans", "S_oc_middle_and_Lunatus",
            "S_oc_sup_and_transversal", "S_occipital_ant", "S_oc-temp_lat", "S_oc-temp_med_and_Lingual",
            "S_orbital_lateral", "S_orbital_med-olfact", "S_orbital-H_Shaped", "S_parieto_occipital",
            "S_pericallosal", "S_postcentral", "S_precentral-inf-part", "S_precentral-sup-part", "S_suborbital",
            "S_subparietal", "S_temporal_inf", "S_temporal_sup", "S_temporal_transverse"
        };

        #endregion

        #region METHODS

        /// <summary>
        /// Gets the atlas by its acronym.
        /// </summary>
        /// <returns>The atlas, or null for an unknown acronym.</returns>
        /// <param name="acronym">The acronym of the atlas.</param>
        public static Atlas GetAtlasByAcronym(string acronym)
        {
            // The match is on the exact, case-sensitive string. ConnectomeScene.Build passes each
            // SegmentationAtlas value's ToString() here and reads Size from the result. Each call
            // constructs a new Atlas, and the three derived atlases also get a new labels array
            // per call.
            switch (acronym)
            {
                case "AAL":
                    // There are 45 regions, so the atlas has 90 labels. Index 2k is region k's
                    // left label and 2k+1 its right one, e.g. 0 is "Precentral_L", 1 is
                    // "Precentral_R" and 2 is "Frontal_Sup_L".
                    return new Atlas(acronym, "Automated Anatomical Labeling", Interleave(AutomatedAnatomicalLabelingRegions, "_L", "_R"));
                case "HOC":
                    // The 48 labels carry no side. The static array itself is handed to the Atlas,
                    // so every HOC atlas shares it; writing into Labels would change the list for
                    // every later lookup.
                    return new Atlas(acronym, "Harvard-Oxford Cortical", HarvardOxfordCorticalLabels);
                case "HOS":
                    // There are 21 labels, passed as a shared array as well. The side is part of
                    // each label's text, and "Brain-Stem" has no side.
                    return new Atlas(acronym, "Harvard-Oxford Subcortical", HarvardOxfordSubcorticalLabels);
                case "DK":
                    // There are 34 regions, giving 68 labels. Indices 0 to 33 are "ctx-lh-" labels
                    // and 34 to 67 the matching "ctx-rh-" ones, so region k's right label sits at
                    // k + 34.
                    return new Atlas(acronym, "Desikan-Killiany", Hemispheres(DesikanKillianyRegions, "ctx-lh-", "ctx-rh-"));
                case "D":
                    // There are 74 regions, giving 148 labels in the same left-then-right layout
                    // as DK. These prefixes use underscores where DK's use hyphens, so the two
                    // prefix sets are not interchangeable.
                    return new Atlas(acronym, "Destrieux", Hemispheres(DestrieuxRegions, "ctx_lh_", "ctx_rh_"));
            }

            // Any other string, including a lower-case acronym such as "aal", lands here. A caller
            // must check for null before reading Size or Labels.
            return null;
        }

        /// <summary>
        /// Labels each region on the left, then on the right, before the next region.
        /// </summary>
        private static string[] Interleave(string[] regions, string left, string right)
        {
            // The result always holds twice as many labels as there are regions.
            var labels = new List<string>();
            foreach (var region in regions)
            {
                // The suffix is appended, and left is added before right, which keeps a region's
                // pair at indices 2k and 2k+1.
                labels.Add(region + left);
                labels.Add(region + right);
            }

            // An empty region list gives an empty array, and so an atlas of Size 0.
            return labels.ToArray();
        }

        /// <summary>
        /// Labels every region of the left hemisphere, then every region of the right.
        /// </summary>
        private static string[] Hemispheres(string[] regions, string left, string right)
        {
            // For n regions, the result is the n left labels followed by the n right labels in the
            // same region order.
            var labels = new List<string>();
            foreach (var region in regions)
            {
                // The prefix goes in front, e.g. "ctx-lh-" with "bankssts" gives
                // "ctx-lh-bankssts".
                labels.Add(left + region);
            }
            // A second full pass is needed so that no right label comes before the last left one.
            // With regions ["bankssts", "cuneus"] and DK's prefixes, the result is
            // ctx-lh-bankssts, ctx-lh-cuneus, ctx-rh-bankssts, ctx-rh-cuneus.
            foreach (var region in regions)
            {
                labels.Add(right + region);
            }

            // Duplicate region names are kept, so they would give duplicate labels and a larger
            // Size.
            return labels.ToArray();
        }

        #endregion
    }
}
