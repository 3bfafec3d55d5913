/*
 * Business entity for a user-defined menu entry whose behaviour is built from an ordered list of
 * CustomMenuItemSource rows. For a LaunchURL item, GetURL walks those rows by ItemOrder and joins
 * static text, document field values and system values of a Document or PostScanDocument into one
 * string. MenuItemAbstract walks the same rows to show a placeholder version of that string. For
 * an ExternalApplicationRun item, the first source row names the external application that
 * ExternalApplicationRun hands to a workflow action. Launch options are kept as an XML string
 * through SetXmlKeyValuePairsFromOptions and GetOptionsFromXmlKeyValuePairs, and two lazily loaded
 * child collections are saved after this item so they can pick up its Id.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Xml;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public partial class CustomMenuItem : esCustomMenuItem
	{
		/// <summary>
		/// The member name of this enum is what gets stored in the Type column; see ItemTypeEnum.
		/// </summary>
		public enum ItemType { LaunchURL, ExternalApplicationRun }
		/// <summary>
		/// Reads Type as a member name. A null or empty Type means LaunchURL, and any other text
		/// that is not exactly a member name makes Enum.Parse throw ArgumentException. The setter
		/// writes the member name back, for example ExternalApplicationRun.
		/// </summary>
		public ItemType ItemTypeEnum
		{
			get
			{
				if(!string.IsNullOrEmpty(this.Type))
					return (ItemType)Enum.Parse(typeof(ItemType), this.Type);
				else
					return ItemType.LaunchURL;
			}
			set
			{
				this.Type = value.ToString();
			}
		}
        /// <summary>
        /// Key names, each equal to its own identifier, so they are valid XML element names and can
        /// serve as option keys for SetXmlKeyValuePairsFromOptions.
        /// </summary>
        public const string idLaunchWidth = "idLaunchWidth";
        public const string idLaunchHeight = "idLaunchHeight";
        public const string idLaunchResizable = "idLaunchResizable";
        public const string idLaunchDirectories = "idLaunchDirectories";
        public const string idLaunchToolbar = "idLaunchToolbar";
        public const string idLaunchMenubar = "idLaunchMenubar";
        public const string idLaunchScrollbars = "idLaunchScrollbars";
        public const string idLaunchLocation = "idLaunchLocation";
        public const string idLaunchStatus = "idLaunchStatus";

		#region AddNew
		public override void AddNew()
		{
			base.AddNew();
		}
		#endregion

		#region EnabledString
		public string EnabledString
		{
			get
			{
				// Reads Enabled.Value, so Enabled must hold a value; the text comes from the
				// localized yes/no resources.
				return (this.Enabled.Value) ? LocalizedResources.SR_Yes : LocalizedResources.SR_No;
			}
		}
		#endregion

		#region MenuItemAbstract
		/// <summary>
		/// Builds a readable outline of what the item does. It queries the database on every read
		/// because it loads a fresh source collection, and it returns an empty string when the item
		/// has no source rows.
		/// </summary>
		public string MenuItemAbstract
		{
			get
			{
				string sMenuItemAbstract = "";
				CustomMenuItemSourceCollection itemSources = new CustomMenuItemSourceCollection();

				// LoadByCustomMenuItem orders rows by ItemOrder, so the outline lists parts in the
				// same order GetURL joins them; Id must have a value.
				if(itemSources.LoadByCustomMenuItem(this.Id.Value))
				{
					switch(ItemTypeEnum)
					{
						case ItemType.LaunchURL:
                            // Static text appears as is, and each field or system field appears as
                            // a bracketed placeholder. For example, a Static row "view?id="
                            // followed by a SystemField row keyed DocumentId gives
                            // "view?id=<DocumentId>".
                            foreach (CustomMenuItemSource itemSource in itemSources)
                            {
                                CustomMenuItemSource.LaunchURLType? eSourceType = itemSource.LaunchURLTypeEnum;

                                if (eSourceType != null)
                                {
                                    switch ((CustomMenuItemSource.LaunchURLType)itemSource.LaunchURLTypeEnum)
                                    {
                                        case CustomMenuItemSource.LaunchURLType.Static:
                                            sMenuItemAbstract += itemSource.StaticValue;
                                            break;
                                        case CustomMenuItemSource.LaunchURLType.Field:
                                            sMenuItemAbstract += "<" + itemSource.DocTypeFieldName + ">";
                                            break;
                                        case CustomMenuItemSource.LaunchURLType.SystemField:
                                            sMenuItemAbstract += "<" + itemSource.SystemFieldKey + ">";
                                            break;
                                    }
                                }
                            }

							break;
						case ItemType.ExternalApplicationRun:
							// Uses only the first source row, whose ExternalApplicationId must
							// lead to a loaded application; any other rows are ignored.
							sMenuItemAbstract = itemSources[0].UpToExternalApplicationByExternalApplicationId.Name;
							break;
					}
				}

				return sMenuItemAbstract;
			}
		}
		#endregion

		#region GetURL
		/// <summary>
		/// Builds the launch string for a Document or PostScanDocument by joining each source row
		/// in ItemOrder. Any other docObject type contributes only the Static parts. Field and
		/// system-field values that come out empty are skipped. When UrlEncoded is set, a value is
		/// passed through HttpUtility.UrlEncode, which turns "a b&amp;c" into "a+b%26c"; Static
		/// text is never encoded.
		/// </summary>
		public string GetURL(object docObject)
		{
			string sURL = "";
			CustomMenuItemSourceCollection itemSources = new CustomMenuItemSourceCollection();

			if (itemSources.LoadByCustomMenuItem(this.Id.Value))
			{
                foreach (CustomMenuItemSource itemSource in itemSources)
				{
                    CustomMenuItemSource.LaunchURLType? eSourceType = itemSource.LaunchURLTypeEnum;

                    if (eSourceType != null)
                    {
                        switch((CustomMenuItemSource.LaunchURLType)itemSource.LaunchURLTypeEnum)
                        {
                            case CustomMenuItemSource.LaunchURLType.Static:
                                sURL += itemSource.StaticValue;
                                break;
                            case CustomMenuItemSource.LaunchURLType.Field:
                                string sFieldValue = "";
                                // The field is looked up by name within the document's own
                                // document type, so a field name that type lacks leaves the value
                                // empty.
                                DocTypeField docTypeField = new DocTypeField();

                                if (docObject is Document)
                                {
                                    Document document = docObject as Document;

                                    if (docTypeField.LoadByDocTypeAndName(document.DocTypeId.Value, itemSource.DocTypeFieldName))
                                    {
                                        sFieldValue = document.GetFieldData(docTypeField.Id.Value, (string)null);
                                    }
                                }
                                else if (docObject is PostScanDocument)
                                {
                                    PostScanDocument postScanDocument = docObject as PostScanDocument;

                                    if (docTypeField.LoadByDocTypeAndName(postScanDocument.DocTypeId.Value, itemSource.DocTypeFieldName))
                                    {
                                        sFieldValue = postScanDocument.GetFieldData(docTypeField.Id.Value, null);
                                    }
                                }

                                // An empty field value adds nothing; continue moves on to the next
                                // source row, which here has the same effect as break because
                                // nothing follows the switch in the loop.
                                if (string.IsNullOrEmpty(sFieldValue))
                                {
                                    continue;
                                }

                                // UrlEncoded.Value is read only for non-empty values, so it must
                                // have a value on every Field row that yields data.
                                if (itemSource.UrlEncoded.Value)
                                {
                                    sURL += System.Web.HttpUtility.UrlEncode(sFieldValue);
                                }
                                else
                                {
                                    sURL += sFieldValue;
                                }
                                break;
                            case CustomMenuItemSource.LaunchURLType.SystemField:
                                // SystemFieldKey must be exactly a SystemFieldType member name, or
                                // Enum.Parse throws ArgumentException; the parse runs even when
                                // docObject is neither document type.
                                CustomMenuItemSource.SystemFieldType systemFieldType = (CustomMenuItemSource.SystemFieldType)Enum.Parse(typeof(CustomMenuItemSource.SystemFieldType), itemSource.SystemFieldKey);
                                string sFieldValueFromSystemField = "";

                                if (docObject is Document)
                                {
                                    Document document = docObject as Document;

                                    switch (systemFieldType)
                                    {
                                        case CustomMenuItemSource.SystemFieldType.CatalogId:
                                            // Guid ids are written in N format: 32 lowercase hex
                                            // digits with no hyphens or braces.
                                            sFieldValueFromSystemField = document.UpToDocTypeByDocTypeId.CatalogId.Value.ToString("N").ToLowerInvariant();
                                            break;
                                        case CustomMenuItemSource.SystemFieldType.CatalogName:
                                            sFieldValueFromSystemField = document.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                                            break;
                                        case CustomMenuItemSource.SystemFieldType.CreationDate:
                                            // Dates use yyyyMMdd_HHmmss on the UTC value, giving
                                            // eight date digits, an underscore and six time
                                            // digits.
                                            sFieldValueFromSystemField = document.CreatedUtc.Value.ToString("yyyyMMdd_HHmmss");
                                            break;
                                        case CustomMenuItemSource.SystemFieldType.DocTypeId:
                                            sFieldValueFromSystemField = document.DocTypeId.Value.ToString("N").ToLowerInvariant();
                                            break;
                                        case CustomMenuItemSource.SystemFieldType.DocTypeName:
                                            sFieldValueFromSystemField = document.UpToDocTypeByDocTypeId.Name;
                                            break;
                                        case CustomMenuItemSource.SystemFieldType.DocumentId:
                                            sFieldValueFromSystemField = document.Id.Value.ToString("N").ToLowerInvariant();
                                            break;
                                        case CustomMenuItemSource.SystemFieldType.DocumentVersionId:
                                            // Uses the Id of the current major version, so
                                            // CurrentVersionMajor must be present.
                                            sFieldValueFromSystemField = document.CurrentVersionMajor.Id.Value.ToString("N").ToLowerInvariant();
                                            break;
                                        case CustomMenuItemSource.SystemFieldType.FilePath:
                                            // The path comes from a static lookup by document id
                                            // rather than from the loaded object.
                                            sFieldValueFromSystemField = Document.GetDocPathByDocId(document.Id.Value);
                                            break;
                                        case CustomMenuItemSource.SystemFieldType.ModifiedDate:
                                            sFieldValueFromSystemField = document.ModifiedUtc.Value.ToString("yyyyMMdd_HHmmss");
                                            break;
                                    }
                                }
                                else if (docObject is PostScanDocument)
                                {
                                    PostScanDocument postScanDocument = docObject as PostScanDocument;

                                    // For a PostScanDocument, DocumentVersionId and ModifiedDate
                                    // have no case, so those keys leave the value empty and append
                                    // nothing.
                                    switch (systemFieldType)
                                    {
                                        case CustomMenuItemSource.SystemFieldType.CatalogId:
                                            sFieldValueFromSystemField = postScanDocument.UpToDocTypeByDocTypeId.CatalogId.Value.ToString("N").ToLowerInvariant();
                                            break;
                                        case CustomMenuItemSource.SystemFieldType.CatalogName:
                                            sFieldValueFromSystemField = postScanDocument.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                                            break;
                                        case CustomMenuItemSource.SystemFieldType.CreationDate:
                                            sFieldValueFromSystemField = postScanDocument.CreatedUtc.Value.ToString("yyyyMMdd_HHmmss");
                                            break;
                                        case CustomMenuItemSource.SystemFieldType.DocTypeId:
                                            sFieldValueFromSystemField = postScanDocument.DocTypeId.Value.ToString("N").ToLowerInvariant();
                                            break;
                                        case CustomMenuItemSource.SystemFieldType.DocTypeName:
                                            sFieldValueFromSystemField = postScanDocument.UpToDocTypeByDocTypeId.Name;
                                            break;
                                        case CustomMenuItemSource.SystemFieldType.DocumentId:
                                            sFieldValueFromSystemField = postScanDocument.Id.Value.ToString("N").ToLowerInvariant();
                                            break;
                                        case CustomMenuItemSource.SystemFieldType.FilePath:
                                            // Unlike the Document branch, the path is read
                                            // straight from the DocumentPath property.
                                            sFieldValueFromSystemField = postScanDocument.DocumentPath;
                                            break;
                                    }
                                }
                    
                                // Empty results are skipped without error, so a missing value
                                // shortens the string rather than failing.
                                if(!string.IsNullOrEmpty(sFieldValueFromSystemField))
                                {
                                    if(itemSource.UrlEncoded.Value)
                                    {
                                        sURL += System.Web.HttpUtility.UrlEncode(sFieldValueFromSystemField);
                                    }
                                    else
                                    {
                                        sURL += sFieldValueFromSystemField;
                                    }
                                }

                                break;
                        }
                    }
				}
			}

			return sURL;
		}
		#endregion

        #region ExternalApplicationRun
        /// <summary>
        /// Runs the external application named by this item's first source row against the given
        /// document through a WorkflowAction.ExternalApplicationRun, passing the user id and click
        /// id as extra parameters. Nothing runs when docObject is neither a Document nor a
        /// PostScanDocument, and currentUser must be non-null with an Id.
        /// </summary>
        public void ExternalApplicationRun(object docObject, User currentUser, Guid clickId)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            // Both ids are sent in N format, 32 hex digits without hyphens, under the keys UserId
            // and ClickId.
            dict.Add("UserId", currentUser.Id.Value.ToString("N"));
            dict.Add("ClickId", clickId.ToString("N"));

            WorkflowAction workflowAction = new WorkflowAction();

            // Takes the first row of the lazily loaded child collection. That collection is
            // filtered by this item's Id but not ordered by ItemOrder, and the item needs at least
            // one source row.
            workflowAction.ExternalApplicationId = this.CustomMenuItemSourceCollectionByCustomMenuItemId[0].ExternalApplicationId;

            WorkflowAction.ExternalApplicationRun externalApplicationRun = new WorkflowAction.ExternalApplicationRun(workflowAction, true);

            if (docObject is Document)
            {
                Document document = docObject as Document;
                // The id is held as an N-format string in an object local because PerformAction
                // takes it by ref.
                object documentId = document.Id.Value.ToString("N");
                externalApplicationRun.PerformAction(
                    ref documentId,
                    WorkflowRule.ObjectType.Document,
                    null,
                    dict);
            }
            else if (docObject is PostScanDocument)
            {
                PostScanDocument postScanDocument = docObject as PostScanDocument;
                object postScanDocumentId = postScanDocument.Id.Value.ToString("N");

                externalApplicationRun.PerformAction(
                    ref postScanDocumentId,
                    WorkflowRule.ObjectType.PostScanDocument,
                    null,
                    dict);
            }
        }
        #endregion

        /// <summary>
        /// Serialises options into XML with a CustomMenuItemOptions root and one child element per
        /// key holding the value as text, and replaces XmlKeyValuePairs with the result. For
        /// example, {idLaunchWidth: 800} becomes
        /// &lt;CustomMenuItemOptions&gt;&lt;idLaunchWidth&gt;800&lt;/idLaunchWidth&gt;&lt;/CustomMenuItemOptions&gt;.
        /// Keys must be valid XML element names, and an empty dictionary yields a root with no
        /// children.
        /// </summary>
        public void SetXmlKeyValuePairsFromOptions(Dictionary<string, string> options)
        {
            XmlDocument xmlDoc = new XmlDocument();

            XmlNode xmlRootElement = xmlDoc.CreateElement("CustomMenuItemOptions");
            // AppendChild returns the node it added, so the local keeps pointing at the attached
            // root.
            xmlRootElement = xmlDoc.AppendChild(xmlRootElement);

            foreach(KeyValuePair<string, string> kvp in options)
            {
                XmlNode xmlKVPElement = xmlDoc.CreateElement(kvp.Key);
                xmlKVPElement.InnerText = kvp.Value;
                xmlRootElement.AppendChild(xmlKVPElement);
            }

            this.XmlKeyValuePairs = xmlDoc.OuterXml;
        }

        /// <summary>
        /// Reverses SetXmlKeyValuePairsFromOptions by reading the children of the first
        /// CustomMenuItemOptions element as name/text pairs. A null or empty XmlKeyValuePairs gives
        /// an empty dictionary, and text that is not well-formed XML makes LoadXml throw.
        /// </summary>
        public Dictionary<string, string> GetOptionsFromXmlKeyValuePairs()
        {
            Dictionary<string, string> options = new Dictionary<string, string>();

            if (!string.IsNullOrEmpty(this.XmlKeyValuePairs))
            {
                XmlDocument xmlDoc = new XmlDocument();

                xmlDoc.LoadXml(this.XmlKeyValuePairs);

                XmlNodeList xmlOptionsElements = xmlDoc.GetElementsByTagName("CustomMenuItemOptions");

                if (xmlOptionsElements.Count > 0)
                {
                    foreach (XmlNode xmlOption in xmlOptionsElements[0].ChildNodes)
                    {
                        // When element names repeat, the first one wins and later ones are
                        // ignored.
                        if (!options.ContainsKey(xmlOption.Name))
                        {
                            options.Add(xmlOption.Name, xmlOption.InnerText);
                        }
                    }
                }
            }

            return options;
        }

		#region CustomMenuItemSourceCollectionByCustomMenuItemId - Zero To Many
		
		/// <summary>
		/// Cache for the child source rows; null means they have not been loaded yet.
		/// </summary>
		private CustomMenuItemSourceCollection _CustomMenuItemSourceCollectionByCustomMenuItemId;
		[System.Xml.Serialization.XmlIgnore]
		public CustomMenuItemSourceCollection CustomMenuItemSourceCollectionByCustomMenuItemId
		{
			// The first read creates the collection on this item's connection and registers it to
			// be saved after this item. If Id is set, it also loads the rows pointing at that Id
			// and records the foreign key so rows added later get it. For an unsaved item the
			// collection starts empty, and ApplyPostSaveKeys fills in the key after saving.
			get
			{
				if (_CustomMenuItemSourceCollectionByCustomMenuItemId == null)
				{
					_CustomMenuItemSourceCollectionByCustomMenuItemId = new CustomMenuItemSourceCollection();
					_CustomMenuItemSourceCollectionByCustomMenuItemId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("CustomMenuItemSourceCollectionByCustomMenuItemId", _CustomMenuItemSourceCollectionByCustomMenuItemId);
					
					if(this.Id != null)
					{
						_CustomMenuItemSourceCollectionByCustomMenuItemId.Query.Where(_CustomMenuItemSourceCollectionByCustomMenuItemId.Query.CustomMenuItemId == this.Id);
						_CustomMenuItemSourceCollectionByCustomMenuItemId.Query.Load();
						// Auto-hookup Foreign Keys
						_CustomMenuItemSourceCollectionByCustomMenuItemId.fks.Add(CustomMenuItemSourceMetadata.ColumnNames.CustomMenuItemId, this.Id);
					}
				}
				return _CustomMenuItemSourceCollectionByCustomMenuItemId;
			}
			
			set 
			{ 
				// Only null is accepted. Assigning null drops the cache and its post-save
				// registration, so the next read reloads from the database.
				if (value != null) throw new Exception("'value' Must be null");
				if (_CustomMenuItemSourceCollectionByCustomMenuItemId != null) 
				{ 
					this.RemovePostSave("CustomMenuItemSourceCollectionByCustomMenuItemId"); 
					_CustomMenuItemSourceCollectionByCustomMenuItemId = null;
					
					this.OnPropertyChanged("CustomMenuItemSourceCollectionByCustomMenuItemId");
				} 
			}
		} 
		#endregion

		#region UserMenuItemCollectionByCustomMenuItemId - Zero To Many
		
		/// <summary>
		/// Cache for the user menu rows linked to this item; null means they have not been loaded
		/// yet.
		/// </summary>
		private UserMenuItemCollection _UserMenuItemCollectionByCustomMenuItemId;
		[System.Xml.Serialization.XmlIgnore]
		public UserMenuItemCollection UserMenuItemCollectionByCustomMenuItemId
		{
			get
			{
				// Loads the same way as CustomMenuItemSourceCollectionByCustomMenuItemId: created
				// on first read, saved after this item, and filtered and keyed by Id when Id is
				// set.
				if (_UserMenuItemCollectionByCustomMenuItemId == null)
				{
					_UserMenuItemCollectionByCustomMenuItemId = new UserMenuItemCollection();
					_UserMenuItemCollectionByCustomMenuItemId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("UserMenuItemCollectionByCustomMenuItemId", _UserMenuItemCollectionByCustomMenuItemId);
					
					if(this.Id != null)
					{
						_UserMenuItemCollectionByCustomMenuItemId.Query.Where(_UserMenuItemCollectionByCustomMenuItemId.Query.CustomMenuItemId == this.Id);
						_UserMenuItemCollectionByCustomMenuItemId.Query.Load();
						// Auto-hookup Foreign Keys
						_UserMenuItemCollectionByCustomMenuItemId.fks.Add(UserMenuItemMetadata.ColumnNames.CustomMenuItemId, this.Id);
					}
				}
				return _UserMenuItemCollectionByCustomMenuItemId;
			}
			
			set 
			{ 
				// Same null-only reset as the source collection.
				if (value != null) throw new Exception("'value' Must be null");
				if (_UserMenuItemCollectionByCustomMenuItemId != null) 
				{ 
					this.RemovePostSave("UserMenuItemCollectionByCustomMenuItemId"); 
					_UserMenuItemCollectionByCustomMenuItemId = null;
					
					this.OnPropertyChanged("UserMenuItemCollectionByCustomMenuItemId");
				} 
			}
		} 
		#endregion

		/// <summary>
		/// Describes the two child collections so hierarchical binding can walk from a menu item to
		/// its sources and user menu rows.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			props.Add(new esPropertyDescriptor(this, "CustomMenuItemSourceCollectionByCustomMenuItemId", typeof(CustomMenuItemSourceCollection), new CustomMenuItemSource()));
			props.Add(new esPropertyDescriptor(this, "UserMenuItemCollectionByCustomMenuItemId", typeof(UserMenuItemCollection), new UserMenuItem()));
			return props;
		}
		
		protected override void ApplyPreSaveKeys()
		{
		}

		/// <summary>
		/// Runs after this item is saved, when Id is known. Every newly added child row in a loaded
		/// collection gets CustomMenuItemId set to that Id, while rows that already existed are
		/// left as they are. Collections that were never read are skipped.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{

			if(this._CustomMenuItemSourceCollectionByCustomMenuItemId != null)
			{
				foreach(CustomMenuItemSource obj in this._CustomMenuItemSourceCollectionByCustomMenuItemId)
				{
					if(obj.es.IsAdded)
					{
						obj.CustomMenuItemId = this.Id;
					}
				}
			}

			if(this._UserMenuItemCollectionByCustomMenuItemId != null)
			{
				foreach(UserMenuItem obj in this._UserMenuItemCollectionByCustomMenuItemId)
				{
					if(obj.es.IsAdded)
					{
						obj.CustomMenuItemId = this.Id;
					}
				}
			}
		}

		protected override void ApplyPostOneSaveKeys()
		{

		}

		public CustomMenuItem()
		{

		}

		/// <summary>
		/// Wraps an existing DataRow, as the collection does for each loaded row.
		/// </summary>
		public CustomMenuItem(DataRow row)
			: base(row)
		{

		}

		#region Protected Properties
		protected override IMetadata Meta
		{
			get
			{
				return CustomMenuItemMetadata.Meta();
			}
		}

		#endregion
		
		override protected esCustomMenuItemQuery GetDynamicQuery()
		{
			// Shares the query field with Query, creating and initialising it on first use.
			if (this.query == null)
			{
				this.query = new CustomMenuItemQuery();
				this.InitQuery(query);
			}
			return query;
		}
	
		#region Query Logic
		/// <summary>
		/// Single query instance for this entity; QueryReset clears it and Load replaces it.
		/// </summary>
		private CustomMenuItemQuery query;		
		
        /// <summary>
        /// Allows you to create an esQueryItem for use linking to from a nested dynamic query.
        /// </summary>
        /// <returns>An esQueryItem object</returns>
        [System.ComponentModel.Browsable(false)]
        public CustomMenuItemQuery Query
        {
			get
			{
				if (this.query == null)
				{
					this.query = new CustomMenuItemQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		/// <summary>
		/// Resets the dynamic query instance giving the user the ability to pass 
		/// a new query through the OnQueryLoad event of in code.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		///  A passthrough method to <see cref="Query"/> in order to execute a query and send
		///  the results to the response specified.
		/// </summary>
		/// <returns>True if records were found.</returns>
		public bool Load(CustomMenuItemQuery query)
		{
			// The given query replaces any earlier one and is initialised for this entity before
			// loading.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		#endregion
	}
}
