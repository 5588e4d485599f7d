/*
 * Cheats window subclass that adds a serialized contents Transform and implements IDisposable with
 * an empty Dispose.
 */
using System;
using UnityEngine;
using FullMetalMonsters.UI;

namespace FullMetalMonsters.Core
{
    
    public class MatchCheatsWindow : CheatsWindow, IDisposable
    {
        [SerializeField]
        private Transform _contents;

        public void Dispose()
        {
        }
    }
}
