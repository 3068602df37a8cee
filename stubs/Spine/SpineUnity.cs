// Stand-in for the Spine Unity runtime (namespace Spine.Unity): SkeletonAnimation plays its tracks
// each frame, SkeletonGraphic shows a skeleton in the UI, SkeletonDataAsset lists the animations.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : UnityEngine.Object
    {
        public List<Animation> animations = new List<Animation>();
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        // Played on track 0 when the state is first used, if set.
        public string AnimationName;
        public bool loop;

        [NonSerialized] Skeleton skeletonInstance;
        [NonSerialized] AnimationState animationState;

        public Skeleton skeleton
        {
            get { return skeletonInstance ?? (skeletonInstance = new Skeleton()); }
        }

        public AnimationState state
        {
            get
            {
                if (animationState == null)
                {
                    animationState = new AnimationState(this);
                    // AnimationName is read only here, on the first use of the state, so changing
                    // it later does nothing; in spine-unity, setting AnimationName starts that
                    // animation on track 0.
                    if (!string.IsNullOrEmpty(AnimationName))
                    {
                        animationState.SetAnimation(0, AnimationName, loop);
                    }
                }
                return animationState;
            }
        }

        public AnimationState AnimationState
        {
            get { return state; }
        }

        void Update()
        {
            state.Update(Time.deltaTime);
        }
    }

    public class SkeletonGraphic : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        [NonSerialized] public Skeleton Skeleton;

        public void Clear()
        {
            Skeleton = null;
        }

        public void Initialize(bool overwrite)
        {
            if (Skeleton == null || overwrite)
            {
                Skeleton = new Skeleton();
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : Attribute
    {
        public string startsWith;
        public string dataField;

        public SpineAnimation(string startsWith = "", string dataField = "")
        {
            this.startsWith = startsWith;
            this.dataField = dataField;
        }
    }
}
