using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates a collection of <see cref="WorkflowRulePacketCompletion"/> objects.
	/// </summary>
	[Serializable]
	[XmlType("WorkflowRulePacketCompletionCollection")]
	public class WorkflowRulePacketCompletionCollection : esWorkflowRulePacketCompletionCollection, IEnumerable<WorkflowRulePacketCompletion>
	{
		/// <summary>
		/// Created lazily by Query and GetDynamicQuery, and cleared by QueryReset.
		/// </summary>
		private WorkflowRulePacketCompletionQuery query;

		#region Generate ToList
		/// <summary>
		/// Converts to a generic .NET List object
		/// </summary>
		public static implicit operator List<WorkflowRulePacketCompletion>(WorkflowRulePacketCompletionCollection coll)
		{
			List<WorkflowRulePacketCompletion> list = new List<WorkflowRulePacketCompletion>();
			
			// With the "as" cast in the enumerator, a non-matching entry comes through as null.
			foreach (WorkflowRulePacketCompletion emp in coll)
			{
				list.Add(emp);
			}
			
			return list;
		}
		#endregion
				
		#region Housekeeping methods
		/// <summary>
		/// Gets and sets the EntitySpaces metadata related to this entity.
		/// </summary>
		protected override IMetadata Meta
		{
			get
			{
				return WorkflowRulePacketCompletionMetadata.Meta();
			}
		}

		/// <summary>
		/// Gets and sets the EntitySpaces dynamic query related to this entity which enables runtime
		/// inspection and manipulation of query details.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			// The same instance is returned on every call, so its conditions last until
			// QueryReset.
			if(this.query == null)
			{
				this.query = new WorkflowRulePacketCompletionQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}
	
		/// <summary>
		/// Should called internally usually by Dynamic Query, but hidden for simplicity.  Allows you to programatically
		/// create an <see cref="WorkflowRulePacketCompletion"/> object and pass in your own <see cref="System.Data.DataRow"/> object.
		/// </summary>
		/// <param name="row">A populated row from the a table.</param>
		/// <returns></returns>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			// Used for each row loaded. The row is wrapped rather than copied field by field.
			return new WorkflowRulePacketCompletion(row);
		}

		/// <summary>
		/// Creates a new <see cref="WorkflowRulePacketCompletion"/> object.
		/// </summary>
		protected override esEntity CreateEntity()
		{
			return new WorkflowRulePacketCompletion();
		}
		#endregion
		
		#region Query Logic
		[BrowsableAttribute( false )]
		public WorkflowRulePacketCompletionQuery Query
		{
			get 
			{
				if(this.query == null)
				{
					this.query = new WorkflowRulePacketCompletionQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		/// <summary>
		/// Resets the current query object to null so a new one is created
		/// on the next request.
		/// 
		/// Useful when you want to change query parameters on a subsequent 
		/// query.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}
				
		/// <summary>
		/// Loads this collection with the given query.
		/// </summary>
		public bool Load(WorkflowRulePacketCompletionQuery query)
		{
			// Replaces the stored query, so conditions set earlier through Query are not applied.
			this.query = query;
			this.InitQuery(this.query);
			return Query.Load();
		}
		#endregion
	
		#region IEnumerable<WorkflowRulePacketCompletion> Members
	
		System.Collections.Generic.IEnumerator<WorkflowRulePacketCompletion> System.Collections.Generic.IEnumerable<WorkflowRulePacketCompletion>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();
	
	
			while (enumerator.MoveNext())
			{
				// Entries of another type come out as null instead of throwing.
				yield return enumerator.Current as WorkflowRulePacketCompletion;
			}
		}
	
		#endregion
	
		#region Casting Logic
		public new WorkflowRulePacketCompletion AddNew()
		{
			// The "as" cast returns null if the base creates some other entity type.
			WorkflowRulePacketCompletion entity = base.AddNewEntity() as WorkflowRulePacketCompletion;		
			return entity;
		}
		
		/// <summary>
		/// Searches only rows already loaded in this collection. It does not query the database.
		/// </summary>
		public new WorkflowRulePacketCompletion FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as WorkflowRulePacketCompletion;
		}
		#endregion
	}
	
}
