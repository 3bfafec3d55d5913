/*
 * Converts objects to and from XML strings with XmlSerializer. The plain variant drops the XML
 * declaration and namespace declarations. Plain serialization and deserialization can also rename
 * the root element, using serializers cached per type and root name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public static class Xml
    {
        /// <summary>
        /// Keeps the XML declaration; since the writer targets a StringBuilder, that declaration
        /// states utf-16.
        /// </summary>
        public static string SerializeXml<T>(T objectToSerialize)
        {
            XmlSerializer x = new XmlSerializer(typeof(T));
            
            StringBuilder result = new StringBuilder(string.Empty, 1024);
            using (XmlWriter writer = XmlWriter.Create(result))
            {
                x.Serialize((XmlWriter)writer, (object)objectToSerialize);
            }

            return result.ToString();
        }

        public static string SerializePlainXml<T>(T objectToSerialize)
        {
            // Calling SerializePlainXml with one argument binds to this overload, which passes no
            // root override.
            return SerializePlainXml<T>(objectToSerialize, null);
        }

        public static string SerializePlainXml<T>(T objectToSerialize, string rootNodeOverride = null)
        {
            XmlSerializer x = string.IsNullOrEmpty(rootNodeOverride) 
                ? new XmlSerializer(typeof(T)) 
                : GetOrCreateXmlSerializerWithRootOverrideFromCache<T>(rootNodeOverride);

            StringBuilder result = new StringBuilder(string.Empty, 1024);
            using (XmlWriter writer = XmlWriter.Create(result, new XmlWriterSettings() { OmitXmlDeclaration = true }))
            {
                // An empty namespace list stops the serializer from adding its default xsi and xsd
                // namespace declarations.
                x.Serialize((XmlWriter)writer, (object)objectToSerialize, new XmlSerializerNamespaces(new XmlQualifiedName[] { XmlQualifiedName.Empty }));
            }

            return result.ToString();
        }

        public static T DeserializeXml<T>(string xml, string rootNodeOverride = null)
        {
            XmlSerializer x = string.IsNullOrEmpty(rootNodeOverride)
                ? new XmlSerializer(typeof(T))
                : GetOrCreateXmlSerializerWithRootOverrideFromCache<T>(rootNodeOverride);

            using (StringReader stringReader = new StringReader(xml))
            {
                return (T)x.Deserialize(stringReader);
            }
        }

        private static object _serializerCacheLockObject = new object();

        private static Dictionary<KeyValuePair<Type, string>, XmlSerializer> _serializerCache
            = new Dictionary<KeyValuePair<Type, string>, XmlSerializer>();

        /// <summary>
        /// An XmlSerializer built with an XmlRootAttribute generates a new assembly on each
        /// construction, so one instance is kept per pair of type and root name.
        /// </summary>
        public static XmlSerializer GetOrCreateXmlSerializerWithRootOverrideFromCache<T>(string rootNodeOverride)
        {
            var key = new KeyValuePair<Type, string>(typeof(T), rootNodeOverride);

            if (_serializerCache.ContainsKey(key))
                return _serializerCache[key];

            lock (_serializerCacheLockObject)
            {
                // Checked again under the lock so two threads that both missed above cannot both
                // Add the same key, which would throw.
                if (_serializerCache.ContainsKey(key))
                    return _serializerCache[key];

                var newSerializer = new XmlSerializer(typeof(T), new XmlRootAttribute(rootNodeOverride));
                _serializerCache.Add(key, newSerializer);
                return newSerializer;
            }
        }
    }
}
