/*
 * Holds one UserSubstitute row, keyed by the pair of SubstituteUserId and UserId, with typed
 * nullable properties that read and write the row through base helpers. LoadByPrimaryKey takes
 * both key values. It uses either a dynamic query filtered on the two key columns or the stored
 * procedure named in es.spLoadByPrimaryKey; the connection's access type decides unless the caller
 * passes one. The UserId and SubstituteUserId setters drop the matching cached User when the key
 * changes. str converts each property to and from text, SetProperty routes values by name and
 * runtime type, and OnQueryLoaded, installed by InitQuery, rejects results with more than one row.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Data;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserSubstitute : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here, yet LoadByPrimaryKeyDynamic calls Where on the result. Dynamic
		/// loading therefore needs an override that returns a query.
		/// </summary>
		virtual protected esUserSubstituteQuery GetDynamicQuery()
		{
			return null;
		}
		
		public esUserSubstitute()
		{

		}
	
		public esUserSubstitute(DataRow row)
			: base(row)
		{
		
		}
		#region LoadByPrimaryKey
		
		/// <summary>
		/// Key order is substituteUserId first, then userId. Swapping the two arguments looks up a
		/// different pair.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid substituteUserId, System.Guid userId)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(substituteUserId, userId);
			else
				return this.LoadByPrimaryKeyStoredProcedure(substituteUserId, userId);
		}
		
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid substituteUserId, System.Guid userId)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return this.LoadByPrimaryKeyDynamic(substituteUserId, userId);
			else
				return this.LoadByPrimaryKeyStoredProcedure(substituteUserId, userId);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid substituteUserId, System.Guid userId)
		{
			esUserSubstituteQuery query = this.GetDynamicQuery();
			query.Where(query.SubstituteUserId == substituteUserId, query.UserId == userId);
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid substituteUserId, System.Guid userId)
		{
			esParameters parms = new esParameters();
			// The parameters are named after the two key columns, SubstituteUserId and UserId.
			parms.Add("SubstituteUserId",substituteUserId); parms.Add("UserId",userId);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion
		
		#region Properties

		#region NotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if(this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
		
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		/// <summary>
		/// Works like esUserMenuItem.SetProperty. Null and string values go through str, typed
		/// values must match the exact CLR type, and names outside the metadata fall back to the
		/// row's columns or throw.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) 
				this.AddNew();
			
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				if (value == null || value.GetType().ToString() == "System.String")
				{
					switch (name)
					{
						case "UserId": this.str.UserId = (string)value; break; 						
						case "SubstituteUserId": this.str.SubstituteUserId = (string)value; break; 						
						// For example, SetProperty("FromDate", "") clears FromDate to null, while
						// other text is parsed by Convert.ToDateTime.
						case "FromDate": this.str.FromDate = (string)value; break; 						
						case "ToDate": this.str.ToDate = (string)value; break; 												
					}
				}
				else
				{
					switch (name)
					{
						case "UserId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Guid?)value;
							break;
							
						case "SubstituteUserId":
							
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.SubstituteUserId = (System.Guid?)value;
							break;
							
						case "FromDate":
							
							// Only a value whose runtime type is exactly DateTime is applied.
							// Other non-string types are ignored.
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.FromDate = (System.DateTime?)value;
							break;	
							
						case "ToDate":
							
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.ToDate = (System.DateTime?)value;
							break;	
					}
				}
			}
			else
			{
				if (this.Row.Table.Columns.Contains(name))
					this.Row[name] = value;
				else
					throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}	
		
		
		public virtual System.Guid? UserId
		{
			get
			{
				return base.GetSystemGuid(UserSubstituteMetadata.ColumnNames.UserId);
			}
			
			set
			{
				// When SetSystemGuid returns true, the cached User for the old UserId is dropped.
				// Notice for UpToUserByUserId is raised before the notice for UserId.
				if(base.SetSystemGuid(UserSubstituteMetadata.ColumnNames.UserId, value))
				{
					this._UpToUserByUserId = null;
					OnPropertyChanged("UpToUserByUserId");
					if (PropertyChanged != null)
					{						
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UserId"));
					}					
				}
			}
		}
		/// <summary>
		/// Cached related User for UserId. The UserId setter clears it.
		/// </summary>
		[System.CLSCompliant(false)]		
		internal protected User _UpToUserByUserId;
		
		public virtual System.Guid? SubstituteUserId
		{
			get
			{
				return base.GetSystemGuid(UserSubstituteMetadata.ColumnNames.SubstituteUserId);
			}
			
			set
			{
				// Same handling as UserId, applied to the separate cached User linked through
				// SubstituteUserId.
				if(base.SetSystemGuid(UserSubstituteMetadata.ColumnNames.SubstituteUserId, value))
				{
					this._UpToUserBySubstituteUserId = null;
					OnPropertyChanged("UpToUserBySubstituteUserId");
					if (PropertyChanged != null)
					{						
						this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SubstituteUserId"));
					}					
				}
			}
		}
		/// <summary>
		/// Cached related User for SubstituteUserId. It is kept apart from _UpToUserByUserId
		/// because the two keys can hold different user ids.
		/// </summary>
		[System.CLSCompliant(false)]		
		internal protected User _UpToUserBySubstituteUserId;
		
		public virtual System.DateTime? FromDate
		{
			get
			{
				return base.GetSystemDateTime(UserSubstituteMetadata.ColumnNames.FromDate);
			}
			
			set
			{
				if(base.SetSystemDateTime(UserSubstituteMetadata.ColumnNames.FromDate, value) && PropertyChanged != null)
				{
					this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FromDate"));
				}
			}
		}		
		
		public virtual System.DateTime? ToDate
		{
			get
			{
				return base.GetSystemDateTime(UserSubstituteMetadata.ColumnNames.ToDate);
			}
			
			set
			{
				if(base.SetSystemDateTime(UserSubstituteMetadata.ColumnNames.ToDate, value) && PropertyChanged != null)
				{
					this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ToDate"));
				}
			}
		}
		#endregion
	
		#region String Properties
		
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
		
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esUserSubstitute entity)
			{
				this.entity = entity;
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
						entity.UserId = new System.Guid(value);
				}
			}
			public System.String SubstituteUserId
			{
				get
				{
					System.Guid? data = entity.SubstituteUserId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.SubstituteUserId = null;
					else
						entity.SubstituteUserId = new System.Guid(value);
				}
			}
			public System.String FromDate
			{
				get
				{
					System.DateTime? data = entity.FromDate;
					// Convert.ToString formats the date with the current culture, and the setter
					// parses with the current culture too. Text therefore round-trips only under
					// the same culture.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToDateTime throws FormatException for text it cannot read as a date.
					if(value == null || value.Length == 0)
						entity.FromDate = null;
					else
						entity.FromDate = System.Convert.ToDateTime(value);
				}
			}
			public System.String ToDate
			{
				get
				{
					System.DateTime? data = entity.ToDate;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.ToDate = null;
					else
						entity.ToDate = System.Convert.ToDateTime(value);
				}
			}
			/// <summary>
			/// The entity these string properties read and write.
			/// </summary>
			private esUserSubstitute entity;
		}
		
		/// <summary>
		/// Not serialized, so after deserialization str rebuilds it on first access.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings;
		#endregion
		
		/// <summary>
		/// Connects a query to this entity: its load callback becomes OnQueryLoaded and its
		/// connection becomes this entity's connection.
		/// </summary>
		protected void InitQuery(esUserSubstituteQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		[System.Diagnostics.DebuggerNonUserCode()]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Rows are populated before the count check, so a result with too many rows is already
			// loaded when the exception is thrown.
			bool val = this.PopulateEntity(table);

			// Two or more rows throw. Otherwise the PopulateEntity result is returned.
			if (this.RowCount > 1)
			{
				throw new Exception("esUserSubstitute can only hold one record of data");
			}

			return val;
		}
	}
}
