/*
 * A drag area that acts as a two-axis joystick for looking around and tells registered listeners
 * when dragging begins and ends.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Core;
using UnityEngine;
using UnityEngine.EventSystems;

namespace FullMetalMonsters.UI
{
	public class ViewPane : MonoBehaviour, IJoystick2Axis, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
	{
		/// <summary>
		/// Scales the axes separately; the defaults make horizontal drags four times stronger than
		/// vertical ones.
		/// </summary>
		[SerializeField] private Vector2 _sensitivity = new Vector2(400,100);
		[SerializeField] private AnimationCurve _sensitivityCurve;

		public float XAxis { get; private set; }
		public float YAxis { get; private set; }

		private bool _dragged = false;

		private readonly HashSet<IViewPaneListener> _listeners = new HashSet<IViewPaneListener>();

		public void OnDrag(PointerEventData eventData)
		{
			EvaluateDelta(eventData);
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			EvaluateDelta(eventData);
			foreach(var listener in _listeners)
			{
				listener.OnBeginDrag();
			}
		}

		void EvaluateDelta(PointerEventData eventData)
		{
            // The pixel delta is taken as a fraction of the screen size. For example, 19.2 px on a
            // 1920-wide screen is 0.01, which with a curve value of 1 and sensitivity 400 gives an
            // XAxis of 4.
            float _xAxis = eventData.delta.x / Screen.width;
            float _yAxis = eventData.delta.y / Screen.height;
            float magnitude = Mathf.Sqrt(_xAxis * _xAxis + _yAxis * _yAxis);
            float curveScale = _sensitivityCurve.Evaluate(magnitude);

            XAxis = curveScale * _xAxis * _sensitivity.x;
            YAxis = curveScale * _yAxis * _sensitivity.y;
			_dragged = true;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			XAxis = 0;
			YAxis = 0;
			foreach (var listener in _listeners)
			{
				listener.OnEndDrag();
			}
		}

		public IDisposable AddListener(IViewPaneListener listener)
		{
			_listeners.Add(listener);
			// The returned handle removes the listener. The set ignores duplicate adds.
			return DisposableExt.Create(() => _listeners.Remove(listener));
		}

		public void Update()
		{
			// The axes hold their values only for a frame that received a drag event, so a finger
			// that stops moving reads zero.
			if(_dragged == false)
			{
				XAxis = 0;
				YAxis = 0;
			}
			_dragged = false;
		}

		/// <summary>
		/// A press alone already notifies listeners, so a press followed by a drag sends
		/// OnBeginDrag twice.
		/// </summary>
		public void OnPointerDown(PointerEventData eventData)
		{
			foreach (var listener in _listeners)
			{
				listener.OnBeginDrag();
			}
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			foreach(var listener in _listeners)
			{
				listener.OnEndDrag();
			}
		}
	}
}
