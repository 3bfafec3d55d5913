using System;
using System.Data;
using System.Xml.Serialization;


using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using Dravobex.NetExt;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.BusinessObjects 
{
	/// <summary>
	/// Typed collection of LogEntry entities filled from log entry queries.
	/// </summary>
	[Serializable]
	abstract public class esLogEntryCollection : esEntityCollection
	{
		public esLogEntryCollection()
		{

		}
		
		protected override string GetCollectionName()
		{
			// The base class uses this name to identify the collection, so renaming it changes
			// that identity.
			return "LogEntryCollection";
		}

		#region Private Methods
		
		protected void InitQuery(esLogEntryQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		
		/// <summary>
		/// Returns false for an empty result, so callers can treat false as no entries found.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0);
		}
		#endregion
		
		protected override void HookupQuery(esDynamicQuery query)
		{
			// The 'as' cast yields null for any other query type, and InitQuery then throws
			// NullReferenceException.
			this.InitQuery(query as esLogEntryQuery);
		}
		
		#region Overrides
		
		#region DetachEntity
		
		/// <summary>
		/// Detaches the passed entity from this collection and then returns it.
		/// </summary>
		/// <param name="entity">The entity to be detached.</param>
		public virtual LogEntry DetachEntity(LogEntry entity)
		{
			return base.DetachEntity(entity) as LogEntry;
		}
		#endregion
		
		#region AttachEntity
		
		/// <summary>
		/// Attaches a new entity to this collection and then returns it.
		/// </summary>
		/// <param name="entity">The entity to be attached.</param>
		public virtual LogEntry AttachEntity(LogEntry entity)
		{
			return base.AttachEntity(entity) as LogEntry;
		}
		#endregion
		
		#region Combine
		
		public virtual void Combine(LogEntryCollection collection)
		{
			base.Combine(collection);
		}
		#endregion

		#region IndexerV
		public LogEntry this[int index]  
		{
			// Returns null rather than throwing if the stored element is not a LogEntry.
			get { return base[index] as LogEntry; }
		}
		
		#endregion

		#region GetEntityType
		
		public override Type GetEntityType()
		{
			return typeof(LogEntry);
		}
		#endregion
		#endregion
	}
}
