/*
 * Names a property type, the level name used as its Default, and the MinAvailable..MaxAvailable
 * level range a preset allows.
 */
using System;

namespace Quality
{
	[Serializable]
	public class QualityPropertyInfo
	{
		public string TypeName;
		public string Default;
		public string MinAvailable;
		public string MaxAvailable;
	}
}
