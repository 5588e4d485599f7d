namespace FullMetalMonsters
{
    /// <summary>
    /// Ids shared by the hangar code: currencies, screens, settings keys and design variables.
    /// </summary>
    public static class PredefinedConstants
    {
        public const string ID_SOFT_CURRENCY = "ID_SOFT_CURRENCY";
        public const string ID_HARD_CURRENCY = "ID_HARD_CURRENCY";
        public const string ID_FREE_VIDEO_GOLD = "ID_FREE_VIDEO_GOLD";

        /// <summary>
        /// The hangar screens; the names are the screen part of navigation addresses.
        /// </summary>
        public enum ScreenId
        {
            HangarScreen,
            EquipmentScreen,
            DinoInfoScreen,
            WeaponInfoScreen,
            BankScreen,
            SettingsScreen,
            UserProfileScreen,
            PilotsPopup
        }

        /// <summary>
        /// Keys in the settings storage.
        /// </summary>
        public static class PlayerPrefs
        {
            public static string OfferFirstTimeShown(string offerId)
            {
                return "OfferFirstTimeShown_" + offerId;
            }
        }

        /// <summary>
        /// Ids of DesignVariableConfigData entries.
        /// </summary>
        public static class DesignVariables
        {
            public static class Ads
            {
                /// <summary>
                /// Hour of the day (UTC) when the free ad rewards of a currency are restored.
                /// </summary>
                public static string RestoreTime(string currencyId)
                {
                    return "Ads_RestoreTime_" + currencyId;
                }
            }
        }
    }
}
