/*
 * Maps two database tables, WorkQueueDocument and WorkQueueDocumentCompletion, onto EntitySpaces
 * base classes: a single-row entity for each, a query type exposing the WorkQueueDocument columns,
 * and a collection of completions. Loading by primary key goes one of two ways. It can use a
 * dynamic query, which a subclass supplies through GetDynamicQuery and wires with InitQuery so
 * that results flow back through OnQueryLoaded into the entity. Otherwise it uses the stored
 * procedure named by es.spLoadByPrimaryKey. Typed properties read and write columns of the
 * entity's current row and raise PropertyChanged when the base setter returns true; changing a
 * foreign key also nulls the matching related-object field. SetProperty sends text or null through
 * the esStrings view, which parses it into column types, and sends typed values straight to the
 * typed properties.
 */
using System;
using System.Data;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'WorkQueueDocument' table
	/// </summary>

	[Serializable]
	public abstract class esWorkQueueDocument : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Inherits the column name constants from the metadata class so callers can reach them
		/// through the entity type, as in esWorkQueueDocument.ColumnNames.Id.
		/// </summary>
		public class ColumnNames : WorkQueueDocumentMetadata.ColumnNames { }
		/// <summary>
		/// Related Document object for DocumentId; the DocumentId setter nulls it whenever that key
		/// changes through the property, so it doesn't stay paired with an old key.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal Document _UpToDocumentByDocumentId;
		/// <summary>
		/// Related Group for GroupId, nulled by the GroupId setter on change.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal Group _UpToGroupByGroupId;
		/// <summary>
		/// Related PacketTemplate for PacketTemplateId, nulled by the PacketTemplateId setter on
		/// change.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal PacketTemplate _UpToPacketTemplateByPacketTemplateId;
		/// <summary>
		/// Related User for UserId, nulled by the UserId setter on change.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal User _UpToUserByUserId;

		/// <summary>
		/// Returns null here. The dynamic load path calls Where on the result, so a subclass must
		/// override this to return a real query, or LoadByPrimaryKeyDynamic throws
		/// NullReferenceException.
		/// </summary>
		virtual protected esWorkQueueDocumentQuery GetDynamicQuery()
		{
			return null;
		}

		/// <summary>
		/// Starts with no row; SetProperty adds one through AddNew on first use.
		/// </summary>
		public esWorkQueueDocument()
		{
		}

		/// <summary>
		/// Wraps an existing DataRow through the base constructor instead of starting empty.
		/// </summary>
		public esWorkQueueDocument(DataRow row)
			: base(row)
		{
		}

		#region LoadByPrimaryKey
		
		/// <summary>
		/// Picks the load path from the connection's configured SqlAccessType. DynamicSQL builds a
		/// filtered query, and any other value uses the stored procedure; the chosen path's result
		/// is returned unchanged.
		/// </summary>
		virtual public bool LoadByPrimaryKey(System.Guid id)
		{
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id); 
			else
				return this.LoadByPrimaryKeyStoredProcedure(id); 
		}

		/// <summary>
		/// Loads an entity from the database.
		/// </summary>
		/// <param name="sqlAccessType">An enum designating the access method to use, either DynamicSQL or StoredProcedures.</param>
		/// <returns>Returns true if the entity is successfully loaded from the database.</returns>
		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			// Same choice as the overload above, except the caller's argument decides for this one
			// call and the connection setting is ignored.
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id); 
			else
				return this.LoadByPrimaryKeyStoredProcedure(id); 
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			// When the returned query was set up with InitQuery, its load callback is
			// OnQueryLoaded. That callback fills this entity and throws if more than one row
			// matches.
			esWorkQueueDocumentQuery query = this.GetDynamicQuery();
			// The == on an esQueryItem builds a filter condition on the Id column for Where, not a
			// boolean comparison.
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			// Passes the key as a single parameter named Id to the procedure whose name is held in
			// this entity's es settings.
			esParameters parms = new esParameters();
			parms.Add("Id", id);
			return base.Load(esQueryType.ByPrimaryKey, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		#region INotifyPropertyChanged Members

		/// <summary>
		/// Raised by the typed setters with the changed property's name. When a foreign key
		/// changes, it is raised first for the related-object name.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Does nothing when no handler is attached; otherwise it passes the given name unchecked.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		#region SetProperties methods

		/// <summary>
		/// Sets a group of column/properties.
		/// </summary>
		/// <param name="values">A collection of name-value pairs. The name is the CamelCase of the database column.</param>
		public override void SetProperties(System.Collections.IDictionary values)
		{
			// Applies the pairs one at a time through SetProperty, in the dictionary's enumeration
			// order. A name matching neither a mapped property nor a row column throws, leaving
			// the earlier pairs already applied. Keys must be strings, or the foreach cast fails.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Routes a value by property name. Text or null goes through the str view, which parses it
		/// into the column type. Any other value goes to the typed property only when its runtime
		/// type is exactly that property's type. For example, an Int32 5 for ExpirationMultiplier
		/// is stored, but an Int64 5 passes no check and is silently ignored.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			// Ensures a row exists before any write, so setting a property on an empty entity
			// starts a new record.
			if (this.Row == null) this.AddNew();

			// Looks the name up among mapped properties. A name not found there falls back to the
			// raw columns of the row's table below.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null takes this branch too, and each str setter turns null into a null column
				// value.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						// Text that isn't a valid Guid makes the Guid constructor throw
						// FormatException.
						case "Id": this.str.Id = (string)value; break;							
						case "DocumentId": this.str.DocumentId = (string)value; break;							
						case "Type": this.str.Type = (string)value; break;							
						case "UserId": this.str.UserId = (string)value; break;							
						case "GroupId": this.str.GroupId = (string)value; break;							
						// Parsed with Convert.ToDateTime, which follows the current culture's date
						// format.
						case "CreatedUtc": this.str.CreatedUtc = (string)value; break;							
						// Convert.ToBoolean accepts "true" or "false" in any letter case. Text
						// such as "1" throws FormatException.
						case "Shared": this.str.Shared = (string)value; break;							
						// "12" becomes 12; non-numeric text, or a number outside the Int32 range,
						// throws.
						case "ExpirationMultiplier": this.str.ExpirationMultiplier = (string)value; break;							
						case "ExpirationInterval": this.str.ExpirationInterval = (string)value; break;							
						case "ExpirationIntervalInMinutes": this.str.ExpirationIntervalInMinutes = (string)value; break;							
						case "PacketTemplateId": this.str.PacketTemplateId = (string)value; break;							
						case "PacketTemplateKeyFieldValue": this.str.PacketTemplateKeyFieldValue = (string)value; break;							
					}
				}
				else
				{
					// Type, ExpirationInterval and PacketTemplateKeyFieldValue have no case here.
					// A non-string value for one of them, such as an Int32, falls through to
					// default and is ignored.
					switch (name)
					{
						case "Id":
							// The cast is reached only for a boxed Guid, so it can't throw
							// InvalidCastException.
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						case "DocumentId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentId = (System.Guid?)value;
							break;
						case "UserId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Guid?)value;
							break;
						case "GroupId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.GroupId = (System.Guid?)value;
							break;
						case "CreatedUtc":
							// Only a boxed DateTime passes. A DateTimeOffset, for instance, is
							// ignored.
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.CreatedUtc = (System.DateTime?)value;
							break;
						case "Shared":
							// Only a boxed Boolean passes. An integer 0 or 1 is ignored rather
							// than converted.
							if (value == null || value.GetType().ToString() == "System.Boolean")
								this.Shared = (System.Boolean?)value;
							break;
						case "ExpirationMultiplier":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ExpirationMultiplier = (System.Int32?)value;
							break;
						case "ExpirationIntervalInMinutes":
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ExpirationIntervalInMinutes = (System.Int32?)value;
							break;
						case "PacketTemplateId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.PacketTemplateId = (System.Guid?)value;
							break;
						// Mapped properties without a typed case end here, and the value is
						// dropped without an error.
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Columns that exist in the row's table but not in the metadata are written
				// directly, with no type check and no PropertyChanged.
				this.Row[name] = value;
			}
			else
			{
				// Throws a plain Exception naming the property. Any row added by AddNew above
				// stays in place.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
	
		#endregion
		

		/// <summary>
		/// Primary key column that LoadByPrimaryKey filters on. PropertyChanged is raised only when
		/// base.SetSystemGuid returns true.
		/// </summary>
		public virtual System.Guid? Id
		{
			get
			{
				return this.GetSystemGuid(WorkQueueDocumentMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkQueueDocumentMetadata.ColumnNames.Id, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
					}
				}
			}
		}
		
		/// <summary>
		/// On a change, the held Document is dropped first. Listeners hear UpToDocumentByDocumentId
		/// before DocumentId, so a handler for the key already sees the related object cleared.
		/// </summary>
		public virtual System.Guid? DocumentId
		{
			get
			{
				return this.GetSystemGuid(WorkQueueDocumentMetadata.ColumnNames.DocumentId);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkQueueDocumentMetadata.ColumnNames.DocumentId, value))
				{
					this._UpToDocumentByDocumentId = null;
					this.OnPropertyChanged("UpToDocumentByDocumentId");
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DocumentId"));
					}
				}
			}
		}
		
		/// <summary>
		/// Plain string column; a change here touches no related object.
		/// </summary>
		public virtual System.String Type
		{
			get
			{
				return this.GetSystemString(WorkQueueDocumentMetadata.ColumnNames.Type);
			}
			
			set
			{
				if(base.SetSystemString(WorkQueueDocumentMetadata.ColumnNames.Type, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Type"));
					}
				}
			}
		}
		
		/// <summary>
		/// Same pattern as DocumentId, clearing the held User before notifying.
		/// </summary>
		public virtual System.Guid? UserId
		{
			get
			{
				return this.GetSystemGuid(WorkQueueDocumentMetadata.ColumnNames.UserId);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkQueueDocumentMetadata.ColumnNames.UserId, value))
				{
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UserId"));
					}
				}
			}
		}
		
		/// <summary>
		/// Same pattern as DocumentId, clearing the held Group before notifying.
		/// </summary>
		public virtual System.Guid? GroupId
		{
			get
			{
				return this.GetSystemGuid(WorkQueueDocumentMetadata.ColumnNames.GroupId);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkQueueDocumentMetadata.ColumnNames.GroupId, value))
				{
					this._UpToGroupByGroupId = null;
					this.OnPropertyChanged("UpToGroupByGroupId");
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("GroupId"));
					}
				}
			}
		}
		
		/// <summary>
		/// Stores whatever DateTime it is given. Nothing in this class converts it to UTC or checks
		/// its Kind.
		/// </summary>
		public virtual System.DateTime? CreatedUtc
		{
			get
			{
				return this.GetSystemDateTime(WorkQueueDocumentMetadata.ColumnNames.CreatedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(WorkQueueDocumentMetadata.ColumnNames.CreatedUtc, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CreatedUtc"));
					}
				}
			}
		}
		
		/// <summary>
		/// Nullable, so null is kept distinct from false.
		/// </summary>
		public virtual System.Boolean? Shared
		{
			get
			{
				return this.GetSystemBoolean(WorkQueueDocumentMetadata.ColumnNames.Shared);
			}
			
			set
			{
				if(base.SetSystemBoolean(WorkQueueDocumentMetadata.ColumnNames.Shared, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Shared"));
					}
				}
			}
		}
		
		/// <summary>
		/// Stored as given. Nothing in this class relates it to ExpirationInterval or
		/// ExpirationIntervalInMinutes or keeps the three columns consistent.
		/// </summary>
		public virtual System.Int32? ExpirationMultiplier
		{
			get
			{
				return this.GetSystemInt32(WorkQueueDocumentMetadata.ColumnNames.ExpirationMultiplier);
			}
			
			set
			{
				if(base.SetSystemInt32(WorkQueueDocumentMetadata.ColumnNames.ExpirationMultiplier, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ExpirationMultiplier"));
					}
				}
			}
		}
		
		public virtual System.String ExpirationInterval
		{
			get
			{
				return this.GetSystemString(WorkQueueDocumentMetadata.ColumnNames.ExpirationInterval);
			}
			
			set
			{
				if(base.SetSystemString(WorkQueueDocumentMetadata.ColumnNames.ExpirationInterval, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ExpirationInterval"));
					}
				}
			}
		}
		
		public virtual System.Int32? ExpirationIntervalInMinutes
		{
			get
			{
				return this.GetSystemInt32(WorkQueueDocumentMetadata.ColumnNames.ExpirationIntervalInMinutes);
			}
			
			set
			{
				if(base.SetSystemInt32(WorkQueueDocumentMetadata.ColumnNames.ExpirationIntervalInMinutes, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ExpirationIntervalInMinutes"));
					}
				}
			}
		}
		
		/// <summary>
		/// Same pattern as DocumentId, clearing the held PacketTemplate before notifying.
		/// </summary>
		public virtual System.Guid? PacketTemplateId
		{
			get
			{
				return this.GetSystemGuid(WorkQueueDocumentMetadata.ColumnNames.PacketTemplateId);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkQueueDocumentMetadata.ColumnNames.PacketTemplateId, value))
				{
					this._UpToPacketTemplateByPacketTemplateId = null;
					this.OnPropertyChanged("UpToPacketTemplateByPacketTemplateId");
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("PacketTemplateId"));
					}
				}
			}
		}
		
		public virtual System.String PacketTemplateKeyFieldValue
		{
			get
			{
				return this.GetSystemString(WorkQueueDocumentMetadata.ColumnNames.PacketTemplateKeyFieldValue);
			}
			
			set
			{
				if(base.SetSystemString(WorkQueueDocumentMetadata.ColumnNames.PacketTemplateKeyFieldValue, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("PacketTemplateKeyFieldValue"));
					}
				}
			}
		}
		
		
		
		#region String Properties

		/// <summary>
		/// Created on first access and then reused. The backing field is NonSerialized, so after
		/// deserialization it is null and the next access builds a fresh view over the same entity.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
					
				return esstrings;
			}
		}
		
		[System.NonSerialized]
		private esStrings esstrings;
		

		[Serializable]
		public sealed class esStrings
		{
			/// <summary>
			/// Holds only the entity it reads and writes, so every get reflects the entity's
			/// current row.
			/// </summary>
			public esStrings(esWorkQueueDocument entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					// A null column reads as String.Empty. Otherwise it reads as the default
					// hyphenated 32-digit Guid format, which the setter's Guid constructor accepts
					// back.
					System.Guid? data = entity.Id;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Both null and empty text clear the column to null.
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
					{
						entity.Id = new System.Guid(value);
					}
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
						entity.DocumentId = null;
					else
					{
						entity.DocumentId = new System.Guid(value);
					}
				}
			}
				
			public System.String Type
			{
				get
				{
					System.String data = entity.Type;
					// For string columns the round trip loses the difference between null and
					// empty: setting "" stores null, and the get then returns "".
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.Type = null;
					else
					{
						entity.Type = System.Convert.ToString(value);
					}
				}
			}
				
			public System.String UserId
			{
				get
				{
					System.Guid? data = entity.UserId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.UserId = null;
					else
					{
						entity.UserId = new System.Guid(value);
					}
				}
			}
				
			public System.String GroupId
			{
				get
				{
					System.Guid? data = entity.GroupId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.GroupId = null;
					else
					{
						entity.GroupId = new System.Guid(value);
					}
				}
			}
				
			public System.String CreatedUtc
			{
				get
				{
					System.DateTime? data = entity.CreatedUtc;
					// Formatted with the current culture, so the text may not parse back the same
					// way under another culture.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.CreatedUtc = null;
					else
					{
						entity.CreatedUtc = Convert.ToDateTime(value);
					}
				}
			}
				
			public System.String Shared
			{
				get
				{
					System.Boolean? data = entity.Shared;
					// Produces "True" or "False", which Convert.ToBoolean in the setter accepts
					// back.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.Shared = null;
					else
					{
						entity.Shared = Convert.ToBoolean(value);
					}
				}
			}
				
			public System.String ExpirationMultiplier
			{
				get
				{
					System.Int32? data = entity.ExpirationMultiplier;
					// An Int32 prints as plain digits, e.g. 30 becomes "30", and the setter parses
					// that back to 30.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.ExpirationMultiplier = null;
					else
					{
						entity.ExpirationMultiplier = Convert.ToInt32(value);
					}
				}
			}
				
			public System.String ExpirationInterval
			{
				get
				{
					System.String data = entity.ExpirationInterval;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.ExpirationInterval = null;
					else
					{
						entity.ExpirationInterval = System.Convert.ToString(value);
					}
				}
			}
				
			public System.String ExpirationIntervalInMinutes
			{
				get
				{
					System.Int32? data = entity.ExpirationIntervalInMinutes;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.ExpirationIntervalInMinutes = null;
					else
					{
						entity.ExpirationIntervalInMinutes = Convert.ToInt32(value);
					}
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
						entity.PacketTemplateId = null;
					else
					{
						entity.PacketTemplateId = new System.Guid(value);
					}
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
						entity.PacketTemplateKeyFieldValue = null;
					else
					{
						entity.PacketTemplateKeyFieldValue = System.Convert.ToString(value);
					}
				}
			}
			

			private esWorkQueueDocument entity;
		}
		#endregion
		
		#region Query Logic
		/// <summary>
		/// Prepares a query to load this entity. It routes the query's results to OnQueryLoaded and
		/// gives the query this entity's connection.
		/// </summary>
		protected void InitQuery(esWorkQueueDocumentQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool dataFound = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
			{
				throw new Exception("esWorkQueueDocument can only hold one record of data");
			}
			
			// The result is whatever PopulateEntity reported, so an empty table does not throw
			// here.
			return dataFound;
		}
		#endregion
		

	}



	/// <summary>
	/// Each property returns a new esQueryItem bound to this query with the column's name and
	/// system type, for building filters such as query.Id == id. Meta supplies the
	/// WorkQueueDocument table metadata.
	/// </summary>
	[Serializable]
	public abstract class esWorkQueueDocumentQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return WorkQueueDocumentMetadata.Meta(); }
		}
		
		/// <summary>
		/// A fresh item is built on every access, so reading the property alone does not change the
		/// query.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, WorkQueueDocumentMetadata.ColumnNames.Id, esSystemType.Guid); }
		} 
		
		public esQueryItem DocumentId
		{
			get { return new esQueryItem(this, WorkQueueDocumentMetadata.ColumnNames.DocumentId, esSystemType.Guid); }
		} 
		
		public esQueryItem Type
		{
			get { return new esQueryItem(this, WorkQueueDocumentMetadata.ColumnNames.Type, esSystemType.String); }
		} 
		
		public esQueryItem UserId
		{
			get { return new esQueryItem(this, WorkQueueDocumentMetadata.ColumnNames.UserId, esSystemType.Guid); }
		} 
		
		public esQueryItem GroupId
		{
			get { return new esQueryItem(this, WorkQueueDocumentMetadata.ColumnNames.GroupId, esSystemType.Guid); }
		} 
		
		public esQueryItem CreatedUtc
		{
			get { return new esQueryItem(this, WorkQueueDocumentMetadata.ColumnNames.CreatedUtc, esSystemType.DateTime); }
		} 
		
		public esQueryItem Shared
		{
			get { return new esQueryItem(this, WorkQueueDocumentMetadata.ColumnNames.Shared, esSystemType.Boolean); }
		} 
		
		public esQueryItem ExpirationMultiplier
		{
			get { return new esQueryItem(this, WorkQueueDocumentMetadata.ColumnNames.ExpirationMultiplier, esSystemType.Int32); }
		} 
		
		public esQueryItem ExpirationInterval
		{
			get { return new esQueryItem(this, WorkQueueDocumentMetadata.ColumnNames.ExpirationInterval, esSystemType.String); }
		} 
		
		public esQueryItem ExpirationIntervalInMinutes
		{
			get { return new esQueryItem(this, WorkQueueDocumentMetadata.ColumnNames.ExpirationIntervalInMinutes, esSystemType.Int32); }
		} 
		
		public esQueryItem PacketTemplateId
		{
			get { return new esQueryItem(this, WorkQueueDocumentMetadata.ColumnNames.PacketTemplateId, esSystemType.Guid); }
		} 
		
		public esQueryItem PacketTemplateKeyFieldValue
		{
			get { return new esQueryItem(this, WorkQueueDocumentMetadata.ColumnNames.PacketTemplateKeyFieldValue, esSystemType.String); }
		} 
		
	}



	/// <summary>
	/// Collection base for WorkQueueDocumentCompletion entities. Queries hooked up here report
	/// their results through OnQueryLoaded into PopulateCollection.
	/// </summary>
	[Serializable]
	public abstract class esWorkQueueDocumentCompletionCollection : esEntityCollection
	{
		public esWorkQueueDocumentCompletionCollection()
		{
		}

		/// <summary>
		/// Returns a fixed name for this collection type.
		/// </summary>
		protected override string GetCollectionName()
		{
			return "WorkQueueDocumentCompletionCollection";
		}

		#region Query Logic
		/// <summary>
		/// Routes the query's results to this collection's OnQueryLoaded and gives the query the
		/// collection's connection.
		/// </summary>
		protected void InitQuery(esWorkQueueDocumentCompletionQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntityCollection)this).Connection;
		}

		/// <summary>
		/// Returns true when at least one row loaded. An empty result gives false instead of
		/// throwing, and unlike the single-entity callback any number of rows is accepted.
		/// </summary>
		protected bool OnQueryLoaded(DataTable table)
		{
			this.PopulateCollection(table);
			return (this.RowCount > 0) ? true : false;
		}

		/// <summary>
		/// The base passes a general esDynamicQuery. The 'as' cast yields null for any other query
		/// type, and InitQuery then throws NullReferenceException on its first line.
		/// </summary>
		protected override void HookupQuery(esDynamicQuery query)
		{
			this.InitQuery(query as esWorkQueueDocumentCompletionQuery);
		}
		#endregion

		#region EntityCollectionAccessors			
		/// <summary>
		/// The 'as' cast returns null if the base hands back an object of another type.
		/// </summary>
		public virtual WorkQueueDocumentCompletion DetachEntity(WorkQueueDocumentCompletion entity)
		{
			return base.DetachEntity(entity) as WorkQueueDocumentCompletion;
		}		

		public virtual WorkQueueDocumentCompletion AttachEntity(WorkQueueDocumentCompletion entity)
		{
			return base.AttachEntity(entity) as WorkQueueDocumentCompletion;
		}

		/// <summary>
		/// Takes the typed collection so that only completion collections can be merged through
		/// this method.
		/// </summary>
		public virtual void Combine(WorkQueueDocumentCompletionCollection collection)
		{
			base.Combine(collection);
		}
		#endregion
		
		/// <summary>
		/// Hides the base indexer with a typed one. An element of another type comes back as null,
		/// and index range checks are left to the base.
		/// </summary>
		public new WorkQueueDocumentCompletion this[int index]
		{
			get
			{
				return base[index] as WorkQueueDocumentCompletion;
			}
		}

		/// <summary>
		/// Tells the base collection which concrete entity type it holds.
		/// </summary>
		public override Type GetEntityType()
		{
			return typeof(WorkQueueDocumentCompletion);
		}
	}



	[Serializable]
	public abstract class esWorkQueueDocumentCompletion : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Inherits the completion table's column name constants, reachable as
		/// esWorkQueueDocumentCompletion.ColumnNames.
		/// </summary>
		public class ColumnNames : WorkQueueDocumentCompletionMetadata.ColumnNames { }
		/// <summary>
		/// Related User for UserId, nulled by the UserId setter on change.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal User _UpToUserByUserId;
		/// <summary>
		/// Related WorkQueueDocument for WorkQueueDocumentId, nulled by that key's setter on
		/// change.
		/// </summary>
		[System.CLSCompliant(false)]
		protected internal WorkQueueDocument _UpToWorkQueueDocumentByWorkQueueDocumentId;

		/// <summary>
		/// Returns null here. A subclass must override it, or the dynamic load path throws
		/// NullReferenceException at query.Where.
		/// </summary>
		virtual protected esWorkQueueDocumentCompletionQuery GetDynamicQuery()
		{
			return null;
		}

		public esWorkQueueDocumentCompletion()
		{
		}

		public esWorkQueueDocumentCompletion(DataRow row)
			: base(row)
		{
		}

		#region LoadByPrimaryKey
		
		/// <summary>
		/// Chooses dynamic SQL or the stored procedure from the connection setting, as the
		/// WorkQueueDocument entity does.
		/// </summary>
		virtual public bool LoadByPrimaryKey(System.Guid id)
		{
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id); 
			else
				return this.LoadByPrimaryKeyStoredProcedure(id); 
		}

		/// <summary>
		/// Loads an entity from the database.
		/// </summary>
		/// <param name="sqlAccessType">An enum designating the access method to use, either DynamicSQL or StoredProcedures.</param>
		/// <returns>Returns true if the entity is successfully loaded from the database.</returns>
		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(id); 
			else
				return this.LoadByPrimaryKeyStoredProcedure(id); 
		}

		/// <summary>
		/// Relies on a query prepared by InitQuery, so results come back through OnQueryLoaded and
		/// more than one match throws.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esWorkQueueDocumentCompletionQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			// Sends the key as a single parameter named Id to the procedure named in this entity's
			// es settings.
			esParameters parms = new esParameters();
			parms.Add("Id", id);
			return base.Load(esQueryType.ByPrimaryKey, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		protected void OnPropertyChanged(string propertyName)
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		#region SetProperties methods

		/// <summary>
		/// Sets a group of column/properties.
		/// </summary>
		/// <param name="values">A collection of name-value pairs. The name is the CamelCase of the database column.</param>
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Text and null go through the str parsers; only a boxed Guid reaches a typed setter. Any
		/// other value for a mapped name is ignored, and an unknown name throws.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			// Adds a row first, so the write has somewhere to go even on an empty entity.
			if (this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						// Text that isn't a valid Guid throws FormatException from the Guid
						// constructor.
						case "Id": this.str.Id = (string)value; break;							
						case "WorkQueueDocumentId": this.str.WorkQueueDocumentId = (string)value; break;							
						case "UserId": this.str.UserId = (string)value; break;							
					}
				}
				else
				{
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						case "WorkQueueDocumentId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.WorkQueueDocumentId = (System.Guid?)value;
							break;
						case "UserId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Guid?)value;
							break;
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Unmapped columns of the row's table are written raw, with no PropertyChanged.
				this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
	
		#endregion
		

		public virtual System.Guid? Id
		{
			get
			{
				return this.GetSystemGuid(WorkQueueDocumentCompletionMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkQueueDocumentCompletionMetadata.ColumnNames.Id, value))
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Id"));
					}
				}
			}
		}
		
		/// <summary>
		/// On a change, the held WorkQueueDocument is dropped. Listeners then hear the
		/// related-object name before WorkQueueDocumentId.
		/// </summary>
		public virtual System.Guid? WorkQueueDocumentId
		{
			get
			{
				return this.GetSystemGuid(WorkQueueDocumentCompletionMetadata.ColumnNames.WorkQueueDocumentId);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkQueueDocumentCompletionMetadata.ColumnNames.WorkQueueDocumentId, value))
				{
					this._UpToWorkQueueDocumentByWorkQueueDocumentId = null;
					this.OnPropertyChanged("UpToWorkQueueDocumentByWorkQueueDocumentId");
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("WorkQueueDocumentId"));
					}
				}
			}
		}
		
		/// <summary>
		/// Same pattern, clearing the held User before notifying UserId.
		/// </summary>
		public virtual System.Guid? UserId
		{
			get
			{
				return this.GetSystemGuid(WorkQueueDocumentCompletionMetadata.ColumnNames.UserId);
			}
			
			set
			{
				if(base.SetSystemGuid(WorkQueueDocumentCompletionMetadata.ColumnNames.UserId, value))
				{
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UserId"));
					}
				}
			}
		}
		
		
		
		#region String Properties

		/// <summary>
		/// Lazily built view; the NonSerialized field means it is rebuilt on first access after
		/// deserialization.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
					
				return esstrings;
			}
		}
		
		[System.NonSerialized]
		private esStrings esstrings;
		

		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esWorkQueueDocumentCompletion entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// A null key reads as String.Empty, and empty text written back stores null.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
					{
						entity.Id = new System.Guid(value);
					}
				}
			}
				
			public System.String WorkQueueDocumentId
			{
				get
				{
					System.Guid? data = entity.WorkQueueDocumentId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.WorkQueueDocumentId = null;
					else
					{
						entity.WorkQueueDocumentId = new System.Guid(value);
					}
				}
			}
				
			public System.String UserId
			{
				get
				{
					System.Guid? data = entity.UserId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.UserId = null;
					else
					{
						entity.UserId = new System.Guid(value);
					}
				}
			}
			

			private esWorkQueueDocumentCompletion entity;
		}
		#endregion
		
		#region Query Logic
		/// <summary>
		/// Must prepare any query used to load this entity, so results reach OnQueryLoaded on this
		/// entity's connection.
		/// </summary>
		protected void InitQuery(esWorkQueueDocumentCompletionQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool dataFound = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
			{
				throw new Exception("esWorkQueueDocumentCompletion can only hold one record of data");
			}
			
			return dataFound;
		}
		#endregion
		

	}
}
