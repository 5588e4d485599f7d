/*
 * Combines several effect sources into one effect: instanced effect prefabs and particle systems,
 * each resolved in Awake to a shared provider from VisualEffectManager. Play and Stop pass the
 * same params or id to every resolved provider. When HoldLinks is set, each id a provider returns
 * is recorded against the caller's Id. Until Awake has filled the provider lists, Play and Stop
 * reach no provider, and Reserve goes through the manager instead.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FullMetalMonsters
{
namespace FX
{
	public class ComplexVisualEffect : VisualEffect
	{
		[SerializeField]
		protected List<EffectInstance> _instancedEffects = new List<EffectInstance>(); 
		[SerializeField]
		protected List<ParticleSystem> _emittableEffects = new List<ParticleSystem>();
		[SerializeField]
		private int _inactiveEffectsToCreate;

		protected List<IVisualEffectProvider> _instancedProviders = new List<IVisualEffectProvider>();
		protected List<ParticleSystem> _emittableProviders = new List<ParticleSystem>();
		/// <summary>
		/// Pairs of (caller's Id, id returned by a provider); a pair is added only when HoldLinks
		/// is set.
		/// </summary>
		protected List<KeyValuePair<uint, uint>> _particles = new List<KeyValuePair<uint, uint>>();

		public override void Stop(uint id)
		{
			StopInstanced(id);
			StopEmittable(id);
		}

		public override void Play(VisualEffectParams parameters)
		{
			PlayInstanced(parameters);
			PlayEmittable(parameters);
		}

		protected void PlayInstanced(VisualEffectParams parameters)
		{
			// Instanced effects never attach, so the attach transform is cleared while they play
			// and put back afterwards.
			var transformToAttach = parameters.TransformToAttach;
			parameters.TransformToAttach = null;
			for(int i = 0; i < _instancedProviders.Count; i++)
			{
				// The cast holds because Awake only adds results of
				// GetProvider<InstancedVisualEffectProvider>.
				uint id = ((InstancedVisualEffectProvider)(_instancedProviders[i])).Play(parameters);
				if(parameters.HoldLinks)
				{
					_particles.Add(new KeyValuePair<uint, uint>(parameters.Id, id));
				}
			}
			parameters.TransformToAttach = transformToAttach;
		}

		protected virtual void PlayEmittable(VisualEffectParams parameters)
		{
			for(int i = 0; i < _emittableProviders.Count; i++)
			{
				// Emittable sources are kept as ParticleSystem and looked up on every call; the
				// manager caches by source, so each lookup returns the same provider.
				uint id = VisualEffectManager.Instance.GetProvider<EmittableVisualEffectProvider>(_emittableProviders[i]).Play(parameters);
				if(parameters.HoldLinks)
				{
					_particles.Add(new KeyValuePair<uint, uint>(parameters.Id, id));
				}
			}
		}

		public override void Reserve(int count)
		{
			// One more than requested is reserved, e.g. a request for 10 reserves 11.
			count++;
			// Before Awake has resolved providers, or when none resolved, reserving goes through
			// the manager, which also creates the providers. Example: 2 inactive, 3 effects and
			// count 11 give ratio 2/5 = 0.4 and lag floor(4.4) = 4, so each provider reserves 4/3
			// + 1 = 2. With no effects the loops are empty, so lag/effectsCount is never
			// evaluated.
			if(_instancedProviders.Count == 0 && _emittableProviders.Count == 0)
			{
				var effectsCount = _instancedEffects.Count + _emittableEffects.Count;
				var lagRatio = _inactiveEffectsToCreate / (effectsCount + (float)_inactiveEffectsToCreate);
				var lag = Mathf.FloorToInt(count * lagRatio);
				
				foreach(var effect in _instancedEffects)
				{
					VisualEffectManager.Instance.GetProvider<InstancedVisualEffectProvider>(effect).Reserve(lag / effectsCount + 1, true);
				}
				foreach(var effect in _emittableEffects)
				{
					VisualEffectManager.Instance.GetProvider<EmittableVisualEffectProvider>(effect).Reserve(lag / effectsCount + 1, true);
				}
			}
			else
			{
				for(int i = 0; i < _instancedProviders.Count; i++)
				{
					(_instancedProviders[i] as InstancedVisualEffectProvider).Reserve(count);
				}
				for(int i = 0; i < _emittableProviders.Count; i++)
				{
					VisualEffectManager.Instance.GetProvider<EmittableVisualEffectProvider>(_emittableProviders[i]).Reserve(count);
				}
			}
		}

		public void Awake()
		{
			// Sources whose provider lookup yields null are skipped, so list indices need not
			// match the serialized lists.
			foreach(var effect in _instancedEffects)
			{
				var item = VisualEffectManager.Instance.GetProvider<InstancedVisualEffectProvider>(effect);
				if(item != null)
					_instancedProviders.Add(item);
			}
			foreach(var effect in _emittableEffects)
			{
				if(VisualEffectManager.Instance.GetProvider<EmittableVisualEffectProvider>(effect) != null)
					_emittableProviders.Add(effect);
			}
			// Runs last so that a play-on-awake in the base class already sees the filled provider
			// lists.
			base.Awake();
		}

		/// <summary>
		/// Returns the first non-null instance found among instanced providers; emittable providers
		/// are not searched.
		/// </summary>
		public override EffectInstance GetInstances(uint id)
		{
			foreach(var provider in _instancedProviders)
			{
				var val = provider.GetInstance(id);
				if(val != null)
					return val;
			}
			return null;
		}

		public void StopInstanced(uint id)
		{
			for(int i = 0; i < _instancedProviders.Count; i++)
			{
				(_instancedProviders[i] as InstancedVisualEffectProvider).Stop(id);
			}
		}
		
		public void StopEmittable(uint id)
		{
			for(int i = 0; i < _emittableProviders.Count; i++)
			{
				VisualEffectManager.Instance.GetProvider<EmittableVisualEffectProvider>(_emittableProviders[i]).Stop(id);
			}
		}
		
	}
}
}
