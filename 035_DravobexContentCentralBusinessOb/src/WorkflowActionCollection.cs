/*
 * Holds and loads sets of workflow action rows, either through hand-built SQL with optional
 * filters or through a typed query object, and counts the actions that point at a given folder or
 * export template. LoadCustom joins the action table to the catalog and doc type tables so the
 * results can be ordered by their names, adds one WHERE condition per filter supplied, and passes
 * the matching named parameters to the base Load. One lazily created query object is shared by
 * Query, Load and GetDynamicQuery, and QueryReset drops it so the next access starts a fresh one.
 * Loaded rows become WorkflowAction entities, and the typed enumerator and list conversion walk
 * the base non-generic enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'WorkflowAction' table
	/// </summary>
	[Serializable]
	[XmlType("WorkflowActionCollection")]
	public partial class WorkflowActionCollection : esWorkflowActionCollection, IEnumerable<WorkflowAction>
	{
		#region LoadCustom

		/// <summary>
		/// Builds a filtered action list in the way WorkflowRuleCollection.LoadCustom does for rules:
		/// null ids and empty strings turn their filter off, loadAll drops the scope filters,
		/// loadForGlobal keeps the global actions and isDocTypeScope hides the actions marked
		/// HideFromDocTypeScope.
		/// </summary>
		public bool LoadCustom(Guid? catalogId, Guid? docTypeId, bool loadAll, bool loadForGlobal, bool isDocTypeScope,
			string type, string textFilter, bool hidePreBuilt)
		{
			// These instances are used only to read their es.Source table names for the joins and
			// the ordering.
			Catalog catalog = new Catalog();
			DocType docType = new DocType();
			System.Text.StringBuilder sqlText = new System.Text.StringBuilder();
			sqlText.AppendFormat("SELECT [{0}].* FROM [{0}]", this.es.Source);
			// Left outer joins keep actions that have no doc type or no catalog; those rows simply
			// get null joined names.
			sqlText.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
				docType.es.Source, this.es.Source, WorkflowActionMetadata.ColumnNames.DocTypeId, DocTypeMetadata.ColumnNames.Id);
			sqlText.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
				catalog.es.Source, this.es.Source, WorkflowActionMetadata.ColumnNames.CatalogId, CatalogMetadata.ColumnNames.Id);

			// Shared by every filter below through GenerateWhereConjunction, so only the first
			// condition added is prefixed with WHERE.
			bool startedWhereClause = false;
			if (catalogId.HasValue)
			{
				// With catalogId and type both supplied, the clause becomes " WHERE
				// [..].[CatalogId] = @catalogId AND [..].[Type] = @type".
				sqlText.Append(GenerateWhereConjunction(ref startedWhereClause));
				sqlText.AppendFormat("[{0}].[{1}] = @catalogId", this.es.Source, WorkflowActionMetadata.ColumnNames.CatalogId);
			}
			if (docTypeId.HasValue)
			{
				sqlText.Append(GenerateWhereConjunction(ref startedWhereClause));
				sqlText.AppendFormat("[{0}].[{1}] = @docTypeId", this.es.Source, WorkflowActionMetadata.ColumnNames.DocTypeId);
			}
			if (isDocTypeScope)
			{
				sqlText.Append(GenerateWhereConjunction(ref startedWhereClause));
				// ISNULL treats a never-set flag as 0, so rows with a null HideFromDocTypeScope
				// are kept.
				sqlText.AppendFormat("ISNULL([{0}].[{1}], 0) = 0", this.es.Source, WorkflowActionMetadata.ColumnNames.HideFromDocTypeScope);
			}
			// When loadAll is true this Global condition is left out even if loadForGlobal is set.
			if (loadForGlobal && !loadAll)
			{
				sqlText.Append(GenerateWhereConjunction(ref startedWhereClause));
				sqlText.AppendFormat("[{0}].[{1}] = 1", this.es.Source, WorkflowActionMetadata.ColumnNames.Global);
			}
			if (!string.IsNullOrEmpty(type))
			{
				sqlText.Append(GenerateWhereConjunction(ref startedWhereClause));
				sqlText.AppendFormat("[{0}].[{1}] = @type", this.es.Source, WorkflowActionMetadata.ColumnNames.Type);
			}
			if (!string.IsNullOrEmpty(textFilter))
			{
				sqlText.Append(GenerateWhereConjunction(ref startedWhereClause));
				// One parameter is matched against both Name and Description; the parentheses keep
				// the OR from binding with the surrounding ANDs.
				sqlText.AppendFormat("([{0}].[{1}] LIKE @textFilter OR [{0}].[{2}] LIKE @textFilter)",
					this.es.Source, WorkflowActionMetadata.ColumnNames.Name, WorkflowActionMetadata.ColumnNames.Description);
			}
			if (hidePreBuilt)
			{
				sqlText.Append(GenerateWhereConjunction(ref startedWhereClause));
				// Rows whose DisableUIEdit is 1 are dropped; a null DisableUIEdit counts as 0 and
				// is kept.
				sqlText.AppendFormat("ISNULL([{0}].[{1}], 0) = 0", this.es.Source, WorkflowActionMetadata.ColumnNames.DisableUIEdit);
			}
			// Sorted by catalog name, then doc type name, then action name, then description.
			sqlText.AppendFormat(" ORDER BY [{0}].[{1}], [{2}].[{3}], [{4}].[{5}], [{4}].[{6}]",
				catalog.es.Source, CatalogMetadata.ColumnNames.Name,
				docType.es.Source, DocTypeMetadata.ColumnNames.Name,
				this.es.Source, WorkflowActionMetadata.ColumnNames.Name, WorkflowActionMetadata.ColumnNames.Description);

			esParameters parameters = new esParameters();
			// Parameters are added under exactly the same conditions as their placeholders above,
			// so every @name in the text has one value and none is unused.
			if (catalogId.HasValue) parameters.Add("catalogId", catalogId);
			if (docTypeId.HasValue) parameters.Add("docTypeId", docTypeId);
			if (!string.IsNullOrEmpty(type)) parameters.Add("type", type);
			// Wrapped in % for a contains match, e.g. "mail" becomes "%mail%"; any % or _ typed
			// into the filter also acts as a wildcard.
			if (!string.IsNullOrEmpty(textFilter)) parameters.Add("textFilter", "%" + textFilter + "%");
			return base.Load(esQueryType.SQL, sqlText.ToString(), parameters);
		}

		/// <summary>
		/// Returns " WHERE " for the first condition and " AND " for each one after it.
		/// </summary>
		private static string GenerateWhereConjunction(ref bool startedWhereClause)
		{
			// The flag is passed by ref, so the caller's variable is set by the first call and
			// later calls return " AND ".
			if (startedWhereClause)
			{
				return " AND ";
			}
			startedWhereClause = true;
			return " WHERE ";
		}

		#endregion

		/// <summary>
		/// Number of actions that point at the folder; callers refuse to delete a folder in use.
		/// </summary>
		public static int GetCountByDocumentFolder(Guid documentFolderId)
		{
			WorkflowActionCollection actions = new WorkflowActionCollection();
			actions.Query.Where(actions.Query.DocumentFolderId == documentFolderId);
			// CountAll turns the query into a row count, which ExecuteScalar returns as a single
			// value converted here to int.
			actions.Query.es.CountAll = true;
			return Convert.ToInt32(actions.Query.ExecuteScalar());
		}

		/// <summary>
		/// Number of actions that use the export template; callers refuse to delete a template in use.
		/// </summary>
		public static int GetCountByExportDataTemplate(Guid exportDataTemplateId)
		{
			WorkflowActionCollection actions = new WorkflowActionCollection();
			actions.Query.Where(actions.Query.ExportDataTemplateId == exportDataTemplateId);
			actions.Query.es.CountAll = true;
			return Convert.ToInt32(actions.Query.ExecuteScalar());
		}

		public WorkflowActionCollection()
		{
		}

		#region IEnumerable<WorkflowAction> Members

		/// <summary>
		/// Each item of the base enumeration is cast with as, so an item that is not a
		/// WorkflowAction yields null instead of throwing.
		/// </summary>
		IEnumerator<WorkflowAction> IEnumerable<WorkflowAction>.GetEnumerator()
		{
			IEnumerable entities = this;
			foreach (object entity in entities)
				yield return entity as WorkflowAction;
		}

		#endregion

		/// <summary>
		/// Builds a new list of the same entity objects; adding to or removing from the list does
		/// not change the collection.
		/// </summary>
		public static implicit operator List<WorkflowAction>(WorkflowActionCollection coll)
		{
			List<WorkflowAction> list = new List<WorkflowAction>();
			
			foreach (WorkflowAction emp in (IEnumerable<WorkflowAction>)coll)
				list.Add(emp);
				
			return list;
		}

		public WorkflowAction AddNew()
		{
			WorkflowAction entity = base.AddNewEntity() as WorkflowAction;

			return entity;
		}

		public WorkflowAction FindByPrimaryKey(Guid id)
		{
			return base.FindByPrimaryKey(id) as WorkflowAction;
		}

		#region IMetadataGuid Members

		protected override IMetadata Meta
		{
			get
			{
				return WorkflowActionMetadata.Meta();
			}
		}
		#endregion

		#region Query Logic

		[Browsable(false)]
		public WorkflowActionQuery Query
		{
			get
			{
				// Created on first access and bound to this collection by InitQuery; later reads
				// return the same object until QueryReset.
				if (this.query == null)
				{
					this.query = new WorkflowActionQuery();
					this.InitQuery(this.query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Replaces the stored query with the caller's, binds it, then loads through Query, which
		/// now returns that same object.
		/// </summary>
		public bool Load(WorkflowActionQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new WorkflowActionQuery();
				this.InitQuery(this.query);
			}

			return this.query;
		}

		/// <summary>
		/// Called for each loaded row so that the collection holds WorkflowAction entities.
		/// </summary>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new WorkflowAction(row);
		}

		protected override esEntity CreateEntity()
		{
			return new WorkflowAction();
		}
		#endregion

		private WorkflowActionQuery query;
	}
}
