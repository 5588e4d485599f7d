/*
 * Marks a config class with a category name. SplitConfig groups entities by this name into
 * separate cache files.
 */
using System;

namespace FullMetalMonsters.Configs
{
	[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
	public sealed class ConfigCategoryAttribute : Attribute
	{
		public string Category { get; private set; }
				
		public ConfigCategoryAttribute(string category)
		{
			this.Category = category;
		}
	}
}
