/*
 * Base entity for one MessageTemplateGroup row, holding three Guid columns (Id, MessageTemplateId
 * and GroupId) keyed by MessageTemplateGroupMetadata names. A row is loaded by primary key, either
 * through a dynamic query or through the stored procedure named in es, and OnQueryLoaded rejects
 * results with more than one row. Values can be set through the typed Guid properties, through the
 * str wrapper that converts to and from text, or by name through SetProperty. Changing a foreign
 * key clears its cached related object and raises change notifications for both.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Collections;
using System.ComponentModel;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esMessageTemplateGroup : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Puts this entity into coll through the collection's AttachEntity.
		/// </summary>
		public void AddTo(MessageTemplateGroupCollection coll)
		{
			coll.AttachEntity(this);
		}

		/// <summary>
		/// Returns null here. The dynamic-SQL load path calls Where on the result, so a derived
		/// class must override this before LoadByPrimaryKeyDynamic can run.
		/// </summary>
		virtual protected esMessageTemplateGroupQuery GetDynamicQuery()
		{
			return null;
		}

		#region UpToGroupByGroupId
		/// <summary>
		/// Cached related Group; the GroupId setter clears it when the key changes.
		/// </summary>
		[CLSCompliant(false)]
		internal protected Group _UpToGroupByGroupId;
		#endregion

				
		#region UpToMessageTemplateByMessageTemplateId
		/// <summary>
		/// Cached related MessageTemplate; the MessageTemplateId setter clears it when the key
		/// changes.
		/// </summary>
		[CLSCompliant(false)]
		internal protected MessageTemplate _UpToMessageTemplateByMessageTemplateId;
		#endregion

		
		public esMessageTemplateGroup()
		{

		}
	
		public esMessageTemplateGroup(DataRow row)
			: base(row)
		{

		}
		
		#region LoadByPrimaryKey
		
		/// <summary>
		/// Chooses the load path from the connection's SqlAccessType: DynamicSQL builds a query
		/// filtered on Id, and any other value uses the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid id)
		{
			if (this.es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
						
		}
		
		/// <summary>
		/// Same as the overload above, but the caller picks the access type instead of the
		/// connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid id)
		{
			if (sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(id);
			else
				return LoadByPrimaryKeyStoredProcedure(id);
		}
		
		private bool LoadByPrimaryKeyDynamic(System.Guid id)
		{
			esMessageTemplateGroupQuery query = this.GetDynamicQuery();
			query.Where(query.Id == id);
			return query.Load();
		}
		
		/// <summary>
		/// Passes id as parameter Id to the procedure named by es.spLoadByPrimaryKey.
		/// </summary>
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid id)
		{
			esParameters parms = new esParameters();
			parms.Add("Id",id);
			return base.Load(esQueryType.ByPrimaryKey, this.es.spLoadByPrimaryKey, parms);
		}
		#endregion

		#region Properties	
		
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
			
		/// <summary>
		/// Applies each key through SetProperty in enumeration order. An unknown key throws partway
		/// through, after the earlier keys have already been applied.
		/// </summary>
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}

		/// <summary>
		/// Creates a row first if none exists. For a name found in metadata, a null or string value
		/// goes to the matching str setter: an empty string clears the field, and malformed text
		/// throws FormatException. A Guid value goes to the typed property, and a value of any
		/// other type is ignored. A name not in metadata is written straight to the row if the
		/// table has that column; otherwise an exception is thrown. For example,
		/// SetProperty("GroupId", "") sets GroupId to null.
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
						case "Id":					this.str.Id = (string)value; break;					
						case "MessageTemplateId":					this.str.MessageTemplateId = (string)value; break;					
						case "GroupId":					this.str.GroupId = (string)value; break;		
            			default:
							break;
					}
				}
				else
				{	
					switch (name)
					{		
						case "Id":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.Id = (System.Nullable<System.Guid>)value;
							break;					
						case "MessageTemplateId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.MessageTemplateId = (System.Nullable<System.Guid>)value;
							break;					
						case "GroupId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.GroupId = (System.Nullable<System.Guid>)value;
							break;			
						default:
							break;
					}
				}
			}
			else
			{
				if (this.Row.Table.Columns.Contains(name))
				{
					this.Row[name] = value;
				}
				else
				{
					throw new Exception("SetProperty Error: '" + name + "' not found");
				}
			}
		}
		
		virtual public System.Nullable<System.Guid> Id
		{
			get
			{
				return base.GetSystemGuid(MessageTemplateGroupMetadata.ColumnNames.Id);
			}
			
			set
			{
				// PropertyChanged fires only when SetSystemGuid returns true.
				if(base.SetSystemGuid(MessageTemplateGroupMetadata.ColumnNames.Id, value))
				{
					OnPropertyChanged("Id");
				}
			}
		}
		
		virtual public System.Nullable<System.Guid> MessageTemplateId
		{
			get
			{
				return base.GetSystemGuid(MessageTemplateGroupMetadata.ColumnNames.MessageTemplateId);
			}
			
			set
			{
				// When the key changes, the cached MessageTemplate is dropped so it is not reused
				// for the old key, and listeners are told about both the navigation property and
				// the key.
				if(base.SetSystemGuid(MessageTemplateGroupMetadata.ColumnNames.MessageTemplateId, value))
				{
					this._UpToMessageTemplateByMessageTemplateId = null;
					this.OnPropertyChanged("UpToMessageTemplateByMessageTemplateId");
					OnPropertyChanged("MessageTemplateId");
				}
			}
		}
		
		virtual public System.Nullable<System.Guid> GroupId
		{
			get
			{
				return base.GetSystemGuid(MessageTemplateGroupMetadata.ColumnNames.GroupId);
			}
			
			set
			{
				if(base.SetSystemGuid(MessageTemplateGroupMetadata.ColumnNames.GroupId, value))
				{
					this._UpToGroupByGroupId = null;
					this.OnPropertyChanged("UpToGroupByGroupId");
					OnPropertyChanged("GroupId");
				}
			}
		}		
		
		/// <summary>
		/// Text view of this entity, created lazily. It is rebuilt after deserialization because
		/// its backing field is NonSerialized.
		/// </summary>
		[BrowsableAttribute( false )]
		public esMessageTemplateGroup.esStrings str
		{
			get
			{
				if (esstrings == null)
				{
					esstrings = new esMessageTemplateGroup.esStrings(this);
				}
				return esstrings;
			}
		}
		
		#endregion

	
		#region Query Logic
		/// <summary>
		/// Makes a query load into this entity through OnQueryLoaded and use this entity's
		/// connection.
		/// </summary>
		protected void InitQuery(esMessageTemplateGroupQuery query)
		{
			query.OnLoadDelegate = this.OnQueryLoaded;
			query.es.Connection = this.Connection;
		}
		
		[DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			bool retVal = this.PopulateEntity(table);

			if (this.RowCount > 1)
			{
				throw new Exception("esMessageTemplateGroup can only hold one record of data");
			}

			return retVal;
		}
		#endregion


		[Serializable]
		public sealed class esStrings
		{
			public esStrings(esMessageTemplateGroup entity)
			{
				this.entity = entity;
			}
			
			/// <summary>
			/// The getter returns empty text for null, otherwise the Guid's string form. The setter
			/// turns null or empty text into null and parses anything else with the Guid
			/// constructor, which throws FormatException on bad text.
			/// </summary>
			public System.String Id
			{
				get
				{
					System.Nullable<System.Guid> data = entity.Id;
					return (data == null) ? String.Empty : Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.Id = null;
					else
					{
						entity.Id = new System.Guid(value);
					}
				}
			}
			
			public System.String MessageTemplateId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.MessageTemplateId;
					return (data == null) ? String.Empty : Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.MessageTemplateId = null;
					else
					{
						entity.MessageTemplateId = new System.Guid(value);
					}
				}
			}
			
			public System.String GroupId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.GroupId;
					return (data == null) ? String.Empty : Convert.ToString(data);
				}
				set
				{
					if(value == null || value.Length == 0)
						entity.GroupId = null;
					else
					{
						entity.GroupId = new System.Guid(value);
					}
				}
			}
			
			private esMessageTemplateGroup entity;
		}
		
		[NonSerialized]
		private esStrings esstrings = null;
	}
}
