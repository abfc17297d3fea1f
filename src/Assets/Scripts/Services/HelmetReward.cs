/*
 * A serializable pair of a helmet id and its drop rate, set in the inspector and exposed
 * read-only.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Services
{
    [Serializable]
    public class HelmetReward
    {
        [SerializeField]
        private string _helmetId;
		
        [SerializeField]
        private int _droprate;
		
        public string HelmetId { get { return _helmetId; } }

        public int Droprate { get { return _droprate; } }
    }
}
