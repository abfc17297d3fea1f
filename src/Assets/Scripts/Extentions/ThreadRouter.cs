using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Extentions
{
    // Used to schedule some unity specific callbacks from other threads or after some unity specific event
    // IMPORTANT: Singleton cannot be used here because this script will be triggered from the not unity thread
    public class ThreadRouter : MonoBehaviour
    {
        /// <summary>
        /// Static list, so callbacks queued before an instance exists run on the first Update of
        /// any instance.
        /// </summary>
        private static readonly List<Action> _unityThreadReadyCallbacks = new List<Action>();

        private void Update()
        {
            Action[] unityThreadReadyCallbacks;
            // The list is taken and cleared under the lock before the loop, so every callback runs
            // once; one queued meanwhile, by another thread or by a callback, runs on the next Update.
            lock (_unityThreadReadyCallbacks)
            {
                unityThreadReadyCallbacks = _unityThreadReadyCallbacks.ToArray();
                _unityThreadReadyCallbacks.Clear();
            }

            foreach (var unityThreadReadyCallback in unityThreadReadyCallbacks)
            {
                unityThreadReadyCallback.SafeInvoke();
            }
        }

        public static void RouteCallbackToUnityThread(Action callback)
        {
            lock (_unityThreadReadyCallbacks)
            {
                _unityThreadReadyCallbacks.Add(callback);
            }
        }
    }
}
