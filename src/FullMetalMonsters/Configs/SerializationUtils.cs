/*
 * Generic helpers that turn reference-type objects into binary form with BinaryFormatter or into
 * XML with XmlSerializer, and read them back, over streams, strings or file paths. When the file
 * is missing, the file-path readers return null instead of throwing. Every XML read goes through
 * CreateSafeReader.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace FullMetalMonsters.Configs
{
    public static class SerializationUtils<T> where T : class
    {
        /// <summary>
        /// Returns a new MemoryStream rewound to position 0, so the caller can read it at once and
        /// must dispose it.
        /// </summary>
        public static MemoryStream Serialize(T toSerialize)
        {
            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();

            formatter.Serialize(stream, toSerialize);
            stream.Flush();
            stream.Position = 0;
            return stream;
        }
        /// <summary>
        /// Writes at the stream's current position and leaves the caller's stream open.
        /// </summary>
        public static void Serialize(T toSerialize, Stream writer)
        {
            var formatter = new BinaryFormatter();

            formatter.Serialize(writer, toSerialize);
        }

        public static T Deserialize(Stream input)
        {
            var formatter = new BinaryFormatter();
            // The 'as' cast gives null, not an exception, when the stored object is not a T.
            var result = formatter.Deserialize(input) as T;

            // Closes the caller's stream once deserialization returns, so the stream cannot be
            // reused afterwards.
            input.Close();
            return result;
        }
        public static T Deserialize(string  fileName)
        {
            var result = default(T);

            if (File.Exists(fileName))
            {
                var stream = File.OpenRead(fileName);
                var formatter = new BinaryFormatter();

                result = formatter.Deserialize(stream) as T;
                stream.Close();
            }
            return result;
        }
        
        public static void SerializeXml(T toSerialize, StreamWriter writer, System.Type[] extraTypes)
        {
            var serializer = new XmlSerializer(typeof(T), extraTypes);

            // Sets CRLF line endings on the caller's writer, which also affects any later writes
            // through it.
            writer.NewLine = "\r\n";
            serializer.Serialize(writer, toSerialize);
        }
        public static void SerializeXml(T toSerialize, StreamWriter writer)
        {
            var serializer = new XmlSerializer(typeof(T));

            writer.NewLine = "\r\n";
            serializer.Serialize(writer, toSerialize);
        }
        public static string SerializeXml(T toSerialize)
        {
            // Uses the runtime type, so a subclass instance keeps its own fields; a null argument
            // throws here.
            var serializer = new XmlSerializer(toSerialize.GetType());

            using (var sw = new StringWriter())
            {
                serializer.Serialize(sw, toSerialize);
                // StringWriter reports UTF-16, so the XML declaration names that encoding.
                return sw.ToString();
            }
        }

        public static T DeserializeXmlStream(System.IO.StreamReader contents, System.Type[] extraTypes)
        {
            var deserializer = new XmlSerializer(typeof(T), extraTypes);

            using (var reader = CreateSafeReader(contents))
            {
                return (T)deserializer.Deserialize(reader);
            }
        }
        public static T DeserializeXml(string fileName)
        {
            var result = default(T);

            if (File.Exists(fileName))
            {
                var serializer = new XmlSerializer(typeof(T));
                // Reads the file as UTF-8; the outer using disposes the StreamReader and its file
                // stream.
                using (var stream = new StreamReader(new FileStream(fileName, FileMode.Open), Encoding.UTF8))
                using (var reader = CreateSafeReader(stream))
                {
                    result = (T)serializer.Deserialize(reader);
                }
            }
            return result;
        }
        public static T DeserializeXml(string fileName, System.Type[] extraTypes)
        {
            var result = default(T);

            if (File.Exists(fileName))
            {
                // Same as the one-argument overload, but the serializer also accepts the listed
                // extra types.
                var serializer = new XmlSerializer(typeof(T), extraTypes);
                using (var stream = new StreamReader(new FileStream(fileName, FileMode.Open), Encoding.UTF8))
                using (var reader = CreateSafeReader(stream))
                {
                    result = (T)serializer.Deserialize(reader);
                }
            }
            return result;
        }

        /// <summary>
        /// DTDs are parsed, but with no resolver no external DTD or entity is fetched.
        /// </summary>
        private static XmlReader CreateSafeReader(TextReader input)
        {
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
            return XmlReader.Create(input, settings);
        }
    }
}
