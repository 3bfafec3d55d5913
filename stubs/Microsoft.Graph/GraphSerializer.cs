// Stand-in for Microsoft.Graph v4: JSON reading and writing of Graph bodies (camelCase names, nulls left out, enums as lower-case strings).
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Microsoft.Graph
{
    internal static class GraphSerializer
    {
        public static readonly JsonSerializerOptions Options = CreateOptions();

        private static JsonSerializerOptions CreateOptions()
        {
            var options = new JsonSerializerOptions
            {
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                PropertyNameCaseInsensitive = true,
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
            };
            options.Converters.Add(new JsonStringEnumConverter(JsonNamingPolicy.CamelCase));
            options.Converters.Add(new AttachmentConverter());
            return options;
        }

        public static string Serialize(object value)
        {
            return JsonSerializer.Serialize(value, value.GetType(), Options);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, Options);
        }

        /// <summary>
        /// The body of a collection response: the items of one page and the link to the next.
        /// </summary>
        internal class CollectionResponse<T>
        {
            [JsonPropertyName("value")]
            public List<T> Value { get; set; }

            [JsonPropertyName("@odata.nextLink")]
            public string NextLink { get; set; }
        }

        /// <summary>
        /// File attachments are read with their bytes; item and reference attachments only with
        /// the fields every attachment has.
        /// </summary>
        private class AttachmentConverter : JsonConverter<Attachment>
        {
            public override Attachment Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                using (var document = JsonDocument.ParseValue(ref reader))
                {
                    var element = document.RootElement;
                    if (element.TryGetProperty("@odata.type", out var odataType)
                        && odataType.GetString() == "#microsoft.graph.fileAttachment")
                    {
                        return element.Deserialize<FileAttachment>(options);
                    }

                    // Item and reference attachments come back as a plain Attachment in this stub,
                    // unlike Microsoft.Graph v4, which returns an ItemAttachment or a
                    // ReferenceAttachment chosen by "@odata.type".
                    var attachment = new Attachment();
                    foreach (var property in element.EnumerateObject())
                    {
                        switch (property.Name)
                        {
                            case "id": attachment.Id = property.Value.GetString(); break;
                            case "name": attachment.Name = property.Value.GetString(); break;
                            case "contentType": attachment.ContentType = property.Value.GetString(); break;
                            case "size": attachment.Size = property.Value.GetInt32(); break;
                            case "isInline": attachment.IsInline = property.Value.GetBoolean(); break;
                        }
                    }
                    return attachment;
                }
            }

            public override void Write(Utf8JsonWriter writer, Attachment value, JsonSerializerOptions options)
            {
                JsonSerializer.Serialize(writer, value, value.GetType(), options);
            }
        }
    }
}
