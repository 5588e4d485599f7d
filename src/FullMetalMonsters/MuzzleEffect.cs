/*
 * Muzzle flash built on ComplexVisualEffect. Play tints and scales the params and plays the
 * instanced parts. It then plays each emittable part with its own velocity rotated into the muzzle
 * frame. Finally it emits smoke: one particle per configured smoke velocity plus a number of puffs
 * scattered in a cone. The shared params object is mutated throughout. Color, Size, Velocity and
 * the attach transform are restored, while Position, Direction and Up are left as last set.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FullMetalMonsters
{
namespace FX
{
	public class MuzzleEffect : ComplexVisualEffect
	{
		[SerializeField]
		private Color _colorMod = Color.white;
		[SerializeField]
		private float _sizeMod = 1;
		[SerializeField]
		private List<Vector3> _smokeParticlesVelocity = new List<Vector3>();
		[SerializeField]
		private List<Vector3> _muzzleVelocity = new List<Vector3>();
		[SerializeField]
		private float _diversityAngle = 45;
		[SerializeField]
		private float _maxRange = 5;
		[SerializeField]
		private float _maxSpeed = 50;
		[SerializeField]
		private float _minSpeed;
		[SerializeField]
		private ParticleSystem _smokeEmittableProvider;
		[SerializeField]
		private int _randomSmokeParticles = 10;

		protected override void PlayEmittable(VisualEffectParams parameters)
		{
			if(parameters.TransformToAttach != null)
			{
				parameters.Position = parameters.TransformToAttach.position;
				parameters.Direction = parameters.TransformToAttach.forward;
			}

			var v = parameters.Velocity;
			var muzzleRotation = parameters.TransformToAttach != null ? parameters.TransformToAttach.rotation : Quaternion.LookRotation(parameters.Direction, parameters.Up);

			// _muzzleVelocity is indexed in step with _emittableProviders and needs at least as
			// many entries.
			for(int i = 0; i < _emittableProviders.Count; i++)
			{
				// The local muzzle velocity is rotated into the muzzle frame and added to the
				// caller's velocity, e.g. identity rotation with (0,0,10) gives v + (0,0,10).
				parameters.Velocity = v + muzzleRotation * _muzzleVelocity[i];

				uint id = VisualEffectManager.Instance.GetProvider<EmittableVisualEffectProvider>(_emittableProviders[i]).Play(parameters);
				if(parameters.HoldLinks)
				{
					_particles.Add(new KeyValuePair<uint, uint>(parameters.Id, id));
				}
			}
			parameters.Velocity = v;
		}

		public override void Play(VisualEffectParams parameters)
		{
			Color oldColor = parameters.Color;
			parameters.Color = oldColor * _colorMod;
			Vector3 oldSize = parameters.Size;
			parameters.Size = parameters.Size * _sizeMod;
			PlayInstanced(parameters);
			// Captured after PlayInstanced; PlayEmittable restores Velocity itself before
			// returning.
			Vector3 oldVel = parameters.Velocity;
			PlayEmittable(parameters);
			Quaternion rotation = Quaternion.identity;
			Transform oldTransform = parameters.TransformToAttach;
			if(parameters.TransformToAttach != null)
			{
				parameters.Position = parameters.TransformToAttach.position;
				parameters.Up = oldTransform.up;
				rotation = oldTransform.rotation;
				// Smoke is emitted unattached at the muzzle position; the transform is put back
				// after the loops.
				parameters.TransformToAttach = null;
			}
			else
			{
				rotation = Quaternion.LookRotation(parameters.Direction, parameters.Up);
			}
			
			Vector3 pos = parameters.Position;
			for(int i = 0; i < _smokeParticlesVelocity.Count; i++)
			{
				parameters.Velocity = rotation * _smokeParticlesVelocity[i];
				VisualEffectManager.Instance.GetProvider<EmittableVisualEffectProvider>(_smokeEmittableProvider).Play(parameters);
			}
			for(int i = 0; i < _randomSmokeParticles; i++)
			{
				// Random up vector made by turning Up around Direction by 0 to 360 degrees.
				Vector3 up = Quaternion.AngleAxis(Random.Range(0f, 360f), parameters.Direction) * parameters.Up;
				// Tilts Direction by up to _diversityAngle around an axis perpendicular to it and
				// then scales it by a random distance up to _maxRange. With 45 and 5, every puff
				// lands within a 45 degree cone, at most 5 units out.
				Vector3 pos1 = Quaternion.AngleAxis(Random.Range(0, _diversityAngle), Vector3.Cross(up, parameters.Direction)) * parameters.Direction * Random.Range(0, _maxRange); 
				// Velocity points along the offset and grows with its length, so a puff at
				// distance 0 gets no velocity.
				parameters.Velocity = pos1 * Random.Range(_minSpeed, _maxSpeed);
				parameters.Position = pos1 + pos;
				VisualEffectManager.Instance.GetProvider<EmittableVisualEffectProvider>(_smokeEmittableProvider).Play(parameters);
			
			}
			if(oldTransform != null)
			{
				parameters.TransformToAttach = oldTransform;
			}
			parameters.Velocity = oldVel;
			parameters.Color = oldColor;
			parameters.Size = oldSize;
		}

		public override void Stop(uint id)
		{
			StopInstanced(id);
			StopEmittable(id);
		}
	}
}
}
