/*
 * Entity for workflow rule completion rows, each tied to a workflow rule and optionally to a
 * document or a post-scan document. Save first checks that each referenced Document and
 * PostScanDocument still exists. If one is gone, it logs a warning and returns without saving;
 * otherwise it defers to the base save. The Load methods narrow the cached query to one document
 * or post-scan document plus a rule, or to a rule's rows with neither document key. The three UpTo
 * properties lazily load and cache their parents by foreign key, and ApplyPreSaveKeys copies the
 * cached parents' Ids back into the keys before a save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

#pragma warning disable 1591

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class WorkflowRuleCompletion : esWorkflowRuleCompletion
	{
		/// <summary>
		/// Cached query shared by GetDynamicQuery, Query and Load; null until first needed or after
		/// QueryReset.
		/// </summary>
		private WorkflowRuleCompletionQuery query;

        public override void Save() {
            // Only keys that have a value are checked; a completion with neither document key
            // saves without any existence query.
            if (this.DocumentId.HasValue) {
                if (!Document.Exists(this.DocumentId.Value)) {
                    LogHelper.Log(string.Format(
                        "WorkflowRuleCompletion.Save skipped: referenced Document {0} no longer exists " +
                        "(WorkflowRuleId {1}).",
                        this.DocumentId.Value,
                        this.WorkflowRuleId.HasValue ? this.WorkflowRuleId.Value.ToString() : "<null>"),
                        System.Diagnostics.TraceEventType.Warning, "Workflow");
                    // Returns quietly: no exception is thrown and nothing is written, only the
                    // warning entry. Callers cannot tell from Save alone whether the row was
                    // stored.
                    return;
                }
            }
            // Reached only when the document check passed or was not needed. A missing post-scan
            // document can therefore block the save even when the document is valid.
            if (this.PostScanDocumentId.HasValue) {
                if (!PostScanDocument.Exists(this.PostScanDocumentId.Value)) {
                    LogHelper.Log(string.Format(
                        "WorkflowRuleCompletion.Save skipped: referenced PostScanDocument {0} no longer exists " +
                        "(WorkflowRuleId {1}).",
                        this.PostScanDocumentId.Value,
                        this.WorkflowRuleId.HasValue ? this.WorkflowRuleId.Value.ToString() : "<null>"),
                        System.Diagnostics.TraceEventType.Warning, "Workflow");
                    return;
                }
            }
            base.Save();
        }

		public bool LoadByDocumentAndWorkflowRule(Guid documentId, Guid workflowRuleId)
        {
            // Both conditions are ANDed on the cached Query; the method returns the result of
            // Load.
            Query.Where(Query.And(
                Query.DocumentId.Equal(documentId),
                Query.WorkflowRuleId.Equal(workflowRuleId)));
            return Query.Load();
        }

        public bool LoadByPostScanDocumentAndWorkflowRule(Guid postScanDocumentId, Guid workflowRuleId)
        {
            Query.Where(Query.And(
                Query.PostScanDocumentId.Equal(postScanDocumentId),
                Query.WorkflowRuleId.Equal(workflowRuleId)));
            return Query.Load();
        }

        /// <summary>
        /// Selects the rule's rows that point at neither a document nor a post-scan document.
        /// </summary>
        public bool LoadByWorkflowRuleForSingleValueType(Guid workflowRuleId)
        {
            Query.Where(Query.And(
                Query.DocumentId.IsNull(),
                Query.PostScanDocumentId.IsNull(),
                Query.WorkflowRuleId.Equal(workflowRuleId)));
            return Query.Load();
        }

		#region UpToDocumentByDocumentId - 1:1 FK_WorkflowRulesCompletions_Documents

        [XmlIgnore]
        public Document UpToDocumentByDocumentId
		{
			get
			{
				// Loads only when nothing is cached and DocumentId has a value. With a null key
				// the getter returns null and caches nothing, so a key set later is still picked
				// up.
				if(_UpToDocumentByDocumentId == null)
				{
                    if (this.DocumentId.HasValue)
                    {
                        _UpToDocumentByDocumentId = new Document();
                        _UpToDocumentByDocumentId.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToDocumentByDocumentId", _UpToDocumentByDocumentId);
                        _UpToDocumentByDocumentId.Query.Where(
                            _UpToDocumentByDocumentId.Query.Id == this.DocumentId);
                        // The result of Load is not checked: the new instance is cached and
                        // returned even if no row matched.
                        _UpToDocumentByDocumentId.Query.Load();
                    }
				}
				return _UpToDocumentByDocumentId;
			}
			set
			{
                // The old registration is dropped first, so assigning null leaves none behind, and
                // a new parent is registered again below.
                this.RemovePreSave("UpToDocumentByDocumentId");
				
				// Computed before the field changes; assigning the same instance again rewrites
				// the key but raises no PropertyChanged.
				bool changed = _UpToDocumentByDocumentId != value;

				if(value == null)
				{
                    this.DocumentId = null;
					this._UpToDocumentByDocumentId = null;
				}
				else
				{
                    // The parent's Id is copied into DocumentId at once and again by
                    // ApplyPreSaveKeys at save time.
                    this.DocumentId = value.Id;
					this._UpToDocumentByDocumentId = value;
					this.SetPreSave("UpToDocumentByDocumentId", _UpToDocumentByDocumentId);
				}
				
 				if(changed)
				{
					this.OnPropertyChanged("UpToDocumentByDocumentId");
				}
			}
		}
		#endregion
		
		#region UpToPostScanDocumentByPostScanDocumentId - 1:1 FK_WorkflowRulesCompletions_PostScanDocuments

        [XmlIgnore]
        public PostScanDocument UpToPostScanDocumentByPostScanDocumentId
		{
			get
			{
				// Same lazy pattern as UpToDocumentByDocumentId, keyed on PostScanDocumentId.
				if(_UpToPostScanDocumentByPostScanDocumentId == null)
				{
                    if (this.PostScanDocumentId.HasValue)
                    {
                        _UpToPostScanDocumentByPostScanDocumentId = new PostScanDocument();
                        _UpToPostScanDocumentByPostScanDocumentId.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToPostScanDocumentByPostScanDocumentId", _UpToPostScanDocumentByPostScanDocumentId);
                        _UpToPostScanDocumentByPostScanDocumentId.Query.Where(
                            _UpToPostScanDocumentByPostScanDocumentId.Query.Id == this.PostScanDocumentId);
                        _UpToPostScanDocumentByPostScanDocumentId.Query.Load();
                    }
				}
				return _UpToPostScanDocumentByPostScanDocumentId;
			}
			set
			{
                this.RemovePreSave("UpToPostScanDocumentByPostScanDocumentId");
				
				bool changed = _UpToPostScanDocumentByPostScanDocumentId != value;

				if(value == null)
				{
                    this.PostScanDocumentId = null;
					this._UpToPostScanDocumentByPostScanDocumentId = null;
				}
				else
				{
                    this.PostScanDocumentId = value.Id;
					this._UpToPostScanDocumentByPostScanDocumentId = value;
					this.SetPreSave("UpToPostScanDocumentByPostScanDocumentId", _UpToPostScanDocumentByPostScanDocumentId);
				}
				
 				if(changed)
				{
					this.OnPropertyChanged("UpToPostScanDocumentByPostScanDocumentId");
				}
			}
		}
		#endregion
		
		#region UpToWorkflowRuleByWorkflowRuleId - 1:1 FK_WorkflowsCompletions_WorkflowRules

        [XmlIgnore]
        public WorkflowRule UpToWorkflowRuleByWorkflowRuleId
		{
			get
			{
				// Same lazy pattern, keyed on WorkflowRuleId.
				if(_UpToWorkflowRuleByWorkflowRuleId == null)
				{
                    if (this.WorkflowRuleId.HasValue)
                    {
                        _UpToWorkflowRuleByWorkflowRuleId = new WorkflowRule();
                        _UpToWorkflowRuleByWorkflowRuleId.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToWorkflowRuleByWorkflowRuleId", _UpToWorkflowRuleByWorkflowRuleId);
                        _UpToWorkflowRuleByWorkflowRuleId.Query.Where(
                            _UpToWorkflowRuleByWorkflowRuleId.Query.Id == this.WorkflowRuleId);
                        _UpToWorkflowRuleByWorkflowRuleId.Query.Load();
                    }
				}
				return _UpToWorkflowRuleByWorkflowRuleId;
			}
			set
			{
                this.RemovePreSave("UpToWorkflowRuleByWorkflowRuleId");
				
				bool changed = _UpToWorkflowRuleByWorkflowRuleId != value;

				if(value == null)
				{
                    this.WorkflowRuleId = null;
					this._UpToWorkflowRuleByWorkflowRuleId = null;
				}
				else
				{
                    this.WorkflowRuleId = value.Id;
					this._UpToWorkflowRuleByWorkflowRuleId = value;
					this.SetPreSave("UpToWorkflowRuleByWorkflowRuleId", _UpToWorkflowRuleByWorkflowRuleId);
				}
				
 				if(changed)
				{
					this.OnPropertyChanged("UpToWorkflowRuleByWorkflowRuleId");
				}
			}
		}
		#endregion
		

		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}
	
		protected override void ApplyPreSaveKeys()
		{
            // Skipped for deleted entities. Otherwise each cached parent overrides its key, so a
            // DocumentId set directly is replaced by the cached Document's Id whenever one is
            // cached.
            if (!this.es.IsDeleted && this._UpToDocumentByDocumentId != null)
			{
				this.DocumentId = this._UpToDocumentByDocumentId.Id;
			}
            if (!this.es.IsDeleted && this._UpToPostScanDocumentByPostScanDocumentId != null)
			{
				this.PostScanDocumentId = this._UpToPostScanDocumentByPostScanDocumentId.Id;
			}
            if (!this.es.IsDeleted && this._UpToWorkflowRuleByWorkflowRuleId != null)
			{
				this.WorkflowRuleId = this._UpToWorkflowRuleByWorkflowRuleId.Id;
			}
		}

		protected override void ApplyPostSaveKeys()
		{
		}

        protected override void ApplyPostOneSaveKeys()
        {
        }

		#region Housekeeping

		public WorkflowRuleCompletion()
		{

		}

		public WorkflowRuleCompletion(DataRow row) : base(row)
		{
		}
		
		#endregion

		override protected IMetadata Meta
		{
			get
			{
				return WorkflowRuleCompletionMetadata.Meta();
			}
		}	
		
	
		
		protected override esWorkflowRuleCompletionQuery GetDynamicQuery()
		{
			// Lazily creates and initialises the query the base class builds dynamic queries on.
			if (this.query == null)
			{
				this.query = new WorkflowRuleCompletionQuery();
				this.InitQuery(query);
			}
			return this.query;
		}
	
		[Browsable(false)]
		public WorkflowRuleCompletionQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new WorkflowRuleCompletionQuery();
					InitQuery(query);
				}

				return this.query;
			}
		}

		
		public void QueryReset()
		{
			// The next Query or GetDynamicQuery call creates a fresh query.
			this.query = null;
		}
	
		public bool Load(WorkflowRuleCompletionQuery query)
		{
			// Replaces the cached query with the caller's, so later Query reads return this same
			// object.
			this.query = query;
			this.InitQuery(query);
			return this.Query.Load();
		}
	
	}
}
