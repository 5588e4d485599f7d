/*
 * Base for effects, leaving Reserve, Play and Stop to subclasses and adding optional self-play. On
 * Awake with play-on-awake set, it builds params from its own transform, or attaches to it. A
 * non-looping, unattached effect then plays once and destroys its GameObject. A looping effect
 * replays from Update every _loopTime seconds. GetId draws from one static counter shared by all
 * effects.
 */
using UnityEngine;

namespace FullMetalMonsters
{
namespace FX
{
	public abstract class VisualEffect : MonoBehaviour, IVisualEffect
	{
		private static uint _idGen = 1;
	
		[SerializeField]
		private float _loopTime;
		[SerializeField]
		private bool _playOnAwake;
		[SerializeField]
		private bool _loop;
		[SerializeField]
		private bool _attachAsChild;
		private float _timePassed;
		private VisualEffectParams _param;

		public static uint GetId()
		{
			// Returns the current value and then increments, so the first id is 1.
			return _idGen++;
		}
		
		public abstract void Reserve(int count);

		public abstract void Play(VisualEffectParams parameters);
		
		public abstract void Stop(uint id);

		public void Awake()
		{
			if(_playOnAwake)
			{
				_param = new VisualEffectParams();
				_param.HoldLinks = false;
				_param.Velocity = Vector3.zero;
				if(_attachAsChild)
				{
					_param.TransformToAttach = transform;
				}
				else
				{
					_param.Direction = transform.forward;
					_param.Up = transform.up;
					_param.Position = transform.position;
				}
				// Id 0 is never produced by GetId, which starts at 1.
				_param.Id = 0; 
				if(!_loop && !_attachAsChild)
				{
					Play(_param);
					Destroy(gameObject);
				}
			}
		}

		public void Update()
		{
			if(_loop && _param != null)
			{
				_timePassed += Time.deltaTime;
				// A _loopTime at or near zero disables replaying.
				if(_loopTime > Mathf.Epsilon && _timePassed > _loopTime)
				{
					_param.Direction = transform.forward;
					_param.HoldLinks = false;
					_param.Position = transform.position;
					_param.Velocity = Vector3.zero;
					Play(_param);
					
					// Whole periods are subtracted, e.g. period 0.5 and 1.2 s passed leave 0.2, so
					// a long frame still plays only once.
					while(_timePassed > _loopTime)
					{
						_timePassed -= _loopTime;
					}
				}
			}
		}

		public virtual EffectInstance GetInstances(uint id)
		{
			return null;
		}	
	}
}
}
