/*
 * Formats a float count of seconds as timer text. TimeSpan.FromSeconds throws on NaN or
 * out-of-range values.
 */
using System;
using FullMetalMonsters.Core;
using UnityWeld.Binding;

namespace FullMetalMonsters.WeldAdapter {

[Adapter(typeof(float), typeof(string))]
public class SecondsToDateTimeAdapter : IAdapter {
    public object Convert(object valueIn, AdapterOptions options) {
        return Utils.ToTimerText(TimeSpan.FromSeconds((float)valueIn));
    }
}
}
