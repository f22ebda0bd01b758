// The editor's part: the scene and its prefabs, built in code in the scene's order, each object
// awaking once its components are in place, as when the scene loads.
using System;
using BrainConnectivityLeap;
using Leap;
using UnityEngine;
using UnityEngine.UI;

public class ConnectomeScene
{
    /// <summary>
    /// Its atlas is set by Build before the ConnectomeManager object is activated.
    /// </summary>
    public Segmentation Segmentation;
    /// <summary>
    /// This controller sits on the InteractionManager object. Its left and right graphics models
    /// are the hand prefabs, which HandController.Update instantiates once for each tracked hand.
    /// </summary>
    public HandController Controller;
    /// <summary>The hand prefabs' scripts, by HandSide.</summary>
    public OneHandedInteraction[] Hands;
    public GesturingHand[] Gestures;
    public SlidersEnabler Panel;
    /// <summary>By HandSide.</summary>
    public GestureAffordance[] Affordances;
    public ApplicationManager Application;
    public MoviePlayer Movie;

    public static ConnectomeScene Build(Segmentation.SegmentationAtlas atlas, string connectivity, string reference, string intro)
    {
        // Frame.Current is replaced by a frame with no hands. Because of that,
        // HandController.Update makes no hand models until the host adds hands to the frame.
        Engine.Reset();
        Frame.Current = new Frame();
        Engine.Layers[8] = "Segments";
        Engine.Layers[9] = "Graphs";
        // A brain prefab is registered for every atlas, not only the chosen one. Each prefab gets
        // one segment per label, e.g. 21 for HOS and 90 for AAL.
        foreach (Segmentation.SegmentationAtlas each in Enum.GetValues(typeof(Segmentation.SegmentationAtlas)))
            Engine.Assets["Prefabs/MRI Reconstructions/" + each] = BrainPrefab(Atlases.GetAtlasByAcronym(each.ToString()).Size);
        var scene = new ConnectomeScene();

        // Objects are created inactive and activated only after their components and fields are
        // set. Their Awake then sees the chosen atlas, both matrix files and the graph, not
        // default values.
        var manager = Inactive("ConnectomeManager");
        manager.AddComponent<ConnectomeManager>();
        scene.Segmentation = manager.AddComponent<Segmentation>();
        scene.Segmentation.atlas = atlas;
        var network = manager.AddComponent<Connectivity>();
        network.connectivityFile = new TextAsset(connectivity);
        network.referenceConnectivityFile = new TextAsset(reference);
        // The graph lives on a separate prefab object. Connectivity keeps a reference to its Graph
        // component.
        var graph = Engine.Prefab("Graph");
        network.connectivityGraph = graph.AddComponent<Graph>();
        graph.AddComponent<ParticleSystem>().startLifetime = 1f;
        manager.SetActive(true);

        // The widgets manager is activated before its children exist. Each child is created
        // inactive under it and activated once its own components are in place.
        var widgets = Inactive("WidgetsManager");
        widgets.AddComponent<WidgetsManager>();
        widgets.AddComponent<HingeJoint>();
        widgets.SetActive(true);
        foreach (var side in new[] { HandSide.Left, HandSide.Right })
        {
            // The name is built from the side, e.g. "Left Selections". The text child is added
            // before the scroller awakes.
            var scroller = Inactive(side + " Selections", widgets);
            TextChild(scroller);
            scroller.AddComponent<SelectionsScroller>().handSide = side;
            scroller.SetActive(true);
        }
        var panel = Inactive("Sliders", widgets);
        panel.AddComponent<Renderer>();
        scene.Panel = panel.AddComponent<SlidersEnabler>();
        foreach (SliderDataBinder.Target target in Enum.GetValues(typeof(SliderDataBinder.Target)))
        {
            // One slider is made per Target value. It is created active, but its parent panel is
            // still inactive.
            var slider = Child(target + " Slider", panel);
            // The slider is added disabled and before its SliderDataBinder. SliderDemo.OnEnable
            // reads the binder through GetComponent, so it must not be enabled before the binder
            // exists. While disabled it also ignores Position changes.
            slider.AddComponent<SliderDemo>().enabled = false;
            slider.AddComponent<SliderDataBinder>().target = target;
        }
        panel.SetActive(true);

        var interaction = Inactive("InteractionManager");
        // Hand positions are transformed through this object. For example, with no rotation or
        // scale, a palm at 200 mm height becomes 0.2 m and lands at world height -0.1 m.
        interaction.transform.position = new Vector3(0, -0.3f, 0);
        interaction.AddComponent<InteractionManager>();
        scene.Controller = interaction.AddComponent<HandController>();
        // Both hands share these lights and the finger counter, and the lights start dark.
        var point = Engine.Prefab("Point Light").AddComponent<Light>();
        var hover = Engine.Prefab("Hover Light").AddComponent<Light>();
        var counter = Engine.Prefab("Finger Counter");
        for (var i = 0; i < 5; i++) Child("Finger Light", counter).AddComponent<Light>();
        foreach (var light in new[] { point, hover }) light.intensity = 0;
        // Index 0 is the left hand and index 1 the right, matching the HandSide values.
        scene.Hands = new[]
        {
            HandPrefab(HandSide.Left, new Color(1f, 0.5f, 0f), point, hover, counter),
            HandPrefab(HandSide.Right, new Color(0f, 0.5f, 1f), point, hover, counter)
        };
        scene.Gestures = new[] { scene.Hands[0].GetComponent<GesturingHand>(), scene.Hands[1].GetComponent<GesturingHand>() };
        scene.Controller.leftGraphicsModel = scene.Hands[0].GetComponent<HandModel>();
        scene.Controller.rightGraphicsModel = scene.Hands[1].GetComponent<HandModel>();
        var scaler = Engine.Prefab("Scale Affordance");
        // The scale affordance gets two particle children, each with a half-second lifetime.
        for (var i = 0; i < 2; i++) Child("Particles", scaler).AddComponent<ParticleSystem>().startLifetime = 0.5f;
        interaction.AddComponent<TwoHandedInteraction>().scaleAffordance = scaler;
        interaction.SetActive(true);

        // The array is sized 2 to cover both HandSide values, because it is filled by (int)side.
        scene.Affordances = new GestureAffordance[2];
        foreach (var side in new[] { HandSide.Left, HandSide.Right })
        {
            var affordance = Inactive(side + " Gesture Affordance");
            affordance.AddComponent<Renderer>();
            var gesture = scene.Affordances[(int)side] = affordance.AddComponent<GestureAffordance>();
            gesture.handSide = side;
            gesture.triggerTexture = new Texture { name = "Trigger" };
            gesture.pinchTexture = new Texture { name = "Pinch" };
            affordance.SetActive(true);
        }

        // When the intro time is over, ApplicationManager.EndIntro finds this IntroScroller with
        // FindObjectOfType and fades it out.
        var introduction = Inactive("Intro");
        TextChild(introduction);
        introduction.AddComponent<IntroScroller>().file = new TextAsset(intro);
        introduction.SetActive(true);

        // This object is created active at once, because it has no fields to set first. Its Awake
        // resets IsDoneDisplayingIntro, which Program waits on.
        scene.Application = new GameObject("ApplicationManager").AddComponent<ApplicationManager>();

        var movie = Inactive("Movie");
        movie.AddComponent<Renderer>().sharedMaterial = new Material { mainTexture = new MovieTexture() };
        scene.Movie = movie.AddComponent<MoviePlayer>();
        movie.SetActive(true);
        return scene;
    }

    /// <summary>The brain: its segments spread evenly over a brain-sized ellipsoid, a blank
    /// placeholder for the reconstruction's shape.</summary>
    private static GameObject BrainPrefab(int size)
    {
        var brain = Engine.Prefab("MRI Reconstructed Brain");
        brain.AddComponent<Brain>();
        brain.AddComponent<Light>().intensity = 0;
        var body = brain.AddComponent<Rigidbody>();
        body.drag = body.angularDrag = 2;
        brain.AddComponent<SpringJoint>();
        var material = new Material { color = Color.white };
        // Heights step evenly from near 1 to near -1, and ring keeps each point on a unit sphere
        // before the per-axis scaling. For size 21 and i = 0, height is about 0.952 and ring about
        // 0.305, giving a position of about (0.021, 0.057, 0). For i = 20, height is -0.952. With
        // size 0 the loop never runs, so there is no division by zero.
        for (var i = 0; i < size; i++)
        {
            var segment = Child("Segment", brain);
            var height = 1 - (2 * i + 1f) / size;
            var ring = (float)Math.Sqrt(1 - height * height);
            var angle = i * 2.4f;
            segment.transform.localPosition = new Vector3(0.07f * ring * (float)Math.Cos(angle), 0.06f * height, 0.085f * ring * (float)Math.Sin(angle));
            segment.transform.localScale = Vector3.one * 0.02f;
            segment.AddComponent<Segment>();
            var segmentBody = segment.AddComponent<Rigidbody>();
            segmentBody.isKinematic = true;
            segmentBody.mass = 0.1f;
            segmentBody.drag = 6;
            segmentBody.angularDrag = 10;
            // Every segment of this brain shares the one material built above.
            segment.AddComponent<Renderer>().sharedMaterial = material;
            segment.AddComponent<SphereCollider>();
        }
        return brain;
    }

    private static OneHandedInteraction HandPrefab(HandSide side, Color color, Light point, Light hover, GameObject counter)
    {
        var hand = Engine.Prefab(side + " Hand");
        var model = hand.AddComponent<HandModel>();
        for (var f = 0; f < 5; f++)
        {
            // model.fingers is filled in FingerType order, thumb to pinky. FingerModel reads the
            // Leap finger at index (int)fingerType, so the two orders must match.
            var finger = model.fingers[f] = Child(((Finger.FingerType)f).ToString(), hand).AddComponent<FingerModel>();
            finger.fingerType = (Finger.FingerType)f;
            // SetLeapHand places every entry of bones, so all four entries must be set here.
            for (var b = 0; b < 4; b++) finger.bones[b] = Child(((Bone.BoneType)b).ToString(), finger.gameObject).transform;
        }
        var interaction = hand.AddComponent<OneHandedInteraction>();
        interaction.handSide = side;
        interaction.signatureColor = color;
        interaction.pointAffordance = point;
        interaction.hoverAffordance = hover;
        interaction.fingerCountAffordance = counter;
        hand.AddComponent<GesturingHand>().handSide = side;
        return interaction;
    }

    /// <summary>An object that awakes when it is set active, as a scene's objects do once all their
    /// components are loaded.</summary>
    private static GameObject Inactive(string name, GameObject parent = null)
    {
        // The object is deactivated before it is parented and before any component is added, so it
        // does not awake until the caller activates it.
        var gameObject = new GameObject(name);
        gameObject.SetActive(false);
        if (parent != null) gameObject.transform.parent = parent.transform;
        return gameObject;
    }

    private static GameObject Child(string name, GameObject parent)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.parent = parent.transform;
        return gameObject;
    }

    private static void TextChild(GameObject parent)
    {
        // The text object is created with a RectTransform, which UI Text uses, instead of a plain
        // Transform.
        var text = new GameObject("Text", typeof(RectTransform));
        text.transform.parent = parent.transform;
        text.AddComponent<Text>();
    }
}
