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
	/// Encapsulates the 'DocumentVersionAnnotations' table
	/// </summary>

	[Serializable]
	public class DocumentVersionAnnotations : esDocumentVersionAnnotations
	{
		private DocumentVersion _UpToDocumentVersion;
		private DocumentVersionAnnotationsQuery query;
		
		
		
		/// <summary>
		/// Loads the annotation row for the document's highest version of ActionType 'Annotations',
		/// ordered by VersionMajor and then VersionMinor. For example, 2.1 wins over 1.9. Returns
		/// false when the document has no such version.
		/// </summary>
		public bool LoadLastAnnotation(Guid docId)
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("select DocumentVersionId, Annotation from DocumentVersionAnnotations");
			sb.AppendLine("where DocumentVersionId = (Select top(1)Id from DocumentVersion");
			sb.AppendLine("where DocumentId = @docId and ActionType = 'Annotations'");
			// Grouping by Id as well keeps one row per version, so the TOP(1) ordering still picks
			// a single Id.
			sb.AppendLine("GROUP BY VersionMajor, VersionMinor, Id");
			sb.AppendLine("Order by VersionMajor desc, VersionMinor desc)");
			esParameters parms = new esParameters();
			parms.Add("docId", docId);
			return base.Load(esQueryType.Text, sb.ToString(), parms);
		}

		/// <summary>
		/// 	Gets the parent DocumentVersion entity from the current DocumentVersionAnnotations entity.
		/// </summary>
		/// <remarks>
		/// 	The parent is loaded from the data source on first access and cached.
		///		Returns null when DocumentVersionId is not set.
		/// </remarks>
		[System.Xml.Serialization.XmlIgnore]
		public DocumentVersion UpToDocumentVersion
		{
			get
			{
				if(_UpToDocumentVersion == null)
				{
					if(this.DocumentVersionId != null)
					{
						_UpToDocumentVersion = new DocumentVersion();
						_UpToDocumentVersion.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToDocumentVersion", _UpToDocumentVersion);
						_UpToDocumentVersion.Query.Where(_UpToDocumentVersion.Query.Id == this.DocumentVersionId);
						_UpToDocumentVersion.Query.Load();
					}
				}
				
				return _UpToDocumentVersion;
			}
			
			// Unlike the other parent setters, this one never changes DocumentVersionId. The key
			// is copied from the parent only when ApplyPreSaveKeys runs at save time.
			set
			{
				this.RemovePreSave("UpToDocumentVersion");
				

				if(value == null)
				{
					_UpToDocumentVersion = null;
				}
				else
				{
					_UpToDocumentVersion = value;
					this.SetPreSave("UpToDocumentVersion", _UpToDocumentVersion);
				}
				
				// Raised on every assignment, including when the same instance is assigned again.
				this.OnPropertyChanged("UpToDocumentVersion");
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
			// Carries the parent version's Id into DocumentVersionId before the row is written.
			if(!this.es.IsDeleted && this._UpToDocumentVersion != null)
			{
				this.DocumentVersionId = this._UpToDocumentVersion.Id;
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
		/// Initializes a new instance of the <see cref="DocumentVersionAnnotations"/> class.
		/// </summary>
		public DocumentVersionAnnotations()
		{
		}
	
		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentVersionAnnotations"/> class.
		/// </summary>
		/// <param name="row">Row returned from a query</param>
		public DocumentVersionAnnotations(DataRow row) : base(row) 
		{
		}
		#region Dynamic Query System

		protected override IMetadata Meta { get { return DocumentVersionAnnotationsMetadata.Meta(); } }
		protected override esDocumentVersionAnnotationsQuery GetDynamicQuery()
		{
			// The query is created once and reused. Conditions added through Query remain until
			// QueryReset.
			if (null == this.query)
			{
				this.query = new DocumentVersionAnnotationsQuery();
				this.InitQuery(this.query);
			}

			return this.query;
		}
		
		/// <summary>
		/// 	Used internally for retrieving AutoIncrementing keys
		/// 	during hierarchical PreSave.
		/// </summary>
		[Browsable(false)]
		public DocumentVersionAnnotationsQuery Query
		{
			get
			{
				if (null == this.query)
				{
					this.query = new DocumentVersionAnnotationsQuery();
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
		/// <param name="query">DocumentVersionAnnotationsQuery</param>
		public bool Load(DocumentVersionAnnotationsQuery query)
		{
			// Replaces any existing query and binds the new one to this entity before loading.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion
	}
}
