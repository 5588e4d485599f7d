/*
 * Formats a bound TimeSpan as timer text through Utils.ToTimerText. Input of any other type fails
 * the cast.
 */
using System;
using FullMetalMonsters.Core;
using UnityWeld.Binding;

namespace FullMetalMonsters.WeldAdapter {

[Adapter(typeof(TimeSpan), typeof(string))]
public class TimeSpanToStringAdapter : IAdapter {
    public object Convert(object valueIn, AdapterOptions options) {
        return Utils.ToTimerText((TimeSpan)valueIn);
    }
}
}
