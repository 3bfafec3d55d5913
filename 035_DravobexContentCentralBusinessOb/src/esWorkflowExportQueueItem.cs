/*
 * Holds one row of the WorkflowExportQueue table as an EntitySpaces entity and exposes its twenty
 * columns as typed nullable properties. These properties read and write the underlying row through
 * the esEntity base, and each setter raises PropertyChanged only when the base Set method returns
 * true. LoadByPrimaryKey fills the entity in one of two ways: a dynamic query from
 * GetDynamicQuery, whose load callback InitQuery points at OnQueryLoaded, or the stored procedure
 * named by es.spLoadByPrimaryKey. The nested esStrings class, reached through str, gives a text
 * view of every column, and SetProperty sends each value by its runtime type either to that text
 * view or to the typed properties. OnQueryLoaded throws when a load leaves more than one row in
 * the entity.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Collections;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.ComponentModel;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract, so instances come from a derived class, which must also supply GetDynamicQuery for
	/// dynamic loading; serializable, though the cached esStrings helper is not carried across
	/// serialization.
	/// </summary>
	[Serializable]
	abstract public class esWorkflowExportQueueItem : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Starts with no row; SetProperty calls AddNew to create one on first use.
		/// </summary>
		public esWorkflowExportQueueItem()
		{
		}
		
		/// <summary>
		/// Passes an existing DataRow to the esEntity base, which the typed properties then read
		/// and write through.
		/// </summary>
		public esWorkflowExportQueueItem(DataRow row)
			: base(row)
		{
		}
		
		#region Load by Primary Key
		
		/// <summary>
		/// Loads an entity by its primary key in the database.
		/// </summary>
		/// <param name="id">Id.</param>
		/// <returns>True if the entity is successfully loaded, otherwise false.</returns>
		public virtual bool LoadByPrimaryKey(Guid id)
		{
			// The path follows the entity's connection setting: DynamicSQL builds a query, and any
			// other access type runs the stored procedure.
			return this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL ?
				this.LoadByPrimaryKeyDynamic(id) : this.LoadByPrimaryKeyStoredProcedure(id);
		}
		
		/// <summary>
		/// Loads an entity by it's primary key in the database.
		/// </summary>
		/// <param name="sqlAccessType">Used to indicate if you want to access the database dynamically or via stored procedures when using this method.</param>
		/// <param name="id">Id.</param>
		/// <returns>True if the entity is successfully loaded, otherwise false.</returns>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, Guid id)
		{
			// Same choice as the other overload, but the caller's access type replaces the
			// connection setting for this one call.
			return sqlAccessType == esSqlAccessType.DynamicSQL ?
				this.LoadByPrimaryKeyDynamic(id) : this.LoadByPrimaryKeyStoredProcedure(id);
		}
		
		private bool LoadByPrimaryKeyDynamic(Guid id)
		{
			// Uses whatever GetDynamicQuery returns; the base version returns null, so only a
			// derived class that overrides it can load this way.
			esWorkflowExportQueueItemQuery query = this.GetDynamicQuery();
			// Restricts the query to the row whose Id column equals the key; the loaded table
			// reaches OnQueryLoaded through the delegate set by InitQuery.
			query.Where(query.Id == id);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(Guid id)
		{
			esParameters parms = new esParameters();
			// The name Id must match the stored procedure's parameter for the key.
			parms.Add("Id", id);
			// es.spLoadByPrimaryKey supplies the procedure name, and the base Load result goes
			// straight back to the caller.
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		
		#endregion
		
		#region INotifyPropertyChanged Members

		/// <summary>
		/// Raised by each typed property setter with the matching name from PropertyNames.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
		{			
			// With no subscribers, no event arguments are created.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		#region SetProperties

		public override void SetProperties(IDictionary values)
		{
			// Keys are applied in the dictionary's enumeration order and must be strings, or the
			// foreach cast throws InvalidCastException; an unknown name throws partway through,
			// leaving earlier keys already applied.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		#endregion

		#region SetProperty

		public override void SetProperty(string name, object value)
		{
			// Creates a row first so the column fallback below can read Row.Table.
			if (this.Row == null) this.AddNew();

			// Looks the name up among the metadata's property names; a null result sends control
			// to the raw-column fallback at the end.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			// Branches test the runtime type name in the order string, Guid, Int32, DateTime. A
			// null value always matches this first branch, so null goes to the text setters, which
			// store a null column. Example: SetProperty("AttemptCount", "3") runs
			// str.AttemptCount, which converts "3" to 3.
			if (col != null && (value == null || value.GetType().ToString() == "System.String"))
			{
				switch (name)
				{
					// This text branch covers all twenty properties, so any column can be set from
					// a string; parse errors thrown by the text setters surface to the caller.
					case "Id" : this.str.Id = (System.String)value; break;
					case "IntegrationApplicationId" : this.str.IntegrationApplicationId = (System.String)value; break;
					case "WorkflowActionId" : this.str.WorkflowActionId = (System.String)value; break;
					case "WorkflowRuleId" : this.str.WorkflowRuleId = (System.String)value; break;
					case "WorkflowRuleName" : this.str.WorkflowRuleName = (System.String)value; break;
					case "WorkflowActionName" : this.str.WorkflowActionName = (System.String)value; break;
					case "TriggerSummary" : this.str.TriggerSummary = (System.String)value; break;
					case "ObjectType" : this.str.ObjectType = (System.String)value; break;
					case "DocumentId" : this.str.DocumentId = (System.String)value; break;
					case "PacketTemplateId" : this.str.PacketTemplateId = (System.String)value; break;
					case "PacketTemplateKeyFieldValue" : this.str.PacketTemplateKeyFieldValue = (System.String)value; break;
					case "Status" : this.str.Status = (System.String)value; break;
					case "AttemptCount" : this.str.AttemptCount = (System.String)value; break;
					case "NextAttemptUtc" : this.str.NextAttemptUtc = (System.String)value; break;
					case "LastAttemptUtc" : this.str.LastAttemptUtc = (System.String)value; break;
					case "LastError" : this.str.LastError = (System.String)value; break;
					case "LastErrorShort" : this.str.LastErrorShort = (System.String)value; break;
					case "LastEventLoggedAttempt" : this.str.LastEventLoggedAttempt = (System.String)value; break;
					case "CreatedUtc" : this.str.CreatedUtc = (System.String)value; break;
					case "ModifiedUtc" : this.str.ModifiedUtc = (System.String)value; break;
				}
			}
			else if (col != null && (value == null || value.GetType().ToString() == "System.Guid"))
			{
				// Only the six Guid columns are handled here; a Guid given for any other name
				// matches no case and is ignored.
				switch (name)
				{
					case "Id" : this.Id = (System.Guid?)value; break;
					case "IntegrationApplicationId" : this.IntegrationApplicationId = (System.Guid?)value; break;
					case "WorkflowActionId" : this.WorkflowActionId = (System.Guid?)value; break;
					case "WorkflowRuleId" : this.WorkflowRuleId = (System.Guid?)value; break;
					case "DocumentId" : this.DocumentId = (System.Guid?)value; break;
					case "PacketTemplateId" : this.PacketTemplateId = (System.Guid?)value; break;
				}
			}
			else if (col != null && (value == null || value.GetType().ToString() == "System.Int32"))
			{
				// Example: SetProperty("Status", 5) sets Status to 5. A boxed value of any other
				// type, such as a long, matches none of the four branches and is dropped without
				// error.
				switch (name)
				{
					case "ObjectType" : this.ObjectType = (System.Int32?)value; break;
					case "Status" : this.Status = (System.Int32?)value; break;
					case "AttemptCount" : this.AttemptCount = (System.Int32?)value; break;
					case "LastEventLoggedAttempt" : this.LastEventLoggedAttempt = (System.Int32?)value; break;
					default: break;
				}
			}
			else if (col != null && (value == null || value.GetType().ToString() == "System.DateTime"))
			{
				// A DateTime given for a name that is not one of these four columns falls to
				// default, and nothing is set.
				switch (name)
				{
					case "NextAttemptUtc" : this.NextAttemptUtc = (System.DateTime?)value; break;
					case "LastAttemptUtc" : this.LastAttemptUtc = (System.DateTime?)value; break;
					case "CreatedUtc" : this.CreatedUtc = (System.DateTime?)value; break;
					case "ModifiedUtc" : this.ModifiedUtc = (System.DateTime?)value; break;
					default: break;
				}
			}

			else if (col == null)
			{
				// Lets names outside the metadata, such as extra columns in the row's table, be
				// written straight into the row.
				if (this.Row.Table.Columns.Contains(name))
				{
					this.Row[name] = value;
				}
				else
				{
					// Thrown only when the name is neither a mapped property nor a column of the
					// row's table.
					throw new Exception("SetProperty Error: '" + name + "' not found");
				}
			}
		}
		
		#endregion
		
		/// <summary>
		/// Maps to WorkflowExportQueue.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(WorkflowExportQueueItemMetadata.ColumnNames.Id);
			}
			
			set
			{
				// Like every typed setter here, this raises PropertyChanged only when the base Set
				// method returns true.
				if(base.SetSystemGuid(WorkflowExportQueueItemMetadata.ColumnNames.Id, value))
					this.OnPropertyChanged(WorkflowExportQueueItemMetadata.PropertyNames.Id);
			}
		}
		
		/// <summary>
		/// Maps to WorkflowExportQueue.IntegrationApplicationId
		/// </summary>
		virtual public System.Guid? IntegrationApplicationId
		{
			get
			{
				return base.GetSystemGuid(WorkflowExportQueueItemMetadata.ColumnNames.IntegrationApplicationId);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkflowExportQueueItemMetadata.ColumnNames.IntegrationApplicationId, value))
					this.OnPropertyChanged(WorkflowExportQueueItemMetadata.PropertyNames.IntegrationApplicationId);
			}
		}
		
		/// <summary>
		/// Maps to WorkflowExportQueue.WorkflowActionId
		/// </summary>
		virtual public System.Guid? WorkflowActionId
		{
			get
			{
				return base.GetSystemGuid(WorkflowExportQueueItemMetadata.ColumnNames.WorkflowActionId);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkflowExportQueueItemMetadata.ColumnNames.WorkflowActionId, value))
					this.OnPropertyChanged(WorkflowExportQueueItemMetadata.PropertyNames.WorkflowActionId);
			}
		}
		
		/// <summary>
		/// Maps to WorkflowExportQueue.WorkflowRuleId
		/// </summary>
		virtual public System.Guid? WorkflowRuleId
		{
			get
			{
				return base.GetSystemGuid(WorkflowExportQueueItemMetadata.ColumnNames.WorkflowRuleId);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkflowExportQueueItemMetadata.ColumnNames.WorkflowRuleId, value))
					this.OnPropertyChanged(WorkflowExportQueueItemMetadata.PropertyNames.WorkflowRuleId);
			}
		}
		
		/// <summary>
		/// Maps to WorkflowExportQueue.WorkflowRuleName
		/// </summary>
		virtual public System.String WorkflowRuleName
		{
			get
			{
				// Returns the base value as it is, so null stays null; only the str view turns
				// null into an empty string.
				return base.GetSystemString(WorkflowExportQueueItemMetadata.ColumnNames.WorkflowRuleName);
			}
			
			set
			{
				if(base.SetSystemString(WorkflowExportQueueItemMetadata.ColumnNames.WorkflowRuleName, value))
					this.OnPropertyChanged(WorkflowExportQueueItemMetadata.PropertyNames.WorkflowRuleName);
			}
		}
		
		/// <summary>
		/// Maps to WorkflowExportQueue.WorkflowActionName
		/// </summary>
		virtual public System.String WorkflowActionName
		{
			get
			{
				return base.GetSystemString(WorkflowExportQueueItemMetadata.ColumnNames.WorkflowActionName);
			}
			
			set
			{
				if(base.SetSystemString(WorkflowExportQueueItemMetadata.ColumnNames.WorkflowActionName, value))
					this.OnPropertyChanged(WorkflowExportQueueItemMetadata.PropertyNames.WorkflowActionName);
			}
		}
		
		/// <summary>
		/// Maps to WorkflowExportQueue.TriggerSummary
		/// </summary>
		virtual public System.String TriggerSummary
		{
			get
			{
				return base.GetSystemString(WorkflowExportQueueItemMetadata.ColumnNames.TriggerSummary);
			}
			
			set
			{
				if(base.SetSystemString(WorkflowExportQueueItemMetadata.ColumnNames.TriggerSummary, value))
					this.OnPropertyChanged(WorkflowExportQueueItemMetadata.PropertyNames.TriggerSummary);
			}
		}
		
		/// <summary>
		/// Maps to WorkflowExportQueue.ObjectType
		/// </summary>
		virtual public System.Int32? ObjectType
		{
			get
			{
				// Nullable, so a missing value reads as null rather than 0.
				return base.GetSystemInt32(WorkflowExportQueueItemMetadata.ColumnNames.ObjectType);
			}
			
			set
			{
				if(base.SetSystemInt32(WorkflowExportQueueItemMetadata.ColumnNames.ObjectType, value))
					this.OnPropertyChanged(WorkflowExportQueueItemMetadata.PropertyNames.ObjectType);
			}
		}
		
		/// <summary>
		/// Maps to WorkflowExportQueue.DocumentId
		/// </summary>
		virtual public System.Guid? DocumentId
		{
			get
			{
				return base.GetSystemGuid(WorkflowExportQueueItemMetadata.ColumnNames.DocumentId);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkflowExportQueueItemMetadata.ColumnNames.DocumentId, value))
					this.OnPropertyChanged(WorkflowExportQueueItemMetadata.PropertyNames.DocumentId);
			}
		}
		
		/// <summary>
		/// Maps to WorkflowExportQueue.PacketTemplateId
		/// </summary>
		virtual public System.Guid? PacketTemplateId
		{
			get
			{
				return base.GetSystemGuid(WorkflowExportQueueItemMetadata.ColumnNames.PacketTemplateId);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkflowExportQueueItemMetadata.ColumnNames.PacketTemplateId, value))
					this.OnPropertyChanged(WorkflowExportQueueItemMetadata.PropertyNames.PacketTemplateId);
			}
		}
		
		/// <summary>
		/// Maps to WorkflowExportQueue.PacketTemplateKeyFieldValue
		/// </summary>
		virtual public System.String PacketTemplateKeyFieldValue
		{
			get
			{
				return base.GetSystemString(WorkflowExportQueueItemMetadata.ColumnNames.PacketTemplateKeyFieldValue);
			}
			
			set
			{
				if(base.SetSystemString(WorkflowExportQueueItemMetadata.ColumnNames.PacketTemplateKeyFieldValue, value))
					this.OnPropertyChanged(WorkflowExportQueueItemMetadata.PropertyNames.PacketTemplateKeyFieldValue);
			}
		}
		
		/// <summary>
		/// Maps to WorkflowExportQueue.Status
		/// </summary>
		virtual public System.Int32? Status
		{
			get
			{
				return base.GetSystemInt32(WorkflowExportQueueItemMetadata.ColumnNames.Status);
			}
			
			set
			{
				if(base.SetSystemInt32(WorkflowExportQueueItemMetadata.ColumnNames.Status, value))
					this.OnPropertyChanged(WorkflowExportQueueItemMetadata.PropertyNames.Status);
			}
		}
		
		/// <summary>
		/// Maps to WorkflowExportQueue.AttemptCount
		/// </summary>
		virtual public System.Int32? AttemptCount
		{
			get
			{
				return base.GetSystemInt32(WorkflowExportQueueItemMetadata.ColumnNames.AttemptCount);
			}
			
			set
			{
				if(base.SetSystemInt32(WorkflowExportQueueItemMetadata.ColumnNames.AttemptCount, value))
					this.OnPropertyChanged(WorkflowExportQueueItemMetadata.PropertyNames.AttemptCount);
			}
		}
		
		/// <summary>
		/// Maps to WorkflowExportQueue.NextAttemptUtc
		/// </summary>
		virtual public System.DateTime? NextAttemptUtc
		{
			get
			{
				return base.GetSystemDateTime(WorkflowExportQueueItemMetadata.ColumnNames.NextAttemptUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(WorkflowExportQueueItemMetadata.ColumnNames.NextAttemptUtc, value))
					this.OnPropertyChanged(WorkflowExportQueueItemMetadata.PropertyNames.NextAttemptUtc);
			}
		}
		
		/// <summary>
		/// Maps to WorkflowExportQueue.LastAttemptUtc
		/// </summary>
		virtual public System.DateTime? LastAttemptUtc
		{
			get
			{
				return base.GetSystemDateTime(WorkflowExportQueueItemMetadata.ColumnNames.LastAttemptUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(WorkflowExportQueueItemMetadata.ColumnNames.LastAttemptUtc, value))
					this.OnPropertyChanged(WorkflowExportQueueItemMetadata.PropertyNames.LastAttemptUtc);
			}
		}
		
		/// <summary>
		/// Maps to WorkflowExportQueue.LastError
		/// </summary>
		virtual public System.String LastError
		{
			get
			{
				return base.GetSystemString(WorkflowExportQueueItemMetadata.ColumnNames.LastError);
			}
			
			set
			{
				if(base.SetSystemString(WorkflowExportQueueItemMetadata.ColumnNames.LastError, value))
					this.OnPropertyChanged(WorkflowExportQueueItemMetadata.PropertyNames.LastError);
			}
		}
		
		/// <summary>
		/// Maps to WorkflowExportQueue.LastErrorShort
		/// </summary>
		virtual public System.String LastErrorShort
		{
			get
			{
				return base.GetSystemString(WorkflowExportQueueItemMetadata.ColumnNames.LastErrorShort);
			}
			
			set
			{
				if(base.SetSystemString(WorkflowExportQueueItemMetadata.ColumnNames.LastErrorShort, value))
					this.OnPropertyChanged(WorkflowExportQueueItemMetadata.PropertyNames.LastErrorShort);
			}
		}
		
		/// <summary>
		/// Maps to WorkflowExportQueue.LastEventLoggedAttempt
		/// </summary>
		virtual public System.Int32? LastEventLoggedAttempt
		{
			get
			{
				return base.GetSystemInt32(WorkflowExportQueueItemMetadata.ColumnNames.LastEventLoggedAttempt);
			}
			
			set
			{
				if(base.SetSystemInt32(WorkflowExportQueueItemMetadata.ColumnNames.LastEventLoggedAttempt, value))
					this.OnPropertyChanged(WorkflowExportQueueItemMetadata.PropertyNames.LastEventLoggedAttempt);
			}
		}
		
		/// <summary>
		/// Maps to WorkflowExportQueue.CreatedUtc
		/// </summary>
		virtual public System.DateTime? CreatedUtc
		{
			get
			{
				return base.GetSystemDateTime(WorkflowExportQueueItemMetadata.ColumnNames.CreatedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(WorkflowExportQueueItemMetadata.ColumnNames.CreatedUtc, value))
					this.OnPropertyChanged(WorkflowExportQueueItemMetadata.PropertyNames.CreatedUtc);
			}
		}
		
		/// <summary>
		/// Maps to WorkflowExportQueue.ModifiedUtc
		/// </summary>
		virtual public System.DateTime? ModifiedUtc
		{
			get
			{
				return base.GetSystemDateTime(WorkflowExportQueueItemMetadata.ColumnNames.ModifiedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(WorkflowExportQueueItemMetadata.ColumnNames.ModifiedUtc, value))
					this.OnPropertyChanged(WorkflowExportQueueItemMetadata.PropertyNames.ModifiedUtc);
			}
		}
		
		/// <summary>
		/// Creates one esStrings per entity on first use and reuses it; Browsable(false) hides it
		/// from designer property grids.
		/// </summary>
		[BrowsableAttribute( false )]
		public esStrings str
		{
			get
			{
				// The backing field is NonSerialized, so after deserialization it is null and is
				// rebuilt here on first access.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				
				return esstrings;
			}
		}
		
		#region esStrings method
		
		/// <summary>
		/// Text view over the entity. Every getter returns string.Empty for a null column. Every
		/// setter turns null or empty input into a null column and otherwise parses the text into
		/// the column's type, assigning it through the entity's typed property so PropertyChanged
		/// still fires.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esWorkflowExportQueueItem entity)
			{
				// Keeps a reference to the entity, so reads and writes always go to that entity's
				// current row.
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// Convert.ToString on a Guid gives the 36-character hyphenated lowercase form,
					// which new Guid accepts on the way back.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
					{
					    entity.Id = null;

					    return;
					}
					
					// new Guid throws FormatException for text that is not a recognized Guid
					// format, and the column keeps its old value.
					entity.Id = new System.Guid?(new System.Guid(value));
				}
			}
			
			public System.String IntegrationApplicationId
			{
				get
				{
					System.Guid? data = entity.IntegrationApplicationId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
					{
					    entity.IntegrationApplicationId = null;

					    return;
					}
					
					entity.IntegrationApplicationId = new System.Guid?(new System.Guid(value));
				}
			}
			
			public System.String WorkflowActionId
			{
				get
				{
					System.Guid? data = entity.WorkflowActionId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
					{
					    entity.WorkflowActionId = null;

					    return;
					}
					
					entity.WorkflowActionId = new System.Guid?(new System.Guid(value));
				}
			}
			
			public System.String WorkflowRuleId
			{
				get
				{
					System.Guid? data = entity.WorkflowRuleId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
					{
					    entity.WorkflowRuleId = null;

					    return;
					}
					
					entity.WorkflowRuleId = new System.Guid?(new System.Guid(value));
				}
			}
			
			public System.String WorkflowRuleName
			{
				get
				{
					System.String data = entity.WorkflowRuleName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					// Only null or zero-length text clears the column; whitespace such as " " is
					// stored as given.
					if(value == null || value.Length == 0)
					{
					    entity.WorkflowRuleName = null;

					    return;
					}
					
					entity.WorkflowRuleName = System.Convert.ToString(value);
				}
			}
			
			public System.String WorkflowActionName
			{
				get
				{
					System.String data = entity.WorkflowActionName;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
					{
					    entity.WorkflowActionName = null;

					    return;
					}
					
					entity.WorkflowActionName = System.Convert.ToString(value);
				}
			}
			
			public System.String TriggerSummary
			{
				get
				{
					System.String data = entity.TriggerSummary;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
					{
					    entity.TriggerSummary = null;

					    return;
					}
					
					entity.TriggerSummary = System.Convert.ToString(value);
				}
			}
			
			public System.String ObjectType
			{
				get
				{
					System.Int32? data = entity.ObjectType;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
					{
					    entity.ObjectType = null;

					    return;
					}
					
					// Convert.ToInt32 parses with the current culture; "abc" throws
					// FormatException and "3000000000" throws OverflowException, leaving the
					// column unchanged.
					entity.ObjectType = new System.Int32?(System.Convert.ToInt32(value));
				}
			}
			
			public System.String DocumentId
			{
				get
				{
					System.Guid? data = entity.DocumentId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
					{
					    entity.DocumentId = null;

					    return;
					}
					
					entity.DocumentId = new System.Guid?(new System.Guid(value));
				}
			}
			
			public System.String PacketTemplateId
			{
				get
				{
					System.Guid? data = entity.PacketTemplateId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
					{
					    entity.PacketTemplateId = null;

					    return;
					}
					
					entity.PacketTemplateId = new System.Guid?(new System.Guid(value));
				}
			}
			
			public System.String PacketTemplateKeyFieldValue
			{
				get
				{
					System.String data = entity.PacketTemplateKeyFieldValue;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
					{
					    entity.PacketTemplateKeyFieldValue = null;

					    return;
					}
					
					entity.PacketTemplateKeyFieldValue = System.Convert.ToString(value);
				}
			}
			
			public System.String Status
			{
				get
				{
					System.Int32? data = entity.Status;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
					{
					    entity.Status = null;

					    return;
					}
					
					entity.Status = new System.Int32?(System.Convert.ToInt32(value));
				}
			}
			
			public System.String AttemptCount
			{
				get
				{
					System.Int32? data = entity.AttemptCount;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
					{
					    entity.AttemptCount = null;

					    return;
					}
					
					entity.AttemptCount = new System.Int32?(System.Convert.ToInt32(value));
				}
			}
			
			public System.String NextAttemptUtc
			{
				get
				{
					System.DateTime? data = entity.NextAttemptUtc;
					// Formats with the current culture, so the same value can produce different
					// text on different machines.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
					{
					    entity.NextAttemptUtc = null;

					    return;
					}
					
					// Convert.ToDateTime parses with the current culture, so text written by the
					// getter under another culture may parse to a different value or throw
					// FormatException.
					entity.NextAttemptUtc = new System.DateTime?(System.Convert.ToDateTime(value));
				}
			}
			
			public System.String LastAttemptUtc
			{
				get
				{
					System.DateTime? data = entity.LastAttemptUtc;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
					{
					    entity.LastAttemptUtc = null;

					    return;
					}
					
					entity.LastAttemptUtc = new System.DateTime?(System.Convert.ToDateTime(value));
				}
			}
			
			public System.String LastError
			{
				get
				{
					System.String data = entity.LastError;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
					{
					    entity.LastError = null;

					    return;
					}
					
					entity.LastError = System.Convert.ToString(value);
				}
			}
			
			public System.String LastErrorShort
			{
				get
				{
					System.String data = entity.LastErrorShort;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
					{
					    entity.LastErrorShort = null;

					    return;
					}
					
					entity.LastErrorShort = System.Convert.ToString(value);
				}
			}
			
			public System.String LastEventLoggedAttempt
			{
				get
				{
					System.Int32? data = entity.LastEventLoggedAttempt;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
					{
					    entity.LastEventLoggedAttempt = null;

					    return;
					}
					
					entity.LastEventLoggedAttempt = new System.Int32?(System.Convert.ToInt32(value));
				}
			}
			
			public System.String CreatedUtc
			{
				get
				{
					System.DateTime? data = entity.CreatedUtc;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
					{
					    entity.CreatedUtc = null;

					    return;
					}
					
					entity.CreatedUtc = new System.DateTime?(System.Convert.ToDateTime(value));
				}
			}
			
			public System.String ModifiedUtc
			{
				get
				{
					System.DateTime? data = entity.ModifiedUtc;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
					{
					    entity.ModifiedUtc = null;

					    return;
					}
					
					// Same culture-dependent parsing as the other DateTime columns.
					entity.ModifiedUtc = new System.DateTime?(System.Convert.ToDateTime(value));
				}
			}
			

			/// <summary>
			/// Set once in the constructor; every property in this class reads or writes through
			/// it.
			/// </summary>
			private esWorkflowExportQueueItem entity;
		}
		#endregion
		
		/// <summary>
		/// Excluded from serialization; the str getter recreates it when needed.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings = null;

		/// <summary>
		/// The base version returns null; LoadByPrimaryKeyDynamic calls this and uses the result
		/// directly, so derived classes supply the query.
		/// </summary>
		protected virtual esWorkflowExportQueueItemQuery GetDynamicQuery()
		{
			return null;
		}		
		
		/// <summary>
		/// Links a query to this entity: its loaded table is handed to OnQueryLoaded, and the query
		/// uses the entity's connection. Call it before the query loads so both settings apply.
		/// </summary>
		protected void InitQuery(esWorkflowExportQueueItemQuery query)
		{
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(this.OnQueryLoaded);
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Fills the entity from the table before the row check, so with two rows the entity is
			// already populated when the exception is thrown.
			bool retVal = this.PopulateEntity(table);
			
			// Allows zero or one row; an empty result passes this check.
			if (this.RowCount > 1)
			{
				throw new Exception("esWorkflowExportQueueItem can only hold one record of data");
			}
			
			// Returns PopulateEntity's result to the query that called this delegate.
			return retVal;
		}

	}
}
