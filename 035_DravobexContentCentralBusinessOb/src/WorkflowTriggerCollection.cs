/*
 * Loads and holds collections of WorkflowTrigger entities on top of the EntitySpaces base
 * collection. LoadCustom assembles a raw SQL SELECT with optional filters, each joined into the
 * WHERE clause by GenerateWhereConjunction and backed by a named parameter, and runs it through
 * Load. The Query property and GetDynamicQuery share one lazily created WorkflowTriggerQuery,
 * which QueryReset discards and Load(query) replaces.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Text;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("WorkflowTriggerCollection")]
	public class WorkflowTriggerCollection : esWorkflowTriggerCollection, IEnumerable<WorkflowTrigger>
	{
		/// <summary>
		/// Shared by Query, GetDynamicQuery and Load(query), and null until first needed.
		/// </summary>
		private WorkflowTriggerQuery query;

		public bool LoadCustom(Guid? catalogId, Guid? docTypeId, bool loadAll, 
			bool loadForGlobal, string type, string subType, string textFilter, bool hidePreBuilt)
		{
			Catalog catalogForJoin = new Catalog();
			DocType docTypeForJoin = new DocType();

			StringBuilder queryBuilder = new StringBuilder();

			queryBuilder.AppendFormat("SELECT [{0}].* FROM [{0}]", es.Source);
			// The joins are LEFT OUTER so triggers without a doc type, or doc types without a
			// catalog, still appear. Only trigger columns are selected, so the joins serve the
			// catalog-name and doc-type-name ordering, and the catalog is reached through the doc
			// type's CatalogId.
			queryBuilder.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
				docTypeForJoin.es.Source, es.Source, WorkflowTriggerMetadata.ColumnNames.DocTypeId, DocTypeMetadata.ColumnNames.Id);
			queryBuilder.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
				catalogForJoin.es.Source, docTypeForJoin.es.Source, DocTypeMetadata.ColumnNames.CatalogId, CatalogMetadata.ColumnNames.Id);

			bool startedWhereClause = false;

			//catalog filtering
			if (catalogId != null)
			{
				queryBuilder.Append(GenerateWhereConjunction(ref startedWhereClause));
				queryBuilder.AppendFormat("[{0}].[{1}] = @catalogId", es.Source,
					WorkflowTriggerMetadata.ColumnNames.CatalogId);
			}

			//docType filtering
			if (docTypeId != null)
			{
				queryBuilder.Append(GenerateWhereConjunction(ref startedWhereClause));
				queryBuilder.AppendFormat("[{0}].[{1}] = @docTypeId", es.Source, 
					WorkflowTriggerMetadata.ColumnNames.DocTypeId);
			}

			//get the trigger with no doc type and catalog associated with it
			if (loadForGlobal == true)
			{
				queryBuilder.Append(GenerateWhereConjunction(ref startedWhereClause));
				queryBuilder.AppendFormat("([{0}].[{1}] IS NULL AND [{0}].[{2}] IS NULL)", 
					es.Source, WorkflowTriggerMetadata.ColumnNames.DocTypeId,
					WorkflowTriggerMetadata.ColumnNames.CatalogId);
			}

			//type filtering
			if (!string.IsNullOrEmpty(type))
			{
				queryBuilder.Append(GenerateWhereConjunction(ref startedWhereClause));
				queryBuilder.AppendFormat("[{0}].[{1}] = @type", es.Source, 
					WorkflowTriggerMetadata.ColumnNames.Type);
			}

			//subtype filtering
			if (!string.IsNullOrEmpty(subType))
			{
				queryBuilder.Append(GenerateWhereConjunction(ref startedWhereClause));
				queryBuilder.AppendFormat("[{0}].[{1}] = @subType", es.Source, 
					WorkflowTriggerMetadata.ColumnNames.SubType);
			}

			//text filtering
			if (!string.IsNullOrEmpty(textFilter))
			{
				queryBuilder.Append(GenerateWhereConjunction(ref startedWhereClause));
				queryBuilder.AppendFormat("([{0}].[{1}] LIKE @textFilter OR [{0}].[{2}] LIKE @textFilter)",
					es.Source, WorkflowTriggerMetadata.ColumnNames.Name,
					WorkflowTriggerMetadata.ColumnNames.Description);
			}

			//include canned triggers?
			if (hidePreBuilt)
			{
				queryBuilder.Append(GenerateWhereConjunction(ref startedWhereClause));
				// A literal 0 keeps only rows whose DisableUIEdit flag is off, so no parameter is
				// needed.
				queryBuilder.AppendFormat("[{0}].[{1}] = 0", es.Source,
					WorkflowTriggerMetadata.ColumnNames.DisableUIEdit);
			}

			//sorting
			queryBuilder.AppendFormat(" ORDER BY [{0}].[{1}], [{2}].[{3}], [{4}].[{5}], [{4}].[{6}], [{4}].[{7}], [{4}].[{8}]",
				catalogForJoin.es.Source, CatalogMetadata.ColumnNames.Name, 
				docTypeForJoin.es.Source, DocTypeMetadata.ColumnNames.Name, es.Source,
				WorkflowTriggerMetadata.ColumnNames.Type, WorkflowTriggerMetadata.ColumnNames.SubType,
				WorkflowTriggerMetadata.ColumnNames.Name, WorkflowTriggerMetadata.ColumnNames.Description);
												
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();

			if (catalogId != null)
			{
				parms.Add("catalogId", catalogId);
			}

			if (docTypeId != null)
			{
				parms.Add("docTypeId", docTypeId);
			}

			if (!string.IsNullOrEmpty(type))
			{
				parms.Add("type", type);
			}

			if (!string.IsNullOrEmpty(subType))
			{
				parms.Add("subType", subType);
			}

			if (!string.IsNullOrEmpty(textFilter))
			{
				// Wraps the text in % so LIKE matches it anywhere in Name or Description; "inv"
				// becomes "%inv%". Any % or _ the caller passes still act as wildcards.
				textFilter = "%" + textFilter + "%";
				parms.Add("textFilter", textFilter);
			}

			return this.Load(EntitySpaces.Interfaces.esQueryType.SQL, queryBuilder.ToString(), parms);
		}

		/// <summary>
		/// Returns " WHERE " on the first call and sets the flag, then " AND " on every later call,
		/// so the filters can be appended in any combination.
		/// </summary>
		public string GenerateWhereConjunction(ref bool startedWhereClause)
		{
			if (startedWhereClause)
			{
				return " AND ";
			}
			else
			{
				startedWhereClause = true;
				return " WHERE ";
			}
		}

		public WorkflowTriggerCollection()
		{
		}

        // Converts this entity collection to a list of entities.
        public static implicit operator List<WorkflowTrigger>(WorkflowTriggerCollection coll)
        {
            List<WorkflowTrigger> list = new List<WorkflowTrigger>();

            foreach (WorkflowTrigger item in coll)
                list.Add(item);

            return list;
        }

		protected override IMetadata Meta
		{
			get
			{
				return WorkflowTriggerMetadata.Meta();
			}
		}

		/// <summary>
		/// Creates and initialises the shared query on first use. Later calls return the same
		/// instance until QueryReset clears it.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if (query == null)
			{
				query = new WorkflowTriggerQuery();
				InitQuery(query);
			}

			return query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new WorkflowTrigger(row);
		}

		protected override esEntity CreateEntity()
		{
			return new WorkflowTrigger();
		}

		[Browsable(false)]
		public WorkflowTriggerQuery Query
		{
			get
			{
				if (query == null)
				{
					query = new WorkflowTriggerQuery();
					InitQuery(query);
				}

				return query;
			}
		}

		public void QueryReset()
		{
			query = null;
		}

		/// <summary>
		/// Replaces the shared query with the caller's and initialises it, then loads through the
		/// Query property, which now returns that same instance.
		/// </summary>
		public bool Load(WorkflowTriggerQuery query)
		{
			this.query = query;
			InitQuery(this.query);
			return Query.Load();
		}

		public WorkflowTrigger AddNew()
		{
			WorkflowTrigger entity = base.AddNewEntity() as WorkflowTrigger;
			return entity;
		}

		public WorkflowTrigger FindByPrimaryKey(Guid id)
		{
			return base.FindByPrimaryKey(id) as WorkflowTrigger;
		}

		/// <summary>
		/// Walks the non-generic enumerator and casts each item with as, so an item that is not a
		/// WorkflowTrigger comes out as null.
		/// </summary>
		IEnumerator<WorkflowTrigger> IEnumerable<WorkflowTrigger>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = this;
			System.Collections.IEnumerator iterator = enumerable.GetEnumerator();

			while (iterator.MoveNext())
			{
				yield return iterator.Current as WorkflowTrigger;
			}
		}
	}
}
