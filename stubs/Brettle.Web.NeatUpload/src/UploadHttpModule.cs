// Stand-in for NeatUpload's UploadHttpModule: the files posted with the current request.
using System.Web;

namespace Brettle.Web.NeatUpload
{
    /// <summary>
    /// ASP.NET parses the multipart body itself here, so the module has nothing to hook; Files reads what it parsed.
    /// </summary>
    public class UploadHttpModule : IHttpModule
    {
        private static readonly object FilesKey = new object();

        /// <summary>The files chosen in the posted form, keyed by the name of their input, in posted order.</summary>
        public static UploadedFileCollection Files
        {
            get
            {
                HttpContext context = HttpContext.Current;
                UploadedFileCollection files = context.Items[FilesKey] as UploadedFileCollection;
                if (files == null)
                {
                    files = new UploadedFileCollection(context.Request.Files);
                    context.Items[FilesKey] = files;
                }
                return files;
            }
        }

        public void Init(HttpApplication application)
        {
        }

        public void Dispose()
        {
        }
    }
}
