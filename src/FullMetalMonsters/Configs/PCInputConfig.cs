/*
 * Serializable common-category config entry with a list of keyboard bindings and a mouse
 * sensitivity value.
 */
using System;
using System.Collections.Generic;

// ReSharper disable InconsistentNaming

namespace FullMetalMonsters.Configs
{
    [Serializable, ConfigCategory("CommonConfigCategory")]
    public class PCInputConfig : EntityWithId
    {
        public List<KeyboardBinding> Bindings;
        public float MouseSensitivity;
    }
}
