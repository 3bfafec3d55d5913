/*
 * Entity for the table of file extensions mapped to MIME types. GetMIMEType looks up a file's
 * extension without its dot as the primary key. It returns the stored type/subtype, or the
 * octet-stream default when no row matches or the row asks for it. The remaining members are the
 * cached dynamic query and the library hooks.
 */
#region Using directives

using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'MimeType' table
	/// </summary>

	[Serializable]
	public class MimeType : esMimeType
	{
	    private MimeTypeQuery query;
        /// <summary>
        /// Returned whenever no usable mapping is found.
        /// </summary>
        public static readonly string DefaultMimeType = "application/octet-stream";

        /// <summary>
        /// New rows start with empty strings and UseOctetStreamInstead false, so a fresh row's
        /// FullMimeType is just "/".
        /// </summary>
        public override void AddNew()
        {
            base.AddNew();
            this.Extension = "";
            this.Type = "";
            this.SubType = "";
            this.Description = "";
            this.UseOctetStreamInstead = false;
        }

        public string FullMimeType
        {
            get
            {
                // Joins the two parts. Example: Type "image" and SubType "png" give "image/png".
                return this.Type + "/" + this.SubType;
            }
        }

        /// <summary>
        /// Only the last extension counts. Example: "archive.tar.gz" yields ".gz", trimmed to "gz"
        /// as the lookup key.
        /// </summary>
        public static string GetMIMEType(string filePath)
        {
            string mimeType = MimeType.DefaultMimeType;
            string fileExtension = System.IO.Path.GetExtension(filePath);
            fileExtension = fileExtension.TrimStart('.'); // Strip out the dot

            MimeType mt = new MimeType();
            if (mt.LoadByPrimaryKey(fileExtension))
            {
                // .Value throws when UseOctetStreamInstead is null. When the flag is true, the
                // default octet-stream type is kept.
                if (!mt.UseOctetStreamInstead.Value)
                {
                    mimeType = mt.FullMimeType;
                }
            }

            return mimeType;
        }
		
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

			return props;
		}

		protected override void ApplyPreSaveKeys()
		{
		}

		protected override void ApplyPostSaveKeys()
		{
		}
		
		protected override void ApplyPostOneSaveKeys()
		{
		}
#region esMimeTypeQuery
		#region MimeTypeQuery
	
		public MimeType()
		{
		}
	
		public MimeType(System.Data.DataRow row) : base(row)
		{
		}
	
		protected override IMetadata Meta
		{
			get {return Dravobex.ContentCentral.BusinessObjects.MimeTypeMetadata.Meta();}
		}

		/// <summary>
		/// Library hook that shares its cached query with the Query property below.
		/// </summary>
		protected override esMimeTypeQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new MimeTypeQuery();
				this.InitQuery(this.query);
			}
	
			return this.query;
		}
		
		#region Query Logic

        [System.ComponentModel.Browsable(false)]
        public MimeTypeQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new MimeTypeQuery();
                    base.InitQuery(this.query);
                }

                return this.query;
            }
        }
        
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Replaces the cached query with the caller's, initialises it, and runs it.
        /// </summary>
        public bool Load(MimeTypeQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        #endregion
		#endregion
#endregion
	}
}
