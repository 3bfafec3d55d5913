using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocumentRetentionPolicy : esDocumentRetentionPolicy
	{
	    #region Class Properties
	    /// <summary>
	    /// The text is read from localized resources on every access, so it follows the current UI
	    /// culture.
	    /// </summary>
	    public static string DisabledText { get { return ResourceFiles.LocalizedResources.SR_DocumentRetentionPolicy_DisabledText; } }
	    #endregion


		#region Custom Methods

		/// <summary>
		/// Initializes the current instance of the object. New fields should also be initialized here.
		/// </summary>
		public override void AddNew()
		{
			int periodBase = 1;

			// Defaults are assigned after base.AddNew, which creates the new row they are written
			// to.
			base.AddNew();

			// Populate the fields with sensible initial values
			DomainUserName				= "";
			Disabled					= false;
			PeriodBase					= periodBase;
			PeriodMultiplier			= 1;
			PeriodDescription			= "";
		}
		#endregion
		#region Public Methods - Static
		/// <summary>
		/// Returns the retention policy details as an xml string.
		/// </summary>
		public static string DetailsToXml(string details)
		{
			XmlDocument xmlDoc		= new XmlDocument();
			XmlNode node			= xmlDoc.CreateElement("RetentionPolicyDetails");
			node					= xmlDoc.AppendChild(node);
			XmlAttribute attr		= xmlDoc.CreateAttribute("Details");
			// Storing the details as an attribute value lets XmlDocument handle escaping of markup
			// characters.
			attr.Value				= details;
			node.Attributes.Append(attr);

			return xmlDoc.OuterXml;
		}

		/// <summary>
		/// Returns the retention policy details (decoded from the specified xml string).
		/// </summary>
		public static string XmlToDetails(string xml)
		{
			string details = "";

			// Null or empty input returns an empty string without parsing.
			if(null == xml || xml.Length < 1)
			{
				return details;
			}

			XmlDocument xmlDoc = new XmlDocument();
			// Malformed XML throws here; only a wrong root element is turned into an empty result.
			xmlDoc.LoadXml(xml);

			XmlElement element = xmlDoc.DocumentElement;
			if(null == element
			 || 0 != String.Compare(element.Name, "RetentionPolicyDetails", false))
			{
				return details;
			}

			// A correct root without a Details attribute throws a NullReferenceException here.
			return element.Attributes.GetNamedItem("Details").Value;
		}
		#endregion
		#region Pointer Helpers

		private Document _UpToDocument = null;

		/// <summary>
		/// Document Pointer which is meant to be Read Only.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public Document UpToDocument
		{
			get
			{
				if(null == this._UpToDocument)
				{
					// With no DocumentId, the getter returns null and issues no query.
					if(this.DocumentId.HasValue)
					{
						this._UpToDocument = new Document();
						// The related document uses the same named connection as this policy.
						this._UpToDocument.es.Connection.Name = this.es.Connection.Name;
						// Registering the document as a pre-save item ties it to this policy's
						// save, where ApplyPreSaveKeys copies its Id across.
						this.SetPreSave("UpToDocument", this._UpToDocument);
						this._UpToDocument.Query.Where(this._UpToDocument.Query.Id == this.DocumentId);
						this._UpToDocument.Query.Load();
					}

				}

				return this._UpToDocument;
			}

			set
			{
				// The previous pre-save registration is removed first, so a replaced document is
				// not saved with this policy.
				this.RemovePreSave("UpToDocument");
				if(null == value)
				{
					this._UpToDocument = null;
				}
				else
				{
					this._UpToDocument = value;
					this.SetPreSave("UpToDocument", this._UpToDocument);
				}

				OnPropertyChanged("UpToDocument");
			}
		}

		#endregion

		#region esHierarchicalProperties

		/// <summary>
		/// Gets the hierarchical properties. This method will return each of the esProperties
		/// that are part of the hierarchy.
		/// </summary>
		/// <returns></returns>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			// Returns an empty list, so no child properties are exposed as hierarchical.
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

			return props;
		}
		#endregion

		#region esPreSave Methods

		/// <summary>
		/// When implemented in a derived class, allows for the propagation of keys
		/// as defined by the esRelationships collection.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			// Deleted policies keep their key. Otherwise a loaded or assigned document's Id
			// overwrites DocumentId on save.
			if(!this.es.IsDeleted && null != this._UpToDocument)
			{
				this.DocumentId = this._UpToDocument.Id;
			}
		}
		/// <summary>
		/// Allows for loading the tree after the batch is saved and the keys have been
		/// propagated.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
		}

		/// <summary>
		/// Allows for loading the tree after the object has been saved and the keys have been
		/// propagated. This will only get called if the CascadeSave and CascadeOneSave properties
		/// are both set to True.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
		}
		#endregion


		#region Object Construction

		public DocumentRetentionPolicy()
		{

		}

		public DocumentRetentionPolicy(DataRow row) : base(row) 
		{
		}

        #endregion
		
		#region IDynamicQuery Members

		override protected IMetadata Meta
		{
			get
			{
				return DocumentRetentionPolicyMetadata.Meta();
			}
		}

		DocumentRetentionPolicyQuery query = null;
		/// <summary>
		/// The query is created lazily and cached until QueryReset.
		/// </summary>
		override protected esDocumentRetentionPolicyQuery GetDynamicQuery()
		{
			if (null == query)
			{
				query = new DocumentRetentionPolicyQuery();
				this.InitQuery(query);
			}
			return query;
		}

        /// <summary>
        /// Retrieve an IDynamicQuery instance based on the current state of
        /// the DocumentRetentionPolicy instance.
        /// </summary>
        /// <returns></returns>
        [System.ComponentModel.Browsable(false)]
		public DocumentRetentionPolicyQuery Query
		{
			get
			{
				if (null == this.query)
				{
					this.query = new DocumentRetentionPolicyQuery();
					this.InitQuery(query);
				}
			
				return this.query;
			}
		}

		/// <summary>
		/// Resets the IDynamicQuery object for more queries
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Load with the query
		/// </summary>
		/// <returns></returns>
		public bool Load(DocumentRetentionPolicyQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
	}
}
