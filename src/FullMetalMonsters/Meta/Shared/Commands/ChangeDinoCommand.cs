using System;
using System.Linq;

namespace FullMetalMonsters.Meta.Shared.Commands
{
	/// <summary>
	/// Command to change dino in Hangar(Equipment) by dino from Storage (or change by None and add to Storage)
	/// </summary>
	public class ChangeDinoCommand : BaseProfileCommand
	{
		/// <summary>
		/// Index of dino in Hangar(Equipment) which will be changed by dino from Storage.
		/// </summary>
		public int HangarIndex;

		/// <summary>
		/// Unique uid of dino in Storage to equip in Hangar(Equipment)
		/// </summary>
		public string DinoUid;

		private int _oldStorageIndex = -1;
		private int _storageIndex = -1;

		public override void Apply(ExecutionContext context)
		{
			var oldDino = context.Profile.Hangar[HangarIndex];
			var dino = PlayerProfileUtils.GetDinoByUid(context.Profile, DinoUid);
			// The indices are recorded before the swap. The displaced dino, if any, is appended at
			// _storageIndex.
			_oldStorageIndex = context.Profile.Storage.Dinos.IndexOf(dino);
			// The dino must be in storage. Remove fails for a dino already in the hangar.
			if (!context.Profile.Storage.Dinos.Remove(dino))
				throw new Exception("Can not find dino with this uid");
			context.Profile.Hangar[HangarIndex] = dino;
			_storageIndex = context.Profile.Storage.Dinos.Count;
			if (oldDino != null)
				context.Profile.Storage.Dinos.Add(oldDino);
		}
	}
}
