using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;


namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Base collection for capture form data records; DocTypeCaptureFormDataCollection builds on
	/// it.
	/// </summary>
	[Serializable]
	abstract public class esDocTypeCaptureFormDataCollection : esEntityCollection
	{
		public esDocTypeCaptureFormDataCollection()
		{

		}

		protected override string GetCollectionName()
		{
			return "DocTypeCaptureFormDataCollection";
		}

		#region Protected Query Methods
		
		protected void InitQuery(esDocTypeCaptureFormDataQuery query)
		{
			// Routing the load result back here is what fills the collection when the query runs.
			query.OnLoadDelegate = this.OnQueryLoaded;
			// The query shares the collection's connection, so a load sees the same connection and
			// any transaction it carries.
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// True only when at least one row was loaded; an empty result still clears and
			// populates with nothing.
			return (this.RowCount > 0) ? true : false;
		}

		protected override void HookupQuery(esDynamicQuery query)
		{
			// The cast yields null for any query that is not an esDocTypeCaptureFormDataQuery, and
			// InitQuery would then fail on the null.
			this.InitQuery(query as esDocTypeCaptureFormDataQuery);
		}
		
		#endregion
		
		#region Public LINQ Helper Methods
		
		/// <summary>
		/// Detaches the specified entity from the collection.
		/// </summary>
		/// <returns>The entity detached.</returns>
		/// <remarks>This method is for LINQ support and you should probably be using
		/// the Collection.Remove method instead.</remarks>
		public virtual DocTypeCaptureFormData DetachEntity(DocTypeCaptureFormData entity)
		{
			return base.DetachEntity(entity) as DocTypeCaptureFormData;
		}
		
		/// <summary>
		/// Attaches the specified entity from the collection.
		/// </summary>
		/// <returns>The entity attached.</returns>
		/// <remarks>This method is for LINQ support and you should probably be using
		/// the Collection.Add method instead.</remarks>
		public virtual DocTypeCaptureFormData AttachEntity(DocTypeCaptureFormData entity)
		{
			return base.AttachEntity(entity) as DocTypeCaptureFormData;
		}
		
		/// <summary>
		/// Combines data from the current collection with the specified collection.
		/// All of the objects within the current collection are overwritten with
		/// the objects in the collection passed in except where the primary keys 
		/// don't match. Then new objects are created and added into the current 
		/// collection.
		/// </summary>
		/// <returns>The current collection.</returns>
		/// <remarks>This method is for LINQ support.</remarks>
		public virtual void Combine(DocTypeCaptureFormDataCollection collection)
		{
			base.Combine(collection);
		}
		
		/// <summary>
		/// The cast gives null rather than throwing if the stored entity is of another type.
		/// </summary>
		new public DocTypeCaptureFormData this[int index]
		{
			get
			{
				return base[index] as DocTypeCaptureFormData;
			}
		}
		
		public override Type GetEntityType()
		{
			return typeof(DocTypeCaptureFormData);
		}
		#endregion
	}
}
