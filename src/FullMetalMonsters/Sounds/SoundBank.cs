/*
 * Reference-counts one named Wwise bank. Load loads the bank only when it isn't loaded and counts
 * the caller; CleanUp unloads it once the count drops to zero. For example, two Loads followed by
 * two CleanUps load and unload the bank once each.
 */
using System;

namespace FullMetalMonsters.Sounds
{
    class SoundBank
    {
        public string Id => _soundBank;
        private readonly string _soundBank;
        private uint _bankId;
        private int _counter;

        public SoundBank(string soundBank)
        {
            _soundBank = soundBank;
        }

        public void Load()
        {
            if (_bankId == 0) AkSoundEngine.LoadBank(_soundBank, -1, out _bankId);
            _counter++;
        }

        public void CleanUp()
        {
            _counter--;
            if (_counter > 0) return;
            AkSoundEngine.UnloadBank(_soundBank, IntPtr.Zero);
            _bankId = 0;
        }
    }
}
