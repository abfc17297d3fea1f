/*
 * Shows a smoothed frames-per-second value in a TextMeshPro label, updated every frame.
 */
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Services
{
    public class FPSMonitor : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _fpsText;

        private float _deltaTime = 0.0f;

        void Update()
        {
            // Moves the average 10% toward the latest frame time each frame; at a steady 0.02 s it
            // settles near 50 fps.
            _deltaTime += (Time.deltaTime - _deltaTime) * 0.1f;
            _fpsText.text = string.Format("{0:0.} fps",1.0f / _deltaTime);
        }
    }
}
