/*
 * Base entity for one UserChallengeItem row. Typed nullable properties read and write the current
 * row through the esEntity getters and setters, and they raise PropertyChanged only when a setter
 * reports a change. Loading by key uses either dynamic SQL or the stored procedure named in the
 * metadata, chosen by the connection's access type or by an explicit argument. SetProperty lets
 * callers set fields by name from strings or typed values, and it sends strings through the nested
 * esStrings converters.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserChallengeItem : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Re-exposes the metadata column name constants on the entity type.
		/// </summary>
		public class ColumnNames : UserChallengeItemMetadata.ColumnNames { }
		[System.CLSCompliant(false)]
		protected internal User _UpToUserByUserId;

		[NonSerialized]
		private esUserChallengeItem.esStrings esstrings;

		#region " Query Logic "
		/// <summary>
		/// Returns null here, and LoadByPrimaryKeyDynamic calls Where on the result, so the dynamic
		/// load path works only when a derived class overrides this.
		/// </summary>
		protected virtual esUserChallengeItemQuery GetDynamicQuery()
		{
			return null;
		}
		#endregion

		#region " Constructors "
		public esUserChallengeItem()
		{
		}

		public esUserChallengeItem(DataRow row)
			: base(row)
		{
		}
		#endregion

		#region " LoadBy Methods "
		/// <summary>
		/// Picks the path from the connection's SqlAccessType: DynamicSQL builds a query, and any
		/// other value calls the load-by-key stored procedure. Returns whether a row was loaded.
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
		/// Same as the other overload, but the caller chooses the access type instead of the
		/// connection.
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

		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esUserChallengeItemQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}

		/// <summary>
		/// Passes the key as parameter "Id" to the procedure name held in es.spLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			return this.Load(esQueryType.StoredProcedure, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion

		#region " Properties "
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

        public override void SetProperties(IDictionary values)
        {
            foreach (string propertyName in values.Keys)
            {
                this.SetProperty(propertyName, values[propertyName]);
            }
        }

        /// <summary>
        /// Adds a new row first when the entity is empty. Names found in the metadata are set
        /// through the typed properties. Null or string values go through str, so "42" for
        /// QuestionId becomes 42 and "" becomes null. Other values are assigned only when their
        /// runtime type name matches exactly, so a long 42 for QuestionId is ignored, and so is any
        /// non-null, non-string Answer. Names that exist only as table columns are written straight
        /// into the row, and any other name throws.
        /// </summary>
        public override void SetProperty(string name, object value)
        {
            if (this.Row == null) this.AddNew();

            esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
            if (col != null)
            {
                if (value == null || value.GetType().ToString() == "System.String")
                {
                    // Use the strongly typed property
                    switch (name)
                    {
                        case "Id": this.str.Id = (string)value; break;
                        case "UserId": this.str.UserId = (string)value; break;
						case "QuestionId": this.str.QuestionId = (string)value; break;
						case "Answer": this.str.Answer = (string)value; break;
						default: break;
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
                        	
						case "UserId":
                            			
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.UserId = (System.Guid?)value; 
							break;
						
						case "QuestionId":
							 
							if (value == null || value.GetType().ToString() == "System.Int32")
								this.QuestionId = (int?)value; 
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
		
		
		public virtual System.Guid? Id
		{
			get
			{
				return base.GetSystemGuid(UserChallengeItemMetadata.ColumnNames.Id);
			}
			
			set
			{
				if(base.SetSystemGuid(UserChallengeItemMetadata.ColumnNames.Id, value))
					this.OnPropertyChanged("Id");
			}
		}
		
		public virtual System.Guid? UserId
		{
			get
			{
				return base.GetSystemGuid(UserChallengeItemMetadata.ColumnNames.UserId);
			}
			
			set
			{
				// Only on a real change: drop the cached User and notify both UpToUserByUserId and
				// UserId, so bound views refresh the related user as well.
				if(base.SetSystemGuid(UserChallengeItemMetadata.ColumnNames.UserId, value))
				{
					this._UpToUserByUserId = null;
					this.OnPropertyChanged("UpToUserByUserId");
					this.OnPropertyChanged("UserId");
				}
			}
		}
		
		public virtual int? QuestionId
		{
			get
			{
				return base.GetSystemInt32(UserChallengeItemMetadata.ColumnNames.QuestionId);
			}
			
			set
			{
				if(base.SetSystemInt32(UserChallengeItemMetadata.ColumnNames.QuestionId, value))
					this.OnPropertyChanged("QuestionId");
			}
		}
		
		public virtual string Answer
		{
			get
			{
				return base.GetSystemString(UserChallengeItemMetadata.ColumnNames.Answer);
			}
			
			set
			{
				if(base.SetSystemString(UserChallengeItemMetadata.ColumnNames.Answer, value))
					this.OnPropertyChanged("Answer");
			}
		}
		/// <summary>
		/// String view of the entity's fields, built on first use and reused afterwards.
		/// </summary>
		[BrowsableAttribute( false )]
		public esUserChallengeItem.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esUserChallengeItem.esStrings(this);
				}
				return esstrings;
			}
		}
		#endregion

		#region " Query Logic "		
		/// <summary>
		/// Points the query's load callback at this entity and gives the query the entity's
		/// connection, so results populate this object.
		/// </summary>
		protected void InitQuery(esUserChallengeItemQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = this.Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool val = this.PopulateEntity(table);
			if (this.RowCount > 1)
			{
				throw new Exception("esUserChallengeItem can only hold one record of data");
			}
		    return val;
		}
		
		#endregion

		#region " Strings "
		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esUserChallengeItem entity)
			{
				this.entity = entity;
			}
			
			public System.String Id
			{
				get
				{
					System.Guid? data = entity.Id;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// A malformed GUID string makes the Guid constructor throw FormatException.
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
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
						entity.UserId = new System.Guid(value);
				}
			}
			
			public System.String QuestionId
			{
				get
				{
					System.Int32? data = entity.QuestionId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToInt32 throws FormatException for non-numeric text and
					// OverflowException for values outside the Int32 range.
					if(value == null || value.Length == 0)
						entity.QuestionId = null;
					else
						entity.QuestionId = System.Convert.ToInt32(value);
				}
			}
			
			public System.String Answer
			{
				get
				{
					System.String data = entity.Answer;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0)
						entity.Answer = null;
					else
						entity.Answer = value;
				}
			}
			private esUserChallengeItem entity;
		}
		#endregion 
		
	}
}
