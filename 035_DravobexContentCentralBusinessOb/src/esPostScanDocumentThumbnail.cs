/*
 * Base entity for one PostScanDocumentThumbnail row, keyed by PostScanDocumentId with a
 * ThumbnailPath string. A primary-key load goes through a dynamic query or a stored procedure,
 * depending on access type. Values set by name are routed through the esStrings text wrapper or
 * the typed setters, and changes raise PropertyChanged. OnQueryLoaded fills the entity from a
 * query result and refuses more than one row.
 */
using System;
using System.Data;
using System.Collections;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esPostScanDocumentThumbnail : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Subclasses supply the query; the dynamic load calls Where on the result, so null is not
		/// usable there.
		/// </summary>
		virtual protected esPostScanDocumentThumbnailQuery GetDynamicQuery()
		{
			return null;
		}

		public esPostScanDocumentThumbnail()
		{
		}

		public esPostScanDocumentThumbnail(DataRow row) : base(row)
		{
		}

		/// <summary>
		/// DynamicSQL builds a query, and every other access type calls the spLoadByPrimaryKey
		/// procedure.
		/// </summary>
		virtual public bool LoadByPrimaryKey(System.Guid postScanDocumentId)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(postScanDocumentId);
			else
				return LoadByPrimaryKeyStoredProcedure(postScanDocumentId);
		}

		virtual public bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid postScanDocumentId)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(postScanDocumentId);
			else
				return LoadByPrimaryKeyStoredProcedure(postScanDocumentId);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid postScanDocumentId)
		{
			esPostScanDocumentThumbnailQuery query = this.GetDynamicQuery();
			query.Where(query.PostScanDocumentId == postScanDocumentId);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid postScanDocumentId)
		{
			esParameters parms = new esParameters();
			// The key is passed under the name "PostScanDocumentId", which the procedure must
			// declare.
			parms.Add("PostScanDocumentId",postScanDocumentId);
			return base.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}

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
		
		/// <summary>
		/// Keys are applied one by one; an unknown key throws after earlier keys have been written.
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
			// A new row is added first when none exists, so a blank entity can be filled by name.
			if(this.Row == null) this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);

			if (col != null)
			{
				// Null and strings go through str, so "" clears the key and any other text is
				// parsed as a Guid.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "PostScanDocumentId": this.str.PostScanDocumentId = (string)value; break;
						case "ThumbnailPath": this.str.ThumbnailPath = (string)value; break;
					}
				}
				else
				{
					// Only a Guid value is handled for the key. A non-string ThumbnailPath value
					// matches no case and is ignored.
					switch (name)
					{
						case "PostScanDocumentId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.PostScanDocumentId = (System.Guid?)value;
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// Allows writing columns that exist in the table but are not in the metadata.
				this.Row[name] = value;
			}
			else
			{
				// A name that is neither a mapped property nor a table column is an error.
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		
		/// <summary>
		/// 	Maps to PostScanDocumentThumbnail.PostScanDocumentId
		/// </summary>
		virtual public System.Guid? PostScanDocumentId
		{
			get
			{
				return base.GetSystemGuid(PostScanDocumentThumbnailMetadata.ColumnNames.PostScanDocumentId);
			}
			
			set
			{
				// The event is raised only when the base setter reports a change.
				if(base.SetSystemGuid(PostScanDocumentThumbnailMetadata.ColumnNames.PostScanDocumentId, value))
					this.OnPropertyChanged("PostScanDocumentId");
			}
		}
		
		/// <summary>
		/// 	Maps to PostScanDocumentThumbnail.ThumbnailPath
		/// </summary>
		virtual public System.String ThumbnailPath
		{
			get
			{
				return base.GetSystemString(PostScanDocumentThumbnailMetadata.ColumnNames.ThumbnailPath);
			}
			
			set
			{
				if(base.SetSystemString(PostScanDocumentThumbnailMetadata.ColumnNames.ThumbnailPath, value))
					this.OnPropertyChanged("ThumbnailPath");
			}
		}

		[System.ComponentModel.Browsable(false)]
		public esStrings str
		{
			get
			{
				// Built on first use; the field is excluded from serialization and so must be
				// rebuilt afterwards.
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
			public esStrings(esPostScanDocumentThumbnail entity)
			{
				this.entity = entity;
			}
		
			public System.String PostScanDocumentId
			{
				get
				{
					System.Guid? data = entity.PostScanDocumentId;
					// A missing key is returned as "" instead of null.
					return data == null ? String.Empty : Convert.ToString(data);
				}

				set
				{
					if (string.IsNullOrEmpty(value))
					{
						entity.PostScanDocumentId = null;
					}
					else
					{
						entity.PostScanDocumentId = new System.Guid(value);
					}
				}
			}
			
			public System.String ThumbnailPath
			{
				get
				{
					System.String data = entity.ThumbnailPath;
					return data ?? String.Empty;
				}
				
				set
				{
					if (string.IsNullOrEmpty(value))
					{
						// Empty text stores null, not the column's '' default.
						entity.ThumbnailPath = null;
					}
					else
					{
						entity.ThumbnailPath = Convert.ToString(value);
					}
				}
			}			

		
			private esPostScanDocumentThumbnail entity;
		}
		
		#endregion
		
		protected void InitQuery(esPostScanDocumentThumbnailQuery query)
		{
			// Makes query results flow back into this entity and reuses its connection.
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool dataFound = this.PopulateEntity(table);
			// Loading more than one matching row throws, because the entity models one record.
			if(this.RowCount > 1)
				throw new Exception("esPostScanDocumentThumbnail can only hold one record of data");
			
			return dataFound;
		}
	}
}
