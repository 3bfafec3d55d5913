/*
 * The partial Document entity class for EntitySpaces: it supplies the metadata and a lazily built
 * DocumentQuery, and it copies this document's Id into related child objects that are still marked
 * as added. GetDynamicQuery and the Query property build and return the same cached query field,
 * which QueryReset clears and Load replaces. ApplyPostSaveKeys handles each child collection, and
 * ApplyPostOneSaveKeys handles the single related objects. It also declares a nested interface for
 * objects linked to a document, a private collection type that loads folders from raw SQL text,
 * and a generic callback delegate.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Collections.Generic;
using System.Web;
namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class Document : esDocument, DocumentPropertiesCommon.IIndexFieldData
	{
		/// <summary>
		/// Created with each Document, so this field is non-null from construction, though its
		/// contents start as a new, empty version object.
		/// </summary>
		public DocumentVersion CurrentVersionMajor = new DocumentVersion();

		/// <summary>
		/// Maps a Guid key to line-item data for this instance. It starts empty, so lookups need no
		/// null check on the dictionary itself.
		/// </summary>
		private Dictionary<Guid, DocumentField.DocumentFieldLineItems> _lineItemData = new Dictionary<Guid, DocumentField.DocumentFieldLineItems>();

		public Document()
		{
		}

		/// <summary>
		/// Builds the entity from an existing DataRow by handing the row to the base class.
		/// </summary>
		public Document(DataRow row)
			: base(row)
		{
		}

		protected override IMetadata Meta
		{
			// Metadata describing the table's columns, which the base class uses to map values.
			get { return DocumentMetadata.Meta(); }
		}
		protected override esDocumentQuery GetDynamicQuery()
		{
			// The query is created at most once and then reused. This getter and the Query
			// property share the same field, so both return one instance until QueryReset or Load
			// changes it.
			if (this.query == null)
			{
				this.query = new DocumentQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		#region Overridden Methods
		
		
		#region ApplyPostSaveKeys
		
		protected override void ApplyPostSaveKeys()
		{
			#region ApprovalProcessCompletion
			
			// A null collection was never loaded or created, so it is skipped rather than loaded
			// here. Only rows in the added state get the key, and existing or modified rows keep
			// their stored DocumentId. If three rows are added and two are unchanged, only the
			// three are updated. Every block below follows this pattern for its own collection.
			if(this._ApprovalProcessCompletionCollectionByDocumentId != null)
			{
				foreach(ApprovalProcessCompletion obj in this._ApprovalProcessCompletionCollectionByDocumentId)
				{
					if(obj.es.IsAdded)
					{
						obj.DocumentId = this.Id;
					}
				}
			}
			#endregion
			#region ApprovalProcessStatus
			
			if(this._ApprovalProcessStatusCollectionByDocumentId != null)
			{
				foreach(ApprovalProcessStatus obj in this._ApprovalProcessStatusCollectionByDocumentId)
				{
					if(obj.es.IsAdded)
					{
						obj.DocumentId = this.Id;
					}
				}
			}
			#endregion
			#region ApprovalProcessStep
			
			if(this._ApprovalProcessStepCollectionByDocumentId != null)
			{
				foreach(ApprovalProcessStep obj in this._ApprovalProcessStepCollectionByDocumentId)
				{
					if(obj.es.IsAdded)
					{
						obj.DocumentId = this.Id;
					}
				}
			}
			#endregion
			#region ApprovalProcessStepHistory
			
			if(this._ApprovalProcessStepHistoryCollectionByDocumentId != null)
			{
				foreach(ApprovalProcessStepHistory obj in this._ApprovalProcessStepHistoryCollectionByDocumentId)
				{
					if(obj.es.IsAdded)
					{
						obj.DocumentId = this.Id;
					}
				}
			}
			#endregion
			#region DocumentApprovalProcess
			
			if(this._DocumentApprovalProcessCollectionByDocumentId != null)
			{
				foreach(DocumentApprovalProcess obj in this._DocumentApprovalProcessCollectionByDocumentId)
				{
					if(obj.es.IsAdded)
					{
						obj.DocumentId = this.Id;
					}
				}
			}
			#endregion
			#region DocumentCheckedOut
			
			if(this._DocumentCheckedOutCollectionByDocumentId != null)
			{
				foreach(DocumentCheckedOut obj in this._DocumentCheckedOutCollectionByDocumentId)
				{
					if(obj.es.IsAdded)
					{
						obj.DocumentId = this.Id;
					}
				}
			}
			#endregion
			#region DocumentField
			
			if(this._DocumentFieldCollectionByDocumentId != null)
			{
				foreach(DocumentField obj in this._DocumentFieldCollectionByDocumentId)
				{
					if(obj.es.IsAdded)
					{
						obj.DocumentId = this.Id;
					}
				}
			}
			#endregion
			#region DocumentShortLink
			
			if(this._DocumentShortLinkCollectionByDocumentId != null)
			{
				foreach(DocumentShortLink obj in this._DocumentShortLinkCollectionByDocumentId)
				{
					if(obj.es.IsAdded)
					{
						obj.DocumentId = this.Id;
					}
				}
			}
			#endregion
			#region DocumentVersion
			
			if(this._DocumentVersionCollectionByDocumentId != null)
			{
				foreach(DocumentVersion obj in this._DocumentVersionCollectionByDocumentId)
				{
					if(obj.es.IsAdded)
					{
						obj.DocumentId = this.Id;
					}
				}
			}
			#endregion
			#region DocumentVersionFileCB
			
			if(this._DocumentVersionFileCBCollectionByDocumentId != null)
			{
				foreach(DocumentVersionFileCB obj in this._DocumentVersionFileCBCollectionByDocumentId)
				{
					if(obj.es.IsAdded)
					{
						obj.DocumentId = this.Id;
					}
				}
			}
			#endregion
			#region IntegrationServiceTask
			
			if(this._IntegrationServiceTaskCollectionByDocumentId != null)
			{
				foreach(IntegrationServiceTask obj in this._IntegrationServiceTaskCollectionByDocumentId)
				{
					if(obj.es.IsAdded)
					{
						obj.DocumentId = this.Id;
					}
				}
			}
			#endregion
			#region MakeSearchable
			
			// The foreign key on this child is ExistingDocumentId rather than DocumentId, so that
			// is the column set here.
			if(this._MakeSearchableCollectionByExistingDocumentId != null)
			{
				foreach(MakeSearchable obj in this._MakeSearchableCollectionByExistingDocumentId)
				{
					if(obj.es.IsAdded)
					{
						obj.ExistingDocumentId = this.Id;
					}
				}
			}
			#endregion
			#region QCard
			
			if(this._QCardCollectionByDocumentId != null)
			{
				foreach(QCard obj in this._QCardCollectionByDocumentId)
				{
					if(obj.es.IsAdded)
					{
						obj.DocumentId = this.Id;
					}
				}
			}
			#endregion
			#region ServiceCommand
			
			if(this._ServiceCommandCollectionByDocumentId != null)
			{
				foreach(ServiceCommand obj in this._ServiceCommandCollectionByDocumentId)
				{
					if(obj.es.IsAdded)
					{
						obj.DocumentId = this.Id;
					}
				}
			}
			#endregion
			#region SignatureSession
			
			if(this._SignatureSessionCollectionByDocumentId != null)
			{
				foreach(SignatureSession obj in this._SignatureSessionCollectionByDocumentId)
				{
					if(obj.es.IsAdded)
					{
						obj.DocumentId = this.Id;
					}
				}
			}
			#endregion
			#region UserDocumentFavorite
			
			if(this._UserDocumentFavoriteCollectionByDocumentId != null)
			{
				foreach(UserDocumentFavorite obj in this._UserDocumentFavoriteCollectionByDocumentId)
				{
					if(obj.es.IsAdded)
					{
						obj.DocumentId = this.Id;
					}
				}
			}
			#endregion
			#region WorkflowRuleCompletion
			
			if(this._WorkflowRuleCompletionCollectionByDocumentId != null)
			{
				foreach(WorkflowRuleCompletion obj in this._WorkflowRuleCompletionCollectionByDocumentId)
				{
					if(obj.es.IsAdded)
					{
						obj.DocumentId = this.Id;
					}
				}
			}
			#endregion
			#region WorkQueueDocument
			
			if(this._WorkQueueDocumentCollectionByDocumentId != null)
			{
				foreach(WorkQueueDocument obj in this._WorkQueueDocumentCollectionByDocumentId)
				{
					if(obj.es.IsAdded)
					{
						obj.DocumentId = this.Id;
					}
				}
			}
			#endregion
		}
		#endregion
		
		#region ApplyPostOneSaveKeys
		
		protected override void ApplyPostOneSaveKeys()
		{
			#region DocumentS
			// These are single related objects rather than collections, and each gets this Id only
			// if it exists and is still in the added state.
			if(this._DocumentS != null)
			{
				if(this._DocumentS.es.IsAdded)
				{
					this._DocumentS.DocumentId = this.Id;
				}
			}
			#endregion
			#region DocumentRetentionPolicy
			if(this._DocumentRetentionPolicy != null)
			{
				if(this._DocumentRetentionPolicy.es.IsAdded)
				{
					this._DocumentRetentionPolicy.DocumentId = this.Id;
				}
			}
			#endregion
			#region RetroFolderFileBuildItem
			if(this._RetroFolderFileBuildItem != null)
			{
				if(this._RetroFolderFileBuildItem.es.IsAdded)
				{
					this._RetroFolderFileBuildItem.DocumentId = this.Id;
				}
			}
			#endregion
		}
		#endregion
		
		
		#endregion

		#region IRelatedToDocument Interface

		/// <summary>
		/// Lets callers read the owning DocumentId, navigate back to the Document, and save the
		/// related object without knowing its concrete type.
		/// </summary>
		public interface IRelatedToDocument
		{
			Guid? DocumentId { get; }
			Document UpToDocumentByDocumentId { get; }
			void Save();
		}

		/// <summary>
		/// Exposes the base collection's Load with a plain SQL text query, and passes its boolean
		/// result straight back to the caller.
		/// </summary>
		private sealed class DeferredCleanupParentCollection : DocumentFolderCollection
		{
			public bool LoadParentPaths(string sql, esParameters parameters)
			{
				return base.Load(esQueryType.Text, sql, parameters);
			}
		}

		#endregion

		#region DocumentQuery Data Source

		[System.ComponentModel.Browsable(false)]
		public DocumentQuery Query
		{
			get
			{
				if (this.query == null)
				{
					// Same lazy creation as in GetDynamicQuery, and it writes the same field, so
					// both paths return a single query instance.
					this.query = new DocumentQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		/// <summary>
		/// Drops the cached query, so the next Query or GetDynamicQuery call builds and initializes
		/// a fresh one.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}


		/// <summary>
		/// Adopts the caller's query as the cached one and initializes it before loading. The
		/// result is whatever Query.Load returns, and the query stays cached afterwards.
		/// </summary>
		public bool Load(DocumentQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return Query.Load();
		}

		#endregion

		#region ReplaceDocument Delegate
		/// <summary>
		/// A callback that receives a related object of type T along with the document, document
		/// type and catalog Guids.
		/// </summary>
		public delegate void ReplaceDocument_CustomAction<T>(T relatedToDoc, Guid documentId, Guid docTypeId, Guid catalogId);
		#endregion


	}
}
