/*
 * Receives sound events by name and sets named float sound values.
 */
namespace FullMetalMonsters.Core
{
    public interface ISoundConsumer
    {
        void PushSoundEvent(string eventName);
        void SetSoundValue(string eventName, float value);
    }
}
