using UnityEngine;

namespace FenbeTec
{
    public abstract class BaseAdsSupport : MonoBehaviour
    {

        public abstract void Initialize();

        public abstract bool IsAvailable();

        [HideInInspector] public string code;
        [HideInInspector] public int priority;
        public bool supportForAndroid;
        public bool supportForIOS;

        void Awake()
        {

#if UNITY_ANDROID
            if (!supportForAndroid)
            {
                DestroyImmediate(this);
            }
#elif UNITY_IOS
            if (!supportForIOS)
            {
                DestroyImmediate(this);
            }
#endif

        }

    }

}
