/*
 * Clears the required TrailRenderer each time the object is enabled, so it drops trail points from
 * before it was disabled.
 */
using UnityEngine;

namespace FullMetalMonsters
{
namespace FX
{
	[RequireComponent(typeof(TrailRenderer))]
	public class TrailController : MonoBehaviour
	{

		private TrailRenderer _trail;

		public void Awake()
		{
			_trail = GetComponent<TrailRenderer>();
		}

		public void OnEnable()
		{
			_trail.Clear();
		}
	}
}
}
