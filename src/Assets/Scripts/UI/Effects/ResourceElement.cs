/*
 * A UI token that flies toward a target RectTransform and, once close enough, adds the amount it
 * carries to the matching stored resource, raises Arrived and destroys itself. Awake disables the
 * component so FixedUpdate stays idle until Initialize supplies the target, amount and start time
 * and enables it again. The step length follows _speedCurve, evaluated at the time since
 * Initialize.
 */
using System;
using Assets.Scripts.Extentions;
using UnityEngine;

namespace Assets.Scripts.UI.Effects
{
    [RequireComponent(typeof(RectTransform))]
    public class ResourceElement : MonoBehaviour
    {
        [SerializeField] private AnimationCurve _speedCurve;

        private RectTransform _targetRectTransform;
        private RectTransform _rectTransform;
        private float _startTimestamp;
        private int _actualResourceValue;
        private ResourceType _resourceType;
        public event Action<ResourceElement, int> Arrived;

        public RectTransform RectTransform => _rectTransform;

        public ResourceType ResourceType => _resourceType;

        public int ResourceAmount => _actualResourceValue;

        public void Initialize(ResourceType resourceType, RectTransform traget, int actualResourceValue)
        {
            _actualResourceValue = actualResourceValue;
            _targetRectTransform = traget;
            _startTimestamp = Time.time;
            _resourceType = resourceType;
            enabled = true;
        }

        private void Awake()
        {
            enabled = false;
            _rectTransform = GetComponent<RectTransform>();
        }

        private void FixedUpdate()
        {
            // Each fixed step moves toward the target by the curve value, capped at the remaining
            // distance so the token never overshoots: 10 units away with a curve value of 40 moves
            // exactly 10.
            var delta = _targetRectTransform.position - _rectTransform.position; 
            _rectTransform.position += delta.normalized * Mathf.Min(delta.magnitude, _speedCurve.Evaluate(Time.time - _startTimestamp));

            // Arrival counts at under 25 units, so the token does not need to land exactly on the
            // icon.
            if ((_rectTransform.position - _targetRectTransform.position).magnitude < 25f)
            {
                switch (_resourceType)
                {
                    // Coins alone also go through UIController.AddCoin before their stored value
                    // grows; crowns and stars only change the stored value, which fires that
                    // value's change listeners.
                    case ResourceType.Coins:
                        UIController.AddCoin(_actualResourceValue);
                        Services.GameData.Resources.Coins.Value += _actualResourceValue;
                        break;
                    case ResourceType.Crowns:
                        Services.GameData.Resources.Crowns.Value += _actualResourceValue;
                        break;
                    case ResourceType.Stars:
                        Services.GameData.Resources.Stars.Value += _actualResourceValue;
                        break;
                    // An unknown type is destroyed without adding anything or raising Arrived.
                    default:
                        Debug.LogError("Unexpected resource type: " + _resourceType);
                        Destroy(gameObject);
                        return;
                }
                // Arrived is raised before Destroy, so handlers still get the element and the
                // amount it delivered.
                Arrived.SafeInvoke(this, _actualResourceValue);
                Destroy(gameObject);
            }
        }
    }
}
