// Stand-in for the Leap Unity assets: the HandController that makes a hand model for each hand the
// device sees, and the HandModel and FingerModel that give its Leap values through the
// controller's transform.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Leap
{
    public class HandController : MonoBehaviour
    {
        public HandModel leftGraphicsModel, rightGraphicsModel;
        public bool isHeadMounted;

        [NonSerialized] private readonly Dictionary<int, HandModel> _hands = new Dictionary<int, HandModel>();

        public HandModel[] GetAllGraphicsHands() => _hands.Values.ToArray();

        /// <summary>A hand model appears with its hand, from the prefab of its side, follows it,
        /// and is destroyed when the hand leaves.</summary>
        private void Update()
        {
            foreach (var id in _hands.Keys.Where(id => Frame.Current.Hands.All(h => h.Id != id)).ToList())
            {
                Destroy(_hands[id].gameObject);
                _hands.Remove(id);
            }
            foreach (var hand in Frame.Current.Hands)
            {
                if (!_hands.TryGetValue(hand.Id, out var model))
                {
                    model = _hands[hand.Id] = Instantiate(hand.IsLeft ? leftGraphicsModel : rightGraphicsModel);
                    model.transform.parent = transform;
                }
                model.controller = this;
                model.SetLeapHand(hand);
            }
        }
    }

    public class HandModel : MonoBehaviour
    {
        public FingerModel[] fingers = new FingerModel[5];

        [NonSerialized] internal HandController controller;
        [NonSerialized] private Hand _hand;

        public Hand GetLeapHand() => _hand;

        /// <summary>Takes the hand and places the model and its fingers' bones on it.</summary>
        public void SetLeapHand(Hand hand)
        {
            _hand = hand;
            transform.position = GetPalmPosition();
            transform.rotation = Quaternion.LookRotation(GetPalmDirection(), -GetPalmNormal());
            foreach (var finger in fingers)
            {
                finger.hand = this;
                for (var i = 0; i < finger.bones.Length; i++)
                {
                    finger.bones[i].position = finger.GetBoneCenter(i);
                    finger.bones[i].rotation = Quaternion.LookRotation(finger.GetBoneDirection(i));
                }
            }
        }

        public Vector3 GetPalmPosition() => ToWorld(_hand.PalmPosition);
        public Vector3 GetPalmNormal() => ToWorldDirection(_hand.PalmNormal);
        public Vector3 GetPalmDirection() => ToWorldDirection(_hand.Direction);

        internal Vector3 ToWorld(Vector position) => controller.transform.TransformPoint(position.ToUnityScaled());
        internal Vector3 ToWorldDirection(Vector direction) => controller.transform.TransformDirection(direction.ToUnity());
    }

    public class FingerModel : MonoBehaviour
    {
        public Finger.FingerType fingerType;
        /// <summary>By BoneType, placed on the bones' centres.</summary>
        public Transform[] bones = new Transform[4];

        [NonSerialized] internal HandModel hand;

        private Finger Finger => hand.GetLeapHand().Fingers[(int)fingerType];

        public Vector3 GetTipPosition() => hand.ToWorld(Finger.TipPosition);
        public Vector3 GetBoneCenter(int bone) => hand.ToWorld(Finger.Bones[bone].Center);
        public Vector3 GetBoneDirection(int bone) => hand.ToWorldDirection(Finger.Bones[bone].Direction);
    }
}
