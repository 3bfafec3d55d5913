// Stand-in for the WCF JSONP sample, Mono only: writes a reply declared as a message contract as one JSON object of its body members (Mono's web formatter writes such a body empty).
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Xml;

namespace Microsoft.Ajax
{
    /// <summary>The web formatter still reads the request and sets the reply's properties; only the body is written here.</summary>
    internal sealed class MessageContractReplyFormatter : IDispatchMessageFormatter
    {
        private readonly IDispatchMessageFormatter inner;
        private readonly MessagePartDescription[] parts;

        internal MessageContractReplyFormatter(IDispatchMessageFormatter inner, MessageDescription reply)
        {
            this.inner = inner;
            parts = reply.Body.Parts.ToArray();
        }

        public void DeserializeRequest(Message message, object[] parameters)
        {
            inner.DeserializeRequest(message, parameters);
        }

        public Message SerializeReply(MessageVersion messageVersion, object[] parameters, object result)
        {
            Message empty = inner.SerializeReply(messageVersion, parameters, result);
            Message reply = Message.CreateMessage(empty.Version, null, new MembersWriter(result, parts));
            reply.Properties.CopyProperties(empty.Properties);
            return reply;
        }

        private sealed class MembersWriter : BodyWriter
        {
            private readonly object result;
            private readonly MessagePartDescription[] parts;

            internal MembersWriter(object result, MessagePartDescription[] parts)
                : base(true)
            {
                this.result = result;
                this.parts = parts;
            }

            protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
            {
                writer.WriteStartElement("root");
                writer.WriteAttributeString("type", "object");
                foreach (MessagePartDescription part in parts)
                {
                    PropertyInfo property = part.MemberInfo as PropertyInfo;
                    object value = property != null ? property.GetValue(result, null) : ((FieldInfo)part.MemberInfo).GetValue(result);
                    new DataContractJsonSerializer(part.Type, part.Name).WriteObject(writer, value);
                }
                writer.WriteEndElement();
            }
        }
    }
}
