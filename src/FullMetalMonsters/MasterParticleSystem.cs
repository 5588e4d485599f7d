/*
 * Wraps one shared particle system that others emit into, keeping its GameObject active only while
 * it holds particles. Emitting into an empty system reactivates it, and LateUpdate deactivates it
 * once it empties. AttachSystem must be called before Start, which reads MasterSystem.
 */
using UnityEngine;

namespace FullMetalMonsters
{
namespace FX
{
	public class MasterParticleSystem : MonoBehaviour
	{
		public ParticleSystem MasterSystem {get; private set;}

		public void AttachSystem(ParticleSystem sys)
		{
			MasterSystem = sys;
		}

		public void Emit(int count)
		{
			if(MasterSystem.particleCount == 0)
				gameObject.SetActive(true);
			MasterSystem.Emit(new ParticleSystem.EmitParams(), count);
		}

		public void Emit(ref ParticleSystem.Particle part)
		{
			if(MasterSystem.particleCount == 0)
				gameObject.SetActive(true);
			MasterSystem.Emit(part);
		}

		private void Start()
		{
			MasterSystem.Emit(1);
			MasterSystem.Clear();
			// Unparents while keeping the world pose.
			transform.SetParent(null, true);
		}

		private void LateUpdate()
		{
			if(MasterSystem.particleCount == 0)
				gameObject.SetActive(false);
		}

	}
}
}
