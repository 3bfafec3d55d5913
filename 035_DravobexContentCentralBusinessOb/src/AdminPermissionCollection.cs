using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Data;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Collection of AdminPermission rows; Save runs the API connection check on all rows before
	/// writing any.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType("AdminPermissionCollection")]
	public class AdminPermissionCollection : esAdminPermissionCollection, IEnumerable<AdminPermission>
	{
		private AdminPermissionQuery query;

		public override void Save()
		{
			var candidateUserIds = new HashSet<Guid>();
			var candidateGroupIds = new HashSet<Guid>();

			// The filter is widened so rows hidden by the current view are still checked; it is
			// restored even if collecting throws.
			var originalFilter = RowStateFilter;
			try
			{
				// ModifiedCurrent gives one entity per modified row, so its original ids are read
				// once.
				RowStateFilter = DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent;
				foreach (AdminPermission permission in this)
				{
					permission.CollectServiceIdentityRelationshipCandidates(candidateUserIds, candidateGroupIds);
				}
			}
			finally
			{
				RowStateFilter = originalFilter;
			}

			IntegrationClientManager integrationClientManager = new IntegrationClientManager();
			// One lookup covers every candidate group, unlike the per-group checks in the
			// single-entity Save.
			if (integrationClientManager.GetBackingServiceUserIds(candidateUserIds).Count > 0 || integrationClientManager.GetGroupsContainingBackingServiceUsers(candidateGroupIds).Count > 0)
			{
				throw new InvalidOperationException("This account belongs to an API connection and cannot be edited. Manage or revoke the connection from Administration > API Connections.");
			}

			// If the check throws, nothing in the collection is saved.
			base.Save();
		}
		
		///<summary>
		/// Constructs a new object.
		///</summary>
		public AdminPermissionCollection()
		{
		}						
		
		///<summary>
		/// Operator to easily cast the collection automatically as a <see cref="List&lt;AdminPermission&gt;"/>.
		///</summary>
		public static implicit operator List<AdminPermission>(AdminPermissionCollection coll)
		{
			List<AdminPermission> list = new List<AdminPermission>();
			// Enumerates through the typed enumerator, so every element is cast as
			// AdminPermission.
			foreach (AdminPermission emp in coll)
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
			get	{ return AdminPermissionMetadata.Meta(); }
		}
		
		/// <summary>
		/// Used internally for joining, linking, etc, hierarchically.  Do not call this method directly.
		/// </summary>
		override protected esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new AdminPermissionQuery();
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
			return new AdminPermission(row);
		}

		/// <summary>
		/// Used internally to create an entity ex novo when AddNew is called.
		/// Do not call this method directly.
		/// </summary>
		override protected esEntity CreateEntity()
		{
			return new AdminPermission();
		}
		
		/// <summary>
		/// Provides direct access to the query object used for this collection.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public AdminPermissionQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new AdminPermissionQuery();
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
		public bool Load(AdminPermissionQuery query)
		{
			this.query = query;
			this.InitQuery(query);
			return Query.Load();
		}
		
		#region IEnumerable<AdminPermission> Members

		IEnumerator<AdminPermission> IEnumerable<AdminPermission>.GetEnumerator()
		{
			IEnumerable iterator = (IEnumerable)this;
			foreach (object obj in iterator)
			{
				// An element that is not an AdminPermission comes out as null.
				yield return obj as AdminPermission;
			}
		}

		#endregion
				
		/// <summary>
		/// Adds a new AdminPermission to the collection.
		/// </summary>
		/// <returns>Returns an AdminPermission instance</returns>
		public AdminPermission AddNew()
		{		
			AdminPermission entity = base.AddNewEntity() as AdminPermission;
			
			return entity;
		}

		/// <summary>
		/// Finds an AdminPermission in the collection by its primary key.
		/// </summary>
		/// <returns>Returns a single AdminPermission object if it finds it in the collection, otherwise returns null</returns>
		public AdminPermission FindByPrimaryKey(System.Guid id) 
		{
			return base.FindByPrimaryKey(id) as AdminPermission;
		}
		
						
	}
}
