/*
 * Entity base class for one ReportColumn row, exposing each column as a typed property backed by
 * the EntitySpaces row accessors, with change notification through INotifyPropertyChanged. Loading
 * by primary key goes through one of two paths, chosen by the connection's SqlAccessType. One is a
 * dynamic query from GetDynamicQuery, whose results come back through OnQueryLoaded; the other is
 * the stored procedure named by es.spLoadByPrimaryKey. SetProperty and the nested esStrings class
 * let callers assign values by name or as text, converting strings to Guid or Int32 before they
 * reach the typed setters. Changing a foreign-key property clears the cached related entity.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'ReportColumn' table.
	/// </summary>
	[Serializable]
	public abstract class esReportColumn : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Used internally by the entity's hierarchical properties.
		/// </summary>
		[CLSCompliant(false)]
		protected internal DocTypeField _UpToDocTypeFieldByDocTypeFieldId;
		/// <summary>
		/// Cached related ReportTemplate; the ReportTemplateId setter resets it to null whenever
		/// the key changes, as the DocTypeFieldId setter does for the DocTypeField field above.
		/// </summary>
		[CLSCompliant(false)]
		protected internal ReportTemplate _UpToReportTemplateByReportTemplateId;

		/// <summary>
		/// Created lazily by str and excluded from serialization, so a deserialized entity builds a
		/// fresh wrapper on first use.
		/// </summary>
		[NonSerialized]
		private esReportColumn.esStrings esstrings;

		#region Query Logic

		/// <summary>
		/// Returns null here, and LoadByPrimaryKeyDynamic calls Where on the result. A derived
		/// class used with dynamic SQL therefore has to override this to return a query.
		/// </summary>
		protected virtual esReportColumnQuery GetDynamicQuery(){return null;}

		#endregion

		#region Constructors

		public esReportColumn()
		{
		}

		public esReportColumn(DataRow row)
			: base(row)
		{
		}

		#endregion

		#region LoadByPrimaryKey

		/// <summary>
		/// Loads an entity by primary key.
		/// </summary>
		/// <param name="id">Primary Key.</param>
		/// <returns>Bool, success/failure</returns>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			// Any access type other than DynamicSQL takes the stored-procedure path.
			if(this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
			{
				return LoadByPrimaryKeyDynamic(id);
			}
			else
			{
				return LoadByPrimaryKeyStoredProcedure(id);
			}
		}

		/// <summary>
		/// Loads an entity by primary key and accommodates the SqlAccessType override.
		/// </summary>
		/// <param name="sqlAccessType">enum esSqlAccessType</param>
		/// <param name="id">Primary Key.</param>
		/// <returns>Bool - success/failure</returns>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			// Same choice as the overload above, but the caller's sqlAccessType replaces the
			// connection's setting for this call only.
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
			{
				return LoadByPrimaryKeyDynamic(id);
			}
			else
			{
				return LoadByPrimaryKeyStoredProcedure(id);
			}
		}

		/// <summary>
		/// Filters on Id and loads; results reach this entity only if the query's OnLoadDelegate
		/// points at OnQueryLoaded, which InitQuery sets.
		/// </summary>
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esReportColumnQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		/// <summary>
		/// Loads an entity by primary key
		/// from the database through use of the table's 'proc_ReportColumnLoadByPrimaryKey' stored procedure
		/// </summary>
		/// <param name="id">Primary Key.</param>
		/// <returns>Bool - success/failure</returns>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			// The stored procedure receives the key as a parameter named "Id".
			parms.Add("Id", id);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion

		#region PropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName)
		{
			// Skipped when nobody has subscribed, since invoking a null event delegate would throw
			// NullReferenceException.
			if(this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		/// <summary>
		/// Applies each pair through SetProperty in the dictionary's enumeration order. An unknown
		/// key throws and leaves earlier assignments in place, and a non-string key fails the
		/// foreach cast with InvalidCastException.
		/// </summary>
		public override void SetProperties(System.Collections.IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// Ensures a row exists, since the typed setters and the direct Row[name] write below
			// both need one.
			if (this.Row == null) this.AddNew();

			#region Properties

			// Lookup is by property name; a name found here takes the typed path, otherwise the
			// underlying DataTable is checked for a column of that name.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values go through the esStrings parsers. For example,
				// SetProperty("ItemOrder", "12") stores 12, while "" or null stores null. Text
				// that is not a valid number or Guid throws FormatException from the parser.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					switch(name)
					{
						case "Id": this.str.Id = (string)value; break;

						case "ReportTemplateId": this.str.ReportTemplateId = (string)value; break;

						case "ItemOrder": this.str.ItemOrder = (string)value; break;

						case "Type": this.str.Type = (string)value; break;

						case "HeaderText": this.str.HeaderText = (string)value; break;

						case "DocTypeFieldId": this.str.DocTypeFieldId = (string)value; break;

						case "DocTypeFieldName": this.str.DocTypeFieldName = (string)value; break;

						case "SystemFieldTypeKey": this.str.SystemFieldTypeKey = (string)value; break;

						case "SegmentTypeKey": this.str.SegmentTypeKey = (string)value; break;

						case "ReportTypeKey": this.str.ReportTypeKey = (string)value; break;

						case "ApprovalProcessStage": this.str.ApprovalProcessStage = (string)value; break;
					}
				}
				else
				{
					// A non-string value is assigned only when its runtime type is exactly Guid or
					// Int32 for the matching column. A long for ItemOrder, or any non-string value
					// for a string column, matches no assignment and is ignored without error.
					switch(name)
					{
						case "Id":

							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;

						case "ReportTemplateId":

							if (value == null || value.GetType().ToString() == "System.Guid")
								this.ReportTemplateId = (System.Guid?)value;
							break;

						case "ItemOrder":

							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ItemOrder = (System.Int32?)value;
							break;

						case "DocTypeFieldId":

							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocTypeFieldId = (System.Guid?)value;
							break;

						case "ApprovalProcessStage":

							if (value == null || value.GetType().ToString() == "System.Int32")
								this.ApprovalProcessStage = (System.Int32?)value;
							break;

						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Columns present in the DataTable but not described in the metadata are written
				// straight to the row, with no type check and no PropertyChanged event.
				this.Row[name] = value;
			}
			else
			{
				// Reached for names found neither in the metadata nor in the row's table.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}

			#endregion
		}

		#region Id

		/// <summary>
		/// Read and written by column name through the base Guid accessors; PropertyChanged is
		/// raised only when SetSystemGuid returns true.
		/// </summary>
		public virtual System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(ReportColumnMetadata.ColumnNames.Id);
			}

			set
			{
				if(base.SetSystemGuid(ReportColumnMetadata.ColumnNames.Id, value))
				{
					OnPropertyChanged("Id");
				}
			}
		}
		#endregion

		#region ReportTemplateId

		public virtual System.Guid? ReportTemplateId
		{
			get
			{
				return base.GetSystemGuid(ReportColumnMetadata.ColumnNames.ReportTemplateId);
			}

			set
			{
				if(base.SetSystemGuid(ReportColumnMetadata.ColumnNames.ReportTemplateId, value))
				{
					// When the key changes, the cached ReportTemplate is cleared so it no longer
					// refers to the old key, and listeners hear about the navigation property
					// before the key itself.
					this._UpToReportTemplateByReportTemplateId = null;
					this.OnPropertyChanged("UpToReportTemplateByReportTemplateId");
					OnPropertyChanged("ReportTemplateId");
				}
			}
		}
		#endregion

		#region ItemOrder

		public virtual System.Int32? ItemOrder
		{
			get
			{
				return base.GetSystemInt32(ReportColumnMetadata.ColumnNames.ItemOrder);
			}

			set
			{
				if(base.SetSystemInt32(ReportColumnMetadata.ColumnNames.ItemOrder, value))
				{
					OnPropertyChanged("ItemOrder");
				}
			}
		}
		#endregion

		#region Type

		public virtual System.String Type
		{
			get
			{
				return base.GetSystemString(ReportColumnMetadata.ColumnNames.Type);
			}

			set
			{
				if(base.SetSystemString(ReportColumnMetadata.ColumnNames.Type, value))
				{
					OnPropertyChanged("Type");
				}
			}
		}
		#endregion

		#region HeaderText

		public virtual System.String HeaderText
		{
			get
			{
				return base.GetSystemString(ReportColumnMetadata.ColumnNames.HeaderText);
			}

			set
			{
				if(base.SetSystemString(ReportColumnMetadata.ColumnNames.HeaderText, value))
				{
					OnPropertyChanged("HeaderText");
				}
			}
		}
		#endregion

		#region DocTypeFieldId

		public virtual System.Guid? DocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid(ReportColumnMetadata.ColumnNames.DocTypeFieldId);
			}

			set
			{
				if(base.SetSystemGuid(ReportColumnMetadata.ColumnNames.DocTypeFieldId, value))
				{
					// Same pattern as ReportTemplateId: the cached DocTypeField is cleared and its
					// property name is notified before DocTypeFieldId.
					this._UpToDocTypeFieldByDocTypeFieldId = null;
					this.OnPropertyChanged("UpToDocTypeFieldByDocTypeFieldId");
					OnPropertyChanged("DocTypeFieldId");
				}
			}
		}
		#endregion

		#region DocTypeFieldName

		public virtual System.String DocTypeFieldName
		{
			get
			{
				return base.GetSystemString(ReportColumnMetadata.ColumnNames.DocTypeFieldName);
			}

			set
			{
				if(base.SetSystemString(ReportColumnMetadata.ColumnNames.DocTypeFieldName, value))
				{
					OnPropertyChanged("DocTypeFieldName");
				}
			}
		}
		#endregion

		#region SystemFieldTypeKey

		public virtual System.String SystemFieldTypeKey
		{
			get
			{
				return base.GetSystemString(ReportColumnMetadata.ColumnNames.SystemFieldTypeKey);
			}

			set
			{
				if(base.SetSystemString(ReportColumnMetadata.ColumnNames.SystemFieldTypeKey, value))
				{
					OnPropertyChanged("SystemFieldTypeKey");
				}
			}
		}
		#endregion

		#region SegmentTypeKey

		public virtual System.String SegmentTypeKey
		{
			get
			{
				return base.GetSystemString(ReportColumnMetadata.ColumnNames.SegmentTypeKey);
			}

			set
			{
				if(base.SetSystemString(ReportColumnMetadata.ColumnNames.SegmentTypeKey, value))
				{
					OnPropertyChanged("SegmentTypeKey");
				}
			}
		}
		#endregion

		#region ReportTypeKey

		public virtual System.String ReportTypeKey
		{
			get
			{
				return base.GetSystemString(ReportColumnMetadata.ColumnNames.ReportTypeKey);
			}

			set
			{
				if(base.SetSystemString(ReportColumnMetadata.ColumnNames.ReportTypeKey, value))
				{
					OnPropertyChanged("ReportTypeKey");
				}
			}
		}
		#endregion

		#region ApprovalProcessStage

		public virtual System.Int32? ApprovalProcessStage
		{
			get
			{
				return base.GetSystemInt32(ReportColumnMetadata.ColumnNames.ApprovalProcessStage);
			}

			set
			{
				if(base.SetSystemInt32(ReportColumnMetadata.ColumnNames.ApprovalProcessStage, value))
				{
					OnPropertyChanged("ApprovalProcessStage");
				}
			}
		}
		#endregion

		#region esStrings

		[BrowsableAttribute( false )]
		public esReportColumn.esStrings str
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
		public sealed class esStrings
		{
			public esStrings(esReportColumn entity)
			{
				this.entity = entity;
			}

			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}

				set
				{
					// An empty string clears the key; other text must be in a form the
					// Guid(string) constructor accepts, or it throws FormatException.
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}

			public System.String ReportTemplateId
			{
				get
				{
					System.Guid? data = entity.ReportTemplateId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.ReportTemplateId = null;
					else
						entity.ReportTemplateId = new System.Guid(value);
				}
			}

			public System.String ItemOrder
			{
				get
				{
					System.Int32? data = entity.ItemOrder;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}

				set
				{
					// Convert.ToInt32 parses with the current culture; non-numeric text throws
					// FormatException and text outside the Int32 range throws OverflowException.
					if(value == null || value.Length == 0)
						entity.ItemOrder = null;
					else
						entity.ItemOrder = Convert.ToInt32(value);
				}
			}

			public System.String Type
			{
				get
				{
					System.String data = entity.Type;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}

				set
				{
					// For string columns the only conversion is that "" becomes null; other text
					// is stored as given.
					if(value == null || value.Length == 0)
						entity.Type = null;
					else
						entity.Type = Convert.ToString(value);
				}
			}

			public System.String HeaderText
			{
				get
				{
					System.String data = entity.HeaderText;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.HeaderText = null;
					else
						entity.HeaderText = Convert.ToString(value);
				}
			}

			public System.String DocTypeFieldId
			{
				get
				{
					System.Guid? data = entity.DocTypeFieldId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.DocTypeFieldId = null;
					else
						entity.DocTypeFieldId = new System.Guid(value);
				}
			}

			public System.String DocTypeFieldName
			{
				get
				{
					System.String data = entity.DocTypeFieldName;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.DocTypeFieldName = null;
					else
						entity.DocTypeFieldName = Convert.ToString(value);
				}
			}

			public System.String SystemFieldTypeKey
			{
				get
				{
					System.String data = entity.SystemFieldTypeKey;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.SystemFieldTypeKey = null;
					else
						entity.SystemFieldTypeKey = Convert.ToString(value);
				}
			}

			public System.String SegmentTypeKey
			{
				get
				{
					System.String data = entity.SegmentTypeKey;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.SegmentTypeKey = null;
					else
						entity.SegmentTypeKey = Convert.ToString(value);
				}
			}

			public System.String ReportTypeKey
			{
				get
				{
					System.String data = entity.ReportTypeKey;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.ReportTypeKey = null;
					else
						entity.ReportTypeKey = Convert.ToString(value);
				}
			}

			public System.String ApprovalProcessStage
			{
				get
				{
					System.Int32? data = entity.ApprovalProcessStage;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}

				set
				{
					if(value == null || value.Length == 0)
						entity.ApprovalProcessStage = null;
					else
						entity.ApprovalProcessStage = Convert.ToInt32(value);
				}
			}

			/// <summary>
			/// The entity whose properties these accessors read and write, fixed at construction.
			/// </summary>
			private esReportColumn entity;
		}
		#endregion

		#region IEsEntityCrud Members

		/// <summary>
		/// Initializes the esDynamicQuery instance with a wiring delegate.
		/// </summary>
		/// <param name="query">An instance of the entity peer's esDynamicQuery.</param>
		protected void InitQuery(esReportColumnQuery query)
		{
			// Routes the query's loaded DataTable to OnQueryLoaded and gives the query this
			// entity's connection, so it runs under the same connection settings.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

		[DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The table is copied into the entity before the count check, so a result with two or
			// more rows throws after filling. A result with one row or none returns whatever
			// PopulateEntity reported.
			bool retVal = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esReportColumn can only hold one record of data");
			}

			return retVal;
		}
		#endregion
	}
}
