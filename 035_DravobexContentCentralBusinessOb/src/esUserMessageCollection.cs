using System;
using System.Data;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;


namespace Dravobex.ContentCentral.BusinessObjects
{	
	/// <summary>
	/// Base for a collection of UserMessage rows, loaded through esUserMessageQuery.
	/// </summary>
	[Serializable]
	abstract public class esUserMessageCollection : esEntityCollection
	{
		public esUserMessageCollection()
		{	

		}
		
		protected override string GetCollectionName()
		{
			return "UserMessageCollection";
		}

	    #region Query Logic		
		protected void InitQuery(esUserMessageQuery query)
		{
			// Query results populate this collection, and the query uses the collection's
			// connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			// Returns true only when at least one row was loaded. An empty result gives false.
			return (this.RowCount > 0) ? true : false;
		}
		
	    protected override void HookupQuery(esDynamicQuery query)
		{
			// The query must be an esUserMessageQuery. Any other type passes null to InitQuery,
			// which then throws NullReferenceException.
			this.InitQuery(query as esUserMessageQuery);
		}		
		#endregion

		#region (Entity Space Commands) public virtual UserMessage DetachEntity(UserMessage entity)
		/// <summary>
		/// Detaches the specified UserMessage member element from the collection.
		/// </summary>
		/// <param name="entity">The entity element to detach.</param>
		/// <remarks>
		/// This is a method of the EntitySpaces framework which is
		/// used to bridge between the database and user defined datasource.				
		/// </remarks>
		public virtual UserMessage DetachEntity(UserMessage entity)
		{
			return base.DetachEntity(entity) as UserMessage;
		}
		#endregion
		
		#region (Entity Space Commands) public virtual UserMessage AttachEntity(UserMessage entity)
		/// <summary>
		/// Attaches the specified UserMessage member element to the collection.
		/// </summary>
		/// <param name="entity">The entity element to attach.</param>
		/// <remarks>
		/// This is a method of the EntitySpaces framework which is
		/// used to bridge between the database and user defined datasource.				
		/// </remarks>
		public virtual UserMessage AttachEntity(UserMessage entity)
		{
			return base.AttachEntity(entity) as UserMessage;
		}
		#endregion
		
		#region (Entity Space Commands) public virtual void Combine(UserMessageCollection collection)
		/// <summary>
		/// Combines the specified <see cref="UserMessageCollection "/> with this collection.
		/// </summary>
		/// <param name="collection">A collection to combine.</param>
		/// <remarks>
		/// This is a method of the EntitySpaces framework which is
		/// used to bridge between the database and user defined datasource.				
		/// </remarks>
		public virtual void Combine(UserMessageCollection collection)
		{
			base.Combine(collection);
		}
		#endregion
	
		/// <summary>
		/// Gets the UserMessage at the specified index as a strongly typed entity.
		/// </summary>
		public UserMessage this[int index]
		{
			get
			{
				// The cast gives null, instead of throwing, when the element is not a UserMessage.
				return base[index] as UserMessage;
			}
		}

		#region Entity Type
		/// <summary>
		/// Returns the type of the entities held by the collection.
		/// </summary>
		/// <returns>The <see cref="UserMessage"/> type.</returns>
		public override Type GetEntityType()
		{
			return typeof(UserMessage);
		}
		#endregion
		
	}
}
