/*
 * A quality property that switches Unity's built-in quality level to the index in
 * UnityQualityLevel.
 */
using System;
using UnityEngine;

namespace Quality
{
	[Serializable]
	public class UnityProperty : QualityProperty
	{
		[Range( 0, 5 )]
		public int UnityQualityLevel;

		#region Overrides

		public override void Apply ()
		{
			// With applyExpensiveChanges set to false, Unity skips expensive changes such as
			// anti-aliasing during this switch.
			UnityEngine.QualitySettings.SetQualityLevel( UnityQualityLevel, applyExpensiveChanges: false );
		}

		#endregion Overrides
	}
}
