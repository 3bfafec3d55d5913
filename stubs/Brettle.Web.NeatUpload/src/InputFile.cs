// Stand-in for NeatUpload's InputFile: an <input type="file"> whose posted file is read from the request by its UniqueID.
using System;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Brettle.Web.NeatUpload
{
    public class InputFile : WebControl
    {
        public InputFile()
            : base(HtmlTextWriterTag.Input)
        {
        }

        /// <summary>The file posted through this input, or null when none was chosen.</summary>
        private UploadedFile File
        {
            get { return Context == null ? null : UploadHttpModule.Files[UniqueID]; }
        }

        public bool HasFile
        {
            get { return File != null; }
        }

        /// <summary>The name the browser sent, or "" when no file was posted.</summary>
        public string FileName
        {
            get { return HasFile ? File.FileName : string.Empty; }
        }

        public long ContentLength
        {
            get { return HasFile ? File.ContentLength : 0; }
        }

        /// <summary>A new stream over the posted file from its start, or null when no file was posted.</summary>
        public Stream FileContent
        {
            get { return HasFile ? File.OpenRead() : null; }
        }

        /// <summary>Stores the posted file at path; without MoveToOptions.Overwrite an existing file is an error.</summary>
        public void MoveTo(string path, MoveToOptions options)
        {
            if (!HasFile)
                throw new InvalidOperationException("No file was uploaded through " + UniqueID + ".");
            File.MoveTo(path, options);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // A file is posted only by a multipart form.
            if (Page != null && Page.Form != null && string.IsNullOrEmpty(Page.Form.Enctype))
                Page.Form.Enctype = "multipart/form-data";
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "file");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            base.AddAttributesToRender(writer);
        }
    }
}
