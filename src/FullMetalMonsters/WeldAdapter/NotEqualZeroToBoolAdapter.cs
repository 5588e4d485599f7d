/*
 * Converts a float to true when its magnitude is at least 0.0001, so smaller values count as zero.
 */
namespace FullMetalMonsters.WeldAdapter {
using UnityEngine;
using System;
using UnityWeld.Binding;

[Adapter(typeof(float), typeof(bool))]
public class NotEqualZeroToBoolAdapter : IAdapter {
    public object Convert(object valueIn, AdapterOptions options) {
        return Mathf.Abs((float)valueIn) >= 0.0001;
    }
}
}
