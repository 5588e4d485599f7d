/*
 * Mutable class passed by reference to effects; callers such as MuzzleEffect change fields for a
 * call and restore some afterwards.
 */
using UnityEngine;

namespace FullMetalMonsters
{
namespace FX
{
	public class VisualEffectParams
	{
		public Color Color;
		public Vector3 Position;
		public Vector3 Direction;
		public Vector3 Up;
		public Vector3 Velocity;
		public Vector3 Size;
		public uint Id;
		public bool HoldLinks;
		public Transform TransformToAttach;
	}
}
}
