using UnityEngine;

namespace FullMetalMonsters
{
	/// <summary>
	/// Loaded through ConfigScriptableObject, so one shared cached instance serves every caller.
	/// </summary>
	public class HangarControlsSettings: ConfigScriptableObject<HangarControlsSettings>
	{
		// frozen mech pitch up orientation on hangar
		public bool FreezeUp;

		// max pitch and horizontal turn on hangar
		public Vector2 AnglesRestriction = new Vector2(-30, 30);

		// min and max allowed zoom on hangar
		public Vector2 DistanceRestriction = new Vector2(-15, -5);

		// horizontal sensitivity
		[Range(-1f, 1f)]
		public float RotateSensitivity = 1;

		// vertical sensitivity
		[Range(-1f, 1f)]
		public float ZoomSensitivity = 1;

		public float FullRotateAngle = 720;

		public float FullPitchAngle = 60;
	}
}
