namespace FullMetalMonsters.Configs
{
    /// <summary>
    /// The bank tab a real-money product is shown on.
    /// </summary>
    public enum ProductCategory
    {
        SoftCurrency,
        HardCurrency
    }
}
