/*
 * Label tied to one resource type chosen in the inspector, with an integer Value that a subclass
 * defines.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Windows.RewardWindows
{
    public abstract class ResourceLabel : MonoBehaviour
    {
        [SerializeField]
        private ResourceType _resourceType;

        public ResourceType ResourceType
        {
            get { return _resourceType; }
        }

        public abstract int Value { get; set; }
    }
}
