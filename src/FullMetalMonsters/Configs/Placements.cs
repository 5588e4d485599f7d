namespace FullMetalMonsters.Configs
{
    /// <summary>
    /// Ad placements; the names are the placement ids sent to the ads service.
    /// </summary>
    public enum Placements
    {
        PostmatchInterstitial,
        PostmatchFreeGold,
        PostmatchIncreaseReward,
        PostmatchUpgradeTimeSkip,
        UpgradeTimeSkipHangar,
        UpgradeTimeSkipInfo,
        FreeCurrencySoft,
        FreeCurrencyGold
    }
}
