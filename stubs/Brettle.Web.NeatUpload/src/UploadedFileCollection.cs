// Stand-in for NeatUpload's UploadedFileCollection: the posted files by input name.
using System.Collections.Specialized;
using System.Web;

namespace Brettle.Web.NeatUpload
{
    public class UploadedFileCollection : NameObjectCollectionBase
    {
        /// <summary>Takes every posted file input in which a file was chosen.</summary>
        internal UploadedFileCollection(HttpFileCollection postedFiles)
        {
            for (int i = 0; i < postedFiles.Count; i++)
            {
                HttpPostedFile posted = postedFiles[i];
                if (posted != null && !string.IsNullOrEmpty(posted.FileName))
                    BaseAdd(postedFiles.GetKey(i), new UploadedFile(posted));
            }
        }

        public UploadedFile this[string name]
        {
            get { return (UploadedFile)BaseGet(name); }
        }
    }
}
