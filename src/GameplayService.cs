/*
 * Runs the match clock. Begin creates an UpdateManager object whose Update, FixedUpdate and
 * FastUpdate callbacks drive the update, simulation and network-tick paths. Time.fixedDeltaTime is
 * set to one simulation step. Offline, each fixed step advances the simulation tick and the local
 * player tick together. Once a network provider is set, Update nudges Time.timeScale so the tick
 * count follows the server-derived tick, and FixedUpdate keeps the local player tick ahead of it.
 * End undoes the subscriptions and restores the time scale.
 */
using System;
using System.Diagnostics;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using UnityEngine;
using Application = UnityEngine.Application;
using Object = UnityEngine.Object;
using Time = UnityEngine.Time;
using Zenject;

public class GameplayService : Service
{
    private const uint LocalTicksWhenCountDownOnStartGame = 5;

    private readonly SimulationUpdateService _simulation;
    private readonly UpdateService _update;
    private readonly LateUpdateService _lateUpdate;
    private GameObject _go;
    private int _maxTicksPerUpdate = 10;
    private readonly GameLogicConfig _gameLogicConfig;
    private readonly GameState _gameState;
    private readonly MatchSettings _matchSettings;
    private Stopwatch _timer;
    private Stopwatch _networkTimer;
    private uint _networkTick;
    private float _step;

    public event Action<uint> OnNetworkUpdate;

    private IGameNetworkProvider _network;

    public bool AutoUpdate { private get; set; } = true;
    private int _lowFps;
    private int _highFps;

    [Inject]
    public GameplayService(SimulationUpdateService simulation, UpdateService update, GameLogicConfig gameLogicConfig, GameState state, MatchSettings matchSettings, ConfigService configService,
        LateUpdateService lateUpdate)
    {
        _simulation = simulation;
        _update = update;
        _lateUpdate = lateUpdate;
        _gameState = state;
        _gameLogicConfig = gameLogicConfig;
        _matchSettings = matchSettings;
        _lowFps = (int) configService.GetDesignFloat("LowFpsInQualitySettings", 30f);
        _highFps = (int) configService.GetDesignFloat("HighFpsInQualitySettings", 30f);
        _networkTimer = new Stopwatch();
        _networkTimer.Start();
        _networkTick = 0;
    }

    private float _countdownTime = 5f;
    /// <summary>
    /// Adds sync ticks and ping, scales by 1/10,000,000, divides by _step, and adds the fixed lead
    /// of 5. For example, with _step 0.05 and a scaled sum of 0.5, the shift is 10 and the result
    /// is 15.
    /// </summary>
    private uint CalculatedLocalTick()
    {
        var ticksShift = ((_network.ServerSyncTicks + _network.Ping) / 10000000f) / _step;
        return LocalTicksWhenCountDownOnStartGame + (uint) ticksShift;
    }

    /// <summary>
    /// Subtracts SimShift and half the ping from the sync ticks, scaled the same way. When that
    /// difference would not be positive it returns 1, so the uint cast never gets a negative value.
    /// Needs _network to be set.
    /// </summary>
    public uint CalculatedSimTick()
    {
        return _network.ServerSyncTicks > (_network.SimShift + _network.Ping * 0.5f)
            ? (uint) ((_network.ServerSyncTicks - _network.SimShift - _network.Ping * 0.5f) / 10000000f / _step)
            : 1;
    }

    /// <summary>
    /// Snaps SimulationTick straight to the server-derived tick instead of easing toward it.
    /// </summary>
    public void SetReconnectTime()
    {
        _timeWhenGameplayStarted = Time.timeSinceLevelLoad;
        _shift = TimePassed();
        _gameState.SimulationTick = CalculatedSimTick();
    }


    private float _timeWhenGameplayStarted;
    private float _shift;

    /// <summary>
    /// Low-FPS mode uses _lowFps and a vSync count of 2, and high mode uses _highFps and a count of
    /// 1.
    /// </summary>
    private void OnMatchSettingsChange()
    {
        Application.targetFrameRate = _matchSettings.IsLowFps ? _lowFps : _highFps;
        UnityEngine.QualitySettings.vSyncCount = _matchSettings.IsLowFps ? 2 : 1;
    }

    public override void Begin()
    {
        base.Begin();
        // The guard keeps repeated Begin calls from adding a second object and subscribing the
        // handlers twice.
        if (_go == null)
        {
            _go = new GameObject("UpdateManager");
            var monobehaviour = _go.AddComponent<UpdateManagerMonobehaviour>();
            monobehaviour.OnUpdate += Update;
            monobehaviour.OnFixedUpdate += FixedUpdate;
            monobehaviour.OnFastUpdate += FastUpdate;
        }

        _simulation.Begin();
        _update.Begin();
        _lateUpdate.Begin();

        QualitySettings.vSyncCount = 1;
        Application.targetFrameRate = _lowFps;
        _matchSettings.OnMatchSettingsChange += OnMatchSettingsChange;
        _step = 1f / _gameLogicConfig.SimulationFreq;
        Time.fixedDeltaTime = _step;
        _timer = new Stopwatch();
        _timer.Start();
        _timeWhenGameplayStarted = Time.timeSinceLevelLoad;
        // Runs last, so the match settings replace the vSync and frame-rate values set just above.
        OnMatchSettingsChange();
    }

    /// <summary>
    /// Network ticks come every tenth of a simulation step. Missed ticks are collapsed into one
    /// event. With _step 0.05 (5 ms per tick), 23 ms elapsed and _networkTick 3, it raises the
    /// event with 3 and leaves _networkTick at 5.
    /// </summary>
    private void FastUpdate()
    {
        if (_networkTimer.ElapsedMilliseconds > _networkTick * _step * 0.1f * 1000)
        {
            OnNetworkUpdate?.Invoke(_networkTick);
            while (_networkTimer.ElapsedMilliseconds > _networkTick * _step * 0.1f * 1000)
                _networkTick++;
        }
    }

    private void Update()
    {
        _update.Update(Time.deltaTime);
        if (_network == null)
            return;
        // The long casts keep the uint difference from wrapping. A drift of +6 ticks gives a time
        // scale of 1.4, and -9 gives 0.4, which is clamped to 0.5.
        if (Mathf.Abs((long) CalculatedSimTick() - _gameState.SimulationTick) > 1)
        {
            Time.timeScale = Mathf.Clamp(1 + ((long) CalculatedSimTick() - _gameState.SimulationTick) / 15f, 0.5f, 1.5f);
            return;
        }

        // Drift is at most one tick here, so normal speed returns and the tick is re-snapped.
        Time.timeScale = 1;
        SetReconnectTime();
    }

    private void FixedUpdate()
    {
        // SimulationTick and LocalPlayerTick change together under SamplersLock. The simulation
        // update then runs after the lock is released.
        lock (_gameState.SamplersLock)
        {
            _gameState.SimulationTick++;
            if (_network == null)
            {
                _gameState.LocalPlayerTick = _gameState.SimulationTick;
            }
            else
            {
                _gameState.LocalPlayerTick =
                    _gameState.SimulationTick + CalculatedLocalTick() - CalculatedSimTick();
                // Under uint arithmetic, a negative lead brings the result below SimulationTick.
                // That case re-snaps the tick and keeps at least the computed local tick.
                if (_gameState.LocalPlayerTick < _gameState.SimulationTick)
                {
                    SetReconnectTime();
                    _gameState.LocalPlayerTick = Math.Max(_gameState.LocalPlayerTick, CalculatedLocalTick());
                }
            }
        }

        _simulation.Update(_step);
    }

    public void SetNetworkUpdated(IGameNetworkProvider provider)
    {
        AutoUpdate = false;
        _network = provider;
    }
   
    public void SetCountdown(float countdown)
    {
        _countdownTime = countdown;
    }
    /// <summary>
    /// Online, returns seconds from the sync ticks. It falls back to the raw sync ticks when
    /// subtracting the shift and half the ping would not stay positive. Offline, returns stopwatch
    /// seconds since Begin.
    /// </summary>
    public float TimePassed()
    {
        return _network != null
            ? (_network.ServerSyncTicks > (_network.SimShift + _network.Ping * 0.5f)
                  ? _network.ServerSyncTicks - _network.SimShift - _network.Ping * 0.5f
                  : _network.ServerSyncTicks) / 10000000f
            : (float) _timer.Elapsed.TotalSeconds;
    }

    public override void End()
    {
        base.End();
        _simulation.End();
        _update.End();
        _lateUpdate.End();
        // Resets the time scale, because Update may have left it away from 1.
        Time.timeScale = 1f;
        if (_go != null)
        {
            var monobehaviour = _go.GetComponent<UpdateManagerMonobehaviour>();
            monobehaviour.OnUpdate -= Update;
            monobehaviour.OnFixedUpdate -= FixedUpdate;
            monobehaviour.OnFastUpdate -= FastUpdate;
            Object.Destroy(_go);
        }

        _matchSettings.OnMatchSettingsChange -= OnMatchSettingsChange;
    }
}
