/*
 * Typed EntitySpaces collection of PacketCompletion entities. Queries handed to it through
 * HookupQuery are wired so their results fill the collection, and the Attach, Detach, Combine and
 * indexer members cast the base results to PacketCompletion.
 */
using System;
using System.Data;
using System.Data.SqlTypes;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esPacketCompletionCollection : esEntityCollection
	{
	
		#region Constructor
		
		/// <summary>
		/// Parameterless Constructor for the esPacketCompletionCollection
		/// </summary>
		public esPacketCompletionCollection()
		{
		}
		
		#endregion
		
		#region Protected Methods
		protected override string GetCollectionName()
		{
			return "PacketCompletionCollection";
		}
		
		protected void InitQuery(esPacketCompletionQuery query)
		{
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}
		
		/// <summary>
		/// Returns true only when at least one row was loaded; an empty result gives false.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			base.PopulateCollection(table);
			return this.RowCount > 0;
		}
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// The query must be an esPacketCompletionQuery, because as yields null for any other
			// type and InitQuery then dereferences it.
			this.InitQuery(query as esPacketCompletionQuery);
		}
		#endregion
		
		
		
		#region Public Methods
		
		virtual public PacketCompletion DetachEntity(PacketCompletion entity)
		{
			return base.DetachEntity(entity) as PacketCompletion;
		}
		
		virtual public PacketCompletion AttachEntity(PacketCompletion entity)
		{
			return base.AttachEntity(entity) as PacketCompletion;
		}
		
		virtual public void Combine(PacketCompletionCollection collection)
		{
			base.Combine(collection);
		}
		#endregion
		
		#region Intellisense Code
		#region PacketCompletion Extension
		public PacketCompletion this[int index]
		{
			// as returns null if the element at index is not a PacketCompletion.
			get { return base[index] as PacketCompletion; }
		}
		#endregion
		#endregion
		
		public override Type GetEntityType()
		{
			// Tells the base class which entity type to create for each row.
			return typeof(PacketCompletion);
		}
		
		#region Code Customization Hooks
		
		#region Validation Hooks
		#endregion	
		#endregion
	}
}
