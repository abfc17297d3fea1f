/*
 * Gives each MonoBehaviour subclass T one shared instance. The Instance getter finds the
 * component, or creates it, on first use. Awake registers an instance placed in a scene and keeps
 * its whole hierarchy alive across scene loads. Extra copies found by either path are destroyed as
 * components, which leaves their GameObjects in place.
 */
using UnityEngine;

namespace Assets.Scripts.Extentions
{
    public abstract class MonoSingleton<T> : MonoBehaviour where T :  MonoBehaviour
    {
        protected MonoSingleton() {}
        
        public static bool IsDisposed { get; private set; }
        
        public static T Instance
        {
            get
            {
                // Lookup runs only while nothing is cached; after that every call returns the
                // cached reference.
                if (_instance == null) {
                    var objects = FindObjectsOfType<T> ();
                    if (objects.Length > 0) {
                        foreach (var item in objects) {
                            if (_instance == null && item != null)
                                _instance = objects [0];
                            else
                                Destroy (item);
                        }
                    } else {
                        // With none in the scene, a new GameObject named after T is created, so
                        // this path does not return null.
                        GameObject notFoundSingleton = new GameObject (typeof (T).Name);
                        _instance = notFoundSingleton.AddComponent (typeof (T)) as T;
                    }
                }

                return _instance;
            }
        }

        private static T _instance;

        Transform GetRootTransform(Transform targetTransform)
        {
          return targetTransform.parent == null ? targetTransform : GetRootTransform (targetTransform.parent);
        }

        protected virtual void Awake() {
            if (_instance == null) {
                _instance = this as T;
                var rootTransform = GetRootTransform (transform);
                // DontDestroyOnLoad acts on root objects, so the root is passed and the whole
                // hierarchy, not just this child, survives scene loads.
                DontDestroyOnLoad (rootTransform);
            } else if (_instance != this) {
                Destroy(this);
            }
        }

        protected virtual void OnDestroy() 
        {
            // Static per T, so once the singleton instance is destroyed the flag stays true; a
            // destroyed duplicate leaves it.
            if (_instance == this) IsDisposed = true;
        }
    }
}
