/*
 * Holds a player's spawn choice and packs it into 17 bits: PlayerId in 5, BeaconId in 4 and
 * HangarId in 8, so player values run from 0 to 31 and beacon values from 0 to 15.
 */
using System;

namespace FullMetalMonsters.Core.Network
{
    [Serializable]
    public class SpawnRequest
    {
        public byte PlayerId;
        public byte HangarId;
        public byte BeaconId;

        /// <summary>
        /// The wire order puts BeaconId before HangarId, unlike the field order, and Deser must
        /// keep the same order.
        /// </summary>
        public void Ser(IBitPacker packer)
        {
            packer.WriteByte(PlayerId, 5);
            packer.WriteByte(BeaconId, 4);
            packer.WriteByte(HangarId, 8);
        }

        public void Deser(IBitPacker packer)
        {
            PlayerId = packer.ReadByte(5);
            BeaconId = packer.ReadByte(4);
            HangarId = packer.ReadByte(8);
        }
    }
}
