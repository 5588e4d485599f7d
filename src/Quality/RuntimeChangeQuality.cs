/*
 * Holds frames-per-second bounds, a start delay and a step size for changing quality at runtime,
 * saved with Unity serialization.
 */
using System;
using UnityEngine.Serialization;

namespace Quality
{
	[Serializable]
	public class RuntimeChangeQuality
	{
		/// <summary>
		/// FormerlySerializedAs lets Unity load values stored under the underscored field names.
		/// </summary>
		[FormerlySerializedAs("_minFps")]
		public float MinFps = 20;
		[FormerlySerializedAs( "_maxFps" )]
		public float MaxFps = 25;
		[FormerlySerializedAs( "_timeToStartChange" )]
		public float TimeToStartChange = 1f;
		[FormerlySerializedAs( "_changePresetValue" )]
		public float ChangePresetValue = 0.1f;
	}
}
