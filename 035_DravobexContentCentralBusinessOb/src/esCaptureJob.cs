/*
 * Holds one capture-job record in an EntitySpaces entity and exposes each column as a typed,
 * mostly nullable property that reads and writes the underlying DataRow through the esEntity base.
 * Setters raise PropertyChanged only when the base reports that the stored value changed. Setters
 * of foreign-key columns also drop the related DocType or DocTypeField reference held beside that
 * key. The nested esStrings view offers the same columns as text: it turns empty input into null
 * and parses the rest into Guid, bool, int or DateTime. SetProperty sends name/value pairs to the
 * typed or text setters. Loading by primary key runs either a dynamic query, whose result table
 * arrives through OnQueryLoaded, or a stored procedure, and the entity throws if it ends up
 * holding more than one row.
 */
using System;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract serializable base for a single capture-job row. Every column property is virtual,
	/// so a derived class can wrap any of them, and change notification comes from the
	/// PropertyChanged event declared near the end of the class.
	/// </summary>
	[Serializable]
	public abstract class esCaptureJob : esEntity, System.ComponentModel.INotifyPropertyChanged
	{
	/// <summary>
	/// Related DocType held alongside the DocTypeId column. The DocTypeId setter nulls it whenever
	/// the key actually changes, so a held object never stays paired with a key it no longer
	/// matches.
	/// </summary>
	[CLSCompliant(false)]
	protected internal DocType _UpToDocTypeByDocTypeId;
	/// <summary>
	/// This and the eleven fields after it each hold a DocTypeField paired with one
	/// Email...DocTypeFieldId column, and each such column setter nulls only its own field on a
	/// change. EmailUniqueIdDocTypeFieldId and EmailContentTypeDocTypeFieldId have no paired field
	/// here.
	/// </summary>
	[CLSCompliant(false)]
	protected internal DocTypeField _UpToDocTypeFieldByEmailFromDocTypeFieldId;
	[CLSCompliant(false)]
	protected internal DocTypeField _UpToDocTypeFieldByEmailFromAddressDocTypeFieldId;
	/// <summary>
	/// Pairing is by name with EmailDateTimeDocTypeFieldId, not by declaration order; the fields
	/// here are listed in a different order from the properties.
	/// </summary>
	[CLSCompliant(false)]
	protected internal DocTypeField _UpToDocTypeFieldByEmailDateTimeDocTypeFieldId;
	[CLSCompliant(false)]
	protected internal DocTypeField _UpToDocTypeFieldByEmailBodyDocTypeFieldId;
	[CLSCompliant(false)]
	protected internal DocTypeField _UpToDocTypeFieldByEmailFromNameDocTypeFieldId;
	[CLSCompliant(false)]
	protected internal DocTypeField _UpToDocTypeFieldByEmailToDocTypeFieldId;
	[CLSCompliant(false)]
	protected internal DocTypeField _UpToDocTypeFieldByEmailToAddressDocTypeFieldId;
	[CLSCompliant(false)]
	protected internal DocTypeField _UpToDocTypeFieldByEmailToNameDocTypeFieldId;
	[CLSCompliant(false)]
	protected internal DocTypeField _UpToDocTypeFieldByEmailCcDocTypeFieldId;
	[CLSCompliant(false)]
	protected internal DocTypeField _UpToDocTypeFieldByEmailCcAddressDocTypeFieldId;
	[CLSCompliant(false)]
	protected internal DocTypeField _UpToDocTypeFieldByEmailCcNameDocTypeFieldId;
	/// <summary>
	/// Paired with EmailSubjectDocTypeFieldId; that setter clears it before raising its two
	/// notifications.
	/// </summary>
	[CLSCompliant(false)]
	protected internal DocTypeField _UpToDocTypeFieldByEmailSubjectDocTypeFieldId;



		#region esDefault and dynamic query get methods
	
		/// <summary>
		/// In this base class the method yields no query. LoadByPrimaryKeyDynamic builds its WHERE
		/// clause on whatever this virtual call returns, so the dynamic load path relies on the
		/// query an override supplies.
		/// </summary>
		protected virtual esCaptureJobQuery GetDynamicQuery()
		{
			return null;
		}
		#endregion
		
		#region Constructors
		/// <summary>
		/// Creates an entity with no row yet. SetProperty calls AddNew when Row is still null, so a
		/// name/value assignment on a fresh instance first creates the row.
		/// </summary>
		public esCaptureJob() { }
		/// <summary>
		/// Wraps an existing DataRow, so every property getter and setter below works directly on
		/// that row's columns.
		/// </summary>
		public esCaptureJob(System.Data.DataRow row) : base(row) { }
		#endregion
		
		#region Individual Column Property Accessors
		
		/// <summary>
		/// Primary key column. Both LoadByPrimaryKey overloads match on this column, and the str
		/// view formats it with hyphens.
		/// </summary>
		public virtual System.Nullable<System.Guid> Id
		{
			get
			{
				// The column is looked up by this literal name, so the string must match the
				// column name exactly. Renaming the property alone leaves the mapping intact, but
				// renaming the string breaks it.
				return base.GetSystemGuid("Id");
			}
			
			set
			{
				// The base setter returns true only when the stored value differs from the
				// incoming one. Assigning the same Guid twice therefore raises one notification
				// for the first assignment and none for the second.
				if(base.SetSystemGuid("Id", value))
				{
					OnPropertyChanged("Id");
				}
			}
		}
		
		/// <summary>
		/// Plain string column. A null here stays null; only the str view turns null into an empty
		/// string on read.
		/// </summary>
		public virtual string Name
		{
			get
			{
				return base.GetSystemString("Name");
			}
			
			set
			{
				if(base.SetSystemString("Name", value))
				{
					OnPropertyChanged("Name");
				}
			}
		}
		
		public virtual string InputSource
		{
			get
			{
				return base.GetSystemString("InputSource");
			}
			
			set
			{
				if(base.SetSystemString("InputSource", value))
				{
					OnPropertyChanged("InputSource");
				}
			}
		}
		
		public virtual string DescriptorType
		{
			get
			{
				return base.GetSystemString("DescriptorType");
			}
			
			set
			{
				if(base.SetSystemString("DescriptorType", value))
				{
					OnPropertyChanged("DescriptorType");
				}
			}
		}
		
		public virtual string ProcessingType
		{
			get
			{
				return base.GetSystemString("ProcessingType");
			}
			
			set
			{
				if(base.SetSystemString("ProcessingType", value))
				{
					OnPropertyChanged("ProcessingType");
				}
			}
		}
		
		public virtual string Folder
		{
			get
			{
				return base.GetSystemString("Folder");
			}
			
			set
			{
				if(base.SetSystemString("Folder", value))
				{
					OnPropertyChanged("Folder");
				}
			}
		}
		
		/// <summary>
		/// The value is stored and returned as given. Nothing here converts it to UTC or checks its
		/// Kind, so callers must supply a UTC value themselves.
		/// </summary>
		public virtual System.Nullable<System.DateTime> LastImportTimeUtc
		{
			get
			{
				return base.GetSystemDateTime("LastImportTimeUtc");
			}
			
			set
			{
				if(base.SetSystemDateTime("LastImportTimeUtc", value))
				{
					OnPropertyChanged("LastImportTimeUtc");
				}
			}
		}
		
		public virtual string Description
		{
			get
			{
				return base.GetSystemString("Description");
			}
			
			set
			{
				if(base.SetSystemString("Description", value))
				{
					OnPropertyChanged("Description");
				}
			}
		}
		
		/// <summary>
		/// Nullable flag, so it has three states: null is distinct from false. The str view shows
		/// null as an empty string.
		/// </summary>
		public virtual System.Nullable<System.Boolean> NoDescriptorSkipCodingQueue
		{
			get
			{
				return base.GetSystemBoolean("NoDescriptorSkipCodingQueue");
			}
			
			set
			{
				if(base.SetSystemBoolean("NoDescriptorSkipCodingQueue", value))
				{
					OnPropertyChanged("NoDescriptorSkipCodingQueue");
				}
			}
		}
		
		/// <summary>
		/// Foreign key to a DocType row. Its setter does more than the plain columns because it
		/// must keep the held _UpToDocTypeByDocTypeId in step with the key.
		/// </summary>
		public virtual System.Nullable<System.Guid> DocTypeId
		{
			get
			{
				return base.GetSystemGuid("DocTypeId");
			}
			
			set
			{
				if(base.SetSystemGuid("DocTypeId", value))
				{
					// Drops the held DocType once the key has changed, so it can no longer be read
					// as the match for the new DocTypeId.
					if(_UpToDocTypeByDocTypeId != null)
					{
						_UpToDocTypeByDocTypeId = null;
					}
					// Raises the notification for the related-object name first, then for the key
					// itself, so listeners see both on every real key change and never on an
					// unchanged one.
					OnPropertyChanged("UpToDocTypeByDocTypeId");
					OnPropertyChanged("DocTypeId");
				}
			}
		}
		
		/// <summary>
		/// Three-state flag like the others: null, true or false, with null kept distinct in the
		/// row.
		/// </summary>
		public virtual System.Nullable<System.Boolean> Enabled
		{
			get
			{
				return base.GetSystemBoolean("Enabled");
			}
			
			set
			{
				if(base.SetSystemBoolean("Enabled", value))
				{
					OnPropertyChanged("Enabled");
				}
			}
		}
		
		public virtual System.Nullable<System.Boolean> ProcessSubfolders
		{
			get
			{
				return base.GetSystemBoolean("ProcessSubfolders");
			}
			
			set
			{
				if(base.SetSystemBoolean("ProcessSubfolders", value))
				{
					OnPropertyChanged("ProcessSubfolders");
				}
			}
		}
		
		public virtual string EmailServerType
		{
			get
			{
				return base.GetSystemString("EmailServerType");
			}
			
			set
			{
				if(base.SetSystemString("EmailServerType", value))
				{
					OnPropertyChanged("EmailServerType");
				}
			}
		}
		
		public virtual string EmailServerHostName
		{
			get
			{
				return base.GetSystemString("EmailServerHostName");
			}
			
			set
			{
				if(base.SetSystemString("EmailServerHostName", value))
				{
					OnPropertyChanged("EmailServerHostName");
				}
			}
		}
		
		public virtual string EmailServerUsername
		{
			get
			{
				return base.GetSystemString("EmailServerUsername");
			}
			
			set
			{
				if(base.SetSystemString("EmailServerUsername", value))
				{
					OnPropertyChanged("EmailServerUsername");
				}
			}
		}
		
		/// <summary>
		/// Text passes through unchanged in both directions; neither this property nor the str view
		/// transforms it.
		/// </summary>
		public virtual string EmailServerPassword
		{
			get
			{
				return base.GetSystemString("EmailServerPassword");
			}
			
			set
			{
				if(base.SetSystemString("EmailServerPassword", value))
				{
					OnPropertyChanged("EmailServerPassword");
				}
			}
		}
		
		/// <summary>
		/// Nullable port number. No range check is made here, so any Int32, including 0 or a
		/// negative value, is stored as given.
		/// </summary>
		public virtual System.Nullable<System.Int32> EmailServerPort
		{
			get
			{
				return base.GetSystemInt32("EmailServerPort");
			}
			
			set
			{
				if(base.SetSystemInt32("EmailServerPort", value))
				{
					OnPropertyChanged("EmailServerPort");
				}
			}
		}
		
		public virtual System.Nullable<System.Boolean> EmailServerPop3UseSpa
		{
			get
			{
				return base.GetSystemBoolean("EmailServerPop3UseSpa");
			}
			
			set
			{
				if(base.SetSystemBoolean("EmailServerPop3UseSpa", value))
				{
					OnPropertyChanged("EmailServerPop3UseSpa");
				}
			}
		}
		
		public virtual string EmailServerEncryption
		{
			get
			{
				return base.GetSystemString("EmailServerEncryption");
			}
			
			set
			{
				if(base.SetSystemString("EmailServerEncryption", value))
				{
					OnPropertyChanged("EmailServerEncryption");
				}
			}
		}
		
		/// <summary>
		/// Same key-and-held-reference pattern as DocTypeId: on a real change the paired
		/// _UpToDocTypeFieldByEmailFromDocTypeFieldId is nulled, then two notifications fire.
		/// </summary>
		public virtual System.Nullable<System.Guid> EmailFromDocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid("EmailFromDocTypeFieldId");
			}
			
			set
			{
				if(base.SetSystemGuid("EmailFromDocTypeFieldId", value))
				{
					// Nulls only this column's paired reference; the other eleven DocTypeField
					// references are left as they are.
					if(_UpToDocTypeFieldByEmailFromDocTypeFieldId != null)
					{
						_UpToDocTypeFieldByEmailFromDocTypeFieldId = null;
					}
					OnPropertyChanged("UpToDocTypeFieldByEmailFromDocTypeFieldId");
					OnPropertyChanged("EmailFromDocTypeFieldId");
				}
			}
		}
		
		public virtual System.Nullable<System.Guid> EmailFromAddressDocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid("EmailFromAddressDocTypeFieldId");
			}
			
			set
			{
				if(base.SetSystemGuid("EmailFromAddressDocTypeFieldId", value))
				{
					if(_UpToDocTypeFieldByEmailFromAddressDocTypeFieldId != null)
					{
						_UpToDocTypeFieldByEmailFromAddressDocTypeFieldId = null;
					}
					OnPropertyChanged("UpToDocTypeFieldByEmailFromAddressDocTypeFieldId");
					OnPropertyChanged("EmailFromAddressDocTypeFieldId");
				}
			}
		}
		
		public virtual System.Nullable<System.Guid> EmailFromNameDocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid("EmailFromNameDocTypeFieldId");
			}
			
			set
			{
				if(base.SetSystemGuid("EmailFromNameDocTypeFieldId", value))
				{
					if(_UpToDocTypeFieldByEmailFromNameDocTypeFieldId != null)
					{
						_UpToDocTypeFieldByEmailFromNameDocTypeFieldId = null;
					}
					OnPropertyChanged("UpToDocTypeFieldByEmailFromNameDocTypeFieldId");
					OnPropertyChanged("EmailFromNameDocTypeFieldId");
				}
			}
		}
		
		public virtual System.Nullable<System.Guid> EmailToDocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid("EmailToDocTypeFieldId");
			}
			
			set
			{
				if(base.SetSystemGuid("EmailToDocTypeFieldId", value))
				{
					if(_UpToDocTypeFieldByEmailToDocTypeFieldId != null)
					{
						_UpToDocTypeFieldByEmailToDocTypeFieldId = null;
					}
					OnPropertyChanged("UpToDocTypeFieldByEmailToDocTypeFieldId");
					OnPropertyChanged("EmailToDocTypeFieldId");
				}
			}
		}
		
		public virtual System.Nullable<System.Guid> EmailToAddressDocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid("EmailToAddressDocTypeFieldId");
			}
			
			set
			{
				if(base.SetSystemGuid("EmailToAddressDocTypeFieldId", value))
				{
					if(_UpToDocTypeFieldByEmailToAddressDocTypeFieldId != null)
					{
						_UpToDocTypeFieldByEmailToAddressDocTypeFieldId = null;
					}
					OnPropertyChanged("UpToDocTypeFieldByEmailToAddressDocTypeFieldId");
					OnPropertyChanged("EmailToAddressDocTypeFieldId");
				}
			}
		}
		
		public virtual System.Nullable<System.Guid> EmailToNameDocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid("EmailToNameDocTypeFieldId");
			}
			
			set
			{
				if(base.SetSystemGuid("EmailToNameDocTypeFieldId", value))
				{
					if(_UpToDocTypeFieldByEmailToNameDocTypeFieldId != null)
					{
						_UpToDocTypeFieldByEmailToNameDocTypeFieldId = null;
					}
					OnPropertyChanged("UpToDocTypeFieldByEmailToNameDocTypeFieldId");
					OnPropertyChanged("EmailToNameDocTypeFieldId");
				}
			}
		}
		
		public virtual System.Nullable<System.Guid> EmailCcDocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid("EmailCcDocTypeFieldId");
			}
			
			set
			{
				if(base.SetSystemGuid("EmailCcDocTypeFieldId", value))
				{
					if(_UpToDocTypeFieldByEmailCcDocTypeFieldId != null)
					{
						_UpToDocTypeFieldByEmailCcDocTypeFieldId = null;
					}
					OnPropertyChanged("UpToDocTypeFieldByEmailCcDocTypeFieldId");
					OnPropertyChanged("EmailCcDocTypeFieldId");
				}
			}
		}
		
		public virtual System.Nullable<System.Guid> EmailCcAddressDocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid("EmailCcAddressDocTypeFieldId");
			}
			
			set
			{
				if(base.SetSystemGuid("EmailCcAddressDocTypeFieldId", value))
				{
					if(_UpToDocTypeFieldByEmailCcAddressDocTypeFieldId != null)
					{
						_UpToDocTypeFieldByEmailCcAddressDocTypeFieldId = null;
					}
					OnPropertyChanged("UpToDocTypeFieldByEmailCcAddressDocTypeFieldId");
					OnPropertyChanged("EmailCcAddressDocTypeFieldId");
				}
			}
		}
		
		public virtual System.Nullable<System.Guid> EmailCcNameDocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid("EmailCcNameDocTypeFieldId");
			}
			
			set
			{
				if(base.SetSystemGuid("EmailCcNameDocTypeFieldId", value))
				{
					if(_UpToDocTypeFieldByEmailCcNameDocTypeFieldId != null)
					{
						_UpToDocTypeFieldByEmailCcNameDocTypeFieldId = null;
					}
					OnPropertyChanged("UpToDocTypeFieldByEmailCcNameDocTypeFieldId");
					OnPropertyChanged("EmailCcNameDocTypeFieldId");
				}
			}
		}
		
		public virtual System.Nullable<System.Guid> EmailSubjectDocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid("EmailSubjectDocTypeFieldId");
			}
			
			set
			{
				if(base.SetSystemGuid("EmailSubjectDocTypeFieldId", value))
				{
					if(_UpToDocTypeFieldByEmailSubjectDocTypeFieldId != null)
					{
						_UpToDocTypeFieldByEmailSubjectDocTypeFieldId = null;
					}
					OnPropertyChanged("UpToDocTypeFieldByEmailSubjectDocTypeFieldId");
					OnPropertyChanged("EmailSubjectDocTypeFieldId");
				}
			}
		}
		
		public virtual System.Nullable<System.Guid> EmailDateTimeDocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid("EmailDateTimeDocTypeFieldId");
			}
			
			set
			{
				if(base.SetSystemGuid("EmailDateTimeDocTypeFieldId", value))
				{
					if(_UpToDocTypeFieldByEmailDateTimeDocTypeFieldId != null)
					{
						_UpToDocTypeFieldByEmailDateTimeDocTypeFieldId = null;
					}
					OnPropertyChanged("UpToDocTypeFieldByEmailDateTimeDocTypeFieldId");
					OnPropertyChanged("EmailDateTimeDocTypeFieldId");
				}
			}
		}
		
		public virtual System.Nullable<System.Guid> EmailBodyDocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid("EmailBodyDocTypeFieldId");
			}
			
			set
			{
				if(base.SetSystemGuid("EmailBodyDocTypeFieldId", value))
				{
					if(_UpToDocTypeFieldByEmailBodyDocTypeFieldId != null)
					{
						_UpToDocTypeFieldByEmailBodyDocTypeFieldId = null;
					}
					OnPropertyChanged("UpToDocTypeFieldByEmailBodyDocTypeFieldId");
					OnPropertyChanged("EmailBodyDocTypeFieldId");
				}
			}
		}
		
		/// <summary>
		/// Free-text column with no value checking here; the str view maps an empty string to null.
		/// </summary>
		public virtual string EmailBodyPreferredFormat
		{
			get
			{
				return base.GetSystemString("EmailBodyPreferredFormat");
			}
			
			set
			{
				if(base.SetSystemString("EmailBodyPreferredFormat", value))
				{
					OnPropertyChanged("EmailBodyPreferredFormat");
				}
			}
		}
		
		/// <summary>
		/// Unlike the other Email...DocTypeFieldId columns, this key has no held related object, so
		/// a change raises only its own notification.
		/// </summary>
		public virtual System.Nullable<System.Guid> EmailUniqueIdDocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid("EmailUniqueIdDocTypeFieldId");
			}
			
			set
			{
				if(base.SetSystemGuid("EmailUniqueIdDocTypeFieldId", value))
				{
					OnPropertyChanged("EmailUniqueIdDocTypeFieldId");
				}
			}
		}
		
		/// <summary>
		/// Like EmailUniqueIdDocTypeFieldId, this key has no held reference to clear, so only one
		/// notification fires.
		/// </summary>
		public virtual System.Nullable<System.Guid> EmailContentTypeDocTypeFieldId
		{
			get
			{
				return base.GetSystemGuid("EmailContentTypeDocTypeFieldId");
			}
			
			set
			{
				if(base.SetSystemGuid("EmailContentTypeDocTypeFieldId", value))
				{
					OnPropertyChanged("EmailContentTypeDocTypeFieldId");
				}
			}
		}
		
		/// <summary>
		/// Nullable flag. It is stored independently of EmailCaptureMessageAndAttachments, and
		/// nothing here keeps the two consistent with each other.
		/// </summary>
		public virtual System.Nullable<System.Boolean> EmailCaptureMessage
		{
			get
			{
				return base.GetSystemBoolean("EmailCaptureMessage");
			}
			
			set
			{
				if(base.SetSystemBoolean("EmailCaptureMessage", value))
				{
					OnPropertyChanged("EmailCaptureMessage");
				}
			}
		}
		
		public virtual System.Nullable<System.Boolean> EmailCaptureMessageAndAttachments
		{
			get
			{
				return base.GetSystemBoolean("EmailCaptureMessageAndAttachments");
			}
			
			set
			{
				if(base.SetSystemBoolean("EmailCaptureMessageAndAttachments", value))
				{
					OnPropertyChanged("EmailCaptureMessageAndAttachments");
				}
			}
		}
		
		/// <summary>
		/// Nullable integer with no range check. The str view parses it with Convert.ToInt32, so
		/// "5" becomes 5.
		/// </summary>
		public virtual System.Nullable<System.Int32> Priority
		{
			get
			{
				return base.GetSystemInt32("Priority");
			}
			
			set
			{
				if(base.SetSystemInt32("Priority", value))
				{
					OnPropertyChanged("Priority");
				}
			}
		}
		
		public virtual System.Nullable<System.Boolean> DisableXmlOdbcLookup
		{
			get
			{
				return base.GetSystemBoolean("DisableXmlOdbcLookup");
			}
			
			set
			{
				if(base.SetSystemBoolean("DisableXmlOdbcLookup", value))
				{
					OnPropertyChanged("DisableXmlOdbcLookup");
				}
			}
		}
		
		public virtual System.Nullable<System.Boolean> DisableXmlWorkflowProcessing
		{
			get
			{
				return base.GetSystemBoolean("DisableXmlWorkflowProcessing");
			}
			
			set
			{
				if(base.SetSystemBoolean("DisableXmlWorkflowProcessing", value))
				{
					OnPropertyChanged("DisableXmlWorkflowProcessing");
				}
			}
		}
		
		public virtual System.Nullable<System.Boolean> RejectXmlCatalogOrDocTypeMismatch
		{
			get
			{
				return base.GetSystemBoolean("RejectXmlCatalogOrDocTypeMismatch");
			}
			
			set
			{
				if(base.SetSystemBoolean("RejectXmlCatalogOrDocTypeMismatch", value))
				{
					OnPropertyChanged("RejectXmlCatalogOrDocTypeMismatch");
				}
			}
		}
		
		/// <summary>
		/// Stored as an opaque string. Nothing in this class parses or validates its content.
		/// </summary>
		public virtual string EmailAdvancedFieldMapping
		{
			get
			{
				return base.GetSystemString("EmailAdvancedFieldMapping");
			}
			
			set
			{
				if(base.SetSystemString("EmailAdvancedFieldMapping", value))
				{
					OnPropertyChanged("EmailAdvancedFieldMapping");
				}
			}
		}
		
		/// <summary>
		/// Stored as an opaque string, the same as EmailAdvancedFieldMapping; interpreting it is
		/// left to the code that reads the property.
		/// </summary>
		public virtual string OAuth2Settings
		{
			get
			{
				return base.GetSystemString("OAuth2Settings");
			}
			
			set
			{
				if(base.SetSystemString("OAuth2Settings", value))
				{
					OnPropertyChanged("OAuth2Settings");
				}
			}
		}
		
		/// <summary>
		/// Interval in seconds as a nullable Int32. The value is not checked, so 0 or a negative
		/// number is stored as given.
		/// </summary>
		public virtual System.Nullable<System.Int32> EmailCheckIntervalSeconds
		{
			get
			{
				return base.GetSystemInt32("EmailCheckIntervalSeconds");
			}
			
			set
			{
				if(base.SetSystemInt32("EmailCheckIntervalSeconds", value))
				{
					OnPropertyChanged("EmailCheckIntervalSeconds");
				}
			}
		}
		#endregion

		#region String Property Accessors
		
		/// <summary>
		/// Text view of all columns, hidden from property-grid browsing by the Browsable(false)
		/// attribute.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public esStrings str
		{
			get
			{
				// Created lazily on first access and then reused, so every str call on one entity
				// goes through the same esStrings instance.
				if(esstrings == null)
				{
					esstrings = new esStrings(this);
				}
			
				return esstrings;
			}
		}
		

        /// <summary>
        /// Excluded from serialization. After deserializing, the field is null and the str getter
        /// rebuilds the view on next use.
        /// </summary>
        [System.NonSerialized]
        private esStrings esstrings;
		#endregion

		#region esStrings Class (Public)
		
		/// <summary>
		/// Text facade over an entity. Each member reads or writes through the entity's typed
		/// property, so change notification and clearing of held related objects still happen when
		/// values are set as text.
		/// </summary>
		[Serializable]
		public sealed class esStrings
		{
			/// <summary>
			/// Keeps the entity reference for the lifetime of the view; the view stores no column
			/// values of its own.
			/// </summary>
			public esStrings(esCaptureJob entity)
			{
				this.entity = entity;
			}
			
	
			public System.String Id
			{
				get
				{
					// The nullable Guid is read first so that null can be turned into an empty
					// string instead of being formatted.
					System.Nullable<System.Guid> data = entity.Id;
					// A present Guid is boxed and formatted in its default hyphenated form of 32
					// hex digits in groups of 8-4-4-4-12; an absent one yields an empty string.
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Null and empty input both clear the key to null. Any other text goes to the
					// Guid constructor, which throws FormatException on malformed input, so the
					// column is left unchanged in that case.
					if(value == null || value.Length == 0) 
						entity.Id = null;
					else
						entity.Id = new System.Guid(value);
				}
			}
			
			public System.String Name
			{
				get
				{
					System.String data = entity.Name;
					// Null reads back as an empty string. Together with the setter, which stores
					// null for empty input, this view cannot tell an empty name from a missing
					// one.
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// An empty string is stored as null, not as an empty string. For example,
					// setting "" and then reading entity.Name returns null, while reading str.Name
					// returns "".
					if(value == null || value.Length == 0) 
						entity.Name = null;
					else
						entity.Name = Convert.ToString(value);
				}
			}
			
			public System.String InputSource
			{
				get
				{
					System.String data = entity.InputSource;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.InputSource = null;
					else
						entity.InputSource = Convert.ToString(value);
				}
			}
			
			public System.String DescriptorType
			{
				get
				{
					System.String data = entity.DescriptorType;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.DescriptorType = null;
					else
						entity.DescriptorType = Convert.ToString(value);
				}
			}
			
			public System.String ProcessingType
			{
				get
				{
					System.String data = entity.ProcessingType;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ProcessingType = null;
					else
						entity.ProcessingType = Convert.ToString(value);
				}
			}
			
			public System.String Folder
			{
				get
				{
					System.String data = entity.Folder;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.Folder = null;
					else
						entity.Folder = Convert.ToString(value);
				}
			}
			
			public System.String LastImportTimeUtc
			{
				get
				{
					System.Nullable<System.DateTime> data = entity.LastImportTimeUtc;
					// Formatting uses the current culture, so the same instant can produce
					// different text on machines with different regional settings.
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Parsing with Convert.ToDateTime also uses the current culture. Text written
					// under one culture may fail to parse, or parse to a different date, under
					// another.
					if(value == null || value.Length == 0) 
						entity.LastImportTimeUtc = null;
					else
						entity.LastImportTimeUtc = Convert.ToDateTime(value);
				}
			}
			
			public System.String Description
			{
				get
				{
					System.String data = entity.Description;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.Description = null;
					else
						entity.Description = Convert.ToString(value);
				}
			}
			
			public System.String NoDescriptorSkipCodingQueue
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.NoDescriptorSkipCodingQueue;
					// A present flag formats as "True" or "False", and an absent one as an empty
					// string.
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToBoolean accepts "true" or "false" in any letter case, with
					// surrounding whitespace. Input such as "1" or "yes" throws FormatException.
					if(value == null || value.Length == 0) 
						entity.NoDescriptorSkipCodingQueue = null;
					else
						entity.NoDescriptorSkipCodingQueue = Convert.ToBoolean(value);
				}
			}
			
			public System.String DocTypeId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.DocTypeId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Goes through entity.DocTypeId, so a real change also nulls the held DocType
					// and raises both notifications.
					if(value == null || value.Length == 0) 
						entity.DocTypeId = null;
					else
						entity.DocTypeId = new System.Guid(value);
				}
			}
			
			public System.String Enabled
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.Enabled;
					// Reads Enabled the same way as the other flags; an empty result means the
					// column holds null, not false.
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.Enabled = null;
					else
						entity.Enabled = Convert.ToBoolean(value);
				}
			}
			
			public System.String ProcessSubfolders
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.ProcessSubfolders;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.ProcessSubfolders = null;
					else
						entity.ProcessSubfolders = Convert.ToBoolean(value);
				}
			}
			
			public System.String EmailServerType
			{
				get
				{
					System.String data = entity.EmailServerType;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.EmailServerType = null;
					else
						entity.EmailServerType = Convert.ToString(value);
				}
			}
			
			public System.String EmailServerHostName
			{
				get
				{
					System.String data = entity.EmailServerHostName;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.EmailServerHostName = null;
					else
						entity.EmailServerHostName = Convert.ToString(value);
				}
			}
			
			public System.String EmailServerUsername
			{
				get
				{
					System.String data = entity.EmailServerUsername;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.EmailServerUsername = null;
					else
						entity.EmailServerUsername = Convert.ToString(value);
				}
			}
			
			public System.String EmailServerPassword
			{
				get
				{
					System.String data = entity.EmailServerPassword;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.EmailServerPassword = null;
					else
						entity.EmailServerPassword = Convert.ToString(value);
				}
			}
			
			public System.String EmailServerPort
			{
				get
				{
					System.Nullable<System.Int32> data = entity.EmailServerPort;
					// A present port formats as plain digits, for example 993 becomes "993".
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Convert.ToInt32 allows surrounding whitespace and a sign, so " 25 " stores
					// 25. Non-numeric text throws FormatException, and a value beyond the Int32
					// range throws OverflowException.
					if(value == null || value.Length == 0) 
						entity.EmailServerPort = null;
					else
						entity.EmailServerPort = Convert.ToInt32(value);
				}
			}
			
			public System.String EmailServerPop3UseSpa
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.EmailServerPop3UseSpa;
					// Same three-state reading as the other flags.
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.EmailServerPop3UseSpa = null;
					else
						entity.EmailServerPop3UseSpa = Convert.ToBoolean(value);
				}
			}
			
			public System.String EmailServerEncryption
			{
				get
				{
					System.String data = entity.EmailServerEncryption;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.EmailServerEncryption = null;
					else
						entity.EmailServerEncryption = Convert.ToString(value);
				}
			}
			
			public System.String EmailFromDocTypeFieldId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.EmailFromDocTypeFieldId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Assigns through the typed property, so the paired DocTypeField reference is
					// nulled when the Guid actually changes.
					if(value == null || value.Length == 0) 
						entity.EmailFromDocTypeFieldId = null;
					else
						entity.EmailFromDocTypeFieldId = new System.Guid(value);
				}
			}
			
			public System.String EmailFromAddressDocTypeFieldId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.EmailFromAddressDocTypeFieldId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.EmailFromAddressDocTypeFieldId = null;
					else
						entity.EmailFromAddressDocTypeFieldId = new System.Guid(value);
				}
			}
			
			public System.String EmailFromNameDocTypeFieldId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.EmailFromNameDocTypeFieldId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.EmailFromNameDocTypeFieldId = null;
					else
						entity.EmailFromNameDocTypeFieldId = new System.Guid(value);
				}
			}
			
			public System.String EmailToDocTypeFieldId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.EmailToDocTypeFieldId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.EmailToDocTypeFieldId = null;
					else
						entity.EmailToDocTypeFieldId = new System.Guid(value);
				}
			}
			
			public System.String EmailToAddressDocTypeFieldId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.EmailToAddressDocTypeFieldId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.EmailToAddressDocTypeFieldId = null;
					else
						entity.EmailToAddressDocTypeFieldId = new System.Guid(value);
				}
			}
			
			public System.String EmailToNameDocTypeFieldId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.EmailToNameDocTypeFieldId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.EmailToNameDocTypeFieldId = null;
					else
						entity.EmailToNameDocTypeFieldId = new System.Guid(value);
				}
			}
			
			public System.String EmailCcDocTypeFieldId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.EmailCcDocTypeFieldId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.EmailCcDocTypeFieldId = null;
					else
						entity.EmailCcDocTypeFieldId = new System.Guid(value);
				}
			}
			
			public System.String EmailCcAddressDocTypeFieldId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.EmailCcAddressDocTypeFieldId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.EmailCcAddressDocTypeFieldId = null;
					else
						entity.EmailCcAddressDocTypeFieldId = new System.Guid(value);
				}
			}
			
			public System.String EmailCcNameDocTypeFieldId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.EmailCcNameDocTypeFieldId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.EmailCcNameDocTypeFieldId = null;
					else
						entity.EmailCcNameDocTypeFieldId = new System.Guid(value);
				}
			}
			
			public System.String EmailSubjectDocTypeFieldId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.EmailSubjectDocTypeFieldId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.EmailSubjectDocTypeFieldId = null;
					else
						entity.EmailSubjectDocTypeFieldId = new System.Guid(value);
				}
			}
			
			public System.String EmailDateTimeDocTypeFieldId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.EmailDateTimeDocTypeFieldId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.EmailDateTimeDocTypeFieldId = null;
					else
						entity.EmailDateTimeDocTypeFieldId = new System.Guid(value);
				}
			}
			
			public System.String EmailBodyDocTypeFieldId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.EmailBodyDocTypeFieldId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.EmailBodyDocTypeFieldId = null;
					else
						entity.EmailBodyDocTypeFieldId = new System.Guid(value);
				}
			}
			
			public System.String EmailBodyPreferredFormat
			{
				get
				{
					System.String data = entity.EmailBodyPreferredFormat;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.EmailBodyPreferredFormat = null;
					else
						entity.EmailBodyPreferredFormat = Convert.ToString(value);
				}
			}
			
			public System.String EmailUniqueIdDocTypeFieldId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.EmailUniqueIdDocTypeFieldId;
					// Same Guid handling as the other keys, but the typed setter behind it has no
					// held reference to clear.
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.EmailUniqueIdDocTypeFieldId = null;
					else
						entity.EmailUniqueIdDocTypeFieldId = new System.Guid(value);
				}
			}
			
			public System.String EmailContentTypeDocTypeFieldId
			{
				get
				{
					System.Nullable<System.Guid> data = entity.EmailContentTypeDocTypeFieldId;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.EmailContentTypeDocTypeFieldId = null;
					else
						entity.EmailContentTypeDocTypeFieldId = new System.Guid(value);
				}
			}
			
			public System.String EmailCaptureMessage
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.EmailCaptureMessage;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.EmailCaptureMessage = null;
					else
						entity.EmailCaptureMessage = Convert.ToBoolean(value);
				}
			}
			
			public System.String EmailCaptureMessageAndAttachments
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.EmailCaptureMessageAndAttachments;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.EmailCaptureMessageAndAttachments = null;
					else
						entity.EmailCaptureMessageAndAttachments = Convert.ToBoolean(value);
				}
			}
			
			public System.String Priority
			{
				get
				{
					System.Nullable<System.Int32> data = entity.Priority;
					// Null reads as an empty string; a value such as 10 reads as "10".
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Empty input clears Priority to null rather than setting it to 0.
					if(value == null || value.Length == 0) 
						entity.Priority = null;
					else
						entity.Priority = Convert.ToInt32(value);
				}
			}
			
			public System.String DisableXmlOdbcLookup
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.DisableXmlOdbcLookup;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.DisableXmlOdbcLookup = null;
					else
						entity.DisableXmlOdbcLookup = Convert.ToBoolean(value);
				}
			}
			
			public System.String DisableXmlWorkflowProcessing
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.DisableXmlWorkflowProcessing;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.DisableXmlWorkflowProcessing = null;
					else
						entity.DisableXmlWorkflowProcessing = Convert.ToBoolean(value);
				}
			}
			
			public System.String RejectXmlCatalogOrDocTypeMismatch
			{
				get
				{
					System.Nullable<System.Boolean> data = entity.RejectXmlCatalogOrDocTypeMismatch;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.RejectXmlCatalogOrDocTypeMismatch = null;
					else
						entity.RejectXmlCatalogOrDocTypeMismatch = Convert.ToBoolean(value);
				}
			}
			
			public System.String EmailAdvancedFieldMapping
			{
				get
				{
					System.String data = entity.EmailAdvancedFieldMapping;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.EmailAdvancedFieldMapping = null;
					else
						entity.EmailAdvancedFieldMapping = Convert.ToString(value);
				}
			}
			
			public System.String OAuth2Settings
			{
				get
				{
					System.String data = entity.OAuth2Settings;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					if(value == null || value.Length == 0) 
						entity.OAuth2Settings = null;
					else
						entity.OAuth2Settings = Convert.ToString(value);
				}
			}
			
			public System.String EmailCheckIntervalSeconds
			{
				get
				{
					System.Nullable<System.Int32> data = entity.EmailCheckIntervalSeconds;
					return data == null ? System.String.Empty : Convert.ToString(data);
				}
				
				set
				{
					// Both "0" and "-5" parse and are stored, since nothing checks the range here
					// or in the typed setter.
					if(value == null || value.Length == 0) 
						entity.EmailCheckIntervalSeconds = null;
					else
						entity.EmailCheckIntervalSeconds = Convert.ToInt32(value);
				}
			}
			

			/// <summary>
			/// Back-reference used by every member of the view; it is set once in the constructor.
			/// </summary>
			private esCaptureJob entity;
		}
		#endregion
		
		/// <summary>
		/// Raised by each typed setter after a real change, with the column name or the
		/// related-object name as the property name.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			// With no subscribers attached, a property change raises nothing and the call does no
			// further work.
			if(PropertyChanged != null)
            {
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
				
		/// <summary>
		/// Must run on a query before it loads. It points the query's load callback at
		/// OnQueryLoaded, so the fetched table fills this entity, and it gives the query this
		/// entity's connection.
		/// </summary>
		protected void InitQuery(esCaptureJobQuery query)
		{
			// Without this delegate, the query's results would not be passed through OnQueryLoaded
			// into this entity.
			query.OnLoadDelegate = OnQueryLoaded;
			query.es.Connection = ((IEntity)this).Connection;
		}
		
		[System.Diagnostics.DebuggerNonUserCode]
		protected bool OnQueryLoaded(DataTable table)
		{
			// Fills the entity from the fetched table; the returned flag becomes the result of the
			// load.
			bool val = this.PopulateEntity(table);

			// The check comes after populating, so a query that matches two rows fills the entity
			// and then throws instead of returning. A query that matches one row or no rows
			// passes.
			if (this.RowCount > 1)
			{
				throw new Exception("esCaptureJob can only hold one record of data");
			}

			return val;
		}

		/// <summary>
		/// Picks the load path from the connection's configured SqlAccessType: DynamicSQL uses a
		/// built query, and any other value uses the stored procedure.
		/// </summary>
		public virtual bool LoadByPrimaryKey(System.Guid Id)
		{
			if(es.Connection.SqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(Id); 
			else
				return LoadByPrimaryKeyStoredProcedure(Id);
		}

		/// <summary>
		/// Same choice as the other overload, but the caller states the access type instead of
		/// reading it from the connection.
		/// </summary>
		public virtual bool LoadByPrimaryKey(esSqlAccessType sqlAccessType, System.Guid Id)
		{
			if(sqlAccessType == esSqlAccessType.DynamicSQL)
				return LoadByPrimaryKeyDynamic(Id); 
			else
				return LoadByPrimaryKeyStoredProcedure(Id);
		}

		private bool LoadByPrimaryKeyDynamic(System.Guid Id)
		{
            // The query comes from the virtual GetDynamicQuery, so the row fetched depends on the
            // query that method returns.
            esCaptureJobQuery query = GetDynamicQuery();
            // Restricts the query to the single row whose Id equals the given Guid.
            query.Where(query.Id == Id);
			// The boolean from Load is returned unchanged to the LoadByPrimaryKey caller.
			return query.Load();
		}
		
		private bool LoadByPrimaryKeyStoredProcedure(System.Guid Id)
		{
			esParameters parms = new esParameters();
			// The parameter name "Id" has to match the stored procedure's parameter. The Guid is
			// boxed explicitly so that Add receives an object.
			parms.Add("Id", (object)Id);
			// es.spLoadByPrimaryKey supplies the procedure name, and the base Load runs it with
			// the single Id parameter.
			return this.Load(esQueryType.StoredProcedure, es.spLoadByPrimaryKey, parms);
		}

		#region Overrides
		/// <summary>
		/// Sets the properties.
		/// Public member(s) intended for internal use only.
		/// </summary>
		/// <param name="values">A collection of KeyValuePair's.</param>		
		public override void SetProperties(System.Collections.IDictionary values)
		{
			// Applies the entries one at a time in the dictionary's own enumeration order. Each
			// key is cast to string, so a key of any other type throws InvalidCastException
			// partway through, after earlier entries have already been applied.
			foreach(System.Collections.DictionaryEntry kvp in values)
			{
				this.SetProperty((System.String)kvp.Key, kvp.Value);
			}
		}
		
		/// <summary>
		/// Used internally.
		/// Public member(s) intended for internal use only.
		/// </summary>
		/// <param name="name">Property to set.</param>
		/// <param name="value">Value to set the property to.</param>
		public override void SetProperty(string name, object value)
		{
			// Creates a row on first use, so SetProperties or SetProperty also works on an entity
			// built with the parameterless constructor.
			if(this.Row == null) this.AddNew();

			// Only names known to the column metadata go through the typed switch. Other names
			// fall to the raw-row branch or to the exception below.
			esColumnMetadata col = this.Meta.Columns.FindByPropertyName(name);
			if(col != null)
			{	
                // Use the strong type property
				switch(name)
				{
		  			case "Id": 
						// The match compares type names as strings. Null takes the text path,
						// which clears the column. A string is parsed as a Guid, a boxed Guid goes
						// straight to the typed setter, and any other type matches neither branch
						// and is ignored.
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.Id = (System.String)value;
						else if (value.GetType().ToString() == "System.Guid")
							this.Id = (System.Nullable<System.Guid>)value;
						break;
					case "Name": 
						// Text-only columns accept only null or a string. Any other value type
						// leaves the column untouched without an error.
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.Name = (System.String)value;
						break;
					case "InputSource": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.InputSource = (System.String)value;
						break;
					case "DescriptorType": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.DescriptorType = (System.String)value;
						break;
					case "ProcessingType": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.ProcessingType = (System.String)value;
						break;
					case "Folder": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.Folder = (System.String)value;
						break;
					case "LastImportTimeUtc": 
						// A DateTime value bypasses culture-dependent parsing. A string still goes
						// through Convert.ToDateTime in the str view.
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.LastImportTimeUtc = (System.String)value;
						else if (value.GetType().ToString() == "System.DateTime")
							this.LastImportTimeUtc = (System.Nullable<System.DateTime>)value;
						break;
					case "Description": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.Description = (System.String)value;
						break;
					case "NoDescriptorSkipCodingQueue": 
						// A boxed Boolean is assigned directly. A string such as "false" is
						// parsed, and "0" throws FormatException from the str setter.
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.NoDescriptorSkipCodingQueue = (System.String)value;
						else if (value.GetType().ToString() == "System.Boolean")
							this.NoDescriptorSkipCodingQueue = (System.Nullable<System.Boolean>)value;
						break;
					case "DocTypeId": 
						// Both branches end in the typed DocTypeId setter, so the held DocType is
						// cleared either way when the key changes.
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.DocTypeId = (System.String)value;
						else if (value.GetType().ToString() == "System.Guid")
							this.DocTypeId = (System.Nullable<System.Guid>)value;
						break;
					case "Enabled": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.Enabled = (System.String)value;
						else if (value.GetType().ToString() == "System.Boolean")
							this.Enabled = (System.Nullable<System.Boolean>)value;
						break;
					case "ProcessSubfolders": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.ProcessSubfolders = (System.String)value;
						else if (value.GetType().ToString() == "System.Boolean")
							this.ProcessSubfolders = (System.Nullable<System.Boolean>)value;
						break;
					case "EmailServerType": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailServerType = (System.String)value;
						break;
					case "EmailServerHostName": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailServerHostName = (System.String)value;
						break;
					case "EmailServerUsername": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailServerUsername = (System.String)value;
						break;
					case "EmailServerPassword": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailServerPassword = (System.String)value;
						break;
					case "EmailServerPort": 
						// Only an exact boxed Int32 is taken directly. For example, a long such as
						// 25L matches neither branch, so the port stays unchanged.
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailServerPort = (System.String)value;
						else if (value.GetType().ToString() == "System.Int32")
							this.EmailServerPort = (System.Nullable<System.Int32>)value;
						break;
					case "EmailServerPop3UseSpa": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailServerPop3UseSpa = (System.String)value;
						else if (value.GetType().ToString() == "System.Boolean")
							this.EmailServerPop3UseSpa = (System.Nullable<System.Boolean>)value;
						break;
					case "EmailServerEncryption": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailServerEncryption = (System.String)value;
						break;
					case "EmailFromDocTypeFieldId": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailFromDocTypeFieldId = (System.String)value;
						else if (value.GetType().ToString() == "System.Guid")
							this.EmailFromDocTypeFieldId = (System.Nullable<System.Guid>)value;
						break;
					case "EmailFromAddressDocTypeFieldId": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailFromAddressDocTypeFieldId = (System.String)value;
						else if (value.GetType().ToString() == "System.Guid")
							this.EmailFromAddressDocTypeFieldId = (System.Nullable<System.Guid>)value;
						break;
					case "EmailFromNameDocTypeFieldId": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailFromNameDocTypeFieldId = (System.String)value;
						else if (value.GetType().ToString() == "System.Guid")
							this.EmailFromNameDocTypeFieldId = (System.Nullable<System.Guid>)value;
						break;
					case "EmailToDocTypeFieldId": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailToDocTypeFieldId = (System.String)value;
						else if (value.GetType().ToString() == "System.Guid")
							this.EmailToDocTypeFieldId = (System.Nullable<System.Guid>)value;
						break;
					case "EmailToAddressDocTypeFieldId": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailToAddressDocTypeFieldId = (System.String)value;
						else if (value.GetType().ToString() == "System.Guid")
							this.EmailToAddressDocTypeFieldId = (System.Nullable<System.Guid>)value;
						break;
					case "EmailToNameDocTypeFieldId": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailToNameDocTypeFieldId = (System.String)value;
						else if (value.GetType().ToString() == "System.Guid")
							this.EmailToNameDocTypeFieldId = (System.Nullable<System.Guid>)value;
						break;
					case "EmailCcDocTypeFieldId": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailCcDocTypeFieldId = (System.String)value;
						else if (value.GetType().ToString() == "System.Guid")
							this.EmailCcDocTypeFieldId = (System.Nullable<System.Guid>)value;
						break;
					case "EmailCcAddressDocTypeFieldId": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailCcAddressDocTypeFieldId = (System.String)value;
						else if (value.GetType().ToString() == "System.Guid")
							this.EmailCcAddressDocTypeFieldId = (System.Nullable<System.Guid>)value;
						break;
					case "EmailCcNameDocTypeFieldId": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailCcNameDocTypeFieldId = (System.String)value;
						else if (value.GetType().ToString() == "System.Guid")
							this.EmailCcNameDocTypeFieldId = (System.Nullable<System.Guid>)value;
						break;
					case "EmailSubjectDocTypeFieldId": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailSubjectDocTypeFieldId = (System.String)value;
						else if (value.GetType().ToString() == "System.Guid")
							this.EmailSubjectDocTypeFieldId = (System.Nullable<System.Guid>)value;
						break;
					case "EmailDateTimeDocTypeFieldId": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailDateTimeDocTypeFieldId = (System.String)value;
						else if (value.GetType().ToString() == "System.Guid")
							this.EmailDateTimeDocTypeFieldId = (System.Nullable<System.Guid>)value;
						break;
					case "EmailBodyDocTypeFieldId": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailBodyDocTypeFieldId = (System.String)value;
						else if (value.GetType().ToString() == "System.Guid")
							this.EmailBodyDocTypeFieldId = (System.Nullable<System.Guid>)value;
						break;
					case "EmailBodyPreferredFormat": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailBodyPreferredFormat = (System.String)value;
						break;
					case "EmailUniqueIdDocTypeFieldId": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailUniqueIdDocTypeFieldId = (System.String)value;
						else if (value.GetType().ToString() == "System.Guid")
							this.EmailUniqueIdDocTypeFieldId = (System.Nullable<System.Guid>)value;
						break;
					case "EmailContentTypeDocTypeFieldId": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailContentTypeDocTypeFieldId = (System.String)value;
						else if (value.GetType().ToString() == "System.Guid")
							this.EmailContentTypeDocTypeFieldId = (System.Nullable<System.Guid>)value;
						break;
					case "EmailCaptureMessage": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailCaptureMessage = (System.String)value;
						else if (value.GetType().ToString() == "System.Boolean")
							this.EmailCaptureMessage = (System.Nullable<System.Boolean>)value;
						break;
					case "EmailCaptureMessageAndAttachments": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailCaptureMessageAndAttachments = (System.String)value;
						else if (value.GetType().ToString() == "System.Boolean")
							this.EmailCaptureMessageAndAttachments = (System.Nullable<System.Boolean>)value;
						break;
					case "Priority": 
						// Same Int32-only rule as the port: a short or a long value is ignored,
						// while the string "3" is parsed to 3.
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.Priority = (System.String)value;
						else if (value.GetType().ToString() == "System.Int32")
							this.Priority = (System.Nullable<System.Int32>)value;
						break;
					case "DisableXmlOdbcLookup": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.DisableXmlOdbcLookup = (System.String)value;
						else if (value.GetType().ToString() == "System.Boolean")
							this.DisableXmlOdbcLookup = (System.Nullable<System.Boolean>)value;
						break;
					case "DisableXmlWorkflowProcessing": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.DisableXmlWorkflowProcessing = (System.String)value;
						else if (value.GetType().ToString() == "System.Boolean")
							this.DisableXmlWorkflowProcessing = (System.Nullable<System.Boolean>)value;
						break;
					case "RejectXmlCatalogOrDocTypeMismatch": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.RejectXmlCatalogOrDocTypeMismatch = (System.String)value;
						else if (value.GetType().ToString() == "System.Boolean")
							this.RejectXmlCatalogOrDocTypeMismatch = (System.Nullable<System.Boolean>)value;
						break;
					case "EmailAdvancedFieldMapping": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailAdvancedFieldMapping = (System.String)value;
						break;
					case "OAuth2Settings": 
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.OAuth2Settings = (System.String)value;
						break;
					case "EmailCheckIntervalSeconds": 
						// A boxed Int32 or a numeric string is accepted; other numeric types are
						// ignored here, as for Priority.
						if(value == null || value.GetType().ToString() == "System.String")
							this.str.EmailCheckIntervalSeconds = (System.String)value;
						else if (value.GetType().ToString() == "System.Int32")
							this.EmailCheckIntervalSeconds = (System.Nullable<System.Int32>)value;
						break;
					// A name that exists in the metadata but has no case here is ignored and
					// raises no exception.
					default:
						break;
				}
			}
			else if(this.Row.Table.Columns.Contains(name))
			{
				// A column present in the DataTable but not in the metadata is written raw, with
				// no type conversion and no PropertyChanged notification.
				this.Row[name] = value;
			}
			else
			{
				// A name found in neither the metadata nor the row's table stops the call with an
				// exception that includes the name.
				throw new Exception("SetProperty Error: '" + name + "' not found");	
			}
		}	
		#endregion
	}
}
