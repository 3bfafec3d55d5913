/*
 * Extends the generated saved-search entity so its SearchParameters text can be read as catalogs,
 * document types, field filters and a full-text term, turned into a query string, checked against
 * a user's search permissions and written back as XML on save. Each collection is parsed from
 * SearchParameters on first access and then cached, so edits made to the returned dictionaries are
 * what Save serializes. Save rebuilds the XML only when SearchParameters is blank or looks like
 * XML, and it reads the cached collections before overwriting the text. The remaining members tie
 * the Owner column to a User and manage the query object used for loading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.Linq;
using System.Xml.Linq;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class SavedSearch : esSavedSearch
	{
		/// <summary>
		/// Caches of the parsed SearchParameters sections. Null means not yet parsed, and once a
		/// cache is filled it is never re-read, even if SearchParameters later changes.
		/// </summary>
		private Dictionary<Guid, string> catalogs;
        private Dictionary<string, string> fields;
        private Dictionary<Guid, string> documentTypes;
        private string fullTextSearch;
        /// <summary>
        /// Shared by GetDynamicQuery and Query, so both hand out the same instance until QueryReset
        /// or Load replaces it.
        /// </summary>
        private SavedSearchQuery query;
        /// <summary>
        /// Only its CheckCreatedByWhenLoadingCatalogList value is read, as an argument when CanView
        /// loads the permitted doc types.
        /// </summary>
        private FolderSettings folderSettings = new FolderSettings();


        public Dictionary<Guid, string> Catalogs
        {
            get
            {
                // Parsing happens once. A null SearchParameters is treated as an empty root, so
                // the result is an empty dictionary.
                if (catalogs == null)
                {
                    catalogs = new Dictionary<Guid, string>();

                    XDocument xdoc = XDocument.Parse(SearchParameters ?? "<SearchParameters></SearchParameters>");
                    if (xdoc.Root.Element(XName.Get("Catalogs")) != null)
                    {
                        // Descendants() searches at any depth under Catalogs and keeps only
                        // elements named Catalog. A missing guid attribute makes reading Value
                        // throw, and a malformed guid makes the Guid constructor throw.
                        var results = from kvp in xdoc.Root.Element(XName.Get("Catalogs")).Descendants()
                                      where kvp.Name == XName.Get("Catalog")
                                      select new
                                      {
                                          Name = kvp.Value,
                                          Guid = new Guid(kvp.Attribute(XName.Get("guid")).Value)
                                      };
                        foreach (var item in results)
                        {
                            // Dictionary.Add throws if two Catalog elements carry the same guid.
                            catalogs.Add(item.Guid, item.Name);
                        }
                    }
                }

                return catalogs;
            }
        }

        public Dictionary<string, string> Fields
        {
            get
            {
                if (fields == null)
                {
                    fields = new Dictionary<string, string>();

                    XDocument xdoc = XDocument.Parse(SearchParameters ?? "<SearchParameters></SearchParameters>");
                    if (xdoc.Root.Element(XName.Get("Fields")) != null)
                    {
                        // Each Field element maps its fieldName attribute to its text, so <Field
                        // fieldName="Name">Smith</Field> gives Name to Smith. A repeated fieldName
                        // throws on Add.
                        var results = from kvp in xdoc.Root.Element(XName.Get("Fields")).Descendants()
                                      where kvp.Name == XName.Get("Field")
                                      select new
                                      {
                                          FieldName = kvp.Attribute(XName.Get("fieldName")).Value,
                                          Value = kvp.Value
                                      };
                        foreach (var item in results)
                        {
                            fields.Add(item.FieldName, item.Value);
                        }
                    }
                }

                return fields;
            }
        }

        public Dictionary<Guid, string> DocumentTypes
        {
            get
            {
                if (documentTypes == null)
                {
                    documentTypes = new Dictionary<Guid, string>();

                    XDocument xdoc = XDocument.Parse(SearchParameters ?? "<SearchParameters></SearchParameters>");
                    if (xdoc.Root.Element(XName.Get("DocumentTypes")) != null)
                    {
                        // Same shape as Catalogs, with the guid attribute as key and the element
                        // text as the name. Several guids may share one name, which SearchUrl
                        // collapses.
                        var results = from kvp in xdoc.Root.Element(XName.Get("DocumentTypes")).Descendants()
                                      where kvp.Name == XName.Get("DocumentType")
                                      select new
                                      {
                                          Name = kvp.Value,
                                          Guid = new Guid(kvp.Attribute(XName.Get("guid")).Value)
                                      };
                        foreach (var item in results)
                        {
                            documentTypes.Add(item.Guid, item.Name);
                        }
                    }
                }

                return documentTypes;
            }
        }

        public string FullTextSearch
        {
            get
            {
                // A non-empty value assigned through the setter wins. Otherwise the text is read
                // from the FullTextSearch element on every call, without caching, and an absent
                // element yields an empty string.
                if (fullTextSearch != null && fullTextSearch != "")
                {
                    return fullTextSearch;
                }
                else
                {
                    XDocument xdoc = XDocument.Parse(SearchParameters ?? "<SearchParameters></SearchParameters>");
                    if (xdoc.Root.Element(XName.Get("FullTextSearch")) != null)
                    {
                        return xdoc.Root.Element(XName.Get("FullTextSearch")).Value;
                    }
                    else
                    {
                        return "";
                    }
                }
            }
            set
            {
                this.fullTextSearch = value;
            }
        }

        /// <summary>
        /// Returns false as soon as a saved catalog is missing from the catalogs loaded for the
        /// user with AllowDocSearch. It also returns false when a saved doc type of that catalog is
        /// missing from the doc types loaded for the user in it. An empty Catalogs yields true.
        /// </summary>
        public bool CanView(Guid userId)
        {
            User user = new User();
            user.LoadByPrimaryKey(userId);

            CatalogCollection catalogs = new CatalogCollection();
            catalogs.LoadCatalogsByMembershipAndOptionalPermission(user, "AllowDocSearch", true, null);


            foreach (KeyValuePair<Guid, string> catalog in this.Catalogs)
            {
                var cat = catalogs.Where(cc => cc.Id == catalog.Key).FirstOrDefault();
                if (cat == null)
                {
                    return false;
                }

                var cmps = new DocTypeCollection();
                // Loaded per saved catalog, so the doc type check is scoped to that catalog.
                cmps.LoadByCatalogAndSpecifiedPermission(catalog.Key, user, "AllowDocSearch", folderSettings.CheckCreatedByWhenLoadingCatalogList);

                foreach (KeyValuePair<Guid, string> docType in this.DocumentTypes)
                {
                    // Saved doc types that are not in this catalog's own doc type collection are
                    // skipped, so each doc type is judged only against the catalog it belongs to.
                    if (cat.DocTypeCollectionByCatalogId.Where(cc => cc.Id == docType.Key).FirstOrDefault() != null)
                    {
                        if (cmps.Where(dt => dt.Id == docType.Key).FirstOrDefault() == null)
                        {
                            return false;
                        }
                    }
                }

            }

            return true;
        }

        /// <summary>
        /// Appends catalogs, then doc types, full text and fields, joined with &amp; and escaping
        /// only &amp; inside values as %26. Example: catalog Invoices, doc type Bill stored under
        /// two guids, full text A&amp;B and field Name=Smith give
        /// ?c=Invoices&amp;dt=Bill&amp;ft=A%26B&amp;f1=Name&amp;v1=Smith.
        /// </summary>
        public string SearchUrl()
        {
            System.Text.StringBuilder query = new System.Text.StringBuilder();
            foreach (KeyValuePair<Guid, string> catalog in this.Catalogs)
            {
                if (query.Length > 0)
                {
                    query.Append("&");
                }
                query.Append("c=" + catalog.Value.Replace("&", "%26"));
            }

            List<string> dts = new List<string>();//---needed to account for multiple guids being stored for the same doctype---vs2022---
            foreach (KeyValuePair<Guid, string> docType in this.DocumentTypes)
            {
                //does the docType name already exists?---vs2022---
                var docTypeName = docType.Value.Replace("&", "%26");
                // Duplicates are detected on the escaped name, so only the first guid with a given
                // name adds a dt parameter.
                if (dts.Contains(docTypeName)) continue;

                if (query.Length > 0)
                {
                    query.Append("&");
                }
                query.Append("dt=" + docTypeName);

                //add this one to the list of doctypes---vs2022---
                dts.Add(docTypeName);
            }

            if (this.FullTextSearch != "")
            {
                if (query.Length > 0)
                {
                    query.Append("&");
                }
                query.Append("ft=" + this.FullTextSearch.Replace("&", "%26"));
            }

            // Field parameters are numbered from 1 in dictionary enumeration order, pairing each
            // fN with its vN.
            int i = 1;
            foreach (KeyValuePair<string, string> field in this.Fields)
            {
                if (query.Length > 0)
                {
                    query.Append("&");
                }
                query.Append("f" + i.ToString() + "=" + field.Key.Replace("&", "%26") +
                    "&v" + i.ToString() + "=" + field.Value.Replace("&", "%26"));
                i++;
            }

            // Returns an empty string rather than a bare ? when nothing was appended.
            if (query.Length > 0)
            {
                return "?" + query.ToString();
            }
            else
            {
                return "";
            }
        }

        public override void Save()
        {
            // Deleted rows, and text that does not begin with < after leading whitespace, are
            // saved unchanged. Otherwise the XML is rebuilt from the collections, which parse the
            // current text first if they were never read, so unchanged data round-trips.
            if (this.es.RowState != DataRowState.Deleted && IsLegacyXmlSearchParameters())
            {
                //set the xml---vs2022---
                var xdoc = new XDocument(
                    new XElement("SearchParameters",
                        new XElement("Fields"),
                        new XElement("DocumentTypes"),
                        new XElement("Catalogs")));

                var fields = xdoc.Root.Element(XName.Get("Fields"));
                foreach (KeyValuePair<string, string> field in this.Fields)
                {
                    fields.Add(new XElement("Field",
                        new XAttribute("fieldName", field.Key),
                        new XText(field.Value)));
                }

                var dts = xdoc.Root.Element(XName.Get("DocumentTypes"));
                foreach (KeyValuePair<Guid, string> docType in this.DocumentTypes)
                {
                    dts.Add(new XElement("DocumentType",
                        new XAttribute("guid", docType.Key.ToString()),
                        new XText(docType.Value)));
                }

                var cats = xdoc.Root.Element(XName.Get("Catalogs"));
                foreach (KeyValuePair<Guid, string> catalog in this.Catalogs)
                {
                    cats.Add(new XElement("Catalog",
                        new XAttribute("guid", catalog.Key.ToString()),
                        new XText(catalog.Value)));
                }

                // The new document never has this element, so it is always added. It holds the
                // setter value or else the text still stored in SearchParameters.
                if (xdoc.Root.Element(XName.Get("FullTextSearch")) == null)
                {
                    xdoc.Root.Add(new XElement("FullTextSearch"));
                }
                xdoc.Root.Element(XName.Get("FullTextSearch")).Value = this.FullTextSearch;

                // Assigned only after the collections and FullTextSearch were read, because their
                // getters parse SearchParameters.
                this.SearchParameters = xdoc.ToString();
            }
            base.Save();
        }

        private bool IsLegacyXmlSearchParameters()
        {
            // Null or blank text counts as XML, so a new search gets a fresh XML document on save.
            if (string.IsNullOrWhiteSpace(SearchParameters))
            {
                return true;
            }

            return SearchParameters.TrimStart().StartsWith("<");
        }

        #region Up to User by Owner
		/// <summary>
		/// Up to User by Owner
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public User UpToUserByOwner
		{
			// Loads the user by Owner on first access and registers it through SetPreSave. It
			// stays null while Owner is null and is not reloaded if Owner later changes.
			get
			{
				if(this._UpToUserByOwner == null)
				{
					if(this.Owner != null)
					{
						this._UpToUserByOwner = new User();
						this._UpToUserByOwner.es.Connection.Name = this.es.Connection.Name;

						this.SetPreSave("UpToUserByOwner", this._UpToUserByOwner);
						this._UpToUserByOwner.Query.Where(this._UpToUserByOwner.Query.Id == this.Owner);
						this._UpToUserByOwner.Query.Load();
					}
				}

				return this._UpToUserByOwner;
			}

			set
			{
				// Keeps Owner in step with the assigned user, clearing it on null. PropertyChanged
				// is raised only when a different instance is assigned.
				this.RemovePreSave("UpToUserByOwner");

				bool changed = this._UpToUserByOwner != value;

				if(value == null)
				{
					this.Owner = null;
					this._UpToUserByOwner = null;
				}
				else
				{
					this.Owner = value.Id;
					this._UpToUserByOwner = value;
					this.SetPreSave("UpToUserByOwner", this._UpToUserByOwner);
				}

				if(changed)
				{
					this.OnPropertyChanged("UpToUserByOwner");
				}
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
			// Unless the row is being deleted, copies the attached user's Id into Owner so the key
			// matches the object registered through SetPreSave.
			if(!this.es.IsDeleted && this._UpToUserByOwner != null)
			{
				this.Owner = this._UpToUserByOwner.Id;
			}
		}

		override protected void ApplyPostSaveKeys()
		{

		}

		override protected void ApplyPostOneSaveKeys()
		{

		}

		public SavedSearch()
		{
		}

		public SavedSearch(DataRow row) : base(row)
		{
		}

		#region Dynamic Query Mechanism
		protected override esSavedSearchQuery GetDynamicQuery()
		{
			// Created and initialized on first use; Query does the same on the same field.
			if (this.query == null)
			{
				this.query = new SavedSearchQuery();
				this.InitQuery(query);
			}

			return this.query;
		}

		protected override IMetadata Meta
		{
			get { return SavedSearchMetadata.Meta(); }
		}

		[System.ComponentModel.Browsable(false)]
		public SavedSearchQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new SavedSearchQuery();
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
		public bool Load(SavedSearchQuery query)
		{
			this.query = query;
			InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
    }
}
