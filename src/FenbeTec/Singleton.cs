/*
 * Base for one-of-a-kind components. Instance finds the scene's T, or makes a kept GameObject
 * holding one when the scene has none.
 */
using UnityEngine;

namespace FenbeTec
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        GameObject holder = new GameObject(typeof(T).Name);
                        instance = holder.AddComponent<T>();
                        DontDestroyOnLoad(holder);
                    }
                }
                return instance;
            }
        }
    }
}
