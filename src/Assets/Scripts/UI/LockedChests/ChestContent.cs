/*
 * Holds the helmets a chest can give and the chest's star count. GetRandomHelmet picks one of the
 * helmets uniformly.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Assets.Scripts.UI.LockedChests
{
    public class ChestContent : MonoBehaviour
    {
        [SerializeField]
        private List<global::CharacterController> _helmetsList;

        [SerializeField]
        private int _starsCount;

        public IEnumerable<global::CharacterController> Helmets
        {
            get { return _helmetsList; }
        }

        public int StarsCount
        {
            get { return _starsCount; }
        }

        public global::CharacterController GetRandomHelmet()
        {
            // The int Range excludes its max, so the index runs from 0 to Count - 1, and an empty
            // list has no valid index.
            return _helmetsList[UnityEngine.Random.Range(0, _helmetsList.Count)];
        }
    }
}
