/*
 * Lazily created singleton that caches one provider per source object, keyed by its instance id.
 * For a particle system it instantiates a copy, adds an emittable provider wired to it, emits and
 * clears one particle, starts it and hides it. For an effect prefab it creates a bare GameObject
 * with an instanced provider. ProviderRemoved drops a cache entry so the next request rebuilds it.
 * OnDestroy clears the static reference so Instance makes a new manager.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FullMetalMonsters
{
namespace FX
{
	public class VisualEffectManager : MonoBehaviour
	{
		public static VisualEffectManager Instance
		{
			get
			{
				if(_instance == null)
				{
					_instance = new GameObject("EffectsManager").AddComponent<VisualEffectManager>();
				}
				return _instance;
			}
		}

		private static VisualEffectManager _instance;
		
		private readonly Dictionary<int, VisualEffectProvider> _providers = new Dictionary<int, VisualEffectProvider>();

		public void OnDestroy()
		{
			_instance = null;
		}
		
		public static void ProviderRemoved(VisualEffectProvider provider)
		{
			if(_instance == null)
				return;
			foreach(var p in _instance._providers)
			{
				if(p.Value == provider)
				{
					// Breaking right after Remove is required; continuing to enumerate a
					// Dictionary after changing it throws InvalidOperationException.
					_instance._providers.Remove(p.Key);
					break;
				}
			}
		}

		public T GetProvider<T>(ParticleSystem ps) where T : EmittableVisualEffectProvider
		{
			VisualEffectProvider provider = null; 
			// Keyed by the source's id, not the copy's, so repeated calls with one source return
			// one provider.
			if(!_providers.TryGetValue(ps.GetInstanceID(), out provider))
			{
				var copy = Instantiate(ps.gameObject).GetComponent<ParticleSystem>();

				provider = copy.gameObject.AddComponent<EmittableVisualEffectProvider>();
				(provider as EmittableVisualEffectProvider).SetEmitter(copy);

				copy.Emit(1);
				copy.Clear();
				copy.Play();

				_providers.Add(ps.GetInstanceID(), provider);
				
				provider.gameObject.hideFlags = HideFlags.HideInHierarchy; 
			}
			// Yields null if the cached provider is not a T.
			return provider as T;
		}

		public T GetProvider<T>(EffectInstance effect) where T : InstancedVisualEffectProvider
		{
			VisualEffectProvider provider = null; 
			if(!_providers.TryGetValue(effect.GetInstanceID(), out provider))
			{
				provider = new GameObject().AddComponent<InstancedVisualEffectProvider>();
				(provider as InstancedVisualEffectProvider).SetEffectPrefab(effect);
				_providers.Add(effect.GetInstanceID(), provider);
				provider.gameObject.hideFlags = HideFlags.HideInHierarchy; 
			}
			return provider as T;
		}

	}
}
}
