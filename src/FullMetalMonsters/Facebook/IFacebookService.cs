/*
 * Analytics tracker, initialised through a promise, for revenue with currency and screen, for
 * tutorial steps and for levels.
 */
using RSG;

namespace FullMetalMonsters.Facebook
{
    public interface IFacebookService
    {
        IPromise Init();
        void TrackRevenue(string iap, float purchaseValue, string currency, string screen);
        void TrackTutorial(string stepName);
        void TrackLevel(int level);
    }
}
