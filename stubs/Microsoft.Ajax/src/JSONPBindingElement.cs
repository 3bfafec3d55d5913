// Stand-in for the WCF JSONP sample's JSONPBindingElement: the web message encoder, with replies that carry a JSONPMessageProperty written as callback(json);
using System;
using System.IO;
using System.ServiceModel.Channels;
using System.Text;

namespace Microsoft.Ajax
{
    public class JSONPBindingElement : MessageEncodingBindingElement
    {
        public override MessageVersion MessageVersion
        {
            get { return MessageVersion.None; }
            set
            {
                if (value != MessageVersion.None)
                    throw new NotSupportedException("JSONP messages have no SOAP envelope.");
            }
        }

        public override MessageEncoderFactory CreateMessageEncoderFactory()
        {
            return new JSONPEncoderFactory();
        }

        public override BindingElement Clone()
        {
            return new JSONPBindingElement();
        }

        public override IChannelListener<TChannel> BuildChannelListener<TChannel>(BindingContext context)
        {
            context.BindingParameters.Add(this);
            return context.BuildInnerChannelListener<TChannel>();
        }

        public override bool CanBuildChannelListener<TChannel>(BindingContext context)
        {
            return context.CanBuildInnerChannelListener<TChannel>();
        }
    }

    internal class JSONPEncoderFactory : MessageEncoderFactory
    {
        private readonly MessageEncoder encoder =
            new JSONPEncoder(new WebMessageEncodingBindingElement().CreateMessageEncoderFactory().Encoder);

        public override MessageEncoder Encoder
        {
            get { return encoder; }
        }

        public override MessageVersion MessageVersion
        {
            get { return encoder.MessageVersion; }
        }
    }

    /// <summary>Reads as the web encoder does; writes its output, wrapped in the callback when the reply names one.</summary>
    internal class JSONPEncoder : MessageEncoder
    {
        private readonly MessageEncoder inner;

        internal JSONPEncoder(MessageEncoder inner)
        {
            this.inner = inner;
        }

        public override string ContentType
        {
            get { return inner.ContentType; }
        }

        public override string MediaType
        {
            get { return inner.MediaType; }
        }

        public override MessageVersion MessageVersion
        {
            get { return inner.MessageVersion; }
        }

        public override bool IsContentTypeSupported(string contentType)
        {
            return inner.IsContentTypeSupported(contentType);
        }

        public override Message ReadMessage(ArraySegment<byte> buffer, BufferManager bufferManager, string contentType)
        {
            return inner.ReadMessage(buffer, bufferManager, contentType);
        }

        public override Message ReadMessage(Stream stream, int maxSizeOfHeaders, string contentType)
        {
            return inner.ReadMessage(stream, maxSizeOfHeaders, contentType);
        }

        public override ArraySegment<byte> WriteMessage(Message message, int maxMessageSize, BufferManager bufferManager, int messageOffset)
        {
            string callback = Callback(message);
            if (callback == null)
                return inner.WriteMessage(message, maxMessageSize, bufferManager, messageOffset);

            ArraySegment<byte> json = inner.WriteMessage(message, maxMessageSize, bufferManager, 0);
            byte[] head = Encoding.UTF8.GetBytes(callback + "(");
            byte[] tail = Encoding.UTF8.GetBytes(");");
            int length = head.Length + json.Count + tail.Length;
            byte[] buffer = bufferManager.TakeBuffer(messageOffset + length);
            Buffer.BlockCopy(head, 0, buffer, messageOffset, head.Length);
            Buffer.BlockCopy(json.Array, json.Offset, buffer, messageOffset + head.Length, json.Count);
            Buffer.BlockCopy(tail, 0, buffer, messageOffset + head.Length + json.Count, tail.Length);
            bufferManager.ReturnBuffer(json.Array);
            return new ArraySegment<byte>(buffer, messageOffset, length);
        }

        public override void WriteMessage(Message message, Stream stream)
        {
            string callback = Callback(message);
            if (callback == null)
            {
                inner.WriteMessage(message, stream);
                return;
            }
            byte[] head = Encoding.UTF8.GetBytes(callback + "(");
            stream.Write(head, 0, head.Length);
            inner.WriteMessage(message, stream);
            byte[] tail = Encoding.UTF8.GetBytes(");");
            stream.Write(tail, 0, tail.Length);
        }

        private static string Callback(Message message)
        {
            object property;
            if (!message.Properties.TryGetValue(JSONPMessageProperty.Name, out property))
                return null;
            string callback = ((JSONPMessageProperty)property).MethodName;
            return string.IsNullOrEmpty(callback) ? null : callback;
        }
    }
}
