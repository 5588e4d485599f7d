/*
 * Holds one player's bite weapon and slot weapons, and forwards ids, input, aiming and saved state
 * to them. The slots are split into index groups, and setting WeaponGroup or ReadyWeaponGroup
 * turns IsActive or IsAiming on for the chosen group and off for the other. Call InjectBiteWeapon
 * and InjectWeapons first, because InjectIds and Dispose use both the bite weapon and the slot
 * list, and the group setters need the slot list.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Configs;

namespace FullMetalMonsters.Core
{
	public class PlayerWeapons : IDisposable
	{
		public           BiteWeapon      BiteWeapon      { get; private set; }
		public           List<Weapon>    EquipmentSlots  { get; private set; }

		private ActiveWeaponGroup _weaponGroup      = ActiveWeaponGroup.First;
		private ActiveWeaponGroup _readyWeaponGroup;
		/// <summary>
		/// Lists of slot indices. Group 0 holds every configured slot not listed in the config's
		/// WeaponGroup, and group 1 exists only when that list is non-empty.
		/// </summary>
		private readonly List<List<int>> _weaponsGroups = new List<List<int>>();

		public float MaxRange
		{
			get
			{
				// Gives 0 when there are no weapons or every slot is null.
				float maxRange = 0;
				foreach (Weapon slot in EquipmentSlots)
				{
					if (slot != null && slot.MaxRange > maxRange)
						maxRange = slot.MaxRange;
				}
				return maxRange;
			}
		}

		public ActiveWeaponGroup WeaponGroup
		{
			get { return _weaponGroup; }
			set
			{
				_weaponGroup = value;
				// Group i is active when i equals the enum value minus one. A value that matches
				// no group deactivates every grouped weapon.
				int activeGroupId = (int)_weaponGroup - 1;
				for (int i = 0; i < _weaponsGroups.Count; i++)
				{
					bool isActiveGroup = i == activeGroupId;
					List<int> slots = _weaponsGroups[i];
					for (int j = 0; j < slots.Count; j++)
					{
						int slotId = slots[j];
						// Slot ids at or beyond the slot list's length are skipped, as are null
						// slots.
						if (EquipmentSlots.Count > slotId)
						{
							Weapon weapon = EquipmentSlots[slotId];
							if (weapon != null)
								weapon.IsActive = isActiveGroup;
						}
					}
				}
			}
		}

		public ActiveWeaponGroup ReadyWeaponGroup
		{
			get { return _readyWeaponGroup; }
			set
			{
				_readyWeaponGroup = value;
				// Uses the same index mapping as WeaponGroup, but drives IsAiming.
				int activeGroupId = (int)_readyWeaponGroup - 1;
				for (int i = 0; i < _weaponsGroups.Count; i++)
				{
					bool isActiveGroup = i == activeGroupId;
					List<int> slots = _weaponsGroups[i];
					for (int j = 0; j < slots.Count; j++)
					{
						int slotId = slots[j];
						if (EquipmentSlots.Count > slotId)
						{
							Weapon weapon = EquipmentSlots[slotId];
							if (weapon != null)
								weapon.IsAiming = isActiveGroup;
						}
					}
				}
			}
		}


		public void Dispose()
		{
			// Fails unless InjectBiteWeapon has already run.
			BiteWeapon.Dispose();
			EquipmentSlots?.ForEach(u => u?.Dispose());
		}

		public void InjectBiteWeapon( BiteWeapon weapon, ISoundConsumer sound )
		{
			BiteWeapon = weapon;
			weapon.SoundConsumer = sound;
		}

		public void InjectWeapons( List<Weapon> weapons, DinoConfigData dinoConfig, ISoundConsumer sound )
		{
			EquipmentSlots = weapons;
			foreach (Weapon slot in EquipmentSlots)
			{
				if(slot != null)
					slot.SoundConsumer = sound;
			}
			// Example: 4 config slots with WeaponGroup [2,3] give group 0 = {0,1} and group 1 =
			// {2,3}.
			_weaponsGroups.Add(new List<int>());
			for (int i = 0; i < dinoConfig.WeaponSlots.Count; i++)
				_weaponsGroups[0].Add(i);
			if (dinoConfig.WeaponGroup != null && dinoConfig.WeaponGroup.Count > 0)
			{
				_weaponsGroups.Add(new List<int>());
				foreach (int slotId in dinoConfig.WeaponGroup)
				{
					_weaponsGroups[0].Remove(slotId);
					_weaponsGroups[1].Add(slotId);
				}
			}

			// Applies the first group at once so every weapon's IsActive flag matches the groups
			// before the first update.
			WeaponGroup = ActiveWeaponGroup.First;
		}

		public void InjectIds(byte playerId, byte instanceId, byte teamId, bool isEnemy)
		{
			BiteWeapon.Inject(instanceId, playerId, teamId);
			for (byte i = 0; i < EquipmentSlots.Count; i++)
			{
				// The slot index is passed as each weapon's id, so slot order matters.
				EquipmentSlots[i]?.Inject(instanceId, playerId, teamId, i, isEnemy);
			}
		}

		public void SetShoot(InputData.ButtonsEnum button, bool isShoot)
		{
			foreach (Weapon weapon in EquipmentSlots)
			{
				if (weapon != null && weapon.InputBind == button)
					weapon.IsShooting = isShoot;
			}
		}

		public void AimAt(Player target, UnityEngine.Vector3 position, bool isTargetAimed)
		{
			foreach (Weapon weapon in EquipmentSlots)
			{
				weapon?.AimAt(target, position, isTargetAimed);
			}
		}

		public void SaveState(PlayerState state)
		{
			// Pairs saved entries with slots by index; extra entries on either side and null
			// entries are skipped.
			for (int i = 0; i < state.WeaponStates.Count; i++)
			{
				if (EquipmentSlots.Count > i && EquipmentSlots[i] != null && state.WeaponStates[i] != null)
				{
					EquipmentSlots[i].SaveState(state.WeaponStates[i]);
				}
			}
		}

		public void ApplyState(PlayerState state)
		{
			for (int i = 0; i < state.WeaponStates.Count; i++)
			{
				if (EquipmentSlots.Count > i && EquipmentSlots[i] != null && state.WeaponStates[i] != null)
				{
					EquipmentSlots[i].ApplyState(state.WeaponStates[i]);
				}
			}
		}
	}
}
