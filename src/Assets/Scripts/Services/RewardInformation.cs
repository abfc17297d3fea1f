/*
 * Configures a reward whose amount is drawn at random from a stepped range.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Services
{
	[Serializable]
	public class RewardInformation
	{
		[SerializeField] private ResourceType _resourceType;
		[SerializeField] private int _minAmount;
		[SerializeField] private int _maxAmount;
		[SerializeField] private int _step;
		[SerializeField] private int _elementCapacity;

		public ResourceType ResourceType
		{
			get { return _resourceType; }
		}

		public int ResourceAmount { get; set; }

		public int ElementCapacity
		{
			get { return _elementCapacity; }
		}

		public void RecalculateResourceAmount()
		{
			// Example: min 10, max 45 and step 10 give Range(0, 4), whose upper bound is
			// exclusive, so 10, 20, 30 or 40; step must be non-zero.
			ResourceAmount = _minAmount + UnityEngine.Random.Range(0, (_maxAmount - _minAmount) / _step + 1) * _step;
		}
	}
}
