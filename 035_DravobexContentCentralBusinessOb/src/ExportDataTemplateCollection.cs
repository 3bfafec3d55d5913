/*
 * Adds loading helpers to the template collection. LoadAll sorts by Name, LoadByDocTypeId filters
 * on one document type, and DeleteByDocType removes a document type's templates after first
 * clearing their workflow records.
 */
using System;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects;

public partial class ExportDataTemplateCollection
{
	public override bool LoadAll()
	{
		// Adds the sort to the shared query so that it applies when base.LoadAll runs.
		Query.OrderBy(Query.Name.Ascending);
		return base.LoadAll();
	}

	public bool LoadByDocTypeId(Guid docTypeId)
	{
		// Filters the cached query on DocTypeId and returns the result of Query.Load.
		Query.Where(Query.DocTypeId.Equal(docTypeId));
		return Query.Load();
	}

	public static void DeleteByDocType(Guid docTypeId)
	{
		ExportDataTemplateCollection coll = new ExportDataTemplateCollection();
		coll.LoadByDocTypeId(docTypeId);
		// Remove the workflow records associated with each of the templates
		foreach (ExportDataTemplate xp in coll)
		{
			// Runs for each template before the delete. It reads each template's workflow actions
			// lazily so they are removed while the templates still exist.
			WorkflowRule.RemoveAssociatedRecords(new WorkflowTriggerCollection(),
			                                     xp.WorkflowActionCollectionByExportDataTemplateId,
			                                     new WorkflowTriggerUserCollection(),
			                                     new WorkflowTriggerGroupCollection(),
			                                     new WorkflowActionUserCollection(),
			                                     new WorkflowActionGroupCollection());
		}
		// Delete all of the templates
		System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
		// The table name comes from es.Source. The id is passed as the docTypeId parameter rather
		// than formatted into the SQL text.
		sbSql.AppendFormat("DELETE FROM {0} FROM {0}", coll.es.Source);
		sbSql.AppendFormat(" WHERE [{0}].[{1}] = @docTypeId",
		                   coll.es.Source,
		                   ExportDataTemplateMetadata.ColumnNames.DocTypeId);
		esParameters parameters = new esParameters();
		parameters.Add("docTypeId", docTypeId);
		coll.ExecuteNonQuery(esQueryType.Text, sbSql.ToString(), parameters);
	}
}
