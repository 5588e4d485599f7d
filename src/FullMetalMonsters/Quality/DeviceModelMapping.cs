/*
 * Serializable record pairing a ModelMapping kind and a value with a model string.
 */
using System;
using FullMetalMonsters.Core;
using UnityEngine;


namespace FullMetalMonsters.Quality
{
    [Serializable]
    public class DeviceModelMapping
    {
        public ModelMapping Type;
        public string Value;
        public string Model;
    }
}
