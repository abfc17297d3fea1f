/*
 * Provides lazily created shared instances. Singleton<T> builds a T with new() on the first access
 * of Instance. SingletonResourcesAsset<T> loads a ScriptableObject from Resources by the name of T
 * and, after a successful load, runs its OnInstantiation hook once.
 */
using UnityEngine;

namespace Assets.Scripts.Extentions
{
    public class Singleton<T> where T : class, new()
    {
        public Singleton() {}

        public static T Instance
        {
            get
            {
                var instance = _instance;
                if (instance != null) return instance;
                // T is created directly, so it need not derive from Singleton<T>.
                instance = new T();
                _instance = instance;
                return instance;
            }
        }
        private static T _instance;
    }

    public abstract class SingletonResourcesAsset<T> : ScriptableObject where T : ScriptableObject
    {
        protected SingletonResourcesAsset() { }

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    // The asset must be named exactly as the type T and sit in a Resources folder.
                    // If the load fails, the error is logged, null is returned, and the next
                    // access tries again.
                    _instance = Resources.Load<T>(AssetName);
                    if (_instance == null)
                    {
                        Debug.LogErrorFormat("Asset {0} not found!", AssetName);
                    }
                    else if (_instance is SingletonResourcesAsset<T>)
                    {
                        (_instance as SingletonResourcesAsset<T>).OnInstantiation();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Runs once after a successful load, before Instance returns the asset.
        /// </summary>
        protected virtual void OnInstantiation()
        {
        }

        private static T _instance;

        private static string AssetName
        {
            get { return typeof(T).Name; }
        }
    }
}
