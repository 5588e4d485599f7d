/*
 * Prefixes Unity log lines with a caller-supplied name, and Error also logs any given exception
 * before its message.
 */
using System;
using UnityEngine;

namespace FullMetalMonsters.Meta.Network
{
    static class NamedLogger
    {
        public static void Log(string name, string format)
        {
            Debug.Log(name + ": " + format);
        }

        public static void Error(string name, Exception e, string format)
        {
            if (e != null)
                Debug.LogException(e);
            Debug.LogError(name + ": " + format);
        }
    }
}
