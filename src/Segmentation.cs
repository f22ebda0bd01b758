using BrainConnectivityLeap;
using UnityEngine;

public class Segmentation : MonoBehaviour 
{
    #region VARIABLES

    /// <summary>
    /// Different brain segmentation for the user to choose.
    /// </summary>
    public enum SegmentationAtlas : byte
    {
	    /// <summary>
	    /// Value names are used as atlas acronyms and prefab names, so renaming one changes which
	    /// atlas loads.
	    /// </summary>
	    AAL,
	    HOC, // Harvard Oxford Cort
	    HOS, // Harvard Oxford Sub
	    DK,  // Desikan-Killiany
	    D    // Destrieux
	}
    
    /// <summary>
    /// The chosen atlas.
    /// </summary>
    public SegmentationAtlas atlas;
    
    #endregion
	
    #region MONOBEHAVIOR
	
    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start() 
    {
        ConnectomeManager.Atlas = Atlases.GetAtlasByAcronym(atlas.ToString());
        InstantiateMRIReconstructedBrain();
        LabelSegments();
    }
	
    #endregion
	
    #region METHODS
	
    /// <summary>
    /// Instantiates the MRI reconstructed brain.
    /// </summary>
    private void InstantiateMRIReconstructedBrain()
    {
        // Resources.Load returns null when no prefab exists at this path, and the parenting below
        // then fails.
        var file = Resources.Load("Prefabs/MRI Reconstructions/" + ConnectomeManager.Atlas.Acronym);
        var brain = Instantiate(file, Vector3.zero, Quaternion.identity) as GameObject;
        brain.transform.parent = transform;
    }

    /// <summary>
    /// Labels the segments.
    /// </summary>
    private void LabelSegments() 
    {
        for (var i = 0; i < ConnectomeManager.Atlas.Size; i++)
        {
            // Needs at least Atlas.Size registered segments; label i goes to segment i in
            // registration order.
            ConnectomeManager.Segments[i].Label = ConnectomeManager.Atlas.Labels[i];
        }
    }

    #endregion
}
