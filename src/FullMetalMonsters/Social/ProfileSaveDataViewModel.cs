/*
 * Read-only bound view of a PlayerProfile's save summary. Every property reads the profile on each
 * access and falls back when the profile is null. Numbers fall back to zero, the payer flag to
 * false, and dates to the current UTC time. Empty produces exactly that fallback view.
 */
using System;
using UnityWeld.Binding;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.UI;

namespace FullMetalMonsters.Social
{
    using Meta;

    [Binding]
    public class ProfileSaveDataViewModel : ViewModel
    {
        private readonly PlayerProfile _profile;

        public static ProfileSaveDataViewModel Empty
        {
            // Returns a new instance on every read, built with no profile.
            get { return new ProfileSaveDataViewModel(null); }
        }


        public ProfileSaveDataViewModel(PlayerProfile profile)
        {
            _profile = profile;
        }


        [Binding]
        public int Level
        {
            get { return _profile?.GetLvl() ?? default(int); }
        }

        [Binding]
        public DateTime DateOfCreation
        {
            get { return _profile?.RegDate.ToDateTime() ?? DateTime.UtcNow; }
        }

        [Binding]
        public DateTime DateOfLastSave
        {
            get { return _profile?.UpdateDate.ToDateTime() ?? DateTime.UtcNow; }
        }

        [Binding]
        public float TimeSpentInGame
        {
            // Seconds since DateOfCreation. With no profile that date is UtcNow, so the value is
            // about 0.
            get { return (float) (DateTime.UtcNow - DateOfCreation).TotalSeconds; }
        }

        [Binding]
        public int SoftCurrency
        {
            get { return _profile?.GetCurrency("ID_SOFT_CURRENCY") ?? default(int); }
        }

        [Binding]
        public int HardCurrency
        {
            get { return _profile?.GetCurrency("ID_HARD_CURRENCY") ?? default(int); }
        }

        [Binding]
        public bool WasMoneyInvested
        {
            get { return _profile?.Payer ?? default(bool); }
        }
    }
}
