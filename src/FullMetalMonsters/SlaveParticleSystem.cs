/*
 * Feeds particles into a shared MasterParticleSystem. Setup picks a mode from the master's
 * emission. In burst mode the local system is destroyed, and Init emits the burst straight on the
 * master at this object's position. Otherwise the local system keeps running, and each LateUpdate
 * moves its live particles into the master and clears them. Setup must run before Init and
 * LateUpdate, which read the fields it sets.
 */
using UnityEngine;

namespace FullMetalMonsters
{
namespace FX
{
	public class SlaveParticleSystem : MonoBehaviour
	{
		public bool IsBurst()
		{
			return _isBurst;
		}
		private bool _isBurst = false;
		private MasterParticleSystem _master;
		private ParticleSystem _system;
		private ParticleSystem.Particle[] _particles;

		public void Setup(ParticleSystem sys, MasterParticleSystem masterSys)
		{
			_master = masterSys;
			_system = sys;

			var emmit = _master.MasterSystem.emission;

			// Burst mode means a constant rate of at most 0.001 particles per second and exactly
			// one burst.
			if((emmit.rateOverTime.mode == ParticleSystemCurveMode.Constant ) && (emmit.rateOverTime.constantMin <= 0.001f) && (emmit.burstCount == 1))
				_isBurst = true;

			if(_isBurst)
			{
				Destroy(_system);
				_system = null;
				_particles = null;
			}
			else
			{
				_system.gameObject.SetActive(true);
				// Buffer sized to maxParticles so GetParticles can return every live particle.
				_particles = new ParticleSystem.Particle[_system.main.maxParticles];
			}

		}

		private void LateUpdate()
		{
			if(_isBurst) 
				return;
			
			var partCount = _system.GetParticles(_particles);
			if(partCount > 0)
			{
				for(int i = 0; i < partCount; i++)
				{
					_master.Emit(ref _particles[i]);
				}
				// Clears only this system, without children, so the copied particles are not moved
				// again next frame.
				_system.Clear(false);
			}
		}

		private bool _prewarmed;

		public void Init(Color color, float particlesCountMultiplier)
		{
			if(_isBurst)
			{
				var main = _master.MasterSystem.main;
				main.startColor = color;

				var emmit = _master.MasterSystem.emission;
				_master.transform.position = transform.position;

				var bursts = new ParticleSystem.Burst[emmit.burstCount];
				emmit.GetBursts(bursts); 
				
				// Count is the first burst's maxCount times the multiplier, at least 1, e.g. 30 ×
				// 0.5 gives 15 and 1 × 0.2 gives 1.
				_master.Emit((int)(Mathf.Max(bursts[0].maxCount * particlesCountMultiplier, 1)));
			}
			else
			{
				var main = _system.main;
				main.startColor = color;
				if(_system.GetComponent<Renderer>() != null)
					Destroy(_system.GetComponent<Renderer>());//attempt to optimise here

				// A prewarmed system restarts with a new random seed and is simulated for one
				// start lifetime before playing again.
				if(_prewarmed)
				{
				_system.Clear();
				_system.Stop();
				_system.randomSeed = (uint)UnityEngine.Random.Range(0, int.MaxValue);
				_system.Simulate(_system.main.startLifetime.constant);
				_system.time = -0.0001f;
				_system.Play();
				}



				var em = _system.emission;
				em.enabled = true;
			}
		}
		
		/// <summary>
		/// In burst mode _system is null and this does nothing.
		/// </summary>
		public void StopEmission()
		{
			if(_system != null)
			{
				var em = _system.emission;
				em.enabled = false;
			}
		}

		public void SetPrewarmed()
		{
			_prewarmed = true;
		}
		
	} 
}
}
