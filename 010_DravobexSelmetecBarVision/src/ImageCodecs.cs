using System;
using System.Collections.Generic;
using System.IO;

namespace Dravobex.Selmetec.BarVision
{
    /// <summary>
    /// Thrown by a codec that recognised the bytes but could not decode
    /// them — truncated, corrupt, or using options the decoder rejects.
    /// It is public so codec implementations can report the failure with a
    /// shared type rather than inventing their own convention.
    /// </summary>
    [Serializable]
    public class ImageDecodeException : Exception
    {
        public ImageDecodeException(string message)
            : base(message)
        {
        }

        public ImageDecodeException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected ImageDecodeException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Registry of image codecs. Starts empty.
    /// A registered codec is offered byte streams to decode, which is how an
    /// image format the library cannot decode itself becomes barcode-detectable:
    /// register a decoder, and the library's scanner, region localizer and image
    /// variants apply to whatever it produces.
    /// Codecs identify a stream by sniffing its bytes; the file name hint is
    /// only an additional signal.
    /// </summary>
    public static class ImageCodecs
    {
        private static readonly object Gate = new object();
        /// <summary>
        /// Replaced wholesale under the lock and never changed in place, so readers may enumerate a
        /// snapshot without locking.
        /// </summary>
        private static IImageCodec[] _codecs = Array.Empty<IImageCodec>();

        /// <summary>
        /// Registers a codec. The most recently registered codec is probed first,
        /// so a later registration takes precedence over earlier ones.
        /// </summary>
        public static void Register(IImageCodec codec)
        {
            if (codec == null)
            {
                throw new ArgumentNullException(nameof(codec));
            }

            lock (Gate)
            {
                var next = new IImageCodec[_codecs.Length + 1];
                // Newest first: Find walks this array in order, so the latest registration is
                // probed first.
                next[0] = codec;
                Array.Copy(_codecs, 0, next, 1, _codecs.Length);
                _codecs = next;
            }
        }

        /// <summary>Removes every registered codec.</summary>
        public static void Clear()
        {
            lock (Gate)
            {
                _codecs = Array.Empty<IImageCodec>();
            }
        }

        /// <summary>True when at least one codec is registered.</summary>
        public static bool Any
        {
            // Read without the lock; a concurrent Register or Clear may or may not be visible yet.
            get { return _codecs.Length > 0; }
        }

        /// <summary>The codecs, in probe order.</summary>
        public static IReadOnlyList<IImageCodec> Registered
        {
            get { return _codecs; }
        }

        /// <summary>
        /// First registered codec that accepts the stream, or null. Stream
        /// positions are restored between probes; a throwing CanDecode is
        /// treated as "no".
        /// </summary>
        internal static IImageCodec Find(Stream stream, string fileNameHint)
        {
            foreach (IImageCodec codec in _codecs)
            {
                // Non-seekable streams cannot be rewound, so each later codec sees whatever the
                // previous probe consumed.
                var start = stream.CanSeek ? stream.Position : 0;

                try
                {
                    if (codec.CanDecode(stream, fileNameHint))
                    {
                        return codec;
                    }
                }
                catch
                {
                    // A codec that cannot make up its mind is treated as declining; the next one gets the stream at its own start.
                }
                finally
                {
                    if (stream.CanSeek)
                    {
                        // Restored even when a codec accepts, so the chosen codec's decoder starts
                        // at the original position.
                        stream.Position = start;
                    }
                }
            }

            return null;
        }
    }
}
