/*
 * Holds the weapon-slot transforms that player physics attaches weapons to by index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public class PhysicDummiesHolder : MonoBehaviour
    {
        public List<Transform> WeaponSlots;
    }
}
