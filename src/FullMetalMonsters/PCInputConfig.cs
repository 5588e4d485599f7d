/*
 * Asset holding PC keyboard bindings and mouse sensitivity, created from the Config/PC Input menu.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FullMetalMonsters
{
namespace Configs
{
	[CreateAssetMenu(menuName = "Config/PC Input")]
	public class PCInputConfig : ScriptableObject
	{
		public List<KeyboardBinding> Bindings;
		public float MouseSensitivity;
	}
}
}
