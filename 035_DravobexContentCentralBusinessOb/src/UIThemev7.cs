/*
 * Represents a stored UI theme whose settings live as XML in its Xml column and whose image and
 * CSS files live in a folder named after its Id. Loading by key or name parses that XML into the
 * General color fields. GenerateXml builds the same shape back from Name and those fields but
 * leaves storing it to the caller. GetImage, GetThemeFolder and Archive work against the theme
 * folder under ~/Themes/, and Archive zips that folder with the current Xml as theme.xml. Child
 * member rows and a one-to-one storage row are loaded lazily and receive this theme's Id when
 * saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;
using System.Xml;
using System.Globalization;
using Chilkat;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UIThemev7 : esUIThemev7
	{
        private UIThemev7Query query;

        /// <summary>
        /// Holds the Name attribute read from the XML root by ParseXml. It stays empty until a
        /// parse reaches that attribute and is separate from the Name column.
        /// </summary>
        public string storedName = "";

        /// <summary>
        /// Color settings for the General component. The defaults stay in place for any value the
        /// parsed XML does not supply.
        /// </summary>
        public classGeneral General = new classGeneral();

        public class classGeneral
        {
            public string PrimaryColor = "#4caf50";
            public string AccentColor = "#2196f3";
        }

        /// <summary>
        /// Names the theme sections. GenerateXml uses General's ToString as the element name, and
        /// ParseXml matches that element against the literal "General".
        /// </summary>
        public enum Component
        {
            [EnumLocalization("SR_UITheme_Component_General")]
            General,

            [EnumLocalization("SR_UITheme_Component_Membership")]
            Membership
        }

        #region Override Default Load Functions

        /// <summary>
        /// Starts a new row with empty Name and Xml instead of null; the General colors keep their
        /// field defaults.
        /// </summary>
        public override void AddNew()
        {
            base.AddNew();

            this.Name = "";
            this.Xml = "";
        }

        /// <summary>
        /// The XML is parsed only when a row was found, so a failed lookup leaves the color fields
        /// as they were.
        /// </summary>
        public override bool LoadByPrimaryKey(Guid id)
        {
            bool returnValue = base.LoadByPrimaryKey(id);
            if (returnValue) ParseXml();
            return returnValue;
        }

        public bool LoadByName(string name)
        {
            // The condition is added to the cached Query, which QueryReset discards.
            this.Query.Where(this.Query.Name.Equal(name));
            bool returnValue = this.Query.Load();
            if (returnValue) ParseXml();
            return returnValue;
        }
        #endregion

        #region XML Manipulation

        /// <summary>
        /// Copies values from the Xml column into the General fields. The text must be well-formed
        /// XML or LoadXml throws, and a root not named exactly Theme (case-sensitive) returns with
        /// nothing changed. Fields are not reset first, so a setting absent from the XML keeps its
        /// earlier value. For example, parsing &lt;Theme
        /// Name="T"&gt;&lt;General&gt;&lt;PrimaryColor&gt;#000000&lt;/PrimaryColor&gt;&lt;/General&gt;&lt;/Theme&gt;
        /// changes PrimaryColor and leaves AccentColor as it was.
        /// </summary>
        public void ParseXml()
        {
            XmlDocument themeXml = new XmlDocument();
            themeXml.LoadXml(this.Xml);
            XmlElement rootElement = themeXml.DocumentElement;
            if (rootElement == null || String.Compare(rootElement.Name, "Theme", false) != 0)
                return;

            // The root is expected to carry a Name attribute. GetNamedItem gives null when it is
            // absent, and reading Value then throws.
            storedName = rootElement.Attributes.GetNamedItem("Name").Value;

            XmlNodeList componentElements = rootElement.ChildNodes;
            foreach (XmlNode element in componentElements)
            {
                // A component element with no child nodes carries no settings and is passed over.
                if (element.ChildNodes.Count == 0)
                    continue;

                XmlNodeList properties = element.ChildNodes;
                foreach (XmlNode property in properties)
                {
                    string component = element.Name;
                    // Only the General component and its PrimaryColor and AccentColor elements are
                    // recognized; any other component or property name falls through and is
                    // ignored.
                    switch(component)
                    {
                        case "General":
                            switch(property.Name)
                            {
                                case "PrimaryColor":
                                    this.General.PrimaryColor = property.InnerText;
                                    break;
                                case "AccentColor":
                                    this.General.AccentColor = property.InnerText;
                                    break;
                            }
                            break;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds the XML that ParseXml reads back; with the default colors it is &lt;Theme
        /// Name="…"&gt;&lt;General&gt;&lt;PrimaryColor&gt;#4caf50&lt;/PrimaryColor&gt;&lt;AccentColor&gt;#2196f3&lt;/AccentColor&gt;&lt;/General&gt;&lt;/Theme&gt;.
        /// The name comes from the Name column, not from storedName, and the string is returned
        /// without being assigned to Xml.
        /// </summary>
        public string GenerateXml()
        {
            XmlDocument xDoc = new XmlDocument();

            XmlNode themeElement = xDoc.CreateElement("Theme");
            XmlAttribute themeNameAttribute = xDoc.CreateAttribute("Name");
            themeNameAttribute.Value = Name;
            themeElement.Attributes.Append(themeNameAttribute);
            // AppendChild returns the node it added, so themeElement now refers to the document's
            // root element.
            themeElement = xDoc.AppendChild(themeElement);

            XmlNode cNode = null;
            XmlNode elNode = null;

            cNode = xDoc.CreateElement(Component.General.ToString());

            elNode = xDoc.CreateElement("PrimaryColor");
            elNode.InnerText = General.PrimaryColor;
            cNode.AppendChild(elNode);

            elNode = xDoc.CreateElement("AccentColor");
            elNode.InnerText = General.AccentColor;
            cNode.AppendChild(elNode);

            themeElement.AppendChild(cNode);

            return xDoc.OuterXml;
        }

        #region Theme

        public string GetThemeFolder(System.Web.HttpContext context)
        {
            // The folder name is the Id in "N" format, 32 hex digits with no hyphens, the same
            // form GetImage and CreateCssLink put in their URLs.
            string themesFolder = FilePath.GetDirectory(context.Server.MapPath("~/Themes/"));
            string themeFolder = System.IO.Path.Combine(themesFolder, this.Id.Value.ToString("N"));

            // Creating the folder on demand lets GetImage and Archive list it even for a theme
            // that has no files yet.
            if(!System.IO.Directory.Exists(themeFolder))
            {
                System.IO.Directory.CreateDirectory(themeFolder);
            }

            return themeFolder;
        }

        /// <summary>
        /// Finds a theme file for a prefix and returns an app-relative URL with a ?v= value taken
        /// from the file's UTC last-write ticks, so the URL changes whenever the file is rewritten.
        /// A case-insensitive match on prefix plus .png wins; otherwise the first file whose name
        /// without extension equals the prefix exactly is used. With no match the result is an
        /// empty string. For example, with logo.jpg and LOGO.png present, prefix "logo" returns
        /// LOGO.png.
        /// </summary>
        public string GetImage(string filePrefix, System.Web.HttpContext context)
        {
            string themeFolder = GetThemeFolder(context);
            string[] themeFiles = System.IO.Directory.GetFiles(themeFolder);

            string exactImageFileName = themeFiles.FirstOrDefault(filePath => string.Equals(
                System.IO.Path.GetFileName(filePath),
                filePrefix + ".png",
                StringComparison.OrdinalIgnoreCase
            ));

            if (!string.IsNullOrEmpty(exactImageFileName))
            {
                return "~/Themes/" + this.Id.Value.ToString("N") + "/" +
                    System.IO.Path.GetFileName(exactImageFileName) +
                    "?v=" + System.IO.File.GetLastWriteTimeUtc(exactImageFileName)
                        .Ticks.ToString(CultureInfo.InvariantCulture);
            }

            // This fallback compares with ==, which is ordinal and case-sensitive, and accepts any
            // extension. Among several matches, the winner depends on the order GetFiles returns
            // them.
            foreach (string file in themeFiles)
            {
                if (System.IO.Path.GetFileNameWithoutExtension(file) == filePrefix)
                {
                    return "~/Themes/" + this.Id.Value.ToString("N") + "/" +
                        System.IO.Path.GetFileName(file) +
                        "?v=" + System.IO.File.GetLastWriteTimeUtc(file)
                            .Ticks.ToString(CultureInfo.InvariantCulture);
                }
            }

            return "";
        }

        /// <summary>
        /// Boolean.TryParse accepts only true or false, ignoring case and surrounding whitespace;
        /// anything else, including null, gives false.
        /// </summary>
        protected bool GetBoolFromString(string stringBool)
        {
            bool tmp;

            if (!Boolean.TryParse(stringBool, out tmp))
            {
                return false;
            }

            return tmp;
        }

        /// <summary>
        /// The href has no leading ~ or slash, so the browser resolves it against the current
        /// page's URL.
        /// </summary>
        public static System.Web.UI.HtmlControls.HtmlLink CreateCssLink(Guid uiThemeId)
        {
            System.Web.UI.HtmlControls.HtmlLink result = new System.Web.UI.HtmlControls.HtmlLink();
            result.Attributes.Add("href", "Themes/" + uiThemeId.ToString("N") + "/theme.css");
            result.Attributes.Add("rel", "stylesheet");
            result.Attributes.Add("type", "text/css");
            return result;
        }

        /// <summary>
        /// Returns a zip, as bytes, of the top-level files in the theme folder, with theme.xml
        /// replaced by the current Xml column.
        /// </summary>
        public byte[] Archive(System.Web.HttpContext context)
        {
            // Chilkat's working files go to a temp folder under ~/Themes/, which is created if
            // missing.
            string tempDir = context.Server.MapPath("~/Themes/") + "temp";

            if(!System.IO.Directory.Exists(tempDir))
            {
                System.IO.Directory.CreateDirectory(tempDir);
            }

            string themeFolder = GetThemeFolder(context);

            Chilkat.Zip zip = new Chilkat.Zip();
            bool reUnlockSuccess = zip.UnlockComponent("CHILKAT_UNLOCK_CODE");

            zip.TempDir = tempDir;

            // Add the images first.
            foreach (string filePath in System.IO.Directory.GetFiles(themeFolder))
            {
                zip.AppendOneFileOrDir(filePath, false);
            }

            // Any theme.xml picked up from the folder is removed, so the archive's theme.xml
            // always comes from the Xml column rather than from disk.
            ZipEntry themeXmlEntry = zip.GetEntryByName("theme.xml");
            if (themeXmlEntry != null)
                zip.DeleteEntry(themeXmlEntry);

            // Add the theme.xml manually
            byte[] themeXmlArray = System.Text.Encoding.UTF8.GetBytes(Xml);
            zip.AppendData("theme.xml", themeXmlArray);

            // Return the buffer
            byte[] outputBuffer = zip.WriteToMemory();
            zip.Dispose();

            return outputBuffer;
        }
        #endregion

        #region Child Collections

		#region UIThemev7MemberCollectionByUIThemev7Id - Zero To Many

		/// <summary>
		/// Backing field for the lazily loaded member collection; it is null until first read or
		/// after the setter clears it.
		/// </summary>
		private UIThemev7MemberCollection _UIThemev7MemberCollectionByUIThemev7Id;

		[System.Xml.Serialization.XmlIgnore]
		public UIThemev7MemberCollection UIThemev7MemberCollectionByUIThemev7Id
		{
			// On first read, creates the collection on this theme's connection and registers it to
			// be saved after this entity. Members are queried only when Id is set, and the foreign
			// key is then registered so members added later get this Id. For an unsaved theme,
			// ApplyPostSaveKeys fills the key in at save time.
			get
			{
				if(_UIThemev7MemberCollectionByUIThemev7Id == null)
				{
					_UIThemev7MemberCollectionByUIThemev7Id = new UIThemev7MemberCollection();
                    _UIThemev7MemberCollectionByUIThemev7Id.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("UIThemev7MemberCollectionByUIThemev7Id", _UIThemev7MemberCollectionByUIThemev7Id);
				
					if (this.Id != null)
					{
						_UIThemev7MemberCollectionByUIThemev7Id.Query.Where(_UIThemev7MemberCollectionByUIThemev7Id.Query.UIThemev7Id == this.Id);
						_UIThemev7MemberCollectionByUIThemev7Id.Query.Load();

						// Auto-hookup Foreign Keys
						_UIThemev7MemberCollectionByUIThemev7Id.fks.Add(UIThemev7MemberMetadata.ColumnNames.UIThemev7Id, this.Id);
					}
				}

				return _UIThemev7MemberCollectionByUIThemev7Id;
			}
			
			// Only null is accepted. It unregisters the collection from post-save and raises
			// PropertyChanged; any other value throws.
			set
			{
				if(value==null)
                {
					if(_UIThemev7MemberCollectionByUIThemev7Id != null)
					{
						this.RemovePostSave("UIThemev7MemberCollectionByUIThemev7Id");
						_UIThemev7MemberCollectionByUIThemev7Id = null;
				
						this.OnPropertyChanged("UIThemev7MemberCollectionByUIThemev7Id");
					}
				}
                else
                {
					/* 1:N Target must be null */
					throw new Exception("'value' Must be null");
				}
			}
		}
		#endregion

		#region UIThemev7StorageCollection - One To One

		/// <summary>
		/// Backing field for the one-to-one storage row, which shares this theme's Id as its key.
		/// </summary>
		private UIThemev7Storage _UIThemev7Storage;
		
		[System.Xml.Serialization.XmlIgnore]
		public UIThemev7Storage UIThemev7Storage
		{
			// On first read, creates the storage row on this theme's connection and registers it
			// for PostOneSave. It loads the row only when Id is set.
			get
			{
				if(_UIThemev7Storage == null)
				{
					_UIThemev7Storage = new UIThemev7Storage();
                    _UIThemev7Storage.es.Connection.Name = this.es.Connection.Name;
					this.SetPostOneSave("UIThemev7Storage", _UIThemev7Storage);
				
					if (this.Id != null)
					{
						_UIThemev7Storage.Query.Where(_UIThemev7Storage.Query.Id == this.Id);
						_UIThemev7Storage.Query.Load();
					}
				}

				return _UIThemev7Storage;
			}
			
			set
			{
				if(value==null)
                {
					if(_UIThemev7Storage != null)
					{
						this.RemovePostOneSave("UIThemev7Storage");
						_UIThemev7Storage = null;
				
						this.OnPropertyChanged("UIThemev7Storage");
					}
				}
                else
                {
					/* 1:1 Target must be null */
					throw new Exception("'value' Must be null");
				}
			}
		}
		#endregion

		#region Hierarchical-Related Methods

		/// <summary>
		/// Lists only the member collection as a hierarchical property; the storage row is not
		/// included.
		/// </summary>
		override protected List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();		
			props.Add(new esPropertyDescriptor(this, "UIThemev7MemberCollectionByUIThemev7Id", typeof(UIThemev7MemberCollection), new UIThemev7Member()));
			return props;
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>		
		override protected void ApplyPreSaveKeys()
		{
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostSave.
		/// </summary>		
		override protected void ApplyPostSaveKeys()
		{
			// Copies this theme's Id into each member still marked as added, so new members point
			// at its key; members already in the database are left alone.
			if(_UIThemev7MemberCollectionByUIThemev7Id != null)
			{
				foreach(UIThemev7Member obj in _UIThemev7MemberCollectionByUIThemev7Id)
				{
					if(obj.es.IsAdded)
					{
						obj.UIThemev7Id = this.Id;
					}
				}
			}
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// for the parent object during hierarchical PostOneSave.
		/// </summary>		
		override protected void ApplyPostOneSaveKeys()
		{
			// Gives an added storage row the same Id as this theme, matching the one-to-one key
			// used when it is loaded.
			if(_UIThemev7Storage != null)
			{
				if(_UIThemev7Storage.es.IsAdded)
				{
					_UIThemev7Storage.Id = this.Id;
				}
			}
		}
		#endregion
					
		#endregion
        #region Constructors
        public UIThemev7()
        {
        }

        /// <summary>
        /// Used when a collection materializes a loaded DataRow; ParseXml is not called here.
        /// </summary>
        public UIThemev7(System.Data.DataRow row)
            : base(row)
        {
        }
        #endregion

        #region Housekeeping methods

        protected override IMetadata Meta
        {
            get
            {
                return UIThemev7Metadata.Meta();
            }
        }

        /// <summary>
        /// Returns the same lazily created instance the Query property returns.
        /// </summary>
        protected override esUIThemev7Query GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new UIThemev7Query();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        #endregion

        [System.ComponentModel.Browsable(false)]
        public UIThemev7Query Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new UIThemev7Query();
                    this.InitQuery(this.query);
                }
                return this.query;
            }
        }

        /// <summary>
        /// Dropping the cached query clears conditions such as the one LoadByName adds.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Replaces the cached query with the caller's, initializes it and loads through it. Unlike
        /// LoadByPrimaryKey and LoadByName, it does not call ParseXml.
        /// </summary>
        public bool Load(UIThemev7Query query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
    }
}
