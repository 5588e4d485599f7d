/*
 * Declares a write-only customer id and a revenue report keyed by content and currency.
 */
namespace FullMetalMonsters
{
    public interface IAppsFlyerService
    {
        string CustomerId { set; }
        void TrackRevenue(string contentId, string contentType, string revenue, string currency);
    }
}
