/*
 * Converts a Sprite to a bool: false for null or for TransparencySprite.Sprite, and true for any
 * other sprite.
 */
using System;
using FullMetalMonsters.Core;
using UnityEngine;
using UnityWeld.Binding;

namespace FullMetalMonsters.Localization {
    
[Adapter(typeof(Sprite), typeof(bool))]
public class IsSpriteNotTransparencyOrNullToBoolAdapter : IAdapter {
    public object Convert(object valueIn, AdapterOptions options) {
        var sprite = (Sprite) valueIn;
        if (sprite == TransparencySprite.Sprite) {
            return false;
        }
        if (sprite == null)
            return false;
        return true;
    }
}
}
