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
    /// <summary>
    /// Walks the player through hangar, first unit, equipment screen, weapon pick, purchase and
    /// equip, moving back to earlier sub-steps whenever the player leaves the expected screen.
    /// </summary>
    public class BuyWeaponContextTutorialStep : ContextTutorialStep
    {
        private const string BuyingItem = "BuyingWeaponTutorial";
        private const string EquipWeapon = "EquipWeaponTutorial";

        [Inject] private TutorialService _tutorialService;
        [Inject] private IProfileProvider _profileProvider;
        [Inject] private GameStateMachineService _gameStateMachine;
        [Inject] private ProfileEditor _profileEditor;

        EquipmentStoreWeaponPanelViewModel _storeWeaponPanel;

        private string[] _states;
        private MetaUIViewModel _metaUiViewModel;
        private IStoreWeaponEntity _weaponPrice;
        private WeaponCardViewModel _weaponCard;
        private UnityWeld.Binding.Template _weaponTemplate;
        private EquipmentStoreWeaponViewModel _equipmentStoreWeapon;
        private int _currentState = 0;
        private UnityWeld.Binding.Template _dinoTemplate;
        private DinoStoreCardView _dinoCard;
        private HangarDinoSpawn _dinoSpawn;

        /// <summary>
        /// Order matters: names are indexed by these values into _states, and _currentState
        /// compares them to decide when the top panel text may change.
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

        public override bool IsPreconditionReady()
        {
            // A CurrentStepNumber of -1 passes this check, so only numbers 0 to 2 block the step.
            var levelInvalid = _tutorialService.CurrentStepNumber <= 2 && _tutorialService.CurrentStepNumber != -1;
            if (levelInvalid)
                return false;

            return _profileProvider.Profile.GetLvl() >= 2 &&  
                   _gameStateMachine.CurrentState == GameStateMachineService.GameStates.Menu;
        }

        /// <summary>
        /// Always false, so the base Start never skips this step and it ends only through SkipStep.
        /// </summary>
        public override bool IsCompleteConditionReady()
        {
            return false;
        }

        protected override void OnStart()
        {
            _hud.OnSkipStep += SkipStep;
            _hud.IsStepCanBeSkipped = _config.CanBeSkipped;
            
            // May return null if the view model is not bound yet; ChoseFirstDino resolves it
            // again.
            _metaUiViewModel = Utils.TryToResolve<MetaUIViewModel>();
            // Purchases and equips are detected through profile commands, which are recorded in
            // PlayerPrefs flags and polled by the states.
            _profileEditor.OnCommandStarted += OnCommandStarted;
              
            _states = Enum.GetNames(typeof(SubSteps));
            _stateFsm = new StateSwitchNotificationsFsm();
            _stateFsm.OnStateSwitched((oldState, newState) =>
            {
                // Each sub-step entry is reported as "<config id>_<sub-step name>", for example
                // "BuyWeapon_EquipWeapon" for a config with Id "BuyWeapon".
                _analytics.TrackTutorialState($"{_config.Id}_{newState}");
            });

            _stateFsm.In(_states[(int) SubSteps.GoToMainMenu]).OnEnter((() =>
            {
                // Panel text is only set while progress has not passed this sub-step, so falling
                // back here keeps the later, more advanced prompt.
                if(_currentState<=(int) SubSteps.GoToMainMenu)
                {
                    _currentState = (int) SubSteps.GoToMainMenu;
                    _hud.PanelState = TutorialHUD.TopPanelState.BuyWeaponGoToEquipScreen;
                    _hud.ShowMenuTutorial = true;
                }
                _hud.ShowTutorialArrow = false;
                
                _hud.ApplyChanges();
                _activeElement = null;
            })).OnUpdate(() =>
            {
              
                if(_metaUiViewModel.CurrentScreen.ScreenId == "HangarScreen")
                {
                    _activeElement = null;
                    _stateFsm.Switch(_states[(int) SubSteps.ChoseFirstDino]);
                    return;
                }

                if(_activeElement == null)
                {
                    // Keeps retrying each frame until the Back element exists.
                    _activeElement = TryPointingOn(TutorialElement.ElementType.Back);
                }
            });

            _stateFsm.In(_states[(int) SubSteps.ChoseFirstDino]).OnUpdate(() =>
            {
                if (_metaUiViewModel != null)
                {
                    if (_metaUiViewModel.CurrentScreen.ScreenId != "HangarScreen")
                    {
                        _stateFsm.Switch(_states[(int) SubSteps.GoToMainMenu]);
                        return;
                    }
                }
                else
                {                    
                    _metaUiViewModel = Utils.TryToResolve<MetaUIViewModel>();
                }
                
                // The ToString check catches a destroyed Unity object, which reads as "null"
                // without being a C# null.
                if (_dinoCard == null && _dinoTemplate == null || _dinoTemplate.ToString() =="null")
                {
                    var allTemplates = UnityEngine.Object.FindObjectsOfType<UnityWeld.Binding.Template>();
                    foreach (var template in allTemplates)
                    {
                        if (template.GetViewModel() is DinoStoreCardView card)
                        {
                            // Only units unlocked at level 1 are targeted; if several qualify, the
                            // last one found wins.
                            if (card.DinoPrice.StoreItem.RequiredLevelForPurchase != 1)
                                continue;

                            _dinoTemplate = template;
                            _dinoCard = card;
                            AttachArrow(_hud.ArrowTransform, template.transform, TutorialElement.ArrowAttachType.Top);
                            _hud.ShowTutorialArrow = true;
                            _hud.ApplyChanges();
                        }
                    }
                }
                else
                {
                    AttachArrow(_hud.ArrowTransform, _dinoTemplate.transform, TutorialElement.ArrowAttachType.Top);
                    _hud.ShowTutorialArrow = true;
                    _hud.ApplyChanges();
                }
                
                if (_dinoSpawn == null)
                {
                    _dinoSpawn = Utils.TryToResolve<HangarDinoSpawn>();
                }
                else
                {
                    // Moves on once the hangar shows the same unit the arrow pointed at.
                    if (_dinoSpawn.DinoPrice.Item.BaseId == _dinoCard.DinoPrice.Item.BaseId)
                    {
                        _hud.ShowTutorialArrow = false;
                        _hud.ApplyChanges();
                        _stateFsm.Switch(_states[(int) SubSteps.OpenEquipScreen]);
                    }
                }
            });

            _stateFsm.In(_states[(int) SubSteps.OpenEquipScreen])
                .OnEnter((() =>
                {
                    _hud.ShowTutorialArrow = false;
                    if (_weaponPrice != null)
                    {
                        _hud.StringFormatArg1 = _weaponPrice.Item.LidName;
                    }
                    _hud.ApplyChanges();
                    _activeElement = null;
                }))
                .OnUpdate(() =>
                {
                    if (_dinoSpawn == null)
                    {                       
                        _dinoSpawn = Utils.TryToResolve<HangarDinoSpawn>();
                    }else if (_dinoCard == null)
                    {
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
                        _stateFsm.Switch(_states[(int)SubSteps.GoToMainMenu]);
                        return;
                    }
                    
                    if (_metaUiViewModel != null)
                    {
                        if (_metaUiViewModel.CurrentScreen.ScreenId == "EquipmentScreen")
                        {
                            _stateFsm.Switch(_states[(int)SubSteps.ChoseWeapon]);
                            return;
                        }

                        if (_metaUiViewModel.CurrentScreen.ScreenId != "HangarScreen")
                        {
                            _stateFsm.Switch(_states[(int) SubSteps.GoToMainMenu]);
                            return;
                        }
                    }
                    
                    if (_activeElement == null)
                    {
                        _activeElement = UnityEngine.Object.FindObjectsOfType<TutorialElement>().ToList().Find(el =>
                            el.TutorialElementType == TutorialElement.ElementType.WeaponViewScreen);
                        // The arrow is attached only when the element is active; an inactive one
                        // stays cached and gets no arrow.
                        if (_activeElement != null && _activeElement.gameObject.activeInHierarchy)
                        {
                            _hud.ShowTutorialArrow = true;
                            _activeElement.AttachArrow(_hud.ArrowTransform);
                            _hud.ApplyChanges();
                        }
                    }
                });
            
            _stateFsm.In(_states[(int) SubSteps.ChoseWeapon]).OnEnter((() =>
            {
                if (_currentState<=(int) SubSteps.ChoseWeapon)
                {
                    _currentState = (int) SubSteps.ChoseWeapon;
                    _hud.PanelState = TutorialHUD.TopPanelState.BuyWeapon;
                    _hud.ShowMenuTutorial = true;
                }
                if (_weaponPrice != null)
                {
                    _hud.StringFormatArg1 = _weaponPrice.Item.LidName;
                }
                _hud.ShowTutorialArrow = false;
                _hud.ApplyChanges();
                _activeElement = null;
                // Clears the cached weapon so a new card is searched for on every entry, including
                // when coming back from BuyWeapon.
                _weaponCard = null;
                _weaponTemplate = null;
                _weaponCard = null;
                _weaponPrice = null;
            }))
            .OnUpdate((() =>
            {
                if (_metaUiViewModel!=null && _metaUiViewModel.CurrentScreen.ScreenId != "EquipmentScreen")
                {
                    _stateFsm.Switch(_states[(int) SubSteps.OpenEquipScreen]);
                }

                 if (_dinoSpawn == null)
                {                       
                    _dinoSpawn = Utils.TryToResolve<HangarDinoSpawn>();
                }else  if (_dinoSpawn.DinoPrice.Item.BaseId != _dinoCard.DinoPrice.Item.BaseId)
                {
                    _hud.ShowTutorialArrow = false;
                    _hud.ApplyChanges();
                    _stateFsm.Switch(_states[(int)SubSteps.GoToMainMenu]);
                    return;
                } 
                
                if (_weaponCard != null)
                {
                    AttachArrow(_hud.ArrowTransform, _weaponTemplate.transform, TutorialElement.ArrowAttachType.Top);
                    _hud.ShowTutorialArrow = true;
                    _hud.ApplyChanges();
                }
                else if (_weaponTemplate == null)
                {
                    var allTemplates = UnityEngine.Object.FindObjectsOfType<UnityWeld.Binding.Template>();
                    foreach (var template in allTemplates)
                    {
                        if (template.GetViewModel() is WeaponCardViewModel card)
                        {
                            // Skips a card only when it both needs a level other than 2 and is
                            // free; the last matching card found is kept.
                            if (card.WeaponPrice.StoreItem.RequiredLevelForPurchase != 2
                                && card.WeaponPrice.StoreItem.Price == 0)
                                continue;

                            _weaponTemplate = template;
                            _weaponCard = card;
                            _weaponPrice = card.WeaponPrice;
                            AttachArrow(_hud.ArrowTransform, template.transform, TutorialElement.ArrowAttachType.Top);
                            _hud.ShowTutorialArrow = true;
                            _hud.ApplyChanges();
                        }
                    }
                }
                else
                {
                    AttachArrow(_hud.ArrowTransform, _weaponTemplate.transform, TutorialElement.ArrowAttachType.Top);
                    _hud.ShowTutorialArrow = true;
                    _hud.ApplyChanges();
                }

                //проверяем выбор оружия

                if (_equipmentStoreWeapon == null)
                {
                    _equipmentStoreWeapon = Utils.TryToResolve<EquipmentStoreWeaponViewModel>();
                }
                else
                {
                    // Advances only when the store selection is the exact card the arrow points
                    // to.
                    if (_equipmentStoreWeapon.SelectedCard == _weaponCard)
                    {
                        _stateFsm.Switch(_states[(int) SubSteps.BuyWeapon]);
                    }
                }
            }));
            _stateFsm.In(_states[(int) SubSteps.BuyWeapon]).OnEnter((() =>
            {
                _hud.ShowTutorialArrow = false;
                _activeElement = null;
                if (_weaponPrice != null)
                {
                    _hud.StringFormatArg1 = _weaponPrice.Item.LidName;
                }
                _hud.ApplyChanges();
            }))
            .OnUpdate((() =>
            {
                if (_activeElement == null)
                {
                    _activeElement = TryPointingOn(TutorialElement.ElementType.WeaponBuyButton);
                }
                
                // The flag is written by OnCommandStarted when the tracked weapon is bought, and
                // cleared here so it triggers only once.
                if (!string.IsNullOrEmpty(PlayerPrefsUtils.Storage.Get(BuyingItem, null)))
                {
                          
                    PlayerPrefsUtils.Storage.Delete(BuyingItem);
                    _stateFsm.Switch(_states[(int)SubSteps.EquipWeapon]);
                }

                if (_storeWeaponPanel == null)
                {   _storeWeaponPanel =
                        UnityEngine.Object.FindObjectOfType<EquipmentStoreWeaponPanelViewModel>();
                }
                else
                {
                    // The panel's current item already being equippable also counts as bought.
                    if (_storeWeaponPanel.Current.Item.BaseId == _weaponPrice.Item.BaseId &&
                        _storeWeaponPanel.WeaponToEquip != null)
                    {
                        _stateFsm.Switch(_states[(int) SubSteps.EquipWeapon]);
                    }
                    // Selecting another weapon returns the player to the weapon choice.
                    if ( _storeWeaponPanel.Current.Item.BaseId != _weaponPrice.Item.BaseId)
                    {
                        _stateFsm.Switch(_states[(int) SubSteps.ChoseWeapon]);
                    }
                }

            }));
            
            _stateFsm.In(_states[(int) SubSteps.EquipWeapon]).OnEnter((() =>
            {
                if (_currentState<=(int) SubSteps.EquipWeapon) {
                    _currentState = (int) SubSteps.EquipWeapon;
                    _hud.PanelState = TutorialHUD.TopPanelState.BuyWeaponEquip;
                    _hud.ShowMenuTutorial = true;
                }
            
                if (_weaponPrice != null)
                {
                    _hud.StringFormatArg1 = _weaponPrice.Item.LidName;
                }
                _hud.ShowTutorialArrow = false;
                _hud.ApplyChanges();
                _activeElement = null;
            })).OnUpdate((() =>
            {
                if (_metaUiViewModel.CurrentScreen.ScreenId != "EquipmentScreen")
                {
                    _activeElement = null;
                    _stateFsm.Switch(_states[(int)SubSteps.GoToMainMenu]);
                    return;
                }
                if (_storeWeaponPanel == null)
                {
                    _storeWeaponPanel = Utils.TryToResolve<EquipmentStoreWeaponPanelViewModel>();
                }
                else
                {
                    // The flag is set by any equip command; it is cleared after switching so a
                    // later entry does not finish at once.
                    if (!string.IsNullOrEmpty(PlayerPrefsUtils.Storage.Get(EquipWeapon,null)))
                    {
                        _stateFsm.Switch(_states[(int)SubSteps.Done]);
                        PlayerPrefsUtils.Storage.Delete(EquipWeapon);
                        return;
                    }
                    
        
                    // Если товар был куплен, но потом игрок выбрал другое оружие
                    if (_storeWeaponPanel.Current.Item.BaseId != _weaponPrice.Item.BaseId
                        || _storeWeaponPanel.WeaponToEquip== null )
                    {
                        _stateFsm.Switch(_states[(int)SubSteps.ChoseWeapon]);
                        return;
                    }
                }

                if (_activeElement == null)
                {
                    _activeElement = TryPointingOn(TutorialElement.ElementType.EquipButton);
                }
            }));
            
            
            _stateFsm.In(_states[(int) SubSteps.Done]).OnUpdate((() =>
            {
                // Clears both flags so a later run of this step starts without stale markers.
                PlayerPrefsUtils.Storage.Delete(EquipWeapon);
                PlayerPrefsUtils.Storage.Delete(BuyingItem);
                
                _hud.ShowMenuTutorial = false;
                _hud.ShowTutorialArrow = false;
                _hud.ApplyChanges();
                // Completes the whole tutorial step through InvokeCompleteEvent.
                SkipStep();
            }));
            
            _stateFsm.Start(_states[(int) SubSteps.GoToMainMenu]);
        }

        /// <summary>
        /// Records commands as they start; a purchase counts only for the targeted weapon, but any
        /// equip ends the step.
        /// </summary>
        private void OnCommandStarted(BaseProfileCommand profileCommand)
        {
            var buyCmd = profileCommand as BuyItemCommand;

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
                // Null-conditional since commands may arrive before the state machine is built.
                _stateFsm?.Switch(_states[(int) SubSteps.Done]);
            }
        }

        /// <summary>
        /// Unsubscribes and hides the HUD; null checks cover a Stop before injection or Init.
        /// </summary>
        public override void Stop()
        {
            if (_profileEditor != null)
            {
                _profileEditor.OnCommandStarted -= OnCommandStarted;
            }
            
            if (_hud != null)
            {
                _hud.StringFormatArg1 = "";
                _hud.OnSkipStep -= SkipStep;
                _hud.ShowMenuTutorial = false;
                _hud.ShowTutorialArrow = false;
                _hud.ApplyChanges();
            }
        }

        public override void SkipStep()
        {
            InvokeCompleteEvent();
        }

        /// <summary>
        /// No-op until the state machine exists, for example when the step was skipped on start.
        /// </summary>
        public override void Update(float delta)
        {
            _stateFsm?.DoUpdate(delta);
        }
    }
}
