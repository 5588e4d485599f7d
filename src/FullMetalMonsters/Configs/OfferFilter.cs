/*
 * Decides whether a shop offer applies to a player, with each nullable field acting as an optional
 * condition that is skipped when null. Limited is a duration in seconds, counted from the first
 * time the offer's window is asked for. That moment is stored in player prefs under a key derived
 * from Id and is shared by the start, end and match checks.
 */
using System;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared;
using Newtonsoft.Json;
using PlayerPrefsUtils = FullMetalMonsters.Core.PlayerPrefsUtils;

namespace FullMetalMonsters.Configs
{
    [Serializable]
    public class OfferFilter
    {
        public string Id;
        public DateTime? StartDate;
        public DateTime? EndDate;
        public int? Count;
        public int? MinLevel;
        public int? MaxLevel;
        public float? MinRevenue;
        public float? MaxRevenue;
        public bool? IsPayer;
        public float? Limited;

        /// <summary>
        /// An explicit EndDate wins. Otherwise, with Limited set, the first call records the
        /// current UTC time and the end is that stored time plus Limited seconds: Limited 3600
        /// first asked at 12:00 gives 13:00 on every later call.
        /// </summary>
        public DateTime? GetOfferEndDate()
        {
            if (EndDate != null)
                return EndDate;
            
            if (Limited != null)
            {
                var limitedKey = PredefinedConstants.PlayerPrefs.OfferFirstTimeShown(Id);
                if (!FullMetalMonsters.Core.PlayerPrefsUtils.Storage.Has(limitedKey))
                {
                    FullMetalMonsters.Core.PlayerPrefsUtils.Storage.Set(limitedKey, DateTime.UtcNow.ToLongTime());
                }
                
                return FullMetalMonsters.Core.PlayerPrefsUtils.Storage.Get(limitedKey, DateTime.UtcNow.ToLongTime()).ToDateTime() + TimeSpan.FromSeconds(Limited.Value);
            }
            
            return null;
        }
        /// <summary>
        /// Reads the same stored first-shown time as GetOfferEndDate, so whichever of the two runs
        /// first starts the countdown for both.
        /// </summary>
        public DateTime? GetOfferStartDate()
        {
            if (StartDate != null)
                return StartDate;
            
            if (Limited != null)
            {
                var limitedKey = PredefinedConstants.PlayerPrefs.OfferFirstTimeShown(Id);
                if (!FullMetalMonsters.Core.PlayerPrefsUtils.Storage.Has(limitedKey))
                {
                    FullMetalMonsters.Core.PlayerPrefsUtils.Storage.Set(limitedKey, DateTime.UtcNow.ToLongTime());
                }
                
                return FullMetalMonsters.Core.PlayerPrefsUtils.Storage.Get(limitedKey, DateTime.UtcNow.ToLongTime()).ToDateTime();
            }
            
            return null;
        }

        /// <summary>
        /// With Limited set and no EndDate, calling this also records the first-shown time.
        /// </summary>
        public bool IsTimeLimited()
        {
            return GetOfferEndDate() != null;
        }

        public bool IsMatch(PlayerProfile profile)
        {
            var now = DateTime.UtcNow;
            // Converts cents to currency units: 1999 cents gives a revenue of 19.99.
            var revenue = profile.Cents * 0.01f;
            var level = profile.GetLvl();
            var limitedKey = PredefinedConstants.PlayerPrefs.OfferFirstTimeShown(Id);

            if (StartDate != null && StartDate.Value > now)
                return false;

            if (EndDate != null && EndDate.Value < now)
                return false;

            // Count caps the profile's currency amount stored under the offer's Id; at or above
            // that amount the offer no longer matches.
            if (Count != null && profile.GetCurrency(Id) >= Count.Value)
                return false;
            
            if (MinLevel != null && MinLevel.Value > level)
                return false;

            if (MaxLevel != null && MaxLevel.Value < level)
                return false;

            if (MinRevenue != null && MinRevenue.Value > revenue)
                return false;

            // Both level bounds and MinRevenue are inclusive, while MaxRevenue is exclusive: with
            // MaxRevenue 10, a revenue of exactly 10 fails.
            if (MaxRevenue != null && MaxRevenue.Value <= revenue)
                return false;

            if (IsPayer != null && IsPayer.Value != profile.Payer)
                return false;
            
            // This check runs only once the first-shown time exists; before then, IsMatch does not
            // record it and the offer passes. If EndDate is also set, it takes precedence over
            // Limited here.
            if (Limited != null && FullMetalMonsters.Core.PlayerPrefsUtils.Storage.Has(limitedKey))
            {
                return GetOfferEndDate().GetValueOrDefault() - now > TimeSpan.Zero;
            }

            return true;
        }

        public override string ToString()
        {
            // Renders all public fields as JSON.
            return JsonConvert.SerializeObject(this);
        }
    }
}
