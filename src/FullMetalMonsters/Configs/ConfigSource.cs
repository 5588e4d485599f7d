/*
 * Converts config entities deriving from EntityWithId to and from a grouped JSON document, with an
 * XML form kept alongside. On save, JsonConfigSource pairs each entity with its class name, and
 * ToJson buckets the pairs by ConfigGroupAttribute into one array per group. On load, class names
 * are resolved against the EntityWithId subclasses found by reflection in the loaded assemblies,
 * and NoAssemblyBinder limits polymorphic members named by $type to this assembly. The XML path
 * instead stores the list of known types in a separate stream, written before the data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ProtoBuf;
using UnityEngine;

namespace FullMetalMonsters.Configs
{
    public static class ConfigSource
    {
        /// <summary>
        /// Type resolution depends on the entity assemblies already being loaded into the current
        /// AppDomain, because GetAllSubTypes scans only those.
        /// </summary>
        public static IConfigSource Load(StreamReader config)
        {
            return JsonConfigSource.Load(XmlConfigSource.GetAllSubTypes( typeof(EntityWithId)), config);
        }
        
        public static void GenerateConfigSource(EntityWithId[] entities, StreamWriter writer)
        {
            var json = new JsonConfigSource(entities);
            var serializer = JsonSerializer.Create();
            // Produces two-space indented output; CloseOutput means closing this writer also
            // closes the underlying StreamWriter.
            JsonWriter w = new JsonTextWriter(writer) { Formatting = Newtonsoft.Json.Formatting.Indented, CloseOutput = true, Indentation = 2, StringEscapeHandling = StringEscapeHandling.Default };
            serializer.Serialize(w, json.ToJson());
        }
        
        [Serializable]
        public class XmlConfigSource : IConfigSource
        {
            public List<EntityWithId> Data()
            {
                return Entities;
            }

            public List<EntityWithId> Entities = new List<EntityWithId>();

            /// <summary>
            /// The types stream must hold the List&lt;Type&gt; written by SaveUsedTypes, and those
            /// types are passed as known types so derived entities in the XML can be read. If
            /// deserialization returns null, the method returns an empty source instead of null.
            /// </summary>
            public static XmlConfigSource Load(Stream types, StreamReader config)
            {
                var res = SerializationUtils<XmlConfigSource>.DeserializeXmlStream(config, GetUsedTypes(types).ToArray());
                if (res == null)
                {
                    res = new XmlConfigSource();
                    Console.WriteLine("Can't load XMLConfigSource! ");
                }

                return res;
            }
 
            public static void GenerateXmlConfigSource(List<EntityWithId> entities, Stream writerTypes, StreamWriter writerData)
            {
                // The types stream is written first so that Load can read the type list before the
                // data.
                SaveUsedTypes(writerTypes);
                var xmlSrc = new XmlConfigSource {Entities = entities};
                SerializationUtils<XmlConfigSource>.SerializeXml(xmlSrc, writerData, GetAllSubTypes( typeof(EntityWithId)).ToArray());
            }

            static List<Type> GetUsedTypes(Stream data)
            {
                return SerializationUtils<List<Type>>.Deserialize(data);
            }

            static void SaveUsedTypes(Stream typesWriter)
            { 
                SerializationUtils<List<Type>>.Serialize(GetAllSubTypes(typeof(EntityWithId)), typesWriter);
            }

            /// <summary>
            /// Returns the base type followed by every class that derives from it, directly or
            /// indirectly, in each loaded assembly. Assemblies whose GetTypes throws are skipped
            /// silently, so their types are simply absent from the list.
            /// </summary>
            internal static List<Type> GetAllSubTypes(Type aBaseClass)
            {
                var allBaseClasses =  new List<Type> { aBaseClass };
                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                
                foreach (var asb in assemblies)
                {
                    try
                    {
                        allBaseClasses.AddRange(asb.GetTypes().ToList()
                                .FindAll(typ => typ.IsSubclassOf(aBaseClass)));
                    }
                    catch
                    {
                    }
                }
                return allBaseClasses;
            }
        }

        /// <summary>
        /// Хитрый способ избежать добавление полной информации о сборке в json
        /// </summary>
        public class NoAssemblyBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // The assembly name is ignored and the type is looked up by name alone. It is
                // accepted only if it lives in this assembly, so a $type naming another assembly's
                // type fails the whole read.
                var type = Type.GetType(typeName);
                if (type == null || type.Assembly != typeof(NoAssemblyBinder).Assembly)
                {
                    throw new JsonSerializationException($"Type {typeName} is not allowed in config");
                }

                return type;
            }
        }

  

        [Serializable]
        public class JsonConfigSource : IConfigSource
        {
            public readonly List<SerializableKeyValuePair<string, EntityWithId>> Entities;

            public JsonConfigSource(IEnumerable<EntityWithId> entities)
            {
                // The key is the short class name without its namespace: an entity of class
                // Units.TankConfig gets the key TankConfig, and Load resolves it by that same
                // short name.
                Entities = entities.Select(u => new SerializableKeyValuePair<string, EntityWithId>(u.GetType().Name, u)).ToList();
            }

            public List<EntityWithId> Data()
            {
                // Returns a new list, so adding or removing items does not change Entities, though
                // the entity objects themselves are shared.
                return new List<EntityWithId>(Entities.Select(u => u.Value));
            }
 

            public static IConfigSource Load(List<Type> types, StreamReader config)
            {
                // ToDictionary throws if two of the found types share a short name.
                var typesLookup = types.ToDictionary(t => t.Name, t => t);
                var serializer = JsonSerializer.Create(new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.Auto,
                    DateFormatString = "HH:mm dd.MM.yyyy",
                    Binder = new NoAssemblyBinder()
                });
                
                // Expects a root object whose properties are group names, each holding an array of
                // {Key, Value} objects as ToJson writes them; the group names themselves are not
                // used here.
                var src = (JObject)JObject.ReadFrom(new JsonTextReader(config));
                var entities = new List<EntityWithId>();
                foreach (var group in src)
                {
                    foreach (var obj in group.Value)
                    {
                        try
                        {
                            // A Key missing from the lookup throws and is rewrapped below together
                            // with the offending value, so one bad entry aborts the whole load.
                            var e = (EntityWithId) obj["Value"].ToObject(typesLookup[(string) obj["Key"]], serializer);
                            entities.Add(e);
                        }
                        catch (Exception ex)
                        {
                            throw new Exception($"Failed parsing {obj["Value"]} of type {(string)obj["Key"]} exception: {ex}");
                        }
                        
                    }
                }

                return new JsonConfigSource(entities);
            }

            public JObject ToJson()
            {
                var root = new JObject();
                var groups = new Dictionary<string, List<SerializableKeyValuePair<string, EntityWithId>>>();
                foreach (var e in Entities)
                {
                    // Only an attribute declared on the entity's own class counts, since inherited
                    // attributes are not searched; classes without one go to the Others group.
                    var group = (ConfigGroupAttribute) e.Value.GetType().GetCustomAttributes(typeof(ConfigGroupAttribute), false).FirstOrDefault();
                    string groupName = group != null ? group.Group : "Others";

                    if (groups.ContainsKey(groupName))
                    {
                        groups[groupName].Add(e);
                    }
                    else
                    {
                        groups.Add(groupName, new List<SerializableKeyValuePair<string, EntityWithId>> {e});
                    }
                }

                foreach (var pair in groups)
                {
                    var group = pair.Key;
                    var entities = pair.Value;

                    var g = new JArray();
                    foreach (var entry in entities)
                    {
                        // Each entry is written with the same date format that Load reads back,
                        // hour and minute before day, month and year.
                        var rawJson = JsonConvert.SerializeObject(entry, new JsonSerializerSettings
                        {
                            DateFormatString = "HH:mm dd.MM.yyyy"
                        });

                        g.Add(JObject.Parse(rawJson));
                    }
                    
                    root.Add(group, g);
                }

                return root;
            }
        }
    }

    [Serializable]
    public class SerializableKeyValuePair<TKey, TValue>
    {
        /// <summary>
        /// These field names become the Key and Value properties that JsonConfigSource.Load reads.
        /// </summary>
        public TKey Key;
        public TValue Value;
        
        public SerializableKeyValuePair(TKey key, TValue value)
        {
            this.Key = key;
            this.Value = value;
        }
    }
}
