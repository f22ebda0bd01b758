/*
 * Handles gestures that need both hands and act on the whole brain. Each FixedUpdate with two
 * tracked hands and both hand models registered, it translates the brain by the palms' summed
 * velocity, rotates it from the palm positions, and rescales it while both hands pinch. LateUpdate
 * places a two-sided particle effect between the index tips during scale mode. It records the tip
 * distance when the effect starts, which RescaleBrain divides by, and stores the brain's scale
 * factor when the effect ends.
 */
using BrainConnectivityLeap;
using Leap;
using UnityEngine;

public class TwoHandedInteraction : MonoBehaviour
{
    public GameObject scaleAffordance;

    private Transform _scaler;

    private ParticleSystem[] _scalerParticles = new ParticleSystem[2];

    /// <summary>
    /// Index tip distance when scale mode began; the reference for RescaleBrain's ratio.
    /// </summary>
    private float _tipReferenceDistance;
    private float _previousScaleFactor = 1f;

    /// <summary>
    /// Unclamped factor from the last rescale, used to tint the effect red when it is outside the
    /// allowed range.
    /// </summary>
    private float _scaleFactor;

    // MonoBehaviour Functions

	private void Start ()
	{
	    InstantiateScaleAffordance();
	}

	private void FixedUpdate ()
	{
        if (InteractionManager.HandCount < 2 || !InteractionManager.BothHandsAreValid) return;
	    
        TranslateBrain();
	    RotateBrain();

	    if (InteractionManager.IsInScaleMode()) RescaleBrain();
	}

    private void LateUpdate()
    {
        ManageScaleAffordance();
    }

    // Class Functions

    private void InstantiateScaleAffordance()
    {
        _scaler = Instantiate(scaleAffordance).transform;
        _scaler.parent = transform;
        
        _scalerParticles = _scaler.GetComponentsInChildren<ParticleSystem>();
    }

    private void ManageScaleAffordance()
    {
        if (InteractionManager.HandCount == 2 && InteractionManager.IsInScaleMode())
        {
            Vector3 handLeft = InteractionManager.HandModels[(int)HandSide.Left].fingers[(int)Finger.FingerType.TYPE_INDEX].GetTipPosition();
            Vector3 handRight = InteractionManager.HandModels[(int)HandSide.Right].fingers[(int)Finger.FingerType.TYPE_INDEX].GetTipPosition();
            var handDistance = Vector3.Distance(handLeft, handRight);

            _scaler.position = (handLeft + handRight) / 2;

            for (int i = 0; i < _scalerParticles.Length; i++)
            {
                // (1 - 2i) is +1 for the first system and -1 for the second, so they emit in
                // opposite directions along the line between the tips.
                _scalerParticles[i].transform.rotation = Quaternion.LookRotation((1 - 2 * i) * (handRight - handLeft));
                // Particles travel half the tip distance over their lifetime, from the midpoint to
                // a tip: a distance of 0.4 with a lifetime of 2 gives a speed of 0.1.
                _scalerParticles[i].startSpeed = handDistance / 2 / _scalerParticles[i].startLifetime;
                _scalerParticles[i].emissionRate = 50f + (_scalerParticles[i].startSpeed / _scalerParticles[i].startSize);

                if (_scaleFactor < 1f || _scaleFactor > InteractionManager.Instance.maxScaleFactor) _scalerParticles[i].startColor = Color.Lerp(_scalerParticles[i].startColor, Color.red, Time.deltaTime);
                else _scalerParticles[i].startColor = Color.Lerp(_scalerParticles[i].startColor, Color.white, Time.deltaTime);

                if (_scalerParticles[i].isStopped)
                {
                    // Set only when the effect starts, so the reference stays fixed for the whole
                    // scale gesture.
                    _tipReferenceDistance = handDistance;
                    _scalerParticles[i].Play();
                }
            }
        }
        else
        {
            if (_scalerParticles[0].isPlaying)
            {
                for (int i = 0; i < _scalerParticles.Length; i++)
                {
                    _scalerParticles[i].Stop();
                }

                // The brain's scale factor as scale mode ends; the next rescale multiplies the tip distance
                // ratio by it, so the brain scales relative to its current size.
                _previousScaleFactor = InteractionManager.ScaleFactor;
            }
        }
    }

    // Interaction

    private void TranslateBrain()
    {
        var normalLeft = InteractionManager.HandModels[(int)HandSide.Left].GetPalmNormal();
        var normalRight = InteractionManager.HandModels[(int)HandSide.Right].GetPalmNormal();

        // Absolute dot of the palms' mean normal with forward. It is 1 when both palms face
        // forward or back and 0 when they face up or down. It is also 0 when the palms face each
        // other, since opposite normals sum to zero and a zero vector normalises to zero.
        var normalDot = Mathf.Abs(Vector3.Dot((normalLeft + normalRight).normalized, Vector3.forward));

        var velocityLeft = InteractionManager.LeapHands[(int)HandSide.Left].PalmVelocity.ToUnityScaled();
        var velocityRight = InteractionManager.LeapHands[(int)HandSide.Right].PalmVelocity.ToUnityScaled();
        
        // Summed, not averaged, so both hands moving together count double.
        Vector3 velocity = velocityLeft + velocityRight;

        if (InteractionManager.IsHeadMounted) velocity = InteractionManager.leapMotionController.transform.rotation * velocity;
        
        Vector3 translation = velocity * normalDot * Singleton<InteractionManager>.Instance.translationSensitivity;

        ConnectomeManager.Brain.Translate(translation);
    }
    
    private void RotateBrain()
    {
        var handLeft = InteractionManager.HandModels[(int)HandSide.Left].GetPalmPosition();
        var handRight = InteractionManager.HandModels[(int)HandSide.Right].GetPalmPosition();
        
        var axisX = (handRight - handLeft).normalized; // 0 deg local axis x
        var axisY = (handLeft + handRight).normalized; // 90 deg local axis y

        var axisZ = (0.85f * ConnectomeManager.Brain.Transform.forward + 0.15f * ConnectomeManager.Brain.Transform.up).normalized; // -90 deg local axis z

        // Each cross product vanishes when its two axes are parallel. The second term is zero once
        // the brain's right axis lies along the line from the left palm to the right palm. The
        // first is zero once the tilted forward axis points along the direction of the palms'
        // summed positions.
        var rotation = Vector3.Cross(axisY, axisZ) + Vector3.Cross(ConnectomeManager.Brain.transform.right, axisX);
        
        ConnectomeManager.Brain.Rotate(rotation * Singleton<InteractionManager>.Instance.rotationSensitivity);
    }
    
    private void RescaleBrain()
    {
        var tipLeft = InteractionManager.HandModels[(int)HandSide.Left].fingers[(int) Finger.FingerType.TYPE_INDEX].GetTipPosition();
        var tipRight = InteractionManager.HandModels[(int)HandSide.Right].fingers[(int)Finger.FingerType.TYPE_INDEX].GetTipPosition();
        var tipDistance = Vector3.Distance(tipLeft, tipRight);

        // The current tip distance over the reference distance, times the factor kept from the
        // last gesture: a reference of 0.2, a current distance of 0.3 and a previous factor of 2
        // give 3.
        _scaleFactor = tipDistance/_tipReferenceDistance * _previousScaleFactor;

        // The brain's scale is clamped between 1 and maxScaleFactor, while _scaleFactor itself
        // stays unclamped.
        ConnectomeManager.Brain.Rescale(Mathf.Clamp(_scaleFactor, 1f, Singleton<InteractionManager>.Instance.maxScaleFactor));

        InteractionManager.CurrentSelectionsTransform.localScale = ConnectomeManager.Brain.Transform.localScale;
        foreach (var segment in ConnectomeManager.Segments)
        {
            // Segments receive the inverse of the clamped factor, 1/3 for a factor of 3.
            segment.Rescale(1f / Mathf.Clamp(_scaleFactor, 1f, Singleton<InteractionManager>.Instance.maxScaleFactor));
        }
    }

}
