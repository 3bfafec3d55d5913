/*
 * Loads and deletes ServiceCommand rows through a collection with one held query, built on first
 * use and reused by every loader until QueryReset or Load replaces it. LoadAll and the two loaders
 * set a top count, filters and an order on that query and then run it. Conditions from an earlier
 * load on the same instance therefore stay on the query unless it is reset in between.
 * LoadWorkflowServicePage reads workflow commands a page at a time by keyset.
 * LoadTop100ByServiceAndCatalog reads the oldest commands for one service and catalog.
 * DeleteByPostScanDocumentId runs a parameterized DELETE and loads nothing.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[System.Xml.Serialization.XmlType("ServiceCommandCollection")]
	public class ServiceCommandCollection : esServiceCommandCollection, IEnumerable<ServiceCommand>
	{
		ServiceCommandQuery query;

		/// <summary>
		/// Chronological order, so commands are worked in the order they were created.
		/// </summary>
		public override bool LoadAll()
		{
			this.Query.OrderBy(this.Query.CreatedUtc.Ascending);

			return base.LoadAll();
		}

		/// <summary>
		/// Loads one page of workflow commands after the supplied keyset position.
		/// </summary>
		public bool LoadWorkflowServicePage(
		  int pageSize,
		  DateTime? afterCreatedUtc,
		  Guid? afterId)
		{
			var query = this.Query;
			// pageSize becomes the TOP count, so one call returns at most that many rows.
			query.es.Top = pageSize;

			// Suppose the previous page ended at CreatedUtc T and Id X. A row is kept if it was
			// created after T, or at T with an Id above X. If either value is missing, no position
			// filter is applied and the first page is read.
			if (afterCreatedUtc.HasValue && afterId.HasValue)
			{
				query.Where(
				  query.Or(
					query.CreatedUtc.GreaterThan(afterCreatedUtc.Value),
					query.And(
					  query.CreatedUtc.Equal(afterCreatedUtc.Value),
					  query.Id.GreaterThan(afterId.Value))));
			}

			query.Where(query.Service.Equal(ServiceEnum.Workflow.ToString()));
			// The order matches the keyset filter, CreatedUtc then Id, so the last row of a page
			// is the position to pass to the next call.
			query.OrderBy(query.CreatedUtc.Ascending, query.Id.Ascending);

			return query.Load();
		}

		public bool LoadTop100ByServiceAndCatalog(ServiceEnum service, Guid catalogId)
		{
			var query = this.Query;
			// At most 100 rows per call; further rows wait for a later call.
			query.es.Top = 100;
			query.Where(
			  query.Service.Equal(service.ToString()),
			  query.CatalogId.Equal(catalogId));
			if (service == ServiceEnum.Folder)
			{
				// Rows without a CreatedUtc are due right away, so they are not excluded,
				// only rows in the future are.
				query.Where(
				  query.Or(
					query.CreatedUtc.IsNull(),
					query.CreatedUtc.LessThanOrEqual(DateTime.UtcNow)));
			}
			// Oldest first, so the 100 taken are the earliest created ones that pass the filters.
			query.OrderBy(query.CreatedUtc.Ascending);

			return query.Load();
		}

		/// <summary>
		/// Deletes all commands waiting on (keyed to) a post-scan document.
		/// </summary>
		/// <param name="postScanDocumentId">
		/// Id of the post-scan document whose commands should be deleted.
		/// </param>
		public static void DeleteByPostScanDocumentId(Guid postScanDocumentId)
		{
			// The new collection only supplies es.Source and ExecuteNonQuery; no rows are loaded
			// into it.
			var commands = new ServiceCommandCollection();
			var sql = new System.Text.StringBuilder();
			// Table and column names come from es.Source and the metadata, while the document id
			// goes in as a parameter rather than into the text.
			sql.AppendFormat("DELETE FROM [{0}]", commands.es.Source);
			sql.AppendFormat(" WHERE [{0}].[{1}] = @postScanDocumentId",
			  commands.es.Source,
			  ServiceCommandMetadata.ColumnNames.PostScanDocumentId);
			var parameters = new esParameters();
			parameters.Add("postScanDocumentId", postScanDocumentId);
			commands.ExecuteNonQuery(esQueryType.Text, sql.ToString(), parameters);
		}

		[BrowsableAttribute(false)]
		public ServiceCommandQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new ServiceCommandQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(ServiceCommandQuery query)
		{
			this.query = query;

			this.InitQuery(this.query);
			return this.Query.Load();
		}

		public ServiceCommand AddNew()
		{
			ServiceCommand entity = base.AddNewEntity() as ServiceCommand;

			return entity;
		}

		public ServiceCommand FindByPrimaryKey(Guid id)
		{
			return base.FindByPrimaryKey(id) as ServiceCommand;
		}

		#region IEnumerable<ServiceCommand> Members

		IEnumerator<ServiceCommand> IEnumerable<ServiceCommand>.GetEnumerator()
		{
			// Each element of the base enumeration is cast to ServiceCommand, and an element of
			// any other type throws InvalidCastException.
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();
			while (enumerator.MoveNext())
				yield return (ServiceCommand)enumerator.Current;
		}

		#endregion

		protected override IMetadata Meta
		{
			get
			{
				return ServiceCommandMetadata.Meta();
			}
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new ServiceCommandQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new ServiceCommand(row);
		}

		protected override esEntity CreateEntity()
		{
			return new ServiceCommand();
		}

		public static implicit operator List<ServiceCommand>(ServiceCommandCollection coll)
		{
			List<ServiceCommand> list = new List<ServiceCommand>();


			// A null collection throws here, and the list refers to the same ServiceCommand
			// objects rather than copies.
			foreach (ServiceCommand emp in coll)
				list.Add(emp);

			return list;
		}
	}

	[Serializable]
	public class ServiceCommandQuery : esServiceCommandQuery
	{
		public ServiceCommandQuery()
		{
		}

		public ServiceCommandQuery(string joinAlias)
		{
			// The alias is kept on es.JoinAlias; the parameterless constructor leaves it unset.
			this.es.JoinAlias = joinAlias;
		}
	}
}
