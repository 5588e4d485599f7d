/*
 * Sends events, triggers and float values tied to a GameObject, and loads or releases sound banks
 * by id.
 */
using UnityEngine;

namespace FullMetalMonsters.Sounds
{
    public interface ISoundManager
    {
        void SetEvent(string eventId, GameObject arg);
        void SetTrigger(string triggerId, GameObject arg);
        void SetFloat(string id, float value, GameObject arg);
        void LoadBank(string id);
        void ReleaseBank(string id);
        void Unregister(GameObject go);
        void ReleaseGameplayScene();
    }
}
