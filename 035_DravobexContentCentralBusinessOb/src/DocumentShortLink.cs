using System;																													
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Data.SqlTypes;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;
using xmlv3 = System.Xml.Serialization;
using System.Web;
using System.Web.UI;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{	
	/// <summary>
	/// Encapsulates the 'DocumentShortLink' table
	/// </summary>

	[Serializable]
	public class DocumentShortLink : esDocumentShortLink
	{
		private DocumentShortLinkQuery query;

		/// <summary>
		/// Returns the document's share token as 32 hex digits with no hyphens. A token is created
		/// the first time one is asked for and is reused after that.
		/// </summary>
		public static string GetShortLinkId(Guid docId)
		{
			string shortLinkId = "";
			DocumentShortLink entity = new DocumentShortLink();
			using (DatabaseTransactionScope txScope = new DatabaseTransactionScope())
			{
				StringBuilder sb = new StringBuilder();
				// UPDLOCK holds the row for the rest of the transaction. Two concurrent callers
				// therefore cannot both see it empty and each write a different token.
				sb.AppendFormat("SELECT [{0}].[{1}], [{0}].[{2}] FROM [{0}] WITH (UPDLOCK)", entity.es.Source, "ShortLinkId", "ShareToken");
				sb.AppendFormat(" WHERE [{0}].[{1}] = @docId", entity.es.Source, "DocumentId");
				esParameters parms = new esParameters();
				parms.Add("docId", docId);
				bool found = entity.Load(esQueryType.Text, sb.ToString(), parms);
				// No row exists for this document yet, so one is created along with its token.
				if (!found)
				{
					entity = new DocumentShortLink();
					entity.AddNew();
					entity.DocumentId = docId;
					entity.ShareToken = Guid.NewGuid();
					entity.Save();
				}
				else if (!entity.ShareToken.HasValue)
				{
					entity.ShareToken = Guid.NewGuid();
					entity.Save();
				}
				shortLinkId = entity.ShareToken.Value.ToString("N");
				// Complete must come after every Save. If it does not run, the scope is not
				// committed.
				txScope.Complete();
			}
			return shortLinkId;
		}

		/// <summary>
		/// Adds its condition to the shared Query. Calling it twice on one instance therefore
		/// stacks Where clauses.
		/// </summary>
		public bool LoadByShareToken(Guid shareToken)
		{
			this.Query.Where(this.Query.ShareToken == shareToken);
			return this.Query.Load();
		}

		/// <summary>
		/// 	Gets the parent Document entity from the current DocumentShortLink entity.
		/// </summary>
		/// <remarks>
		/// 	The parent is loaded from the data source on first access and cached.
		///		Returns null when DocumentId is not set.
		/// </remarks>
		[System.Xml.Serialization.XmlIgnore]
		public Document UpToDocumentByDocumentId
		{
			// The first read loads the parent and caches it, even when no row matches. Later reads
			// never query again.
			get
			{
				if(_UpToDocumentByDocumentId == null)
				{
					if(this.DocumentId != null)
					{
						_UpToDocumentByDocumentId = new Document();
						_UpToDocumentByDocumentId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToDocumentByDocumentId", _UpToDocumentByDocumentId);
						_UpToDocumentByDocumentId.Query.Where(_UpToDocumentByDocumentId.Query.Id == this.DocumentId);
						_UpToDocumentByDocumentId.Query.Load();
					}
				}
				
				return _UpToDocumentByDocumentId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocumentByDocumentId");
				

				// Compared by reference, so assigning the same instance again raises no change
				// notification.
				bool changed = _UpToDocumentByDocumentId != value;

				if(value == null)
				{
					this.DocumentId = null;
					_UpToDocumentByDocumentId = null;
				}
				else
				{
					this.DocumentId = value.Id;
					_UpToDocumentByDocumentId = value;
					this.SetPreSave("UpToDocumentByDocumentId", _UpToDocumentByDocumentId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocumentByDocumentId");
				}
			}
		}
		#region IHierarchical Members

		/// <summary>
		/// Returns a List Collection of all HierarchicalProperties 
		/// </summary>
		/// <returns>Returns a List Collection of esPropertyDescriptor</returns>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

			return props;
		}
		#endregion
		
		
		#region ApplyPreSaveKeys Methods

		/// <summary>
		/// This protected method is called by Save() just before the
		/// DataTable is updated. It ensures that if a key was changed on a 
		/// child table it is propagated to all hierarchical children.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			// Copies the parent's key just before saving, so a key assigned to the parent after
			// linking is still written.
			if(!this.es.IsDeleted && this._UpToDocumentByDocumentId != null)
			{
				this.DocumentId = this._UpToDocumentByDocumentId.Id;
			}
		}
		
		/// <summary>
		/// This protected method is called by a child entities by Save() 
		/// to set it's foreign key on the parent entity.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
		}
		
		/// <summary>
		/// This protected method is called by Save() just after the
		/// DataTable is updated.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
		}
		#endregion
		
				
		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentShortLink"/> class.
		/// </summary>
		public DocumentShortLink()
		{
		}
	
		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentShortLink"/> class.
		/// </summary>
		/// <param name="row">Row returned from a query</param>
		public DocumentShortLink(DataRow row) : base(row) 
		{
		}
		#region Dynamic Query System

		protected override IMetadata Meta { get { return DocumentShortLinkMetadata.Meta(); } }
		protected override esDocumentShortLinkQuery GetDynamicQuery()
		{
			// The query is created once per entity and reused. Conditions added to it persist
			// until QueryReset.
			if (null == this.query)
			{
				this.query = new DocumentShortLinkQuery();
				this.InitQuery(this.query);
			}

			return this.query;
		}
		
		/// <summary>
		/// 	Used internally for retrieving AutoIncrementing keys
		/// 	during hierarchical PreSave.
		/// </summary>
		[Browsable(false)]
		public DocumentShortLinkQuery Query
		{
			get
			{
				if (null == this.query)
				{
					this.query = new DocumentShortLinkQuery();
					this.InitQuery(this.query);
				}

				return this.query;
			}
		}
		
		/// <summary>
		/// 	Used internally for retrieving AutoIncrementing keys
		/// 	during hierarchical PreSave.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}
		
		/// <summary>
		/// 	Used internally for retrieving AutoIncrementing keys
		/// 	during hierarchical PreSave.
		/// </summary>
		/// <param name="query">DocumentShortLinkQuery</param>
		public bool Load(DocumentShortLinkQuery query)
		{
			// Replaces the entity's query with the one given and binds it to this entity before
			// loading.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
	}
}
