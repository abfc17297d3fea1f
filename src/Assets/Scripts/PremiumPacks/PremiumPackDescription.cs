/*
 * Inspector-configured data for one purchasable pack: its store product id, its rewards, and a
 * helmet id that is checked against collected characters. It also holds two timing values that
 * PremiumPackManager adds as hours to the current time: ExpirationTime sets how long the offer
 * lasts, and OffsetTime sets the delay before a following pack appears.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Services;
using Assets.Scripts.UI.LockedChests;
using UnityEngine;

namespace Assets.Scripts.PremiumPacks
{
    [Serializable]
    public class PremiumPackDescription
    {
        [SerializeField] private string _productId;
        [SerializeField] private List<RewardInformation> _rewardInformations;
        [SerializeField] private string _helmetId;
        [SerializeField] private float _expirationTime;
        [SerializeField] private float _offsetTime;
        [SerializeField] private string _discountRate;

        public string ProductId
        {
            get { return _productId; }
        }

        public IEnumerable<RewardInformation> Resources
        {
            get { return _rewardInformations; }

        }

        public string HelmetId
        {
            get { return _helmetId; }
        }

        public float ExpirationTime
        {
            get { return _expirationTime; }
        }

        public float OffsetTime
        {
            get { return _offsetTime; }
        }

        public string DiscountRate
        {
            get { return _discountRate; }
        }
    }
}
