/*
 * Base entity for one PdfHits row, with typed properties over the row's Id, DocSearchEncoded and
 * CreatedUtc columns. It loads a row by primary key either through a dynamic query or through the
 * stored procedure named in the metadata, depending on the connection's SQL access type. A nested
 * esStrings wrapper exposes every column as text and converts back on assignment. SetProperty
 * routes incoming values to those wrappers or typed setters, and each setter raises
 * PropertyChanged.
 */
using System;
using System.Data;
using System.Collections;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esPdfHits : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Subclasses override this. LoadByPrimaryKeyDynamic uses the returned query directly, so
		/// in dynamic mode it must not be null.
		/// </summary>
		virtual protected esPdfHitsQuery GetDynamicQuery()
		{
			return null;
		}

		public esPdfHits()
		{
		}

		public esPdfHits(DataRow row) : base(row)
		{
		}

		/// <summary>
		/// Chooses the loading route from the connection's configured access type; any value other
		/// than DynamicSQL uses the stored procedure.
		/// </summary>
		virtual public bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		/// <summary>
		/// Same routing as the other overload, but the caller chooses the access type instead of
		/// the connection.
		/// </summary>
		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esPdfHitsQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			// The parameter name "Id" must match the stored procedure's parameter. The returned
			// flag comes from the base Load.
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raises the event only when at least one handler is attached.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			if(PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
		
		/// <summary>
		/// Applies each key in dictionary order through SetProperty, so an unknown key throws
		/// partway through and earlier keys stay set.
		/// </summary>
		override public void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Sets the property.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="value">The value.</param>
		public override void SetProperty(string name, object value)
		{
			// Creates a row first so that values have somewhere to go on a fresh entity.
			if(this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if (col != null)
			{
				// Null and string values go through the str wrappers, which parse text. For
				// example, "" for CreatedUtc becomes null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "Id": this.str.Id = (string)value; break;
						case "DocSearchEncoded": this.str.DocSearchEncoded = (string)value; break;
						case "CreatedUtc": this.str.CreatedUtc = (string)value; break;
					}
				}
				else
				{
					// Typed values are accepted only when their runtime type matches exactly. A
					// non-string value for DocSearchEncoded matches no case and leaves the row
					// unchanged.
					switch (name)
					{
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Guid?)value;
							break;
						
						case "CreatedUtc":
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.CreatedUtc = (System.DateTime?)value;
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Names that are not mapped columns but exist in the row's table, such as extra
				// columns from a query, are written raw.
				this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		/// <summary>
		/// 	Maps to PdfHits.Id
		/// </summary>
		virtual public System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(PdfHitsMetadata.ColumnNames.Id);
			}
			
			set
			{
				// PropertyChanged fires only when the base setter returns true.
				if(base.SetSystemGuid(PdfHitsMetadata.ColumnNames.Id, value))
					this.OnPropertyChanged("Id");
			}
		}
		
		/// <summary>
		/// 	Maps to PdfHits.DocSearchEncoded
		/// </summary>
		virtual public System.String DocSearchEncoded
		{
			get
			{
				return base.GetSystemString(PdfHitsMetadata.ColumnNames.DocSearchEncoded);
			}
			
			set
			{
				if(base.SetSystemString(PdfHitsMetadata.ColumnNames.DocSearchEncoded, value))
					this.OnPropertyChanged("DocSearchEncoded");
			}
		}
		
		/// <summary>
		/// 	Maps to PdfHits.CreatedUtc
		/// </summary>
		virtual public System.DateTime? CreatedUtc
		{
			get
			{
				return base.GetSystemDateTime(PdfHitsMetadata.ColumnNames.CreatedUtc);
			}
			
			set
			{
				if(base.SetSystemDateTime(PdfHitsMetadata.ColumnNames.CreatedUtc, value))
					this.OnPropertyChanged("CreatedUtc");
			}
		}

		[System.ComponentModel.Browsable(false)]
		public esStrings str
		{
			get
			{
				// Created lazily, because the field is not serialized and is null after
				// deserialization.
				if (esstrings == null)
				{
					esstrings = new esStrings(this);
				}
				return esstrings;
			}
		}	
		
		[System.NonSerialized] 
		private esStrings esstrings;
		
		#region String Properties
		
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esPdfHits entity)
			{
				this.entity = entity;
			}
		
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					// Null becomes "" rather than null, so callers cannot tell a null Id from an
					// empty one through this wrapper.
					return data == null ? String.Empty : Convert.ToString(data);
				}

				set
				{
					if (string.IsNullOrEmpty(value))
					{
						entity.Id = null;
					}
					else
					{
						// Text that is not a valid Guid format throws here.
						entity.Id = new System.Guid(value);
					}
				}
			}
			
			public System.String DocSearchEncoded
			{
				get
				{
					System.String data = entity.DocSearchEncoded;
					return data ?? String.Empty;
				}
				
				set
				{
					if (string.IsNullOrEmpty(value))
					{
						entity.DocSearchEncoded = null;
					}
					else
					{
						entity.DocSearchEncoded = Convert.ToString(value);
					}
				}
			}
			
			public System.String CreatedUtc
			{
				get
				{
					System.DateTime? data = entity.CreatedUtc;
					return data == null ? String.Empty : Convert.ToString(data);
				}

				set
				{
					if (string.IsNullOrEmpty(value))
					{
						entity.CreatedUtc = null;
					}
					else
					{
						// Convert.ToDateTime parses using the current culture, so the same text
						// can give different dates on differently configured machines.
						entity.CreatedUtc = Convert.ToDateTime(value);
					}
				}
			}			

		
			private esPdfHits entity;
		}
		
		#endregion
		
		protected void InitQuery(esPdfHitsQuery query)
		{
			// Routes the query's loaded table back into this entity and shares its connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool dataFound = this.PopulateEntity(table);
			// A query matching more than one row is rejected after population, because the entity
			// holds a single record.
			if(this.RowCount > 1)
				throw new Exception("esPdfHits can only hold one record of data");
			
			return dataFound;
		}
	}
}
