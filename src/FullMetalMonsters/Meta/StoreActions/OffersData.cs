/*
 * Holds the ids of offers already shown, read and modified through the settings storage.
 */
using System.Collections.Generic;

namespace FullMetalMonsters.Meta.StoreActions
{
    class OffersData
    {
        public List<string> ShownOffers = new List<string>();
    }
}
