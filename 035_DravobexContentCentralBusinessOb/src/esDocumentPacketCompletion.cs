/*
 * Base entity for a single DocumentPacketCompletion row. It exposes typed nullable properties over
 * the DataRow, a string view of those properties through str, and property assignment by name.
 * Setters raise PropertyChanged only when the base setter reports a change. None of them clears a
 * related-entity cache. Query results come in through OnQueryLoaded, which refuses more than one
 * row. SetProperty parses strings and null through str and accepts other values only when their
 * exact type matches the column.
 */
using System;
using System.Data;
using System.Collections;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'DocumentPacketCompletion' table
	/// </summary>
	[Serializable]
	public abstract class esDocumentPacketCompletion : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Brings the metadata's column-name constants in under this type, so callers can write
		/// esDocumentPacketCompletion.ColumnNames.
		/// </summary>
		public class ColumnNames : DocumentPacketCompletionMetadata.ColumnNames { }
		#region Custom Extended Functions
		
		/// <summary>
		/// Returns null unless a subclass overrides it. Nothing in this class calls it.
		/// </summary>
		protected virtual esDocumentPacketCompletionQuery GetDynamicQuery() 
		{
			return null;
		}
		
		#endregion Custom Extended Functions

		public esDocumentPacketCompletion()
		{
		}

		public esDocumentPacketCompletion(DataRow row)
			: base(row)
		{
		}

	    #region Properties


		#region PrimaryKey

		/// <summary>
		/// DocumentId sits in the PrimaryKey region. Its setter raises PropertyChanged only when
		/// the base setter reports a change.
		/// </summary>
		public virtual System.Nullable<System.Guid> DocumentId
		{
			get
			{
				return base.GetSystemGuid(DocumentPacketCompletionMetadata.ColumnNames.DocumentId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocumentPacketCompletionMetadata.ColumnNames.DocumentId, value))
				{
					this.OnPropertyChanged(DocumentPacketCompletionMetadata.ColumnNames.DocumentId);
				}
			}
		}
		
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		
		protected void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
		
		public virtual System.Nullable<System.Guid> PacketTemplateId
		{
			get
			{
				return base.GetSystemGuid(DocumentPacketCompletionMetadata.ColumnNames.PacketTemplateId);
			}
			
			set
			{
				if(base.SetSystemGuid(DocumentPacketCompletionMetadata.ColumnNames.PacketTemplateId, value))
				{
					this.OnPropertyChanged(DocumentPacketCompletionMetadata.ColumnNames.PacketTemplateId);
				}
			}
		}
		
		public virtual System.String CompletionType
		{
			get
			{
				return base.GetSystemString(DocumentPacketCompletionMetadata.ColumnNames.CompletionType);
			}
			
			set
			{
				if(base.SetSystemString(DocumentPacketCompletionMetadata.ColumnNames.CompletionType, value))
				{
					this.OnPropertyChanged(DocumentPacketCompletionMetadata.ColumnNames.CompletionType);
				}
			}
		}
		#endregion

		#region String Properties

		/// <summary>
		/// Created on first use and hidden from designers. The backing field is not serialized, so
		/// it is rebuilt after deserialization.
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

			
		[Serializable]
		public sealed class esStrings
		{
			/// <summary>
			/// Binds the string view to one entity. Getters return "" for null, and setters store
			/// null for null or "".
			/// </summary>
			public esStrings(esDocumentPacketCompletion entity)
			{
				this.entity = entity;
			}
			
			public System.String DocumentId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocumentId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// Text that is not a GUID throws FormatException from the Guid constructor.
					entity.DocumentId = (value == null || value == System.String.Empty) ? (System.Nullable<System.Guid>)null : new System.Guid(value);
				}
			}
			
			public System.String PacketTemplateId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.PacketTemplateId;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					entity.PacketTemplateId = (value == null || value == System.String.Empty) ? (System.Nullable<System.Guid>)null : new System.Guid(value);
				}
			}
			
			public System.String CompletionType
			{
				get
				{
					System.String data = entity.CompletionType;
					return data == null ? System.String.Empty : System.Convert.ToString(data);
				}
				
				set
				{
					// An empty string becomes null before it is stored.
					entity.CompletionType = (value == null || value == System.String.Empty) ? (System.String)null : System.Convert.ToString(value);
				}
			}
			
			private esDocumentPacketCompletion entity;
		}
		#endregion

		#region Advanced Persistence
		/// <summary>
		/// Called internally. You should not make use of this function.
		/// </summary>		
		protected void InitQuery(esDocumentPacketCompletionQuery query)
		{
			// Sends query results to OnQueryLoaded and runs the query on this entity's connection.
			query.OnLoadDelegate = new esDynamicQuery.QueryLoadedDelegate(this.OnQueryLoaded);
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		/// <summary>
		/// Called internally. You should not make use of this function.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		protected bool OnQueryLoaded(DataTable table)
		{
			// The entity is populated before the count check, so a multi-row result fills it and
			// then throws.
			bool retVal = this.PopulateEntity(table);			
			if(this.RowCount > 1)
			{
				throw new Exception("esDocumentPacketCompletion can only hold one record of data");
			}
			return retVal;
		}
		
		#endregion
		
		[NonSerialized]
		private esStrings esstrings;
		
		#region Setting Protected Column Variables... to allow cascading updates
		
		public override void SetProperties(IDictionary values)
		{
			foreach (string propertyName in values.Keys)
			{
				this.SetProperty(propertyName, values[propertyName]);
			}
		}
		
		public override void SetProperty(string name, object value)
		{
			// Starts a new row when none exists, so SetProperty on an empty entity creates a
			// record.
			if (this.Row == null)
				this.AddNew();
			EntitySpaces.Interfaces.esColumnMetadata col = base.Meta.Columns.FindByPropertyName(name);
			if (col != null)
			{
				// Null and strings go through the str converters. For example,
				// SetProperty("PacketTemplateId", "x") throws FormatException, and null clears the
				// value.
				if (value == null || value.GetType().ToString() == "System.String")
				{
					switch (name)
					{
						case "DocumentId": this.str.DocumentId = (System.String)value; break;
						
						case "PacketTemplateId": this.str.PacketTemplateId = (System.String)value; break;
						
						case "CompletionType": this.str.CompletionType = (System.String)value; break;
						
						default:
							break;
					}
				}
				else
				{
					// CompletionType has no case here, so a non-string value for it is ignored.
					// Guid columns accept only values whose type name is exactly System.Guid.
					switch (name)
					{
						case "DocumentId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.DocumentId = (System.Nullable<System.Guid>)value;
							break;
						
						case "PacketTemplateId":
							if (value == null || value.GetType().ToString() == "System.Guid")
								this.PacketTemplateId = (System.Nullable<System.Guid>)value;
							break;
						
						default:
							break;
					}
				}
			}
			else
			{
				// Names not in the metadata are written straight to the DataRow if the table has
				// such a column. Otherwise an exception is thrown.
				if(this.Row.Table.Columns.Contains(name))
				    this.Row[name] = value;
				else
			  	    throw new Exception("SetProperty Error: '" + name + "' not found");
			}
		}
		#endregion
	}
}
