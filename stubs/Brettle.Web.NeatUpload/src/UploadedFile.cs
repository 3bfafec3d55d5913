// Stand-in for NeatUpload's UploadedFile: one posted file, read or saved from the request ASP.NET parsed.
using System;
using System.IO;
using System.Web;

namespace Brettle.Web.NeatUpload
{
    public class UploadedFile
    {
        private readonly HttpPostedFile posted;

        internal UploadedFile(HttpPostedFile posted)
        {
            this.posted = posted;
        }

        /// <summary>The name the browser sent for the file.</summary>
        public string FileName
        {
            get { return posted.FileName; }
        }

        public long ContentLength
        {
            get { return posted.ContentLength; }
        }

        /// <summary>A new stream over the file's content, from its start; closing it leaves the upload readable.</summary>
        public Stream OpenRead()
        {
            return new PostedFileStream(posted.InputStream);
        }

        /// <summary>Writes the content to path, replacing a file already there.</summary>
        public void SaveAs(string path)
        {
            using (Stream content = OpenRead())
            using (FileStream file = File.Create(path))
            {
                content.CopyTo(file);
            }
        }

        internal void MoveTo(string path, MoveToOptions options)
        {
            if ((options & MoveToOptions.Overwrite) == 0 && File.Exists(path))
                throw new IOException("The file '" + path + "' already exists.");
            SaveAs(path);
        }
    }
}
