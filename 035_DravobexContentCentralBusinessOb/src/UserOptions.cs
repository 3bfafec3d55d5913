/*
 * Extends the generated user-options entity with settings kept as child elements of a UserSettings
 * XML document in XmlKeyValuePairs, plus typed enum wrappers and lazily loaded Catalog and User
 * references. GetProperty and SetProperty reparse that text on every call into the shared xdoc
 * field, which SetXML serializes back. The hidden-search list is parsed once and cached, and Save
 * writes it into a HiddenSearches element before saving the row. AddNew supplies defaults for a
 * new row, and ApplyPreSaveKeys copies keys from attached related objects before a save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Enums = Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class UserOptions : esUserOptions
	{
        private User _UpToUser;
        private UserOptionsQuery query;

        public bool UseContentViewer
        {
            get
            {
                // A missing element defaults to true. A present value that bool.Parse cannot read,
                // such as yes, throws FormatException.
                string value = GetProperty("UseContentViewer");
                if (value == null)
                {
                    return true;
                }
                else
                {
                    return bool.Parse(value);
                }
            }
            set
            {
                SetProperty("UseContentViewer", value.ToString());
            }
        }

        /// <summary>
        /// Overwritten by every parse in GetProperty, SetProperty, HiddenSearches and Save. SetXML
        /// serializes whatever document it holds at that moment.
        /// </summary>
        private XDocument xdoc;
        private List<Guid> hiddenSearches;
        public List<Guid> HiddenSearches
        {
            get
            {
                if (hiddenSearches == null)
                {
                    // Parsed once, so later changes to XmlKeyValuePairs are not picked up. Edits
                    // to the returned list are what Save writes.
                    hiddenSearches = new List<Guid>();

                    xdoc = XDocument.Parse(this.XmlKeyValuePairs ?? "<UserSettings></UserSettings>");
                    // Uses the first HiddenSearches element at any depth. Each HiddenSearch text
                    // must be a valid guid or the Guid constructor throws, and a repeated guid is
                    // kept only once.
                    var descendents = xdoc.Descendants().Where(kvp => kvp.Name == XName.Get("HiddenSearches")).FirstOrDefault();
                    if (descendents != null)
                    {
                        var results = from kvp in descendents.Descendants()
                                      where kvp.Name == XName.Get("HiddenSearch")
                                      select kvp.Value;
                        foreach (string item in results)
                        {
                            if (!hiddenSearches.Contains(new Guid(item)))
                            {
                                hiddenSearches.Add(new Guid(item));
                            }
                        }
                    }
                }
                return hiddenSearches;
            }
        }

        public bool AutoExecuteSearches
        {
            get
            {
                // Absent means false, and unreadable text throws as it does for UseContentViewer.
                string value = GetProperty("AutoExecuteSearches");
                if (value == null)
                {
                    return false;
                }
                else
                {
                    return bool.Parse(value);
                }
            }
            set
            {
                SetProperty("AutoExecuteSearches", value.ToString());
            }
        }

        public bool OpenDocumentsInNewTab
        {
            get
            {
                string value = GetProperty("OpenDocumentsInNewTab");
                // Uses TryParse instead of Parse, so both missing and unreadable values fall back
                // to false.
                if (value != null && bool.TryParse(value, out bool bValue))
                {
                    return bValue;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                SetProperty("OpenDocumentsInNewTab", value.ToString());
            }
        }

        /// <summary>
        /// Returns the text of the first element with that name anywhere in the document, not only
        /// under the root, or null if there is none. A null XmlKeyValuePairs reads as an empty
        /// UserSettings root.
        /// </summary>
        public string GetProperty(string propertyName)
        {
            xdoc = XDocument.Parse(this.XmlKeyValuePairs ?? "<UserSettings></UserSettings>");

            var results = from kvp in xdoc.Descendants()
                          where kvp.Name == XName.Get(propertyName)
                          select kvp.Value;
            var value = results.FirstOrDefault();

            return value;
        }
        public void SetProperty(string propertyName, string value)
        {
            // Updates the first matching element or appends a new child to the root, then
            // serializes back. Example: SetProperty("AutoExecuteSearches", "True") on empty
            // settings yields a UserSettings root holding
            // <AutoExecuteSearches>True</AutoExecuteSearches>.
            xdoc = XDocument.Parse(this.XmlKeyValuePairs ?? "<UserSettings></UserSettings>");

            var element = xdoc.Descendants().Where(kvp => kvp.Name == XName.Get(propertyName)).FirstOrDefault();
            if (element != null)
            {
                element.Value = value;
            }
            else
            {
                xdoc.Root.Add(new XElement(propertyName, value));
            }

            SetXML();
        }
        private void SetXML()
        {
            // Falls back to an empty UserSettings document when nothing has been parsed yet.
            if (xdoc == null)
            {
                xdoc = XDocument.Parse("<UserSettings></UserSettings>");
            }
            this.XmlKeyValuePairs = xdoc.ToString();
        }
        public override void Save()
        {
            // Ensures a HiddenSearches element exists, emptying its children if it was already
            // there. It then appends one HiddenSearch element per guid in HiddenSearches before
            // serializing and saving.
            xdoc = XDocument.Parse(this.XmlKeyValuePairs ?? "<UserSettings></UserSettings>");

            var results = xdoc.Descendants().Where(kvp => kvp.Name == XName.Get("HiddenSearches")).FirstOrDefault();
            if (results == null)
            {
                xdoc.Root.Add(new XElement("HiddenSearches"));
                results = xdoc.Descendants().Where(kvp => kvp.Name == XName.Get("HiddenSearches")).FirstOrDefault();
            }
            else
            {
                results.Descendants().Remove();
            }

            foreach (Guid guid in this.HiddenSearches)
            {
                results.Add(new XElement(XName.Get("HiddenSearch"), new XText(guid.ToString())));
            }

            SetXML();

            base.Save();
        }

        public override void AddNew()
        {
            // Defaults are set after base.AddNew creates the row. Language and
            // DefaultCaptureCatalogId start null.
            base.AddNew();
            AutoOpenFirstDoc = true;
            DoubleClickOpen = false;
            SendCopyToEmail = true;
            NotifyUnprocessed = false;
            NotifyApprovalQueue = false;
            NotifyZonalRecognition = false;
            AutoPrintQCardEnum = Enums.AutoPrintQCardOnOpen.PrintWithDialog;
            Language = null;
            DefaultCaptureCatalogId = null;
            RefreshGridOnDocPropChange = true;
            DisablePDFStreaming = false;
        }

        public Enums.AutoPrintQCardOnOpen AutoPrintQCardEnum
        {
            get
            {
                return AutoPrintQCard.ToEnum<Enums.AutoPrintQCardOnOpen>(true);
            }
            set
            {
                // Stores the member name as text, for example PrintWithDialog.
                AutoPrintQCard = value.ToString();
            }
        }
        public Enums.Language? LanguageEnum
        {
            get
            {
                // Null or empty Language maps to null, and assigning null stores null rather than
                // an empty string.
                if (string.IsNullOrEmpty(Language))
                {
                    return null;
                }
                return Language.ToEnum<Enums.Language>(true);
            }
            set
            {
                Language = value.HasValue ? value.Value.ToString() : null;
            }
        }
        #region Up to Catalog by DefaultCaptureCatalogId
		/// <summary>
		/// Up to Catalog by DefaultCaptureCatalogId
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public Catalog UpToCatalogByDefaultCaptureCatalogId
		{
			get
			{
				// Loads the catalog by DefaultCaptureCatalogId and registers it through
				// SetPreSave. It stays null while that id is null.
				if(this._UpToCatalogByDefaultCaptureCatalogId == null)
				{
					if(this.DefaultCaptureCatalogId != null)
					{					
						this._UpToCatalogByDefaultCaptureCatalogId = new Catalog();
						this._UpToCatalogByDefaultCaptureCatalogId.es.Connection.Name = this.es.Connection.Name;

						this.SetPreSave("UpToCatalogByDefaultCaptureCatalogId", this._UpToCatalogByDefaultCaptureCatalogId);
						this._UpToCatalogByDefaultCaptureCatalogId.Query.Where(this._UpToCatalogByDefaultCaptureCatalogId.Query.Id == this.DefaultCaptureCatalogId); 
						this._UpToCatalogByDefaultCaptureCatalogId.Query.Load();
					}
				}

				return this._UpToCatalogByDefaultCaptureCatalogId;
			}
			
			set
			{
				// Keeps DefaultCaptureCatalogId in step with the assigned catalog. PropertyChanged
				// is raised only when a different instance is assigned.
				this.RemovePreSave("UpToCatalogByDefaultCaptureCatalogId");
				

				bool changed = this._UpToCatalogByDefaultCaptureCatalogId != value;

				if(value == null)
				{
					this.DefaultCaptureCatalogId = null;
					this._UpToCatalogByDefaultCaptureCatalogId = null;
				}
				else
				{
					this.DefaultCaptureCatalogId = value.Id;
					this._UpToCatalogByDefaultCaptureCatalogId = value;
					this.SetPreSave("UpToCatalogByDefaultCaptureCatalogId", this._UpToCatalogByDefaultCaptureCatalogId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToCatalogByDefaultCaptureCatalogId");
				}
			}
		}
		#endregion
		
		#region Up to User by UserId
		/// <summary>
		/// Up to User by UserId
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public User UpToUser
		{
			get
			{
				if(this._UpToUser == null)
				{
					if(this.UserId != null)
					{					
						this._UpToUser = new User();
						this._UpToUser.es.Connection.Name = this.es.Connection.Name;

						this.SetPreSave("UpToUser", this._UpToUser);
						this._UpToUser.Query.Where(this._UpToUser.Query.Id == this.UserId); 
						this._UpToUser.Query.Load();
					}
				}

				return this._UpToUser;
			}
			
			set
			{
				// Unlike the catalog setter, this leaves UserId unchanged and always raises
				// PropertyChanged. UserId is taken from the attached user later, in
				// ApplyPreSaveKeys.
				this.RemovePreSave("UpToUser");
				

				if(value == null)
				{
					this._UpToUser = null;
				}
				else
				{
					this._UpToUser = value;
					this.SetPreSave("UpToUser", this._UpToUser);
				}
				
				this.OnPropertyChanged("UpToUser");
			}
		}
		#endregion
		

		override protected List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}

		override protected void ApplyPreSaveKeys()
		{
			// Each key is copied only when the row is not being deleted and the related object is
			// attached.
			if(!this.es.IsDeleted && this._UpToCatalogByDefaultCaptureCatalogId != null)
			{
				this.DefaultCaptureCatalogId = this._UpToCatalogByDefaultCaptureCatalogId.Id;
			}
			if(!this.es.IsDeleted && this._UpToUser != null)
			{
				this.UserId = this._UpToUser.Id;
			}
		}
		
		override protected void ApplyPostSaveKeys()
		{
			
		}
		
		override protected void ApplyPostOneSaveKeys()
		{
			
		}
		
		public UserOptions()
		{
		}

		public UserOptions(DataRow row) : base(row)
		{
		}		
		
		#region Dynamic Query Mechanism
		protected override esUserOptionsQuery GetDynamicQuery()
		{
			// Created and initialized on first use; Query shares the same field.
			if (this.query == null)
			{
				this.query = new UserOptionsQuery();
				this.InitQuery(query);
			}
			
			return this.query;
		}
		
		protected override IMetadata Meta
		{
			get { return UserOptionsMetadata.Meta(); }
		}
		
		[System.ComponentModel.Browsable(false)]
		public UserOptionsQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new UserOptionsQuery();
					InitQuery(query);
				}
								
				return this.query;
			}
		}		
		
		public void QueryReset()
		{
			this.query = null;
		}
		
		/// <summary>
		/// Replaces the current query with the given one, initializes it and returns the result of
		/// its Load.
		/// </summary>
		public bool Load(UserOptionsQuery query)
		{
			this.query = query;
			InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion		
	}
}
