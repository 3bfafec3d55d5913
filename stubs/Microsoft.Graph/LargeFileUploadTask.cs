// Stand-in for Microsoft.Graph v4: uploads a stream into an upload session in slices (PUT with Content-Range).
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Microsoft.Graph
{
    public class UploadResult<T>
    {
        public T ItemResponse { get; set; }

        public Uri Location { get; set; }

        public bool UploadSucceeded => ItemResponse != null || Location != null;
    }

    public class LargeFileUploadTask<T>
    {
        private readonly UploadSession _uploadSession;
        private readonly Stream _uploadStream;
        private readonly int _maxSliceSize;

        public LargeFileUploadTask(UploadSession uploadSession, Stream uploadStream, int maxSliceSize)
        {
            _uploadSession = uploadSession;
            _uploadStream = uploadStream;
            _maxSliceSize = maxSliceSize;
        }

        /// <summary>
        /// Sends the stream slice by slice. The upload URL carries its own authorization, so no
        /// token is sent. The answer to the last slice tells whether the item was made: a
        /// Location or the item itself; an answer still listing expected ranges means it was not.
        /// </summary>
        public async Task<UploadResult<T>> UploadAsync()
        {
            var result = new UploadResult<T>();
            var totalLength = _uploadStream.Length;

            using (var httpClient = new HttpClient())
            {
                long position = 0;
                while (position < totalLength)
                {
                    var sliceLength = (int)Math.Min(_maxSliceSize, totalLength - position);
                    var slice = new byte[sliceLength];
                    _uploadStream.Position = position;
                    var read = 0;
                    while (read < sliceLength)
                    {
                        read += _uploadStream.Read(slice, read, sliceLength - read);
                    }

                    var request = new HttpRequestMessage(HttpMethod.Put, _uploadSession.UploadUrl)
                    {
                        Content = new ByteArrayContent(slice)
                    };
                    request.Content.Headers.ContentRange = new ContentRangeHeaderValue(position, position + sliceLength - 1, totalLength);

                    using (var response = await httpClient.SendAsync(request).ConfigureAwait(false))
                    {
                        var body = response.Content == null ? null : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        if (!response.IsSuccessStatusCode)
                        {
                            throw new ServiceException(response.StatusCode, body);
                        }

                        position += sliceLength;
                        if (position < totalLength)
                        {
                            continue;
                        }

                        result.Location = response.Headers.Location;
                        if (!string.IsNullOrEmpty(body) && !body.Contains("\"nextExpectedRanges\""))
                        {
                            result.ItemResponse = GraphSerializer.Deserialize<T>(body);
                        }
                    }
                }
            }

            return result;
        }
    }
}
