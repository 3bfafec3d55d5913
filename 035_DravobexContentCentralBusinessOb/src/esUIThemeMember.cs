using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Base entity for one UIThemeMember row, keyed by UserId. It holds at most one record, as
	/// enforced in OnQueryLoaded.
	/// </summary>
	[Serializable]
	abstract public class esUIThemeMember : esEntity, INotifyPropertyChanged
	{
		public class ColumnNames : UIThemeMemberMetadata.ColumnNames { }
		/// <summary>
		/// A subclass must override this to return a real query, because the dynamic-SQL load path
		/// calls members on the result.
		/// </summary>
		virtual protected esUIThemeMemberQuery GetDynamicQuery()
		{
			return null;
		}

		public esUIThemeMember()
		{
		}

		public esUIThemeMember(System.Data.DataRow row)
			: base(row)
		{
		}

		/// <summary>
		/// Uses dynamic SQL only when the connection says DynamicSQL; every other access type goes
		/// to the stored procedure. Returns whether a row was found.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid userId)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(userId);
			else
 				return LoadByPrimaryKeyStoredProcedure(userId);
		}

		/// <summary>
		/// Same dispatch, but the caller picks the access type instead of the connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(EntitySpaces.Interfaces.esSqlAccessType sqlAccessType, System.Guid userId)
		{
			if (sqlAccessType == EntitySpaces.Interfaces.esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(userId);
			else
 				return LoadByPrimaryKeyStoredProcedure(userId);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid userId)
		{
			esUIThemeMemberQuery query = this.GetDynamicQuery();
			query.Where(query.UserId == userId);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid userId)
		{
			esParameters parms = new esParameters();
			// The parameter name must match the parameter of the procedure in spLoadByPrimaryKey,
			// proc_UIThemeMemberLoadByPrimaryKey.
			parms.Add("UserId",userId);
			return base.Load(esQueryType.ByPrimaryKey, this.es.spLoadByPrimaryKey, parms);
		}
		#region INotifyPropertyChanged Members

		/// <summary>
		/// Event that is fired whenever changes are made to public 
		/// properties via the Set accessor.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Fires the PropertyChanged event.
		/// </summary>
		/// <param name="propertyName">The name of the property that has changed.</param>
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
		
		#region ISetProperty Members

		/// <summary>
		/// Internal EntitySpaces function that assigns a series of key values
		/// to the entity object. This can be used to import data. It's the
		/// same as calling NewRow and setting fields.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Internal EntitySpaces function that assigns a value to
		/// a specific propertly, unlike the usual public Properties, if
		/// the row is null it WILL create a new row for this instance
		/// and perform the assignment. 
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			// A row is added first so the assignments below always have a row to write to. This is
			// what lets SetProperties import into a fresh entity.
			if (this.Row == null)
				this.AddNew();

			EntitySpaces.Interfaces.esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and strings go through str, where null or "" clears the column and any
				// other text must parse as a Guid.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "UserId": this.str.UserId = (string)value; break;
						case "UIThemeId": this.str.UIThemeId = (string)value; break;
					}
				}
				else
				{
					// For mapped names, a non-string value is assigned only if it is exactly a
					// Guid; values of any other type are ignored without error.
					switch (name)
					{
						case "UserId": 
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Guid?)value;
							break;
						case "UIThemeId": 
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UIThemeId = (System.Guid?)value;
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Set the property
				this.Row[name] = value;
			}
			else
			{
				// A name that is neither a mapped property nor an extra column of the row's table
				// throws.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		#endregion

		#region Properties	
	
		/// <summary>
		/// Maps to UIThemeMember.UserId
		/// </summary>
		virtual public System.Guid? UserId
		{
			get
			{
				return base.GetSystemGuid(UIThemeMemberMetadata.ColumnNames.UserId);
			}
			set	
			{ 
				// PropertyChanged is raised only when SetSystemGuid returns true.
				if(base.SetSystemGuid(UIThemeMemberMetadata.ColumnNames.UserId, value))
				{
					OnPropertyChanged("UserId");
				}
			}
		}
		/// <summary>
		/// Maps to UIThemeMember.UIThemeId
		/// </summary>
		virtual public System.Guid? UIThemeId
		{
			get
			{
				return base.GetSystemGuid(UIThemeMemberMetadata.ColumnNames.UIThemeId);
			}
			set
			{
				// The cached UITheme is dropped so it is not served for the old id, and listeners
				// of both properties are told.
				if(base.SetSystemGuid(UIThemeMemberMetadata.ColumnNames.UIThemeId, value))
				{
					this._UpToUIThemeByUIThemeId = null;
					this.OnPropertyChanged("UpToUIThemeByUIThemeId");
					OnPropertyChanged("UIThemeId");
				}
			}
		}
		#endregion

		#region String Properties

		/// <summary>
		/// The UIThemeMember's esStrings, which makes all Getters and Setters
		/// work with strings.
		/// </summary>
		[BrowsableAttribute(false)]
		public esStrings str
		{
			get
			{
				// Created on first use. The field is NonSerialized, so after deserialization it is
				// null and gets rebuilt here.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}
		#endregion

		#region Query Logic
		protected void InitQuery(esUIThemeMemberQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		[DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool dataFound = this.PopulateEntity(table);

			// A key load must yield one row at most; more rows throw instead of one being kept
			// silently.
			if (this.RowCount > 1)
			{
				throw new Exception("esUIThemeMember can only hold one record of data");
			}

			return dataFound;
		}
		#endregion

		#region esStrings Class (Public)

		/// <summary>
		/// The esStrings will make all Getters and Setters return as
		/// strings; an empty string stands for a NULL value.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esUIThemeMember entity)
			{
				this.entity = entity;
			}
			
			public System.String UserId
			{
				get
				{
					System.Guid? data = entity.UserId;
					// Null reads as ""; otherwise the Guid's default form, 32 hex digits in
					// 8-4-4-4-12 groups with hyphens.
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				set
				{
					// Any text other than null or "" that is not a valid Guid makes the Guid
					// constructor throw FormatException.
					if(value == null || value.Length == 0) 
						entity.UserId = null;
					else
						entity.UserId = new System.Guid(value);
				}
			}
			public System.String UIThemeId
			{
				get
				{
					System.Guid? data = entity.UIThemeId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0) 
						entity.UIThemeId = null;
					else
						entity.UIThemeId = new System.Guid(value);
				}
			}
			private esUIThemeMember entity;
		}
		#endregion
		
		[NonSerialized]
		private esStrings esstrings = null;

		[CLSCompliant(false)]
		protected internal UITheme _UpToUIThemeByUIThemeId;
	}
}
