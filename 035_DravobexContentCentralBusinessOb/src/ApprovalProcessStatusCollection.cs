using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Data;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;


namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Collection of ApprovalProcessStatus rows loaded through the EntitySpaces query.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType("ApprovalProcessStatusCollection")]
	public class ApprovalProcessStatusCollection : esApprovalProcessStatusCollection, IEnumerable<ApprovalProcessStatus>
	{
		private ApprovalProcessStatusQuery query;
		///<summary>
		/// Constructs a new object.
		///</summary>
		public ApprovalProcessStatusCollection()
		{
		}						
		
		///<summary>
		/// Operator to easily cast the collection automatically as a <see cref="List&lt;ApprovalProcessStatus&gt;"/>.
		///</summary>
		public static implicit operator List<ApprovalProcessStatus>(ApprovalProcessStatusCollection coll)
		{
			List<ApprovalProcessStatus> list = new List<ApprovalProcessStatus>();
			// Enumerates through the typed enumerator, so every element is cast as
			// ApprovalProcessStatus.
			foreach (ApprovalProcessStatus emp in coll)
			{
				list.Add(emp);
			}
			return list;
		}
		
		/// <summary>
		/// Provides direct access to the MetaData layer.
		/// </summary>		
		override protected IMetadata Meta
		{
			get	{ return ApprovalProcessStatusMetadata.Meta(); }
		}
		
		/// <summary>
		/// Used internally for joining, linking, etc, hierarchically.  Do not call this method directly.
		/// </summary>
		override protected esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new ApprovalProcessStatusQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		/// <summary>
		/// Used internally for joining, linking, etc, hierarchically, when IncludeChildren is called.
		/// Do not call this method directly.
		/// </summary>
		override protected esEntity CreateEntityForCollection(DataRow row)
		{
			return new ApprovalProcessStatus(row);
		}

		/// <summary>
		/// Used internally to create an entity ex novo when AddNew is called.
		/// Do not call this method directly.
		/// </summary>
		override protected esEntity CreateEntity()
		{
			return new ApprovalProcessStatus();
		}
		
		/// <summary>
		/// Provides direct access to the query object used for this collection.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public ApprovalProcessStatusQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new ApprovalProcessStatusQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}
				
		/// <summary>
		/// Resets the 'query' property.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}		
		
		/// <summary>
		/// Loads a collection based on the query parameters.
		/// </summary>
		/// <param name="query"></param>
		public bool Load(ApprovalProcessStatusQuery query)
		{
			// The given query replaces the cached one, so later Query reads use it.
			this.query = query;
			this.InitQuery(query);
			return Query.Load();
		}
		
		#region IEnumerable<ApprovalProcessStatus> Members

		IEnumerator<ApprovalProcessStatus> IEnumerable<ApprovalProcessStatus>.GetEnumerator()
		{
			IEnumerable iterator = (IEnumerable)this;
			foreach (object obj in iterator)
			{
				// An element that is not an ApprovalProcessStatus comes out as null.
				yield return obj as ApprovalProcessStatus;
			}
		}

		#endregion
				
		/// <summary>
		/// Adds a new ApprovalProcessStatus to the collection.
		/// </summary>
		/// <returns>Returns an ApprovalProcessStatus instance</returns>
		public ApprovalProcessStatus AddNew()
		{		
			ApprovalProcessStatus entity = base.AddNewEntity() as ApprovalProcessStatus;
			
			return entity;
		}

		/// <summary>
		/// Finds an ApprovalProcessStatus in the collection by its primary key.
		/// </summary>
		/// <returns>Returns a single ApprovalProcessStatus object if it finds it in the collection, otherwise returns null</returns>
		public ApprovalProcessStatus FindByPrimaryKey(System.Guid id) 
		{
			return base.FindByPrimaryKey(id) as ApprovalProcessStatus;
		}
		
						
	}
}
