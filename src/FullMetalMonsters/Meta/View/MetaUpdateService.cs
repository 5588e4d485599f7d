/*
 * Drives the simulation at a fixed rate. On Start it sets Unity's fixed timestep to one over the
 * configured frequency and begins the simulation.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Configs;
using UnityEngine;
using Zenject;


namespace FullMetalMonsters.Meta.View
{
    public class MetaUpdateService : MonoBehaviour
    {
        [Inject] private SimulationUpdateService _simulation;
        [Inject] private readonly GameLogicConfig _config;

        private float _step;

        private void Start()
        {
            // Example: a SimulationFreq of 50 gives a step of 0.02 s, and each FixedUpdate
            // advances the simulation by that step.
            _step = 1f / _config.SimulationFreq;
            Time.fixedDeltaTime = _step;
            _simulation?.Begin();
        }

        private void FixedUpdate()
        {
            _simulation?.Update(_step);
        }
    }
}
