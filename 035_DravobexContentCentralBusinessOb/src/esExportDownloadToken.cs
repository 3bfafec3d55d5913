/*
 * Base entity for one ExportDownloadToken row. Typed nullable properties read and write the row
 * through the inherited Get and Set helpers, and raise PropertyChanged when a Set call reports
 * true. The nested esStrings wrapper exposes the same values as text and parses text back.
 * SetProperty and SetProperties send untyped values to one view or the other. A load by key takes
 * the dynamic query or the stored procedure depending on the connection's access type.
 * OnQueryLoaded rejects any result with more than one row.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
		
	abstract public class esExportDownloadToken : esEntity, INotifyPropertyChanged
	{
		/// <summary>
		/// Returns null here. LoadByPrimaryKeyDynamic calls Where on the result without a null
		/// check, so the dynamic path needs a subclass override that returns a query.
		/// </summary>
		virtual protected esExportDownloadTokenQuery GetDynamicQuery()
		{
			return null;
		}

        public esExportDownloadToken()
		{
		}
	
        public esExportDownloadToken(System.Data.DataRow row)
			: base(row)
		{
		}

        #region LoadByPrimaryKey
        /// <summary>
        /// Loads an entity by it's primary key. If SqlAccessType is set to 
        /// esSqlAccessType.DynamicSQL then this method uses a dynamic query to 
        ///	retrieve the record. Otherwise, it invokes the stored procedure.
        /// </summary>
    	/// <param name="token"></param>
		/// <returns>True if the loaded succeeded but does not mean a record was returned, call es.EOF to check it a
		///	record was returned or not.</returns>
        public virtual bool LoadByPrimaryKey(System.Guid token)
        {

            // The connection's SqlAccessType picks the path; any value other than DynamicSQL takes
            // the stored-procedure path.
            if(base.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
                return LoadByPrimaryKeyDynamic(token);
             else
                return LoadByPrimaryKeyStoredProcedure(token);
		}

        /// <summary>
        /// Loads an entity by it's primary key. If sqlAccessType is set to 
        /// esSqlAccessType.DynamicSQL then this method uses a dynamic query to 
        /// retrieve the record. Otherwise, it invokes the stored procedure 
        /// specified.
        /// </summary>
		/// <param name="sqlAccessType">Enum override if es.defaultSqlAccessType is set to the wrong value.</param>
    	/// <param name="token"></param>
		/// <returns>True if the loaded succeeded but does not mean a record was returned, call es.EOF to check it a record was returned or not.</returns>
        public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid token)
        {
			// Same choice as the other overload, but driven by the caller's value rather than the
			// connection's setting.
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
                return LoadByPrimaryKeyDynamic(token);
            else
                return LoadByPrimaryKeyStoredProcedure(token);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid token)
		{
            esExportDownloadTokenQuery query = this.GetDynamicQuery();
            // Filters on Token equality, and the result of the query's Load is returned unchanged.
            query.Where(query.Token == token);
			return query.Load();
		}

		private bool LoadByPrimaryKeyStoredProcedure(System.Guid token)
		{
			esParameters parms = new esParameters();
			// Passes the key as a parameter named "Token" to the procedure name read from
			// es.spLoadByPrimaryKey.
			parms.Add("Token", token);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);	
		}
		#endregion	
	
		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			// Skips raising the event when no handler is subscribed.
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion

		
		#region SetProperties
		/// <summary>
		/// Applies each key in turn through SetProperty. An unknown key throws partway through, and
		/// the keys already applied stay set.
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
		/// <summary>
		/// Creates a row with AddNew first if the entity has none. A name found in the column
		/// metadata is routed by value. Null or a string goes through the str wrapper, which parses
		/// text. Any other value is assigned only when its runtime type matches the column exactly,
		/// so an Int32 passed for Token, or any non-string FileName, is ignored without error.
		/// </summary>
		public override void SetProperty(string name, object value)
		{
			if (this.Row == null) this.AddNew();

            esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);    

			if (col != null)
			{
				// Null is sent here too, because each str setter turns null or "" into a cleared
				// value. For example, SetProperty("UserId", "") sets UserId to null.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					// Use the strongly typed property
					switch (name)
					{				
                        case "Token": this.str.Token = (string)value; break;							
                        case "UserId": this.str.UserId = (string)value; break;							
                        case "FileName": this.str.FileName = (string)value; break;							
                        case "CreatedUtc": this.str.CreatedUtc = (string)value; break;							
                        case "ExpiresUtc": this.str.ExpiresUtc = (string)value; break;							
						default: break;
					}
				}
				else
				{
					switch (name)
					{
					    case "Token":					
							// Compares full type names, so only a boxed Guid passes; any other
							// type leaves Token unchanged.
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Token = (System.Guid?)value;					
							break;							
						case "UserId":					
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Guid?)value;					
							break;							
                        case "CreatedUtc":					
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.CreatedUtc = (System.DateTime?)value;					
							break;							
                        case "ExpiresUtc":					
							if (value == null || value.GetType().ToString() == "System.DateTime")
								this.ExpiresUtc = (System.DateTime?)value;					
							break;							
						default:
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
        /// The getter reads by the ColumnNames key. The setter raises PropertyChanged with the
        /// PropertyNames key, and only when SetSystemGuid returns true.
        /// </summary>
        public virtual System.Guid? Token
        {
	        get	            
            {
	            return this.GetSystemGuid(ExportDownloadTokenMetadata.ColumnNames.Token);
	        }
	        
	        set
            {			
			    if(this.SetSystemGuid(ExportDownloadTokenMetadata.ColumnNames.Token, value) )
                {
                    if (this.PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(ExportDownloadTokenMetadata.PropertyNames.Token));
                    }
                }
            }
        }
        
        public virtual System.Guid? UserId
        {
	        get	            
            {
	            return this.GetSystemGuid(ExportDownloadTokenMetadata.ColumnNames.UserId);
	        }
	        
	        set
            {			
			    if(this.SetSystemGuid(ExportDownloadTokenMetadata.ColumnNames.UserId, value) )
                {
                    if (this.PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(ExportDownloadTokenMetadata.PropertyNames.UserId));
                    }
                }
            }
        }
        
        public virtual System.String FileName
        {
	        get	            
            {
	            return this.GetSystemString(ExportDownloadTokenMetadata.ColumnNames.FileName);
	        }
	        
	        set
            {			
			    if(this.SetSystemString(ExportDownloadTokenMetadata.ColumnNames.FileName, value) )
                {
                    if (this.PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(ExportDownloadTokenMetadata.PropertyNames.FileName));
                    }
                }
            }
        }
        
        public virtual System.DateTime? CreatedUtc
        {
	        get	            
            {
	            return this.GetSystemDateTime(ExportDownloadTokenMetadata.ColumnNames.CreatedUtc);
	        }
	        
	        set
            {			
			    if(this.SetSystemDateTime(ExportDownloadTokenMetadata.ColumnNames.CreatedUtc, value) )
                {
                    if (this.PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(ExportDownloadTokenMetadata.PropertyNames.CreatedUtc));
                    }
                }
            }
        }
        
        public virtual System.DateTime? ExpiresUtc
        {
	        get	            
            {
	            return this.GetSystemDateTime(ExportDownloadTokenMetadata.ColumnNames.ExpiresUtc);
	        }
	        
	        set
            {			
			    if(this.SetSystemDateTime(ExportDownloadTokenMetadata.ColumnNames.ExpiresUtc, value) )
                {
                    if (this.PropertyChanged != null)
                    {
                        this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(ExportDownloadTokenMetadata.PropertyNames.ExpiresUtc));
                    }
                }
            }
        }
		
		/// <summary>
		/// Browsable(false) hides it from designers. The wrapper is created on first access and
		/// reused after that.
		/// </summary>
		[BrowsableAttribute( false )]
		public esExportDownloadToken.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esExportDownloadToken.esStrings(this);
				}
				return esstrings;
			}
		}

        /// <summary>
        /// Not serialized, so after deserialization it is null and str builds a new wrapper on its
        /// next access.
        /// </summary>
        [NonSerializedAttribute] 
		private esExportDownloadToken.esStrings esstrings;

		#region String Properties
		
		
		/// <summary>
		/// Text view of the entity, bound to the entity given to its constructor. Reads turn null
		/// into String.Empty, and writes turn null or String.Empty into null.
		/// </summary>
		[Serializable]
		sealed public class esStrings
		{
			public esStrings(esExportDownloadToken entity)
			{
				this.entity = entity;
			}
			
	
			public System.String Token
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Token;
					return data == null ? String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value == String.Empty)
					{
						entity.Token = null;
					}
					else
					{
						// new Guid(value) throws FormatException for text that is not a Guid, and
						// Token keeps its old value.
						entity.Token = new System.Guid(value);
					}
				}
			}
			
	
			public System.String UserId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.UserId;
					return data == null ? String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value == String.Empty)
					{
						entity.UserId = null;
					}
					else
					{
						entity.UserId = new System.Guid(value);
					}
				}
			}
			
	
			public System.String FileName
			{
				get
				{
					System.String data = entity.FileName;
					return data == null ? String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value == String.Empty)
					{
						entity.FileName = null;
					}
					else
					{
						entity.FileName = value;
					}
				}
			}
			
	
			public System.String CreatedUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.CreatedUtc;
					// Nullable DateTime ToString formats with the current culture, and
					// Convert.ToDateTime parses with it too. Text therefore round-trips only under
					// the same culture.
					return data == null ? String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value == String.Empty)
					{
						entity.CreatedUtc = null;
					}
					else
					{
						// Convert.ToDateTime throws FormatException for text it cannot parse, and
						// CreatedUtc keeps its old value.
						entity.CreatedUtc = Convert.ToDateTime(value);
					}
				}
			}
			
	
			public System.String ExpiresUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.ExpiresUtc;
					return data == null ? String.Empty : data.ToString();
				}
				
				set
				{
					if (value == null || value == String.Empty)
					{
						entity.ExpiresUtc = null;
					}
					else
					{
						entity.ExpiresUtc = Convert.ToDateTime(value);
					}
				}
			}
			

			private esExportDownloadToken entity;
		}
		#endregion
		
	
		#region Query Logic
		
		/// <summary>
		/// Points the query's load callback at OnQueryLoaded and gives it this entity's connection,
		/// so loaded rows fill this entity.
		/// </summary>
		protected void InitQuery(esExportDownloadTokenQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The check comes after population, so a two-row result fills the entity and then
			// throws.
			bool retVal = this.PopulateEntity(table);
			
			if (this.RowCount > 1)
			{
				throw new Exception("esExportDownloadToken can only hold one record of data");
			}
			
			return retVal;
		}
        #endregion
	}
}
