/*
 * Declares the shared popup service, where most calls return an RSG promise that settles when the
 * popup is done. Some promises carry the player's answer: the pressed PopupButton, a bool choice
 * or the chosen ad reward. The bad-connection and reconnection popups are handed back as objects
 * for the caller to drive.
 */
using System.Collections.Generic;
using FullMetalMonsters.Meta.Advertisement;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.StoreActions;
using FullMetalMonsters.Meta.View;
using RSG;
using UnityEngine;

namespace FullMetalMonsters.Popups
{
    /// <summary>
    /// Shows the shared popups; every popup is parented under Transform.
    /// </summary>
    public interface IGeneralPopupService
    {
        Transform Transform { get; }
        /// <summary>
        /// buttons maps each offered button to its text, so only the keys present are offered.
        /// </summary>
        IPromise<PopupButton> ShowErrorPopup(string titleLid, string textLid, Dictionary<PopupButton, string> buttons);
        IPromise ShowUpgradeConflict(EntityInstance itemToUpgrade, MetaUIViewModel metaUi);
        IPromise ShowYouDeadPopup(float time);
        IBadConnectionPopup GetBadConnection();
        IReconnectionPopup GetReconnection();
        IPromise<bool> ShowLoadCloudProfile(PlayerProfile localProfile, PlayerProfile cloudProfile);
        IPromise ShowProfileSyncRequested();
        IPromise ShowOfferPopup(OfferInfo offerInfo, bool forceShow);
        IPromise<bool> ShowRateUs();
        IPromise<IAdReward> ShowAdReward(IAdsInfo info, IEnumerable<IAdReward> availableRewards);
        void ShowQuitPopup();
    }
}
