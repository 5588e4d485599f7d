/*
 * Binds the spawned hangar dino's info and left/right browsing arrows for the UI. On enable it
 * subscribes to profile and spawn events, loads the hangar dino list from the store service, and
 * finds the index of the dino currently spawned. The arrow flags come from that index and the list
 * size. Clicking an arrow moves the index, clamps it to the list, refreshes the flags and asks the
 * spawn to show that dino, while Level, Type and Name read straight from the spawned dino's data.
 */
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Store;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.Meta.View
{

    [Binding]
    public class EquipmentSwitchPanel : ViewModelMonoBehaviour
    {
        [Inject] private IProfileProvider _profileProvider;
        [Inject] private IStoreService _storeService;
        [Inject] private ConfigService _config;

        private HangarDinoSpawn _dinoSpawn;
        private HangarStoreViewModel _storeViewModel;
        private int _maxStorePriority;
        private int _hangerDinoCount;
        private int _currentDinoIndex = 0;

        [Binding]
        public string Level
        {
            get
            {
                return _dinoSpawn.DinoPrice.GetInstance().GetData().Level.ToString();
            }
        }

        [Binding]
        public string Type
        {
            get
            { 
                return _dinoSpawn.DinoPrice.GetInstance().GetData().TypeLid;
            }
        }

        [Binding]
        public string Name
        {
            get
            {
                return _dinoSpawn.DinoPrice.GetInstance().GetData().LidName;
            }
        }

        private string _level, _type, _name;

        [Inject]
        public void InjectHangarDinoSpawn(HangarDinoSpawn dinoSpawn, HangarStoreViewModel hangarStoreViewModel)
        {
            _dinoSpawn = dinoSpawn;
            _storeViewModel = hangarStoreViewModel;
        }


        private bool _haveLeftButton;
        private bool _haveRightButton;

        [Binding]
        public bool HaveLeftButton => _haveLeftButton;

        [Binding]
        public bool HaveRightButton => _haveRightButton;

        private List<IStoreDinoEntity> _dinoList;

        private void OnEnable()
        {
            _profileProvider.ProfileUpdated += UpdateListArrowButton;
            _dinoSpawn.OnDinoSpawn += UpdateListArrowButton;
            _dinoList = _storeService.GetDinoPrices(FilterType.Hangar);
            // If several entries share the spawned dino's Hangar, the loop keeps the last match;
            // with no match, the index keeps its previous value.
            for (int i = 0;i < _dinoList.Count; i++){
                if (_dinoList[i].Hangar == _dinoSpawn.DinoPrice.Hangar)
                    _currentDinoIndex = i;
            }
            UpdateListArrowButton();
        }

        /// <summary>
        /// Adapter that lets ProfileUpdated, which passes a PlayerProfile, reuse the parameterless
        /// refresh.
        /// </summary>
        private void UpdateListArrowButton(PlayerProfile obj)
        {
            UpdateListArrowButton();
        }

        private void OnDisable()
        {
            _dinoSpawn.OnDinoSpawn -= UpdateListArrowButton;
            _profileProvider.ProfileUpdated -= UpdateListArrowButton;
        }

        public void UpdateListArrowButton()
        {

            _haveLeftButton = _currentDinoIndex > 0;
            // With 3 dinos at index 2, this is 2 < 2, which is false, so the right arrow hides; a
            // null list makes the lifted comparison false as well.
            _haveRightButton = _currentDinoIndex < _dinoList?.Count - 1 ;

            ApplyChanges();
        }

        [Binding]
        public void OnLeftButtonClick()
        {
            _currentDinoIndex--;
            // Clamping keeps the index inside the list: at index 0 a left click gives -1, which is
            // clamped back to 0, so the same dino is shown again.
            _currentDinoIndex = Mathf.Clamp(_currentDinoIndex, 0, _dinoList.Count - 1);
            UpdateListArrowButton();
            var newDino = _dinoList[_currentDinoIndex];
            _dinoSpawn.ShowDino(newDino);
        }

        [Binding]
        public void OnRightButtonClick()
        {
            _currentDinoIndex++;
            _currentDinoIndex = Mathf.Clamp(_currentDinoIndex, 0, _dinoList.Count - 1);
            UpdateListArrowButton();
            var newDino = _dinoList[_currentDinoIndex];
            _dinoSpawn.ShowDino(newDino);
        }

        private void ApplyChanges()
        {
            this.AllProperiesChange();
        }
    }
}
