/*
 * Abstract collection base for MakeSearchable entities. The framework passes each query to
 * HookupQuery, which routes it through InitQuery so that loaded rows reach OnQueryLoaded over the
 * collection's connection. OnQueryLoaded then fills the collection. The public members wrap base
 * methods and cast their results to MakeSearchable.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esMakeSearchableCollection : esEntityCollection
	{
		public esMakeSearchableCollection()
		{
		}

		protected override string GetCollectionName()
		{
			return "MakeSearchableCollection";
		}

		#region Override Methods

		override protected void HookupQuery(esDynamicQuery query)
		{
			// The as cast gives null for a query of any other type, and InitQuery then fails when
			// it sets the delegate.
			this.InitQuery(query as esMakeSearchableQuery);
		}

		#endregion
		
		#region Protected Methods

		protected void InitQuery(esMakeSearchableQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// True when at least one row was loaded; an empty result fills nothing and returns
			// false.
			return (this.RowCount > 0) ? true : false;
		}
	
		#endregion
	
		#region Public Methods
		
		public virtual MakeSearchable DetachEntity(MakeSearchable entity)
		{
			return base.DetachEntity(entity) as MakeSearchable;
		}
		
		public virtual MakeSearchable AttachEntity(MakeSearchable entity)
		{
			return base.AttachEntity(entity) as MakeSearchable;
		}

		
		public virtual void Combine(MakeSearchableCollection collection)
		{
			base.Combine(collection);
		}

		/// <summary>
		/// Casts with as, so an element that is not a MakeSearchable comes back as null rather than
		/// throwing.
		/// </summary>
		new public MakeSearchable this[int index]
		{
			get
			{
				return base[index] as MakeSearchable;
			}
		}
	
		#endregion

		/// <summary>
		/// Tells the base class which concrete type to create for each row.
		/// </summary>
		public override Type GetEntityType()
		{
			return typeof(MakeSearchable);
		}
	}
}
