/*
 * Adjusts the quality level at run time from the measured frame rate. Begin starts the base
 * manager and then a coroutine that runs once per frame while IsRunning holds. Each frame it
 * compares the injected counter's Fps with the Runtime settings' MinFps and MaxFps. When the rate
 * stays outside that band for longer than TimeToStartChange, CurrentLevel is lowered or raised by
 * a step that shrinks whenever the direction reverses. Nothing changes while Settings is null or
 * IsFreezed is set.
 */
using System.Collections.Generic;
using Facebook.Unity;
using FullMetalMonsters.Core;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Quality
{
    public class DeviceQualityManager : QualityManager
    {

        private readonly IFpsCounter _fpsCounter;
        private readonly CoroutineRunner _runner;

        /// <summary>
        /// Time.time when the rate was first seen outside the band, or -1 when no change is
        /// pending. TimeFromStart reads it to measure how long the rate has been bad or good.
        /// </summary>
        private float _changeTime = -1f;

        public DeviceQualityManager(IResourceFactory factory, IFpsCounter fpsCounter, CoroutineRunner runner, ISettingsStorage settingsStorage) 
            : base(factory, settingsStorage)
        {
            _fpsCounter = fpsCounter;
            _runner = runner;
        }

        public override void Begin()
        {
            base.Begin();
            // The loop ends as soon as IsRunning is false, so this coroutine must start while the
            // manager is running.
            _runner.Start(CheckFpsCorutine());
        }
        

        private System.Collections.IEnumerator CheckFpsCorutine()
        {
            // Step size. It is read from ChangePresetValue on first use and re-read only while it
            // is zero or below. After that it only shrinks on reversals.
            float changeRuntimeValue = -1f;
            bool lastChangeIsIncrease = false;
            bool lastChangeIsDecrease = false;

            
            while (IsRunning)
            {
                // Yielding at the top limits the loop to one check per frame.
                yield return null;

                if (Settings == null || IsFreezed)
                    continue;

                if (changeRuntimeValue <=0)
                    changeRuntimeValue = Settings.Runtime.ChangePresetValue;

                if (_fpsCounter.Fps <= Settings.Runtime.MinFps)
                {
                    // A change needs the rate to have been out of band for more than
                    // TimeToStartChange seconds. Until then, the first bad frame only records
                    // _changeTime.
                    if (TimeFromStart > Settings.Runtime.TimeToStartChange)
                    {
                        //if bad then good,
                        if(lastChangeIsIncrease)
                            changeRuntimeValue *= 0.2f;
                        // Reversal damping example: with a step of 1, a raise followed by a drop
                        // makes the drop 0.2. A raise after that halves the step to 0.1.
                        CurrentLevel = CurrentLevel - changeRuntimeValue;
                        // Resetting the timer makes TimeFromStart 0, so the next change needs a
                        // fresh full wait after the rate is again seen out of band.
                        _changeTime = -1;
                        lastChangeIsDecrease = true;
                        lastChangeIsIncrease = false;
                    }
                    else if (_changeTime < 0f)
                        _changeTime = Time.time;
                }
                else if (_fpsCounter.Fps >= Settings.Runtime.MaxFps)
                {
                    if (TimeFromStart > Settings.Runtime.TimeToStartChange)
                    {
                        //if good then bad
                        if(lastChangeIsDecrease)
                            changeRuntimeValue *= 0.5f;
                        CurrentLevel = CurrentLevel + changeRuntimeValue;
                        _changeTime = -1;

                        lastChangeIsDecrease = false;
                        lastChangeIsIncrease = true;
                    }
                    else if (_changeTime < 0f)
                        _changeTime = Time.time;
                }
                else
                {
                    // Back inside the band, the pending timer is cleared so that short dips do not
                    // add up.
                    _changeTime = -1;
                }

            }
        }

        private float TimeFromStart
        {
            get
            {
                // With no pending timer this reads as zero seconds, which never exceeds a
                // non-negative TimeToStartChange.
                if (_changeTime < 0)
                    return 0;

                return Time.time - _changeTime; 
            }
        }

    }
}
