/*
 * Abstract entity for one ProductVersion row. Typed nullable properties read and write the
 * underlying DataRow through the esEntity base, and they raise PropertyChanged when the base
 * setter reports a change. Loading by key goes through one of two paths, chosen by the access
 * type. The first is a dynamic query, which a subclass must supply by overriding GetDynamicQuery.
 * The second is a stored procedure. InitQuery connects a query's load callback to OnQueryLoaded,
 * which fills the entity and rejects more than one row. SetProperty and the nested esStrings class
 * let callers set values by name or as text, converting strings into the typed properties.
 */
using System;
using System.Data;
using System.Collections;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;


namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'ProductVersion' table
	/// </summary>

    [Serializable]
    abstract public class esProductVersion : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here. LoadByPrimaryKeyDynamic calls Where on the result, so a subclass must
		/// override this method or a dynamic-SQL load ends in a NullReferenceException.
		/// </summary>
		protected virtual esProductVersionQuery GetDynamicQuery()
		{
			return null;
		}
							
		public esProductVersion()
		{

		}
	
		public esProductVersion(DataRow row)
			: base(row)
		{

		}
	
		/// <summary>
		/// Chooses the load path from the connection's access type. DynamicSQL uses a query, and
		/// every other value uses the stored procedure; the result is whatever the chosen load
		/// reports.
		/// </summary>
		public virtual bool LoadByPrimaryKey(int id)
		{
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Makes the same choice as the overload above, but takes the access type from the caller
		/// instead of the connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, int id)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(int id)
		{
            esProductVersionQuery query = this.GetDynamicQuery();
			// query.Id creates an esQueryItem for the Id column, and comparing it with id forms
			// the condition passed to Where.
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(int id)
		{
			esParameters parms = new esParameters();
			// The parameter name "Id" must match the parameter name the stored procedure expects.
			parms.Add("Id", id);

			return Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		#endregion
		#region OnPropertyChanged

		protected void OnPropertyChanged(string propertyName)
		{
			// With no subscribers the event field is null, and nothing is raised.
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion

		#region SetProperties (Bulk Load)

		/// <summary>
		/// Applies each entry in turn through SetProperty, so an unknown name throws partway
		/// through and leaves the earlier entries applied. The foreach casts each key to string, so
		/// a non-string key throws InvalidCastException.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		#endregion

		#region SetProperty

		public override void SetProperty(string name, object value)
		{
			// A missing row is created first with AddNew, so setting a value also works on a fresh
			// entity.
			if (this.Row == null) this.AddNew();
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if (col != null)
			{
				// Null and string values go through the esStrings converters. Null or "" clears
				// the column, text such as "7" becomes 7 for an Int32 column, and text such as "x"
				// makes Convert.ToInt32 throw FormatException.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					switch(name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "Product": this.str.Product = (string)value; break;
						case "LatestMajor": this.str.LatestMajor = (string)value; break;
						case "LatestMinor": this.str.LatestMinor = (string)value; break;
						case "LatestBuild": this.str.LatestBuild = (string)value; break;
						case "LatestRevision": this.str.LatestRevision = (string)value; break;
						case "MinimumMajor": this.str.MinimumMajor = (string)value; break;
						case "MinimumMinor": this.str.MinimumMinor = (string)value; break;
						case "MinimumBuild": this.str.MinimumBuild = (string)value; break;
						case "MinimumRevision": this.str.MinimumRevision = (string)value; break;
					}
				}
				else
				{
					// A non-string value is assigned only when its runtime type is exactly
					// System.Int32; for example, a long 7L is skipped without error. Product has
					// no case here, so a non-string value for it is ignored.
					switch(name)
					{
						case "Id":
							if (value.GetType().ToString() == "System.Int32")
								this.Id = (System.Int32?)value;
							break;
						case "LatestMajor":
							if (value.GetType().ToString() == "System.Int32")
								this.LatestMajor = (System.Int32?)value;
							break;
						case "LatestMinor":
							if (value.GetType().ToString() == "System.Int32")
								this.LatestMinor = (System.Int32?)value;
							break;
						case "LatestBuild":
							if (value.GetType().ToString() == "System.Int32")
								this.LatestBuild = (System.Int32?)value;
							break;
						case "LatestRevision":
							if (value.GetType().ToString() == "System.Int32")
								this.LatestRevision = (System.Int32?)value;
							break;
						case "MinimumMajor":
							if (value.GetType().ToString() == "System.Int32")
								this.MinimumMajor = (System.Int32?)value;
							break;
						case "MinimumMinor":
							if (value.GetType().ToString() == "System.Int32")
								this.MinimumMinor = (System.Int32?)value;
							break;
						case "MinimumBuild":
							if (value.GetType().ToString() == "System.Int32")
								this.MinimumBuild = (System.Int32?)value;
							break;
						case "MinimumRevision":
							if (value.GetType().ToString() == "System.Int32")
								this.MinimumRevision = (System.Int32?)value;
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
    			this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		#endregion
		
		
    	/// <summary>
		/// Maps to 'ProductVersion'.Id
		/// </summary>
		virtual public System.Int32? Id
		{
			get
			{
				return base.GetSystemInt32("Id");
			}
			
			set
			{
				// PropertyChanged is raised only when SetSystemInt32 returns true, and every typed
				// property below follows the same pattern with its own getter and setter.
				if(base.SetSystemInt32("Id", value))
					this.OnPropertyChanged("Id");
			}
		}
		
		/// <summary>
		/// Maps to 'ProductVersion'.Product
		/// </summary>
		virtual public System.String Product
		{
			get
			{
				return base.GetSystemString("Product");
			}
			
			set
			{
				if(base.SetSystemString("Product", value))
					this.OnPropertyChanged("Product");
			}
		}
		
		/// <summary>
		/// Maps to 'ProductVersion'.LatestMajor
		/// </summary>
		virtual public System.Int32? LatestMajor
		{
			get
			{
				return base.GetSystemInt32("LatestMajor");
			}
			
			set
			{
				if(base.SetSystemInt32("LatestMajor", value))
					this.OnPropertyChanged("LatestMajor");
			}
		}
		
		/// <summary>
		/// Maps to 'ProductVersion'.LatestMinor
		/// </summary>
		virtual public System.Int32? LatestMinor
		{
			get
			{
				return base.GetSystemInt32("LatestMinor");
			}
			
			set
			{
				if(base.SetSystemInt32("LatestMinor", value))
					this.OnPropertyChanged("LatestMinor");
			}
		}
		
		/// <summary>
		/// Maps to 'ProductVersion'.LatestBuild
		/// </summary>
		virtual public System.Int32? LatestBuild
		{
			get
			{
				return base.GetSystemInt32("LatestBuild");
			}
			
			set
			{
				if(base.SetSystemInt32("LatestBuild", value))
					this.OnPropertyChanged("LatestBuild");
			}
		}
		
		/// <summary>
		/// Maps to 'ProductVersion'.LatestRevision
		/// </summary>
		virtual public System.Int32? LatestRevision
		{
			get
			{
				return base.GetSystemInt32("LatestRevision");
			}
			
			set
			{
				if(base.SetSystemInt32("LatestRevision", value))
					this.OnPropertyChanged("LatestRevision");
			}
		}
		
		/// <summary>
		/// Maps to 'ProductVersion'.MinimumMajor
		/// </summary>
		virtual public System.Int32? MinimumMajor
		{
			get
			{
				return base.GetSystemInt32("MinimumMajor");
			}
			
			set
			{
				if(base.SetSystemInt32("MinimumMajor", value))
					this.OnPropertyChanged("MinimumMajor");
			}
		}
		
		/// <summary>
		/// Maps to 'ProductVersion'.MinimumMinor
		/// </summary>
		virtual public System.Int32? MinimumMinor
		{
			get
			{
				return base.GetSystemInt32("MinimumMinor");
			}
			
			set
			{
				if(base.SetSystemInt32("MinimumMinor", value))
					this.OnPropertyChanged("MinimumMinor");
			}
		}
		
		/// <summary>
		/// Maps to 'ProductVersion'.MinimumBuild
		/// </summary>
		virtual public System.Int32? MinimumBuild
		{
			get
			{
				return base.GetSystemInt32("MinimumBuild");
			}
			
			set
			{
				if(base.SetSystemInt32("MinimumBuild", value))
					this.OnPropertyChanged("MinimumBuild");
			}
		}
		
		/// <summary>
		/// Maps to 'ProductVersion'.MinimumRevision
		/// </summary>
		virtual public System.Int32? MinimumRevision
		{
			get
			{
				return base.GetSystemInt32("MinimumRevision");
			}
			
			set
			{
				if(base.SetSystemInt32("MinimumRevision", value))
					this.OnPropertyChanged("MinimumRevision");
			}
		}
		
		/// <summary>
		/// Text view of the columns, created on first use and then cached. Browsable(false) keeps
		/// it out of designer property grids.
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
		
		/// <summary>
		/// Marked NonSerialized, so it is null after deserialization and is rebuilt by str on the
		/// next access.
		/// </summary>
		[NonSerialized] private esStrings esstrings;
		
		/// <summary>
		/// Prepares a query for this entity: the query's results come back through OnQueryLoaded,
		/// and the query uses the entity's own connection.
		/// </summary>
		protected void InitQuery(esProductVersionQuery query)
		{
            query.OnLoadDelegate = this.OnQueryLoaded;
            query.es.Connection = ((IEntity)this).Connection;
		}

        [System.Diagnostics.DebuggerNonUserCode]
        protected bool OnQueryLoaded(DataTable table)
        {
            // The entity is filled before the row check, so a multi-row result throws only after
            // population. A result of zero or one row returns PopulateEntity's value.
            bool val = this.PopulateEntity(table);

            if (this.RowCount > 1)
            {
                throw new Exception("esProductVersion can only hold one record of data");
            }

            return val;
        }

		[Serializable]
		public sealed class esStrings
		{
			/// <summary>
			/// Keeps the entity it converts for, and every property reads and writes through that
			/// entity's typed properties.
			/// </summary>
			public esStrings(esProductVersion entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					// The getter turns null into "" and otherwise formats the number, so 42 gives
					// "42".
					System.Int32? data = entity.Id;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// The setter treats null and "" alike as null. Any other text goes through
					// Convert.ToInt32, so "abc" throws FormatException and "3000000000" throws
					// OverflowException; the Int32 properties below repeat this pattern.
					if (System.String.Empty == value || null == value)
						entity.Id = null;
					else
						entity.Id = Convert.ToInt32(value);
				}
			}
			
			public System.String Product
			{
				get
				{
					System.String data = entity.Product;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// For Product, a non-empty string passes through unchanged, while "" is stored
					// as null rather than as an empty string.
					if (System.String.Empty == value || null == value)
						entity.Product = null;
					else
						entity.Product = Convert.ToString(value);
				}
			}
			
			public System.String LatestMajor
			{
				get
				{
					System.Int32? data = entity.LatestMajor;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (System.String.Empty == value || null == value)
						entity.LatestMajor = null;
					else
						entity.LatestMajor = Convert.ToInt32(value);
				}
			}
			
			public System.String LatestMinor
			{
				get
				{
					System.Int32? data = entity.LatestMinor;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (System.String.Empty == value || null == value)
						entity.LatestMinor = null;
					else
						entity.LatestMinor = Convert.ToInt32(value);
				}
			}
			
			public System.String LatestBuild
			{
				get
				{
					System.Int32? data = entity.LatestBuild;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (System.String.Empty == value || null == value)
						entity.LatestBuild = null;
					else
						entity.LatestBuild = Convert.ToInt32(value);
				}
			}
			
			public System.String LatestRevision
			{
				get
				{
					System.Int32? data = entity.LatestRevision;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (System.String.Empty == value || null == value)
						entity.LatestRevision = null;
					else
						entity.LatestRevision = Convert.ToInt32(value);
				}
			}
			
			public System.String MinimumMajor
			{
				get
				{
					System.Int32? data = entity.MinimumMajor;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (System.String.Empty == value || null == value)
						entity.MinimumMajor = null;
					else
						entity.MinimumMajor = Convert.ToInt32(value);
				}
			}
			
			public System.String MinimumMinor
			{
				get
				{
					System.Int32? data = entity.MinimumMinor;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (System.String.Empty == value || null == value)
						entity.MinimumMinor = null;
					else
						entity.MinimumMinor = Convert.ToInt32(value);
				}
			}
			
			public System.String MinimumBuild
			{
				get
				{
					System.Int32? data = entity.MinimumBuild;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (System.String.Empty == value || null == value)
						entity.MinimumBuild = null;
					else
						entity.MinimumBuild = Convert.ToInt32(value);
				}
			}
			
			public System.String MinimumRevision
			{
				get
				{
					System.Int32? data = entity.MinimumRevision;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if (System.String.Empty == value || null == value)
						entity.MinimumRevision = null;
					else
						entity.MinimumRevision = Convert.ToInt32(value);
				}
			}
			

			private esProductVersion entity;
		}
	}
}
