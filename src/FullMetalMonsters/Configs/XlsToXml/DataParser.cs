/*
 * Base for parsers of one EntityWithId subtype T: GetBaseType returns T, and subclasses fill an
 * entity from named rows of strings.
 */
using System;
using System.Collections.Generic;

namespace FullMetalMonsters.Configs.XlsToXml
{
    public abstract class DataParser<T> : IDataParser where T : EntityWithId
    {
        public Type GetBaseType()
        {
            return typeof(T);
        }

        public abstract void ParseComplexList(EntityWithId origin, string name, List<List<string>> data);
    }
}
