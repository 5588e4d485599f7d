/*
 * Cheats window that acts as an ILogReceiver and references a contents container and a Text prefab
 * for log entries; Receive does nothing with the values it is given.
 */
using System;
using FullMetalMonsters.Log;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UnityWeld.Binding;
using Object = UnityEngine.Object;

namespace FullMetalMonsters.UI
{
    public class LogsWindow : CheatsWindow, ILogReceiver
    {
        [SerializeField] private Transform _contents;
        [SerializeField] private Text _logEntryPrefab;

        public void Receive(string condition, string stacktrace, LogType type)
        {
            
        }
    }
}
