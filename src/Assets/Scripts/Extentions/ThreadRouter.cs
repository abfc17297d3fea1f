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
            foreach (var unityThreadReadyCallback in _unityThreadReadyCallbacks)
            {
                unityThreadReadyCallback.SafeInvoke();
            }

            // The list is cleared after the loop, so every callback queued before this point runs
            // once.
            _unityThreadReadyCallbacks.Clear();
        }

        public static void RouteCallbackToUnityThread(Action callback)
        {
            _unityThreadReadyCallbacks.Add(callback);
        }
    }
}
