/*
 * Queues an event code with optional data and an optional target actor; events are reliable by
 * default.
 */
namespace FullMetalMonsters.GameServer
{
    public interface IEventsSender
    {
        void AddToSendQueue(byte eventCode, object data = null, int? actorId = null, bool reliable = true);
    }
}
