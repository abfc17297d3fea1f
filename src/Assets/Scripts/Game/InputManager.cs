/*
 * Reads the first touch each frame and turns it into static events. When the touch begins, it
 * raycasts the UI through the assigned GraphicRaycaster and raises TouchReceived with every
 * GameObject hit. When that touch ends, it raises TouchEnded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extentions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
    public class InputManager : MonoBehaviour
    {
        public static event Action<GameObject[]> TouchReceived;
        public static event Action TouchEnded;

        [SerializeField]
        private GraphicRaycaster _raycaster;

        private void Update()
        {
            if (Input.touchCount > 0)
            {
                // Only touch 0 is examined; any other simultaneous touches are ignored.
                var touch = Input.GetTouch(0);

                if (touch.phase == TouchPhase.Began)
                {
                    var eventData = new PointerEventData(null) {position = Input.mousePosition};

                    var raycastResults = new List<RaycastResult>();

                    _raycaster.Raycast(eventData, raycastResults);

                    // An empty array is sent when no UI element was hit.
                    TouchReceived.SafeInvoke(raycastResults.Select(r => r.gameObject).ToArray());
                }

                if (touch.phase == TouchPhase.Ended)
                {
                    TouchEnded.SafeInvoke();
                }
            }
        }
    }
}
