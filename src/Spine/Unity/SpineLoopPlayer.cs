#if UNITY_4_3 || UNITY_5
using UnityEngine;
using Spine.Unity.Modules;

namespace Spine.Unity
{
    public class SpineLoopPlayer : MonoBehaviour
    {
        [SpineAnimation("", "")]
        public string LoopAnimation;
        private const int loopTrack = 2;
        void Start()
        {
            var animState = GetComponent<SkeletonAnimation>();
            if (animState == null)
                return;

            animState.AnimationState.SetAnimation(loopTrack, LoopAnimation, true);
        }
    }
}
#endif
