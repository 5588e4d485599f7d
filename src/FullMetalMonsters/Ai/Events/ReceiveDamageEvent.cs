/*
 * Damage event whose InstanceId becomes the bot's new attack target when a chance roll succeeds.
 */
namespace FullMetalMonsters.Ai.Events
{
	class ReceiveDamageEvent
	{
		public byte InstanceId { get; set; }
	}
}
