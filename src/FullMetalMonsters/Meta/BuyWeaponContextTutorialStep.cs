/*
 * Guides the player through buying and equipping a weapon in the meta menu, using a named-state
 * machine whose states follow the SubSteps enum. OnStart registers enter and update handlers for
 * each state and starts at GoToMainMenu. Update then ticks the machine, and each update handler
 * polls the current screen, the spawned hangar dino and the store view models to move forward or
 * fall back. Buy and equip commands from ProfileEditor are recorded under PlayerPrefsUtils storage
 * keys for the BuyWeapon and EquipWeapon handlers to pick up. An equip command also jumps straight
 * to Done, which clears the keys, hides the HUD and finishes the step.
 */
using System;
using System.Linq;
using FullMetalMonsters.Ai;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.Shared.Commands;
using FullMetalMonsters.Meta.View;
using FullMetalMonsters.Store;
using FullMetalMonsters.UI;
using UnityEngine;
using Zenject;
using Utils = FullMetalMonsters.Core.Utils;

namespace FullMetalMonsters.Meta
{
    public class BuyWeaponContextTutorialStep : ContextTutorialStep
    {
        /// <summary>
        /// Storage keys that OnCommandStarted writes and the BuyWeapon, EquipWeapon and Done
        /// handlers read or delete; they carry command events into the polling state machine.
        /// </summary>
        private const string BuyingItem = "BuyingWeaponTutorial";
        private const string EquipWeapon = "EquipWeaponTutorial";

        [Inject] private TutorialService _tutorialService;
        [Inject] private IProfileProvider _profileProvider;
        [Inject] private GameStateMachineService _gameStateMachine;
        [Inject] private ProfileEditor _profileEditor;

        /// <summary>
        /// Store weapon panel, looked up lazily in BuyWeapon or EquipWeapon; its Current item and
        /// WeaponToEquip decide whether the player is still on the tutorial weapon.
        /// </summary>
        EquipmentStoreWeaponPanelViewModel _storeWeaponPanel;

        /// <summary>
        /// Names of the SubSteps values, indexed by the enum value, so the machine's string state
        /// ids line up with the enum.
        /// </summary>
        private string[] _states;
        private MetaUIViewModel _metaUiViewModel;
        /// <summary>
        /// Store entry of the weapon chosen as the target in ChoseWeapon; cleared each time
        /// ChoseWeapon is entered and set again when its card search finds a card.
        /// </summary>
        private IStoreWeaponEntity _weaponPrice;
        private WeaponCardViewModel _weaponCard;
        private UnityWeld.Binding.Template _weaponTemplate;
        private EquipmentStoreWeaponViewModel _equipmentStoreWeapon;
        /// <summary>
        /// Furthest SubSteps value reached. Enter handlers set new top panel text only when they
        /// are not behind it; after reaching ChoseWeapon (3), re-entering GoToMainMenu fails 3
        /// &lt;= 0 and keeps the BuyWeapon panel.
        /// </summary>
        private int _currentState = 0;
        private UnityWeld.Binding.Template _dinoTemplate;
        private DinoStoreCardView _dinoCard;
        private HangarDinoSpawn _dinoSpawn;

        public BuyWeaponContextTutorialStep(TutorialStepConfig config) : base(config)
        {
        }

        /// <summary>
        /// Order matters: the values index _states and are compared with _currentState, so
        /// reordering them changes both.
        /// </summary>
        private enum SubSteps
        {
            GoToMainMenu,
            ChoseFirstDino,
            OpenEquipScreen,
            ChoseWeapon,
            BuyWeapon,
            EquipWeapon,
            Done
        }

        public override bool IsStartConditionReady => IsPreconditionReady();

        private bool IsPreconditionReady()
        {
            // Any current step number up to 2 blocks the start, except -1: a value of 2 blocks,
            // while 3 or -1 pass.
            var levelInvalid = _tutorialService.CurrentStepNumber <= 2 && _tutorialService.CurrentStepNumber != -1;
            if (levelInvalid)
                return false;

            // Past that check, the profile must be level 2 or higher and the game state machine
            // must be in Menu.
            return _profileProvider.Profile.GetLvl() >= 2 &&  
                   _gameStateMachine.CurrentState == GameStateMachineService.GameStates.Menu;
        }

        /// <summary>
        /// Always false, so Run never resolves this step early and it ends only through Finish.
        /// </summary>
        public override bool IsCompleteConditionReady => false;

        protected override void OnStart()
        {
            // Resolved once here; ChoseFirstDino resolves it again while it is still null.
            _metaUiViewModel = Utils.TryToResolve<MetaUIViewModel>();
            // Stays subscribed for the step's lifetime and is removed in OnStop.
            _profileEditor.OnCommandStarted += OnCommandStarted;
              
            _states = Enum.GetNames(typeof(SubSteps));
            // Each switch reports an analytics state built from the config id and the new state
            // name; for an id X, entering BuyWeapon tracks "X_BuyWeapon".
            StateFsm.OnStateSwitched((oldState, newState) =>
            {
                Analytics.TrackTutorialState($"{Config.Id}_{newState}");
            });

            // GoToMainMenu waits for the hangar screen and points at the Back element in the
            // meantime, then moves on to ChoseFirstDino.
            StateFsm.In(_states[(int) SubSteps.GoToMainMenu]).OnEnter((() =>
            {
                if(_currentState<=(int) SubSteps.GoToMainMenu)
                {
                    _currentState = (int) SubSteps.GoToMainMenu;
                    TutorialHud.PanelState = TutorialHUD.TopPanelState.BuyWeaponGoToEquipScreen;
                    TutorialHud.ShowMenuTutorial = true;
                }
                // The arrow is hidden on every entry, even when the panel text from a later stage
                // is kept.
                TutorialHud.ShowTutorialArrow = false;
                
                TutorialHud.ApplyChanges();
                ActiveElement = null;
            })).OnUpdate(() =>
            {
              
                // Clearing the pointer here lets the next state start without a stale element.
                if(_metaUiViewModel.CurrentScreen.ScreenId == PredefinedConstants.ScreenId.HangarScreen)
                {
                    ActiveElement = null;
                    StateFsm.Switch(_states[(int) SubSteps.ChoseFirstDino]);
                    return;
                }

                // TryPointingOn is retried on each update for as long as ActiveElement stays null.
                if(ActiveElement == null)
                {
                    ActiveElement = TryPointingOn(TutorialElement.ElementType.Back);
                }
            });

            // ChoseFirstDino sends the flow back to GoToMainMenu if the player leaves the hangar.
            // Otherwise it finds the level-1 dino card, keeps the arrow on it, and advances once
            // the spawned hangar dino has that card's BaseId.
            StateFsm.In(_states[(int) SubSteps.ChoseFirstDino]).OnUpdate(() =>
            {
                if (_metaUiViewModel != null)
                {
                    if (_metaUiViewModel.CurrentScreen.ScreenId != PredefinedConstants.ScreenId.HangarScreen)
                    {
                        StateFsm.Switch(_states[(int) SubSteps.GoToMainMenu]);
                        return;
                    }
                }
                else
                {                    
                    _metaUiViewModel = Utils.TryToResolve<MetaUIViewModel>();
                }
                
                // && binds tighter than ||, so the search runs when both card and template are
                // unset, or when the stored template's ToString returns "null".
                if (_dinoCard == null && _dinoTemplate == null || _dinoTemplate.ToString() =="null")
                {
                    var allTemplates = UnityEngine.Object.FindObjectsOfType<UnityWeld.Binding.Template>();
                    // Every card requiring level 1 is taken and there is no break, so when several
                    // such cards exist, the last one found is stored and pointed at.
                    foreach (var template in allTemplates)
                    {
                        if (template.GetViewModel() is DinoStoreCardView card)
                        {
                            if (card.DinoPrice.StoreItem.RequiredLevelForPurchase != 1)
                                continue;

                            _dinoTemplate = template;
                            _dinoCard = card;
                            AttachArrow(TutorialHud.ArrowTransform, template.transform, TutorialElement.ArrowAttachType.Top);
                            TutorialHud.ShowTutorialArrow = true;
                            TutorialHud.ApplyChanges();
                        }
                    }
                }
                else
                {
                    AttachArrow(TutorialHud.ArrowTransform, _dinoTemplate.transform, TutorialElement.ArrowAttachType.Top);
                    TutorialHud.ShowTutorialArrow = true;
                    TutorialHud.ApplyChanges();
                }
                
                // The spawn is resolved lazily, so the BaseId comparison starts on the update
                // after it is found.
                if (_dinoSpawn == null)
                {
                    _dinoSpawn = Utils.TryToResolve<HangarDinoSpawn>();
                }
                else
                {
                    // Advancing needs the spawned dino's BaseId to match the chosen card's; while
                    // no card is stored, the ?. makes the right side null.
                    if (_dinoSpawn.DinoPrice.Item.BaseId == _dinoCard?.DinoPrice.Item.BaseId)
                    {
                        TutorialHud.ShowTutorialArrow = false;
                        TutorialHud.ApplyChanges();
                        StateFsm.Switch(_states[(int) SubSteps.OpenEquipScreen]);
                    }
                }
            });

            // OpenEquipScreen checks that the level-1 dino is still spawned and moves on when the
            // equipment screen opens. It falls back to GoToMainMenu on any screen other than the
            // hangar, and meanwhile points at the WeaponViewScreen element.
            StateFsm.In(_states[(int) SubSteps.OpenEquipScreen])
                .OnEnter((() =>
                {
                    TutorialHud.ShowTutorialArrow = false;
                    // This is set only after ChoseWeapon has picked a card, for example when the
                    // player left the equipment screen and came back here.
                    if (_weaponPrice != null)
                    {
                        TutorialHud.StringFormatArg1 = _weaponPrice.Item.LidName;
                    }
                    TutorialHud.ApplyChanges();
                    ActiveElement = null;
                }))
                .OnUpdate(() =>
                {
                    // Only one branch of this chain runs per update: resolve the spawn, otherwise
                    // rescan for the card, otherwise compare BaseIds.
                    if (_dinoSpawn == null)
                    {                       
                        _dinoSpawn = Utils.TryToResolve<HangarDinoSpawn>();
                    }else if (_dinoCard == null)
                    {
                        // Same level-1 card search as in ChoseFirstDino, but it leaves the arrow
                        // alone.
                        var allTemplates = UnityEngine.Object.FindObjectsOfType<UnityWeld.Binding.Template>();
                        foreach (var template in allTemplates)
                        {
                            if (template.GetViewModel() is DinoStoreCardView card)
                            {
                                if (card.DinoPrice.StoreItem.RequiredLevelForPurchase != 1)
                                    continue;

                                _dinoTemplate = template;
                                _dinoCard = card;
                            }
                        }                        
                    }else if (_dinoSpawn.DinoPrice.Item.BaseId != _dinoCard.DinoPrice.Item.BaseId)
                    {
                        StateFsm.Switch(_states[(int)SubSteps.GoToMainMenu]);
                        return;
                    }
                    
                    if (_metaUiViewModel != null)
                    {
                        if (_metaUiViewModel.CurrentScreen.ScreenId == PredefinedConstants.ScreenId.EquipmentScreen)
                        {
                            StateFsm.Switch(_states[(int)SubSteps.ChoseWeapon]);
                            return;
                        }

                        if (_metaUiViewModel.CurrentScreen.ScreenId != PredefinedConstants.ScreenId.HangarScreen)
                        {
                            StateFsm.Switch(_states[(int) SubSteps.GoToMainMenu]);
                            return;
                        }
                    }
                    
                    if (ActiveElement == null)
                    {
                        // ActiveElement stays set even when the found element is inactive in the
                        // hierarchy. The search is then not repeated in this state, and the arrow
                        // is attached only if the element was active.
                        ActiveElement = UnityEngine.Object.FindObjectsOfType<TutorialElement>().ToList().Find(el =>
                            el.TutorialElementType == TutorialElement.ElementType.WeaponViewScreen);
                        if (ActiveElement != null && ActiveElement.gameObject.activeInHierarchy)
                        {
                            TutorialHud.ShowTutorialArrow = true;
                            ActiveElement.AttachArrow(TutorialHud.ArrowTransform);
                            TutorialHud.ApplyChanges();
                        }
                    }
                });
            
            StateFsm.In(_states[(int) SubSteps.ChoseWeapon]).OnEnter((() =>
            {
                if (_currentState<=(int) SubSteps.ChoseWeapon)
                {
                    _currentState = (int) SubSteps.ChoseWeapon;
                    TutorialHud.PanelState = TutorialHUD.TopPanelState.BuyWeapon;
                    TutorialHud.ShowMenuTutorial = true;
                }
                if (_weaponPrice != null)
                {
                    TutorialHud.StringFormatArg1 = _weaponPrice.Item.LidName;
                }
                TutorialHud.ShowTutorialArrow = false;
                TutorialHud.ApplyChanges();
                ActiveElement = null;
                // Dropping any earlier choice here makes the card search below run again on the
                // next update.
                _weaponCard = null;
                _weaponTemplate = null;
                _weaponCard = null;
                _weaponPrice = null;
            }))
            .OnUpdate((() =>
            {
                // No return follows this switch, so the rest of this handler still runs on the
                // same update.
                if (_metaUiViewModel!=null && _metaUiViewModel.CurrentScreen.ScreenId != PredefinedConstants.ScreenId.EquipmentScreen)
                {
                    StateFsm.Switch(_states[(int) SubSteps.OpenEquipScreen]);
                }

                 if (_dinoSpawn == null)
                {                       
                    _dinoSpawn = Utils.TryToResolve<HangarDinoSpawn>();
                }else  if (_dinoSpawn.DinoPrice.Item.BaseId != _dinoCard.DinoPrice.Item.BaseId)
                {
                    TutorialHud.ShowTutorialArrow = false;
                    TutorialHud.ApplyChanges();
                    StateFsm.Switch(_states[(int)SubSteps.GoToMainMenu]);
                    return;
                } 
                
                if (_weaponCard != null)
                {
                    AttachArrow(TutorialHud.ArrowTransform, _weaponTemplate.transform, TutorialElement.ArrowAttachType.Top);
                    TutorialHud.ShowTutorialArrow = true;
                    TutorialHud.ApplyChanges();
                }
                else if (_weaponTemplate == null)
                {
                    var allTemplates = UnityEngine.Object.FindObjectsOfType<UnityWeld.Binding.Template>();
                    foreach (var template in allTemplates)
                    {
                        if (template.GetViewModel() is WeaponCardViewModel card)
                        {
                            // A card is skipped only when it is not a level-2 item and is free.
                            // For example, level 1 at price 0 is skipped, while level 1 at price
                            // 100 or level 2 at price 0 is taken; the last card taken wins.
                            if (card.WeaponPrice.StoreItem.RequiredLevelForPurchase != 2
                                && card.WeaponPrice.StoreItem.Price == 0)
                                continue;

                            _weaponTemplate = template;
                            _weaponCard = card;
                            _weaponPrice = card.WeaponPrice;
                            AttachArrow(TutorialHud.ArrowTransform, template.transform, TutorialElement.ArrowAttachType.Top);
                            TutorialHud.ShowTutorialArrow = true;
                            TutorialHud.ApplyChanges();
                        }
                    }
                }
                else
                {
                    AttachArrow(TutorialHud.ArrowTransform, _weaponTemplate.transform, TutorialElement.ArrowAttachType.Top);
                    TutorialHud.ShowTutorialArrow = true;
                    TutorialHud.ApplyChanges();
                }

                //проверяем выбор оружия

                if (_equipmentStoreWeapon == null)
                {
                    _equipmentStoreWeapon = Utils.TryToResolve<EquipmentStoreWeaponViewModel>();
                }
                else
                {
                    // The step moves to BuyWeapon once the hangar model's SelectedStoreWeapon
                    // equals the chosen card; the resolved EquipmentStoreWeaponViewModel only
                    // gates this check, and none of its members are read.
                    if (Utils.TryToResolve<IHangarModel>().SelectedStoreWeapon == _weaponCard)
                    {
                        StateFsm.Switch(_states[(int) SubSteps.BuyWeapon]);
                    }
                }
            }));
            // BuyWeapon points at the buy button. It advances to EquipWeapon when the purchase
            // flag appears or the panel shows the chosen weapon with a WeaponToEquip, and goes
            // back to ChoseWeapon when the panel shows a different weapon.
            StateFsm.In(_states[(int) SubSteps.BuyWeapon]).OnEnter((() =>
            {
                TutorialHud.ShowTutorialArrow = false;
                ActiveElement = null;
                if (_weaponPrice != null)
                {
                    TutorialHud.StringFormatArg1 = _weaponPrice.Item.LidName;
                }
                TutorialHud.ApplyChanges();
            }))
            .OnUpdate((() =>
            {
                if (ActiveElement == null)
                {
                    ActiveElement = TryPointingOn(TutorialElement.ElementType.WeaponBuyButton);
                }
                
                // OnCommandStarted sets this flag for a buy of the chosen item; deleting it here
                // means it is consumed once.
                if (!string.IsNullOrEmpty(PlayerPrefsUtils.Storage.Get(BuyingItem, null)))
                {
                          
                    PlayerPrefsUtils.Storage.Delete(BuyingItem);
                    StateFsm.Switch(_states[(int)SubSteps.EquipWeapon]);
                }

                if (_storeWeaponPanel == null)
                {   _storeWeaponPanel =
                        UnityEngine.Object.FindObjectOfType<EquipmentStoreWeaponPanelViewModel>();
                }
                else
                {
                    // A matching BaseId with a non-null WeaponToEquip also advances, even without
                    // the stored flag.
                    if (_storeWeaponPanel.Current.Item.BaseId == _weaponPrice.Item.BaseId &&
                        _storeWeaponPanel.WeaponToEquip != null)
                    {
                        StateFsm.Switch(_states[(int) SubSteps.EquipWeapon]);
                    }
                    if ( _storeWeaponPanel.Current.Item.BaseId != _weaponPrice.Item.BaseId)
                    {
                        StateFsm.Switch(_states[(int) SubSteps.ChoseWeapon]);
                    }
                }

            }));
            
            // EquipWeapon goes back to GoToMainMenu on any screen but equipment and moves to Done
            // when the equip flag appears. It returns to ChoseWeapon if the panel shows another
            // weapon or has no WeaponToEquip, and meanwhile points at the equip button.
            StateFsm.In(_states[(int) SubSteps.EquipWeapon]).OnEnter((() =>
            {
                if (_currentState<=(int) SubSteps.EquipWeapon) {
                    _currentState = (int) SubSteps.EquipWeapon;
                    TutorialHud.PanelState = TutorialHUD.TopPanelState.BuyWeaponEquip;
                    TutorialHud.ShowMenuTutorial = true;
                }
            
                if (_weaponPrice != null)
                {
                    TutorialHud.StringFormatArg1 = _weaponPrice.Item.LidName;
                }
                TutorialHud.ShowTutorialArrow = false;
                TutorialHud.ApplyChanges();
                ActiveElement = null;
            })).OnUpdate((() =>
            {
                if (_metaUiViewModel.CurrentScreen.ScreenId != PredefinedConstants.ScreenId.EquipmentScreen)
                {
                    ActiveElement = null;
                    StateFsm.Switch(_states[(int)SubSteps.GoToMainMenu]);
                    return;
                }
                if (_storeWeaponPanel == null)
                {
                    // Here the panel comes from Utils.TryToResolve, whereas BuyWeapon used
                    // FindObjectOfType; once either has set it, it is reused.
                    _storeWeaponPanel = Utils.TryToResolve<EquipmentStoreWeaponPanelViewModel>();
                }
                else
                {
                    if (!string.IsNullOrEmpty(PlayerPrefsUtils.Storage.Get(EquipWeapon,null)))
                    {
                        // The flag is deleted after the switch; Done deletes both keys again on
                        // its update.
                        StateFsm.Switch(_states[(int)SubSteps.Done]);
                        PlayerPrefsUtils.Storage.Delete(EquipWeapon);
                        return;
                    }
                    
        
                    // Если товар был куплен, но потом игрок выбрал другое оружие
                    if (_storeWeaponPanel.Current.Item.BaseId != _weaponPrice.Item.BaseId
                        || _storeWeaponPanel.WeaponToEquip== null )
                    {
                        StateFsm.Switch(_states[(int)SubSteps.ChoseWeapon]);
                        return;
                    }
                }

                if (ActiveElement == null)
                {
                    ActiveElement = TryPointingOn(TutorialElement.ElementType.EquipButton);
                }
            }));
            
            
            // Done works on its update rather than on enter: it clears both storage keys, hides
            // the menu tutorial and arrow, and calls Finish(true).
            StateFsm.In(_states[(int) SubSteps.Done]).OnUpdate((() =>
            {
                PlayerPrefsUtils.Storage.Delete(EquipWeapon);
                PlayerPrefsUtils.Storage.Delete(BuyingItem);
                
                TutorialHud.ShowMenuTutorial = false;
                TutorialHud.ShowTutorialArrow = false;
                TutorialHud.ApplyChanges();
                Finish(true);
            }));
            
            // The machine starts at GoToMainMenu whatever screen is open; the update handlers then
            // move it on from there.
            StateFsm.Start(_states[(int) SubSteps.GoToMainMenu]);
        }

        /// <summary>
        /// Feeds profile commands into the machine. A buy whose ItemId matches the chosen weapon
        /// stores BuyingItem for BuyWeapon to find, and any EquipWeaponCommand stores EquipWeapon
        /// and switches straight to Done, whatever the current state.
        /// </summary>
        private void OnCommandStarted(BaseProfileCommand profileCommand)
        {
            var buyCmd = profileCommand as BuyItemCommand;

            // Buys are ignored while _weaponPrice is null, for example right after entering
            // ChoseWeapon and before a card is found.
            if (buyCmd != null && _weaponPrice != null)
            {
                if (buyCmd.ItemId == _weaponPrice.StoreItem.ItemId)
                {
                    PlayerPrefsUtils.Storage.Set(BuyingItem, buyCmd.ItemId);
                }
            }

            var equipCmd = profileCommand as EquipWeaponCommand;
            if (equipCmd != null)
            {
                PlayerPrefsUtils.Storage.Set(EquipWeapon, equipCmd.ItemUid);
                StateFsm.Switch(_states[(int) SubSteps.Done]);
            }
        }

        /// <summary>
        /// Unsubscribes; Finish has already hidden the HUD. The null check covers a Finish before
        /// injection.
        /// </summary>
        protected override void OnStop(bool completed)
        {
            if (_profileEditor != null)
            {
                _profileEditor.OnCommandStarted -= OnCommandStarted;
            }
        }

        public override void Update(float delta)
        {
            // All of the step's behavior lives in the handlers registered in OnStart; this tick
            // drives whichever state is current.
            StateFsm.DoUpdate(delta);
        }
    }
}
