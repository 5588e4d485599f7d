/*
 * A serializable record pairing a name with a path; it has no methods.
 */
namespace FullMetalMonsters
{
	using System;
	using System.IO;
	using Log;
	using Newtonsoft.Json;
	using UnityEngine;

	[Serializable]
	public class ResourceRecord
	{
		public string Name;
		public string Path;
	}
}
