/*
 * Converts any bound value to true when it is null, and to false otherwise.
 */
namespace FullMetalMonsters.Localization {
using System;
using UnityWeld.Binding;
    
[Adapter(typeof(object), typeof(bool))]
public class IsNullToBoolAdapter : IAdapter {
    public object Convert(object valueIn, AdapterOptions options) {
        return valueIn == null;
    }
}
}
