/*
 * Checks config entities by reflection. Validate walks every public instance field and runs the
 * MustExist, AssetExist, OtherEntity and ValidRange checks for whichever of those attributes the
 * field carries. It then invokes each static method of this class whose TypeCheck lists the
 * entity's exact runtime type. Each failure can append a message, prefixed with the entity id, to
 * the shared errors list under a lock. The checks keep running after a failure, so all problems
 * are collected in one pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace FullMetalMonsters.Configs
{
    public static class ConfigDataValidator
    {
        /// <summary>
        /// Tags a check method with the entity types it covers. Validate matches the entity's exact
        /// runtime type with Contains, so a subclass of a listed type is not checked.
        /// </summary>
        [AttributeUsage(AttributeTargets.Method)]
        public class TypeCheckAttribute : Attribute
        {
            public Type[] ValidTypes { get; }
            public TypeCheckAttribute(params Type[] types)
            {
                ValidTypes = types;
            }
        }
        
        private static IEnumerable<T> GetCustomAttributes<T>(MemberInfo info) =>
            info.GetCustomAttributes(true).Where(u => u is T).OfType<T>();

        /// <summary>
        /// Returns true only when every field check and every matching type check passes. Messages
        /// are appended and the list is never cleared, so one list can gather errors from many
        /// entities, and the lock lets callers on several threads share it.
        /// </summary>
        public static bool Validate(Dictionary<string, EntityWithId> entities, EntityWithId data, List<string> errors)
        {
            // Entity-level channel: the prefix carries the runtime type name. This is the channel
            // handed to the TypeCheck methods.
            Action<string> ErrorsChannel = (msg) => { lock (errors) errors.Add("Error in " + data.Id + "(" + data.GetType().Name + "): " + msg); };
            var valid = true;
            foreach (var fieldInfo in data.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                // Field-level channel: the prefix names the field instead of the type, for example
                // "Error in <id>(Price): Can not be empty".
                Action<string> fieldErrorsChannel = (msg) => { lock (errors) errors.Add("Error in " + data.Id + "(" + fieldInfo.Name + "): " + msg); };
                var value = fieldInfo.GetValue(data);
                var fieldValid = true;
                // Each attribute kind is applied with &=, which does not short-circuit. A field
                // that fails MustExist therefore still gets its other checks and their messages.
                var mustExistAttr = fieldInfo.GetCustomAttribute<MustExistAttribute>(true);
                if (mustExistAttr != null)
                {
                    fieldValid &= mustExistAttr.Validate(value, entities, fieldErrorsChannel);
                }
                var assetExistAttr = fieldInfo.GetCustomAttribute<AssetExistAttribute>(true);
                if (assetExistAttr != null)
                {
                    fieldValid &= assetExistAttr.Validate(value, entities, fieldErrorsChannel);
                }
                var otherEntityAttr = fieldInfo.GetCustomAttribute<OtherEntityAttribute>(true);
                if (otherEntityAttr != null)
                {
                    fieldValid &= otherEntityAttr.Validate(value, entities, fieldErrorsChannel);
                }
                var validRange = fieldInfo.GetCustomAttribute<ValidRangeAttribute>(true);
                if (validRange != null)
                {
                    fieldValid &= validRange.Validate(value, entities, fieldErrorsChannel);
                }
                valid &= fieldValid;
            }
            // Finds checks among this class's public and private static methods. A method picked
            // up here must accept (EntityWithId, Dictionary, Action<string>) and return bool, or
            // the Invoke or the cast below throws.
            foreach (var methodInfo in typeof(ConfigDataValidator).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(u => u.GetCustomAttribute<TypeCheckAttribute>()?.ValidTypes.Contains(data.GetType()) ?? false))
            {
                // Invoke is evaluated before "&& valid", so each type check still runs after an
                // earlier failure.
                valid = (bool)methodInfo.Invoke(null, new object[] {data, entities, ErrorsChannel}) && valid;
            }
            return valid;
        }

        /// <summary>
        /// Fails on null or on a whitespace-only string. A list is checked element by element and
        /// stops at its first failing element. An empty list passes, and null elements pass too
        /// because OfType drops them.
        /// </summary>
        private static bool Validate(this MustExistAttribute attribute, object value,
            Dictionary<string, EntityWithId> entities, Action<string> errorsChannel)
        {
            if (value == null || value is string s && string.IsNullOrWhiteSpace(s))
            {
                errorsChannel("Can not be empty");
                return false;
            }

            return !(value is IList list) || list.OfType<object>().All(u => attribute.Validate(u, entities, errorsChannel));
        }

        /// <summary>
        /// Only a string value is checked: it fails when Resources.Load finds no asset under that
        /// path. Values of any other type pass, and a failure here adds no message.
        /// </summary>
        private static bool Validate(this AssetExistAttribute attribute, object value,
            Dictionary<string, EntityWithId> entities, Action<string> errorsChannel)
        {
            if (value is string s && Resources.Load(s) == null)
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Null passes, so the reference is optional unless MustExist is also set. A string must be
        /// an id in entities. A list is checked element by element, skipping nulls and stopping at
        /// the first failure. Any other value type fails with a usage message.
        /// </summary>
        private static bool Validate(this OtherEntityAttribute attribute, object value,
            Dictionary<string, EntityWithId> entities, Action<string> errorsChannel)
        {
            if (value == null) return true;
            switch (value)
            {
                case IList list:
                    return list.OfType<object>().All(u => attribute.Validate(u, entities, errorsChannel));
                case string id:
                    if (entities.TryGetValue(id, out var entity))
                    {
                        // Compares simple class names, so a subclass fails. For example, Type
                        // "BotMatchPreset" rejects an MMBotMatchPreset entity.
                        if (!string.IsNullOrEmpty(attribute.Type) && entity.GetType().Name != attribute.Type)
                        {
                            errorsChannel("Type of reference must be " + attribute.Type);
                            return false;
                        }
                    }
                    else
                    {
                        errorsChannel("Can not find entity with id " + id);
                        return false;
                    }

                    return true;
                default:
                    errorsChannel("OtherEntity can be applied on string fields");
                    return false;
            }
        }

        /// <summary>
        /// Bounds are inclusive: with Min 0 and Max 10, both 0 and 10 pass and 11 fails. Fields
        /// that are not int or float, including a null value, fail with a usage message.
        /// </summary>
        private static bool Validate(this ValidRangeAttribute attribute, object value,
            Dictionary<string, EntityWithId> entities, Action<string> errorsChannel)
        {
            switch (value)
            {
                case int i:
                    if (i <= attribute.Max && i >= attribute.Min) return true;
                    errorsChannel($"Must be between {attribute.Min} and {attribute.Max}");
                    return false;
                case float f:
                    if (f <= attribute.Max && f >= attribute.Min) return true;
                    errorsChannel($"Must be between {attribute.Min} and {attribute.Max}");
                    return false;
                default:
                    errorsChannel("ValidRangeAttribute can be applied on int or float fields");
                    return false;
            }
        }

        /// <summary>
        /// Runs for StoreDinoConfigData entities through TypeCheck. ItemId must name an entity, and
        /// EquippedWeapons must line up one-to-one with that dino's WeaponSlots, each weapon's
        /// SlotType equal to the slot at the same index.
        /// </summary>
        [TypeCheck(typeof(StoreDinoConfigData))]
        private static bool ValidateEquippedWeaponOnStoreDino(EntityWithId data, Dictionary<string, EntityWithId> entities,
            Action<string> errorsChannel)
        {
            var storeDino = (StoreDinoConfigData) data;
            if (string.IsNullOrEmpty(storeDino.ItemId) || !entities.TryGetValue(storeDino.ItemId, out var dinoEntity))
            {
                errorsChannel("Can not find entity with id " + storeDino.ItemId);
                return false;
            }
            var dino = (DinoConfigData) dinoEntity;
            // Comparing the counts first lets the loop index EquippedWeapons[i] without going out
            // of range.
            if (dino.WeaponSlots.Count != storeDino.EquippedWeapons.Count)
            {
                errorsChannel("Equipped weapons count must be equeals to weaponslots count");
                return false;
            }

            var valid = true;
            for (var i = 0; i < dino.WeaponSlots.Count; i++)
            {
                var slot = dino.WeaponSlots[i];
                // A null or unknown weapon id is reported, and the loop continues, so every bad
                // slot is listed in one run.
                if (storeDino.EquippedWeapons[i] == null || !entities.TryGetValue(storeDino.EquippedWeapons[i], out var weaponEntity))
                {
                    errorsChannel("Can not find entity with id " + storeDino.EquippedWeapons[i]);
                    valid = false;
                    continue;
                }
                var weapon = (WeaponConfigData) weaponEntity;
                if (slot != weapon.SlotType)
                {
                    errorsChannel($"Slot {i} has {slot}, but equipped weapon {weapon.Id} has type {weapon.SlotType}");
                    valid = false;
                }
            }

            return valid;
        }
    }
}
