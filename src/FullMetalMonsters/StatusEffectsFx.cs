/*
 * Holds inspector-assigned effects for the stun, root, silence and reflect statuses and has no
 * behaviour of its own.
 */
using UnityEngine;

namespace FullMetalMonsters
{
namespace FX
{
	public class StatusEffectsFx : MonoBehaviour
	{
		[SerializeField]
		public ComplexVisualEffect StunVisualEffect;
		[SerializeField]
		public ComplexVisualEffect RootVisualEffect;
		[SerializeField]
		public ComplexVisualEffect SilenceVisualEffect;
		[SerializeField]
		public ComplexVisualEffect ReflectVisualEffect;
	}
}
}
