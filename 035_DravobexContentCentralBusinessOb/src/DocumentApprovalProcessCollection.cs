/*
 * Typed collection of DocumentApprovalProcess entities built on the generated base collection. A
 * single query object is created on first use and shared by Query, GetDynamicQuery and Load.
 * Conditions set through Query therefore apply to the next load until QueryReset discards them.
 * Loaded rows become entities through CreateEntityForCollection. The explicit generic enumerator
 * casts each base element, and the implicit List conversion uses it to copy them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Xml.Serialization;


using EntitySpaces.Interfaces;
using EntitySpaces.Core;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable][XmlType("DocumentApprovalProcessCollection")]
	public class DocumentApprovalProcessCollection : esDocumentApprovalProcessCollection, IEnumerable<DocumentApprovalProcess>
	{
		private DocumentApprovalProcessQuery query;

		public DocumentApprovalProcessCollection()
		{

		}

		/// <summary>
		/// Builds a separate list in enumeration order; changes to the list do not reach the
		/// collection.
		/// </summary>
		public static implicit operator List<DocumentApprovalProcess>(DocumentApprovalProcessCollection coll)
		{
			List<DocumentApprovalProcess> list = new List<DocumentApprovalProcess>();
			
			foreach (DocumentApprovalProcess emp in (IEnumerable<DocumentApprovalProcess>)coll)
			{
				list.Add(emp);
			}
			
			return list;
		}


		#region Housekeeping
		
		protected override IMetadata Meta
		{
			get { return DocumentApprovalProcessMetadata.Meta(); }
		}

		protected override esDynamicQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new DocumentApprovalProcessQuery();
				this.InitQuery(this.query);
			}

			return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new DocumentApprovalProcess(row);
		}
		
		protected override esEntity CreateEntity()
		{
			return new DocumentApprovalProcess();
		}

		[Browsable(false)] // this is for the IDE only
		public DocumentApprovalProcessQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new DocumentApprovalProcessQuery();
					InitQuery(this.query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}


		/// <summary>
		/// Replaces the shared query with the caller's, initialises it for this collection, then
		/// returns the result of loading through it.
		/// </summary>
		public bool Load(DocumentApprovalProcessQuery query)
		{
			this.query = query;

			this.InitQuery(this.query);
			
			return this.Query.Load();
		}

		#endregion		


		public new DocumentApprovalProcess AddNew()
		{
			DocumentApprovalProcess entity = base.AddNewEntity() as DocumentApprovalProcess;
			
			return entity;
		}

		public new DocumentApprovalProcess FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as DocumentApprovalProcess;
		}

		#region IEnumerable<DocumentApprovalProcess> Members

		IEnumerator<DocumentApprovalProcess> IEnumerable<DocumentApprovalProcess>.GetEnumerator()
		{
			// The as cast yields null for an element of another type instead of throwing.
			foreach (object entity in (IEnumerable)this)
			{
				yield return entity as DocumentApprovalProcess;
			}
		}

		#endregion
	}
}
