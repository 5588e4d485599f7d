/*
 * Marker attribute that can be placed on methods, properties and fields; it carries no data.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityWeld.Binding;
using Object = UnityEngine.Object;

namespace FullMetalMonsters.UI
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field)]
    public class CheatsAttribute : Attribute
    {
    }
}
