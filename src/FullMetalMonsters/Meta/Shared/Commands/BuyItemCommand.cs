/*
 * Buys a store item by first charging its price to the profile and then granting it, either as
 * instances and currency built from config or as instances rebuilt from ItemJson. Instances go to
 * storage, to the hangar or into a dino's weapon slot, depending on HostUid. The uid of the last
 * instance placed is kept in UidItem.
 */
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Network;
using FullMetalMonsters.Meta.Protocol;
using Newtonsoft.Json;

namespace FullMetalMonsters.Meta.Shared.Commands
{
	/// <summary>
	/// Command to buy monsters by player.
	/// </summary>
	public class BuyItemCommand : BaseProfileCommand
	{
		/// <summary>
		/// Id of bought monster or weapon
		/// </summary>
		public string ItemId { get; set; }

		/// <summary>
		/// Where monster will be added to. Supported destinations: EquipmentId, Storage, Hangar.
		/// </summary>
		public string HostUid { get; set; }

		/// <summary>
		/// Slot index where weapon will be added. Actual for weapon only.
		/// </summary>
		public int HostSlotIndex { get; set; }

		/// <summary>
		/// AddInstance sets this on every placement, so when several rewards are granted it holds
		/// the uid of the last one.
		/// </summary>
		public string UidItem { get; private set; }
		public bool IsLvlUp;
		public string Screen;
		public string ItemJson;

		public override void Apply(ExecutionContext context)
		{
			var item = context.Config.Get<StoreItemConfigData>(ItemId);
			// The price is applied first as a negative amount, and a failure reported by
			// AddCurrency throws before anything is granted.
			if (!PlayerProfileUtils.AddCurrency(context.Profile, item.PriceCurrency, -item.Price))
				throw new Exception("Haven't enought " + item.PriceCurrency);

			// Level-ups tag created instances "LEVEL" and skip the spend analytics below; every
			// other purchase is tagged "CURRENCY" and reported.
			var purchaseSource = IsLvlUp ? "LEVEL" : "CURRENCY";
			var _reason = IsLvlUp ? AnalyticsDataProvider.CurrencySpentReason.lvl_up : AnalyticsDataProvider.CurrencySpentReason.buy;
			if(_reason != AnalyticsDataProvider.CurrencySpentReason.lvl_up)
			{
			    var prLvl = context.Profile.GetLvl();
			    Utils.TryToResolve<AnalyticsDataProvider>()?.OnCurrencyChanged(item.PriceCurrency, _reason, item.Id,
			        -item.Price, Screen, prLvl);
			}
			
			// Without ItemJson, instances come from config. A currency pack credits each currency
			// reward and creates an instance for each other reward from its Id.
			if (String.IsNullOrEmpty(ItemJson))
			{
				if (item is StoreCurrencyConfigData currencyData)
				{
					foreach (var reward in currencyData.Rewards)
					{
						if (reward.Key is CurrencyConfigData currency)
						{
							AddCurrency(context, currency, reward.Value);
						}
						else
						{
							AddInstance(context, reward.Key.Id, null, purchaseSource);
						}
					}
				}
				else
				{
					AddInstance(context, ItemId, null, purchaseSource);
					// A plain item returns here after granting a single instance.
					return;
				}
			}
			else
			{
				// With ItemJson, each serialized entry is reattached to its config by DataId. An
				// entry whose config is a weapon is replaced by a new instance created from that
				// config, which keeps the serialized Uid.
				var instances = (System.Collections.Generic.List<DinoInstance>) JsonConvert.DeserializeObject(ItemJson,
					typeof(System.Collections.Generic.List<DinoInstance>));
				foreach (var dinoInstance in instances) {
					EntityInstance instance = dinoInstance;
					
					instance.Data = context.Config.Get<UpgradableEntityConfigData>(instance.DataId);
					if (instance.Data is WeaponConfigData)
					{
						instance = DataExtension.CreateInstance(instance.Data);
						instance.Uid = dinoInstance.Uid;
					}
					
					AddInstance(context, instance);
				}

				// In this path currency rewards are credited and reported to analytics as positive
				// amounts, while non-currency rewards are not created here.
				if (item is StoreCurrencyConfigData currencyData)
				{
					foreach (var reward in currencyData.Rewards)
					{
						if (reward.Key is CurrencyConfigData currency)
						{
							AddCurrency(context, currency, reward.Value);
							var lvl = context.Profile.GetLvl();
							Utils.TryToResolve<AnalyticsDataProvider>()?.OnCurrencyChanged(currency.Id, _reason, item.Id,
								reward.Value, Screen, lvl);
						}
					}
				}
			}
		}

		private void AddInstance(ExecutionContext context, EntityInstance item)
		{
			// A null or empty HostUid means storage. "HANGAR" sends dinos to the hangar but
			// weapons still to storage. Any other value is read as a dino uid, and the item is
			// written into that dino's slot HostSlotIndex.
			switch (HostUid)
			{
				case null:
				case "":
					switch (item)
					{
						case DinoInstance i:
							context.Profile.Storage.Dinos.Add(i);
							break;
						case WeaponInstance i:
							context.Profile.Storage.Weapons.Add(i);
							break;
						default:
							throw new CommandProcessException(this, Convert.ToInt32(ErrorCode.IllegalArgument),
								"Not right item's type for buying in Storage.");
					}
					break;
				case "HANGAR":
					switch (item)
					{
						case DinoInstance i:
							context.Profile.Hangar.Add(i);
							break;
						case WeaponInstance i:
							context.Profile.Storage.Weapons.Add(i);
							break;
						default:
							throw new CommandProcessException(this, Convert.ToInt32(ErrorCode.IllegalArgument),
								"Not right item's type for buying in Hangar.");
					}
					break;
				default:
					var dino = PlayerProfileUtils.GetDinoByUid(context.Profile, HostUid);
					// A weapon already in the slot is moved to storage before the slot is
					// overwritten, so it stays in the profile.
					if (dino.Weapons[HostSlotIndex] != null)
					{
						context.Profile.Storage.Weapons.Add(dino.Weapons[HostSlotIndex]);
					}
					dino.Weapons[HostSlotIndex] = (WeaponInstance) item;
					break;
			}

			UidItem = item.Uid;
		}

		private void AddInstance(ExecutionContext context, string storeItemId, string instanceId, string purchaseSource)
		{
			// The instance is built from the store config of storeItemId, and instanceId replaces
			// the generated Uid only when it is non-empty.
			var entityInstance = DataExtension.CreateInstance(context.Config.Get<StoreItemConfigData>(storeItemId), context.Config);
			if (!string.IsNullOrEmpty(instanceId))
			{
				entityInstance.Uid = instanceId;
			}
			entityInstance.PurchaseType = purchaseSource;
			AddInstance(context, entityInstance);
		}

		private void AddCurrency(ExecutionContext context, CurrencyConfigData data, int count)
		{
			PlayerProfileUtils.AddCurrency(context.Profile, data.Id, count);
		}
	}
}
