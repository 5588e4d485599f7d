/*
 * A named set of quality property ranges, chosen by QualityInfo when one of its tags matches.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Quality
{
	[Serializable]
	public class QualityPreset
	{
		public string                     Name;
		/// <summary>
		/// Replace makes a Tags list in the JSON replace the default list instead of being added to
		/// it.
		/// </summary>
		[JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
		public List<string> Tags = new List<string>() {"Gameplay","Meta"};
		public readonly List<QualityPropertyInfo> Properties = new List<QualityPropertyInfo>();
	}
}
