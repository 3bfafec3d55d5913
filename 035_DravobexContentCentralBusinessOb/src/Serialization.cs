/*
 * Converts between JSON text and a data-contract object of type T with DataContractJsonSerializer,
 * passing the text through an in-memory UTF-8 byte buffer in both directions.
 */
using System.IO;
using System.Text;
using System.Runtime.Serialization.Json;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public static class Serialization
    {
        public static T ClientDataFromJson<T>(this string json)
        {
            var serializer = new DataContractJsonSerializer(typeof(T));
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return (T)serializer.ReadObject(stream);
            }
        }

        public static string ClientDataToJson<T>(this T clientData)
        {
            var serializer = new DataContractJsonSerializer(typeof(T));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, clientData);
                // ToArray copies only the bytes actually written, so the JSON text is decoded
                // without any unused buffer space.
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }
}
