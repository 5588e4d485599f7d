/*
 * Shows a loading screen while a gameplay session's scenes load, one after another. The screen's
 * properties are bound to the UI and raise change notifications only when a value really changes.
 * LoadScenes first loads the location scene alone, then adds the objective scene and the Gameplay,
 * Match and BattleHudUI scenes on top of it. Each load's 0–1 progress is mapped into a fixed band
 * of one overall 0–1 bar, so the bar rises across the whole sequence. When the load is networked,
 * the network service is told once every scene is in.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Meta;
using FullMetalMonsters.Meta.Ui;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityWeld.Binding;
using Zenject;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using Utils = FullMetalMonsters.Core.Utils;

namespace FullMetalMonsters.UI
{
    public class GameplayLoader : ViewModelMonoBehaviour
    {
        /// <summary>
        /// Supplied by Zenject injection and used only when LoadScenes runs with isNetwork set.
        /// </summary>
        [Inject]
        private NetworkService _network;

        [Binding, UsedImplicitly]
        public bool IsLoadingVisible
        {
            get { return _isLoadingVisible; }
            set
            {
                // The equality check stops a rewrite of the same value from sending a change
                // notification to the bound UI.
                if (value == _isLoadingVisible) return;
                _isLoadingVisible = value;
                OnPropertyChanged("IsLoadingVisible");
            }
        }
        [Binding, UsedImplicitly]
        public float Progress
        {
            get
            {
                return _progress;
            }
            private set
            {
                if (value.Equals(_progress)) return;
                _progress = value;
                OnPropertyChanged("Progress");
            }
        }
        [Binding, UsedImplicitly]
        public string ProgressText
        {
            get
            {
                return _progressText;
            }
            private set
            {
                if (value == _progressText) return;
                _progressText = value;
                OnPropertyChanged("ProgressText");
            }
        }

        [Binding, UsedImplicitly]
        public string MapName
        {
            get { return _mapName; }
            private set
            {
                if (value == _mapName) return;
                _mapName = value;
                OnPropertyChanged("MapName");
            }
        }

        [Binding, UsedImplicitly]
        public string GameModeName
        {
            get { return _gameModeName; }
            private set
            {
                if (value == _gameModeName) return;
                _gameModeName = value;
                OnPropertyChanged("GameModeName");
            }
        }

        [Binding, UsedImplicitly]
        public string TimeInMatchMaking
        {
            get { return _timeInMatchMaking; }
            set
            {
                if (value == _timeInMatchMaking) return;
                _timeInMatchMaking = value;
                OnPropertyChanged("TimeInMatchMaking");
            }
        }
        [Binding, UsedImplicitly]
        public string AverageWaitingTime
        {
            get { return _averageWaitingTime; }
            set
            {
                if (value == _averageWaitingTime) return;
                _averageWaitingTime = value;
                OnPropertyChanged("AverageWaitingTime");
            }
        }


        [Binding, UsedImplicitly]
        public bool IsControlsVisible
        {
            get { return _isControlsVisible; }
            set
            {
                if (value == _isControlsVisible) return;
                _isControlsVisible = value;
                OnPropertyChanged("IsControlsVisible");
            }
        }


        private string _progressText = string.Empty;
        private string _mapName = string.Empty;
        private string _gameModeName = string.Empty;
        private float _progress;
        private bool _isLoadingVisible;

        private string _timeInMatchMaking;
        private string _averageWaitingTime;
        private bool _isControlsVisible;

        /// <summary>
        /// Every progress report also turns the loading view on, so the first report is enough to
        /// show it. The text is the fraction as a whole percent: 0.456 becomes "46 %".
        /// </summary>
        protected void ReportProgress(float progress)
        {
            IsLoadingVisible = true;
            Progress = progress;
            ProgressText = $"{progress * 100:F0} %";
        }

        /// <summary>
        /// Runs as a coroutine, so it only does its work when started or yielded by Unity. The
        /// order matters: the first load is Single and so unloads every scene loaded before it, and
        /// the later loads are Additive on top of it. Overall bands are 0–0.45, 0.45–0.5, 0.5–0.55,
        /// 0.55–0.6 and 0.6–1.0.
        /// </summary>
        public IEnumerator LoadScenes(string locationName, MatchObjective objective, bool isNetwork)
        {
            Debug.Log("public IEnumerator LoadScenes(string locationName, MatchObjective objective, bool isNetwork)");
            MapName = locationName;
            Debug.Log($"MapName = {MapName}");
            GameModeName = objective.ToString();
            Debug.Log($"GameModeName = {GameModeName}");
            // The location scene takes the first 45 % of the bar, so halfway through it the bar
            // shows 0.225.
            yield return Utils.LoadScene(locationName, LoadSceneMode.Single, (p => ReportProgress(p * 0.45f)));
            yield return new WaitForEndOfFrame();
            // Endless uses the "_FFA" scene; other objectives use their enum name, e.g. "Arena"
            // plus a mode gives "Arena_" plus that name.
            string objType = objective == MatchObjective.Endless ? locationName + "_FFA" : locationName + "_" + objective;
            // The objective scene fills 0.45 to 0.5. At p = 0.4, for example, the bar shows 0.4 *
            // 0.05 + 0.45 = 0.47.
            yield return Utils.LoadScene(objType, LoadSceneMode.Additive, (p => ReportProgress(p * 0.05f + 0.45f)));
            yield return new WaitForEndOfFrame();
            yield return Utils.LoadScene("Gameplay", LoadSceneMode.Additive, (p => ReportProgress(p * 0.05f + 0.5f)));
            yield return new WaitForEndOfFrame();
            yield return Utils.LoadScene("Match", LoadSceneMode.Additive, (p => ReportProgress(p * 0.05f + 0.55f)));
            yield return new WaitForEndOfFrame();
            // The HUD scene has the largest band. At p = 0.5 the bar reads 0.5 * 0.4 + 0.6 = 0.8,
            // shown as "80 %"; at p = 1 it reaches exactly 1.
            yield return Utils.LoadScene("BattleHudUI", LoadSceneMode.Additive, (p => ReportProgress(p * 0.4f + 0.6f)));
            // The network service hears of the loaded location only after all five loads have
            // finished.
            if (isNetwork)
            {
                _network.LocationLoaded();
            }
            yield return new WaitForEndOfFrame();
        }
    }
}
