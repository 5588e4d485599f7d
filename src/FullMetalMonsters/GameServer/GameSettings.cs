/*
 * Match server flags: delta compression, off by default, and thresholds for banning health
 * cheaters.
 */
namespace FullMetalMonsters.GameServer
{
	public class GameSettings
	{
		public bool UseDeltaCompression = false;
		public bool BanHealthCheaters;
		public int SuspitiousDamagePacketsForBan;
	}
}
