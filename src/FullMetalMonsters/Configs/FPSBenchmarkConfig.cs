/*
 * Serializable common-category config entry with grid dimensions and two boolean switches for a
 * benchmark.
 */
using System;

// ReSharper disable InconsistentNaming

namespace FullMetalMonsters.Configs
{
    [Serializable, ConfigCategory("CommonConfigCategory")]
    public class FPSBenchmarkConfig : EntityWithId
    {
        public int GridX;
        public int GridY;
        public bool Detail;
        public bool Sided;
    }
}
