/*
 * Lists active offers, builds an OfferBankCard for one, and buys an offer through a promise.
 */
using System.Collections.Generic;
using RSG;

namespace FullMetalMonsters.Meta.StoreActions
{
    public interface IOffersService
    {
        List<OfferInfo> GetActiveOffers();

        OfferBankCard CreateOfferView(OfferInfo info);

        IPromise BuyOffer(OfferInfo info);
    }
}
