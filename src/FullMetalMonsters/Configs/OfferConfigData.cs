/*
 * Offer entry that extends the currency config with primary and secondary name-and-amount lists,
 * display flags and a required IAPConfigData reference; PostParse turns its JSON filter text into
 * an object.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace FullMetalMonsters.Configs
{
    [Serializable, ConfigCategory("CommonConfigCategory")]
    public class OfferConfigData : CurrencyConfigData
    {
        public List<SerializableKeyValuePair<string, int>> Primary = new List<SerializableKeyValuePair<string, int>>();
        public List<SerializableKeyValuePair<string, int>> Secondary = new List<SerializableKeyValuePair<string, int>>();
        public bool IsSpecial;
        public int Profit;
        public bool NewBadge;
        public bool IsActive;
        public int NotificationPriority;

        [OtherEntity(Type = "IAPConfigData"), MustExist]
        public string IapId;

        public string Filter;
        /// <summary>
        /// Built in PostParse and left out of binary serialization.
        /// </summary>
        [NonSerialized] public OfferFilter FilterInstance;

        public override void PostParse(Dictionary<string, EntityWithId> configData)
        {
            base.PostParse(configData);

            // A null Filter is read as an empty JSON object, so FilterInstance is still created;
            // date strings must match the hour:minute day.month.year pattern.
            FilterInstance = JsonConvert.DeserializeObject<OfferFilter>(Filter ?? "{}", new IsoDateTimeConverter { DateTimeFormat = "HH':'mm dd'.'MM'.'yyyy" });
            // Gives the filter the Id of the offer it belongs to.
            FilterInstance.Id = Id;
        }
    }
}
