/*
 * Marks a class with a group name string, read back through Group; the mark applies once and is
 * not inherited by subclasses.
 */
using System;

namespace Configs
{
	[AttributeUsage( AttributeTargets.Class, Inherited = false, AllowMultiple = false )]
	public sealed class ConfigGroupAttribute : Attribute
	{
		public ConfigGroupAttribute ( string group )
		{
			Group = group;
		}

		public string Group
		{
			get; private set;
		}
	}
}
