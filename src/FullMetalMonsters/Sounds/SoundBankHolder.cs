/*
 * Keeps sound banks loaded for this object's lifetime. Each Hold loads a bank and records its id,
 * and on destruction each recorded id is released once, duplicates included.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Sounds
{
    class SoundBankHolder : MonoBehaviour
    {
        [Inject] private ISoundManager _soundManager;
        List<string> _ids = new List<string>();

        public void Hold(string id)
        {
            _soundManager.LoadBank(id);
            _ids.Add(id);
        }

        private void OnDestroy()
        {
            foreach (var id in _ids)
            {
                _soundManager.ReleaseBank(id);
            }
        }
    }
}
