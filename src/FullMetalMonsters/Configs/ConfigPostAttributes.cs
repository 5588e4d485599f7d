/*
 * Attributes that mark config fields with checks: a required value, a reference to an entity of a
 * named type, an existing asset, and a float range. Each can appear more than once on a field and
 * is inherited.
 */
using System;

namespace FullMetalMonsters.Configs
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public class MustExistAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public class OtherEntityAttribute : Attribute
    {
        /// <summary>
        /// Type name of the referenced entity, as in Type = "IAPConfigData" on
        /// OfferConfigData.IapId.
        /// </summary>
        public string Type { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public class AssetExistAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = true)]
    public class ValidRangeAttribute : Attribute
    {
        public float Min { get; private set; }
        public float Max { get; private set; }

        public ValidRangeAttribute(float min, float max)
        {
            Min = min;
            Max = max;
        }
    }
}
