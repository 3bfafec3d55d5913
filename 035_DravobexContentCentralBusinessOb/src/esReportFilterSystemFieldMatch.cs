/*
 * Gives one ReportFilterSystemFieldMatch row a typed object form. Nullable properties read and
 * write the row through the EntitySpaces base getters and setters, and raise PropertyChanged only
 * when a setter reports a change. A nested esStrings view converts each value to and from text.
 * SetProperty, used by a custom serializer, sends null or string values through that view and
 * typed values to the typed properties. Loading by key runs either a dynamic query from
 * GetDynamicQuery, wired by InitQuery, or a stored procedure, and OnQueryLoaded rejects a result
 * with more than one row.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Xml.Serialization;
using System.Collections;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esReportFilterSystemFieldMatch : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Not serialized; after deserialization it is null, and str rebuilds it on first use.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;

		/// <summary>
		/// Supplies the dynamic query used by LoadByPrimaryKey;
		/// returns null unless overridden in ReportFilterSystemFieldMatch
		/// </summary>
		protected virtual esReportFilterSystemFieldMatchQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esReportFilterSystemFieldMatch()
		{
		}
		
		public esReportFilterSystemFieldMatch(DataRow row) : base(row)
		{
		}
		
		/// <summary>
		/// Chooses the path from the connection's SqlAccessType: DynamicSQL uses a query, and any
		/// other value calls the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
			{
				return this.LoadByPrimaryKeyDynamic(id);
			}
			else
			{
				return this.LoadByPrimaryKeyStoredProcedure(id);
			}
		}

		/// <summary>
		/// Makes the same choice, but the caller gives the access type instead of the connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
			{
				return this.LoadByPrimaryKeyDynamic(id);
			}
			else
			{
				return this.LoadByPrimaryKeyStoredProcedure(id);
			}
		}

		#region Private Methods

		/// <summary>
		/// Needs an override of GetDynamicQuery that returns a query hooked to this entity through
		/// InitQuery, so that Load fills this object. The result is whatever the load callback
		/// returns.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esReportFilterSystemFieldMatchQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		
		/// <summary>
		/// The parameter name Id has to match the stored procedure's parameter; the procedure name
		/// comes from es.spLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();			
			parms.Add("Id",id);			
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms); 
		}
						
		#endregion
		
		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Does nothing when no handler is attached.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		#endregion
		
		#region SetProperties - used by custom serializer

		/// <summary>
		/// Applies each key and value in turn through SetProperty, in the dictionary's enumeration
		/// order.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}		
		}
		
		public override void SetProperty(string name, object value)
		{
			// Creating a row first lets an empty entity be filled one property at a time.
			if (this.Row == null)
				this.AddNew();
			
			// Metadata columns are tried first; a name found only in the row's table goes to the
			// raw row write below.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			
			if (col != null)
			{
				// Null and text go through esStrings, which parses them. For ItemOrder, "12"
				// becomes 12 and "" becomes null. Text that is not a valid Guid or integer makes
				// the conversion throw FormatException.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": str.Id = (string)value; break;							
						case "ReportFilterSystemFieldId": str.ReportFilterSystemFieldId = (string)value; break;							
						case "MatchType": str.MatchType = (string)value; break;							
						case "MatchValue": str.MatchValue = (string)value; break;							
						case "MatchValue2": str.MatchValue2 = (string)value; break;							
						case "ItemOrder": str.ItemOrder = (string)value; break;							
						default: break;
					}
				}
				else
				{
					// Typed values are taken only for Id, ReportFilterSystemFieldId and ItemOrder,
					// and only when the runtime type name matches exactly. For example, a long 5
					// for ItemOrder fails the System.Int32 test, and the column keeps its value.
					switch (name)
					{
						case "Id":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
						
							break;
						
						case "ReportFilterSystemFieldId":
						
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ReportFilterSystemFieldId = (System.Guid?)value;
						
							break;
						
						case "ItemOrder":
						
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ItemOrder = (System.Int32?)value;
						
							break;
						

						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// The column is in the DataTable but not in the metadata, so the value is written
				// as is, without conversion or change events.
				this.Row[name] = value;
			}
			else
			{
				// Neither the metadata nor the row's table knows the name.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		#endregion
				
		/// <summary>
		/// Maps to ReportFilterSystemFieldMatch.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(ReportFilterSystemFieldMatchMetadata.ColumnNames.Id);
			}
			
			set
			{
				// The base setter reports whether the value changed, and the event is raised only
				// then.
				if(base.SetSystemGuid(ReportFilterSystemFieldMatchMetadata.ColumnNames.Id, value))
					OnPropertyChanged(ReportFilterSystemFieldMatchMetadata.PropertyNames.Id);
			}
		}
		/// <summary>
		/// Maps to ReportFilterSystemFieldMatch.ReportFilterSystemFieldId
		/// </summary>
		virtual public System.Guid? ReportFilterSystemFieldId
		{
			get
			{
				return base.GetSystemGuid(ReportFilterSystemFieldMatchMetadata.ColumnNames.ReportFilterSystemFieldId);
			}
			
			set
			{
				if(base.SetSystemGuid(ReportFilterSystemFieldMatchMetadata.ColumnNames.ReportFilterSystemFieldId, value))
				{
					// A changed key makes the cached parent object stale, so it is cleared, and
					// listeners are told about both the navigation property and the key.
					this._UpToReportFilterSystemFieldByReportFilterSystemFieldId = null;
					this.OnPropertyChanged("UpToReportFilterSystemFieldByReportFilterSystemFieldId");
					OnPropertyChanged(ReportFilterSystemFieldMatchMetadata.PropertyNames.ReportFilterSystemFieldId);
				}
			}
		}
		/// <summary>
		/// Maps to ReportFilterSystemFieldMatch.MatchType
		/// </summary>
		virtual public System.String MatchType
		{
			get
			{
				return base.GetSystemString(ReportFilterSystemFieldMatchMetadata.ColumnNames.MatchType);
			}
			
			set
			{
				if(base.SetSystemString(ReportFilterSystemFieldMatchMetadata.ColumnNames.MatchType, value))
					OnPropertyChanged(ReportFilterSystemFieldMatchMetadata.PropertyNames.MatchType);
			}
		}
		/// <summary>
		/// Maps to ReportFilterSystemFieldMatch.MatchValue
		/// </summary>
		virtual public System.String MatchValue
		{
			get
			{
				return base.GetSystemString(ReportFilterSystemFieldMatchMetadata.ColumnNames.MatchValue);
			}
			
			set
			{
				if(base.SetSystemString(ReportFilterSystemFieldMatchMetadata.ColumnNames.MatchValue, value))
					OnPropertyChanged(ReportFilterSystemFieldMatchMetadata.PropertyNames.MatchValue);
			}
		}
		/// <summary>
		/// Maps to ReportFilterSystemFieldMatch.MatchValue2
		/// </summary>
		virtual public System.String MatchValue2
		{
			get
			{
				return base.GetSystemString(ReportFilterSystemFieldMatchMetadata.ColumnNames.MatchValue2);
			}
			
			set
			{
				if(base.SetSystemString(ReportFilterSystemFieldMatchMetadata.ColumnNames.MatchValue2, value))
					OnPropertyChanged(ReportFilterSystemFieldMatchMetadata.PropertyNames.MatchValue2);
			}
		}
		/// <summary>
		/// Maps to ReportFilterSystemFieldMatch.ItemOrder
		/// </summary>
		virtual public System.Int32? ItemOrder
		{
			get
			{
				return base.GetSystemInt32(ReportFilterSystemFieldMatchMetadata.ColumnNames.ItemOrder);
			}
			
			set
			{
				if(base.SetSystemInt32(ReportFilterSystemFieldMatchMetadata.ColumnNames.ItemOrder, value))
					OnPropertyChanged(ReportFilterSystemFieldMatchMetadata.PropertyNames.ItemOrder);
			}
		}
		
		/// <summary>
		/// The cached parent ReportFilterSystemField; it is reset to null whenever
		/// ReportFilterSystemFieldId changes.
		/// </summary>
		[CLSCompliant(false)]
		protected internal ReportFilterSystemField _UpToReportFilterSystemFieldByReportFilterSystemFieldId;
		
		[BrowsableAttribute( false )]
		public esStrings str
		{
			// Created on first use and kept, so every read of str returns the same view over this
			// entity.
			get
			{
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
					
				return esstrings;
			}
		}
		
		#region QUERY LOGIC
		protected void InitQuery(esReportFilterSystemFieldMatchQuery query)
		{
			// Points the query's load callback at this entity and gives the query this entity's
			// connection, so the query's results fill this object.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool retval = this.PopulateEntity(table);
			// A result of two or more rows throws, because this entity holds exactly one record.
			if (base.RowCount > 1) throw new Exception("esReportFilterSystemFieldMatch can only hold one record of data");
			return retval;
		}
		
		#endregion
				
		/// <summary>
		/// A text view of the entity: a null value reads as an empty string, and null or empty text
		/// writes null.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esReportFilterSystemFieldMatch entity)
			{
				this.entity = entity;
			}
			
			public	String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// A Guid converts in its default hyphenated form of 8-4-4-4-12 hex digits.
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Non-empty text has to be a valid Guid string, or the Guid constructor
					// throws.
					entity.Id = (value == null || value == string.Empty) ? null : new System.Guid?(new System.Guid(value));
				}
			}
			
			public	String ReportFilterSystemFieldId
			{
				get
				{
					System.Guid? data = entity.ReportFilterSystemFieldId;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					entity.ReportFilterSystemFieldId = (value == null || value == string.Empty) ? null : new System.Guid?(new System.Guid(value));
				}
			}
			
			public	String MatchType
			{
				get
				{
					System.String data = entity.MatchType;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Empty text is stored as null, not as the column's empty-string database
					// default.
					entity.MatchType = (value == null || value == string.Empty) ? null : Convert.ToString(value);
				}
			}
			
			public	String MatchValue
			{
				get
				{
					System.String data = entity.MatchValue;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					entity.MatchValue = (value == null || value == string.Empty) ? null : Convert.ToString(value);
				}
			}
			
			public	String MatchValue2
			{
				get
				{
					System.String data = entity.MatchValue2;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					entity.MatchValue2 = (value == null || value == string.Empty) ? null : Convert.ToString(value);
				}
			}
			
			public	String ItemOrder
			{
				get
				{
					System.Int32? data = entity.ItemOrder;
					return data == null ? String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToInt32 parses the text, so "7" becomes 7; non-numeric or
					// out-of-range text throws.
					entity.ItemOrder = (value == null || value == string.Empty) ? null : new System.Int32?(Convert.ToInt32(value));
				}
			}
			
			/// <summary>
			/// Set once by the constructor; every property reads and writes through this entity.
			/// </summary>
			private esReportFilterSystemFieldMatch entity;
		}
	}
}
