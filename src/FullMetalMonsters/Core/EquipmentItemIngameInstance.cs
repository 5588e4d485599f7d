/*
 * Base component for an in-game equipment item. Init and OnOwnerDestructed are empty hooks for
 * subclasses, and AttachTo reparents the object at a zero local pose.
 */
using System;
using UnityEngine;

namespace FullMetalMonsters.Core
{
	public class EquipmentItemIngameInstance : MonoBehaviour
	{
		public virtual void Init( Player owner )
		{

		}

		private void AttachTo( Transform parent )
		{
			transform.SetParent( parent, false );
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
		}

		protected virtual void OnOwnerDestructed( Int32 damageSourceId, Player owner )
		{

		}
	}
}
