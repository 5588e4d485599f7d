/*
 * Reads four keys as a normalized two-axis joystick and evaluates them at most once per frame.
 */
using UnityEngine;
using System.Collections.Generic;

namespace FullMetalMonsters.UI
{
	public class VirtualKeyboardJoystick : IJoystick2Axis
	{
		private List<KeyboardBinding> _bindings;
		private int _lastFrame = 0;
		private Vector2 _result = Vector2.zero;

		public VirtualKeyboardJoystick(List<KeyboardBinding> bindings)
		{
			_bindings = bindings;
		}

		void UpdateState()
		{
			if(_lastFrame == Time.frameCount)
			{
				return;
			}
			_lastFrame = Time.frameCount;
			// The binding order is fixed as forward, backward, left, right, so the list needs at
			// least four entries.
			var forward = Input.GetKey(_bindings[0].Code) ? 1 : 0;
			var backward = Input.GetKey(_bindings[1].Code) ? -1 : 0;
			var left = Input.GetKey(_bindings[2].Code) ? -1 : 0;
			var right = Input.GetKey(_bindings[3].Code) ? 1 : 0;

			// Opposite keys cancel out, and a diagonal gives about 0.707 on each axis; the zero
			// vector normalizes to zero.
			_result = new Vector2(left + right, forward + backward).normalized;
		}

		public float XAxis
		{
			get
			{
				UpdateState();
				return _result.x;
			}
		}
		public float YAxis {
			get
			{
				UpdateState();
				return _result.y;
			}
		}
	}
}
