/*
 * Carries a promo code status, lists of VirtualGood and FeatureUnlock entries and an error
 * message; the lists start as null.
 */
namespace ValviTix.Services
{
    using System.Collections.Generic;

    using Newtonsoft.Json;

    using UnityEngine;

    public class PromoData
    {
        public PromoData()
        {
        }

        public PromoCodeStatus CodeStatus { get; set; }

        public List<VirtualGood> VirtualGoods { get; set; }

        public List<FeatureUnlock> FeaturesUnlock { get; set; }

        public string ErrorMessage { get; set; }
    }
}
