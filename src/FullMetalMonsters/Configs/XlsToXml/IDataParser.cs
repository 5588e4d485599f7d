namespace FullMetalMonsters.Configs.XlsToXml
{
    /// <summary>
    /// Parses the complex table columns of one config type.
    /// </summary>
    public interface IDataParser
    {
    }
}
