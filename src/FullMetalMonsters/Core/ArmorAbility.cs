/*
 * Attaches a shield collider to the player's body and shows or hides it based on the server-synced
 * health record that matches the armor's instance id. Init, run from InjectData, creates the
 * prefab and sets the shield's team, ids, block mask and ally or enemy damage layer. ApplyState
 * copies the destroyed flag and instance id from the snapshot and refreshes the shield's ids.
 * Update looks up the health record each tick and disables the shield once its HP reaches zero.
 * IsActive is false and TriggerAbility is empty, so the control button does nothing here.
 */
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public class ArmorAbility : Ability<ArmorAbilityConfigData>
    {
	    private bool _initiated;
	    private DamageReceiver _shield;
	    private float _shieldHp;
	    private bool _destroyed;
	    private byte _instanceId;
		
	    public HPRecord HpData;

	    public override bool IsActive { get { return false; } }
	    /// <summary>
	    /// This method is called: on game state synchronization, after full simulation, and after session reset
	    /// </summary>
	    public override void ApplyState(AbilityState state, InputFrame input, bool initial)
	    {
		    var armorState = state as ArmorState;

		    _destroyed = armorState.Destroyed;
		    _instanceId = armorState.InstanceId;

		    // _shield exists only after Init has run, so this guard keeps a snapshot applied
		    // before Init from touching a null shield.
		    if (_initiated)
		    {
			    _shield.TeamId = _player.TeamId;
			    _shield.InstanceId = _instanceId;
			    _shield.OwnerInstanceId = _player.InstanceId;
			    _shield.DamageReceiveMask = _config.BlockLayers;
					
		    }

		    // Find returns null when no record has this instance id; Update then leaves the shield
		    // as it is.
		    HpData = _gameState.ServerSyncHealth.Find(rec => rec.InstanceId == _instanceId);

	    }

	    /// <summary>
	    /// This method is called before including snapshot to the game state of other clients
	    /// </summary>
	    public override void SaveState(AbilityState state)
	    {
		    (state as ArmorState).Destroyed = _destroyed;
		    (state as ArmorState).InstanceId = _instanceId;
	    }
	    protected override void Init()
	    {
		    _initiated = true;
		    var go = UnityEngine.Object.Instantiate(Resources.Load(_config.IngamePrefab)) as GameObject;
		    _shield = go.GetComponentInChildren<DamageReceiver>();
		    go.transform.SetParent(_player.Physic.Body.transform, false);
		    go.transform.localPosition = Vector3.zero;
		    _shield.TeamId = _player.TeamId;

		    // Unless ApplyState already ran, _instanceId is still its default 0 here; ApplyState
		    // reassigns the shield's ids once a snapshot supplies the real value.
		    _shield.InstanceId = _instanceId;
		    _shield.OwnerInstanceId = _player.InstanceId;
		    _shield.DamageReceiveMask = _config.BlockLayers;
		    _shield.gameObject.layer = _player.IsEnemy ? LayerMask.NameToLayer("EnemyDamage") : LayerMask.NameToLayer("AllyDamage");
			
	    }

	    protected override void TriggerAbility(InputFrame input)
	    {
	    }

	    /// <summary>
	    /// _MUST_ do all aproporiate action
	    /// </summary>
	    public override void Update(float delta, InputFrame input)
	    {
		    HpData = _gameState.ServerSyncHealth.Find(rec => rec.InstanceId == _instanceId);

		    // With no matching record, both _destroyed and the shield's active state keep their
		    // previous values.
		    if (HpData == null) { return; }

		    // Any HP at or below Mathf.Epsilon counts as destroyed: HP 0 hides the shield, HP 0.5
		    // shows it.
		    _destroyed = HpData.HP <= Mathf.Epsilon;
		    _shield.gameObject.SetActive(!_destroyed);
	    }
    }
}
