/*
 * Base class for one quality setting value: Name links it to a level name, and each subclass
 * implements Apply.
 */
using System;

namespace Quality
{
	[Serializable]
	public abstract class QualityProperty
	{
		public string Name;

		public abstract void Apply ();
	}
}
