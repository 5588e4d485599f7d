/*
 * Maps an environment name to the sheet IDs used for downloading configs and localization.
 * GetEnvironment returns the first serialized _envs entry whose Name equals the id. If there is
 * none, it builds a fresh entry from the default sheet fields, with Name left null and
 * OpenAdminPanel false.
 */
using FullMetalMonsters.Configs;
using System;
using UnityEngine;
using System.Collections.Generic;

namespace FullMetalMonsters.Core
{
    public class ConfigForDownloadConfig : MonoBehaviour
    {
        [SerializeField]
        private string GoogleSheetID;
        [SerializeField]
        private string LocalizationSheetId;

        public ConfigEnvironment GetEnvironment(string id)
        {
            var environment = _envs.Find(u => u.Name == id);
            // Each miss returns a new object, so editing it never changes _envs.
            if (environment == null)
            {
                environment = new ConfigEnvironment();
                environment.LocalizationSheetId = LocalizationSheetId;
                environment.GoogleSheetID = GoogleSheetID;
            }

            return environment;
        }

        [Serializable]
        public class ConfigEnvironment
        {
            public string Name;
            public string GoogleSheetID;
            public string LocalizationSheetId;
            public bool OpenAdminPanel;
        }

        [SerializeField]
        private List<ConfigEnvironment> _envs = new List<ConfigEnvironment>();
    }
}
