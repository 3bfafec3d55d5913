/*
 * Base entity for one DocumentVersionFullText row, holding DocumentVersionId and FullText.
 * LoadByPrimaryKey chooses dynamic SQL or the stored procedure named by the metadata; the dynamic
 * path relies on a derived class overriding GetDynamicQuery. InitQuery wires such a query so its
 * results come back through OnQueryLoaded, which rejects more than one row. Typed properties read
 * and write the current row and raise PropertyChanged, while str exposes the same values as
 * strings, and SetProperty routes name/value pairs to whichever form fits the value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esDocumentVersionFullText : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Not serialized, so after deserialization it is null until str recreates it on first use.
		/// </summary>
		[NonSerialized]
		private esStrings esstrings = null;
		
		#region Dynamic prototypes
		
		/// <summary>
		/// Returns null here, so a derived class must return a query; LoadByPrimaryKeyDynamic calls
		/// Where on the result directly.
		/// </summary>
		protected virtual esDocumentVersionFullTextQuery GetDynamicQuery()
		{
			return null;
		}
		
		#endregion
		
		public esDocumentVersionFullText()
		{
		}
		
		public esDocumentVersionFullText(System.Data.DataRow row) : base(row)
		{
		}

		/// <summary>
		/// Chooses the load path from the connection: DynamicSQL builds a query, and any other
		/// access type calls the spLoadByPrimaryKey procedure. It returns the result of whichever
		/// load runs.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid documentVersionId)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(documentVersionId);
			else
				return LoadByPrimaryKeyStoredProcedure(documentVersionId);
		}

        /// <summary>
        /// Same choice, but the caller fixes the path instead of relying on the connection setting.
        /// </summary>
        public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid documentVersionId)
        {
            if (sqlAccessType == esSqlAccessType.DynamicSQL)
                return LoadByPrimaryKeyDynamic(documentVersionId);
            else
                return LoadByPrimaryKeyStoredProcedure(documentVersionId);
        }

		private bool LoadByPrimaryKeyDynamic(System.Guid documentVersionId)
		{
			esDocumentVersionFullTextQuery query = this.GetDynamicQuery();
			query.Where(query.DocumentVersionId == documentVersionId );
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid documentVersionId)
		{
			esParameters parms = new esParameters();
			// The parameter name must match the procedure's parameter for the key column.
			parms.Add("DocumentVersionId", documentVersionId);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);				
		}				
		
		#region IPropertyChanged Members
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this,new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
		#endregion

		public override void SetProperties(System.Collections.IDictionary values)
		{
			// Applies keys one at a time through SetProperty, so an unknown key throws after the
			// earlier keys are already set.
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		public override void SetProperty(string name, object value)
		{
			// Creates a row first, so a new entity can be filled by name alone.
			if (null == this.Row)
				this.AddNew();

			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and string values go through str. Null or "" clears the value, and other
				// text for DocumentVersionId is parsed with new Guid, which throws FormatException
				// if the text is malformed.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{
						case "DocumentVersionId": this.str.DocumentVersionId = (string)value; break;
						case "FullText": this.str.FullText = (string)value; break;
						default: break;
					}
				}
				else
				{
					// Non-string values are accepted only for DocumentVersionId as a Guid; for
					// example, SetProperty("FullText", 5) finds the column but changes nothing.
					switch (name)
					{
						case "DocumentVersionId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentVersionId = (System.Guid?)value;
							break;
						default:
							break;
					}
				}
			}
			else if (this.Row.Table.Columns.Contains(name))
			{
				// The name has no column metadata but exists in the row's table, so the raw value
				// is stored without conversion.
				this.Row[name] = value;
			}
			else
			{
				throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}

       
			
		public virtual System.Guid? DocumentVersionId
		{
			get
			{
				return base.GetSystemGuid("DocumentVersionId");
			}
			
			set
			{
				// PropertyChanged is raised only when SetSystemGuid returns true.
				if(base.SetSystemGuid("DocumentVersionId", value))
					this.OnPropertyChanged("DocumentVersionId");
			}
		}		
		
		public virtual System.String FullText
		{
			get
			{
				return base.GetSystemString("FullText");
			}
			
			set
			{
				// As with DocumentVersionId, the event is raised only when SetSystemString returns
				// true.
				if(base.SetSystemString("FullText", value))
					this.OnPropertyChanged("FullText");
			}
		}		
		
		///////////////////////////
		// EntityString Property
		///////////////////////////
		
		#region String Properties
		
		[System.ComponentModel.Browsable(false)]
		public esStrings str
		{
			get
			{
				// Created on first use and kept, so every call returns the same wrapper for this
				// entity.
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
			public esStrings(esDocumentVersionFullText entity)
			{
				this.entity = entity;
			}

			public System.String DocumentVersionId
			{
				get
				{
					// The getters never return null: a missing value reads as String.Empty, so ""
					// does not tell an empty value apart from null.
					System.Guid? data = entity.DocumentVersionId;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Empty text stores null rather than an empty value. For example, str.FullText
					// = "" leaves FullText null, which reads back through str as "".
					if (value == null || value.Length == 0)
						entity.DocumentVersionId = null;
					else
						entity.DocumentVersionId = new Guid(value);
				}
			}
				
			public System.String FullText
			{
				get
				{
					System.String data = entity.FullText;
					return data == null ? String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if (value == null || value.Length == 0)
						entity.FullText = null;
					else
						entity.FullText = Convert.ToString(value);
				}
			}
			

			private esDocumentVersionFullText entity;
		}
		#endregion
		
		#region Housekeeping methods
		/// <summary>
		/// Call this on a new query before loading it, so the loaded table reaches OnQueryLoaded
		/// and the query uses this entity's connection.
		/// </summary>
		protected void InitQuery(esDocumentVersionFullTextQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}

        [System.Diagnostics.DebuggerNonUserCode()]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool retVal = this.PopulateEntity(table);

			// The entity holds only one record: if a query matches several rows, they are
			// populated first and then this throws.
			if (this.RowCount > 1)
				throw new Exception("esDocumentVersionFullText can only hold one record of data");
		
			return retVal;
		}         
		#endregion
	}
}
