/*
 * Gives a DocTypeField lazy EntitySpaces navigation to the rows related to it. Each
 * child-collection getter builds its collection on first read, copies this entity's connection
 * name and queues the collection to be saved after this entity. When Id is set, it also loads the
 * rows whose foreign-key column equals Id and records that column for new children. The two
 * one-to-one properties work the same way with a single entity and no foreign-key record. The five
 * many-to-one properties load a parent through a key held here and queue it to be saved first, and
 * ApplyPreSaveKeys copies each parent's Id back into that key.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class DocTypeField : esDocTypeField
	{
		#region ApprovalProcessMemberFieldPermissionCollectionByDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// XmlIgnore keeps XmlSerializer from reading this property. Serializing a DocTypeField
		/// therefore neither runs the getter's query nor writes the related rows. The collection
		/// holds the ApprovalProcessMemberFieldPermission rows whose DocTypeFieldId equals this
		/// field's Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public ApprovalProcessMemberFieldPermissionCollection ApprovalProcessMemberFieldPermissionCollectionByDocTypeFieldId
		{
			get
			{
				// The backing field doubles as a cache. The query runs only on the first read, and
				// every later read returns the same instance, even if Id changes afterwards, until
				// the setter is given null.
				if(this._ApprovalProcessMemberFieldPermissionCollectionByDocTypeFieldId == null)
				{
					this._ApprovalProcessMemberFieldPermissionCollectionByDocTypeFieldId = new ApprovalProcessMemberFieldPermissionCollection();
					// Copying the connection name makes the child query, and any later save of the
					// children, use the same named connection as this entity.
					this._ApprovalProcessMemberFieldPermissionCollectionByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// SetPostSave queues the collection under its property name. A hierarchical
					// save of this entity then also saves the collection after this entity, once
					// this entity's Id exists for the children's foreign key.
					this.SetPostSave("ApprovalProcessMemberFieldPermissionCollectionByDocTypeFieldId", this._ApprovalProcessMemberFieldPermissionCollectionByDocTypeFieldId);

					// A DocTypeField that has not been saved has no Id. In that case nothing is
					// queried, no foreign-key column is recorded, and an empty collection is
					// cached and returned.
					if(this.Id != null)
					{
						// For example, with Id 17 this loads every permission row whose
						// DocTypeFieldId is 17. The fks.Add after the load records DocTypeFieldId
						// with 17 for entities added to the collection.
						this._ApprovalProcessMemberFieldPermissionCollectionByDocTypeFieldId.Query.Where(this._ApprovalProcessMemberFieldPermissionCollectionByDocTypeFieldId.Query.DocTypeFieldId == this.Id);
						this._ApprovalProcessMemberFieldPermissionCollectionByDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._ApprovalProcessMemberFieldPermissionCollectionByDocTypeFieldId.fks.Add(ApprovalProcessMemberFieldPermissionMetadata.ColumnNames.DocTypeFieldId, this.Id);
					}
				}

				// The result is never null after the first read, even when no rows matched.
				return this._ApprovalProcessMemberFieldPermissionCollectionByDocTypeFieldId;
			}
			
			// The setter only resets. Any non-null value throws, and null discards the cached
			// collection so that the next read queries the database again.
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._ApprovalProcessMemberFieldPermissionCollectionByDocTypeFieldId != null) 
				{ 
					// Removing the post-save entry together with the cache means that pending
					// changes in the discarded collection are no longer saved with this entity.
					this.RemovePostSave("ApprovalProcessMemberFieldPermissionCollectionByDocTypeFieldId"); 
					this._ApprovalProcessMemberFieldPermissionCollectionByDocTypeFieldId = null;
					
					// The notification fires only when a cached collection was actually dropped.
					// Assigning null to a property that was never read does nothing.
					this.OnPropertyChanged("ApprovalProcessMemberFieldPermissionCollectionByDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region CaptureJobCollectionByEmailCcAddressDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the CaptureJob rows whose EmailCcAddressDocTypeFieldId points at this field. This
		/// is the first of twelve CaptureJob collections here, each keyed on a different column, so
		/// a job that uses this field in several columns appears in several collections as separate
		/// objects.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public CaptureJobCollection CaptureJobCollectionByEmailCcAddressDocTypeFieldId
		{
			get
			{
				if(this._CaptureJobCollectionByEmailCcAddressDocTypeFieldId == null)
				{
					// Each CaptureJob collection has its own instance, cache and post-save entry,
					// so reading this one loads none of the other eleven.
					this._CaptureJobCollectionByEmailCcAddressDocTypeFieldId = new CaptureJobCollection();
					this._CaptureJobCollectionByEmailCcAddressDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("CaptureJobCollectionByEmailCcAddressDocTypeFieldId", this._CaptureJobCollectionByEmailCcAddressDocTypeFieldId);

					// When Id is null, an empty collection is still cached. If the field is saved
					// later, this property keeps returning that empty instance until it is reset
					// with null.
					if(this.Id != null)
					{
						// The filter is on EmailCcAddressDocTypeFieldId only. The fks record after
						// the load uses that same column with this Id for capture jobs added
						// through this collection.
						this._CaptureJobCollectionByEmailCcAddressDocTypeFieldId.Query.Where(this._CaptureJobCollectionByEmailCcAddressDocTypeFieldId.Query.EmailCcAddressDocTypeFieldId == this.Id);
						this._CaptureJobCollectionByEmailCcAddressDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._CaptureJobCollectionByEmailCcAddressDocTypeFieldId.fks.Add(CaptureJobMetadata.ColumnNames.EmailCcAddressDocTypeFieldId, this.Id);
					}
				}

				return this._CaptureJobCollectionByEmailCcAddressDocTypeFieldId;
			}
			
			set 
			{ 
				// As with every collection setter here, only null is accepted.
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._CaptureJobCollectionByEmailCcAddressDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("CaptureJobCollectionByEmailCcAddressDocTypeFieldId"); 
					this._CaptureJobCollectionByEmailCcAddressDocTypeFieldId = null;
					
					this.OnPropertyChanged("CaptureJobCollectionByEmailCcAddressDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region CaptureJobCollectionByEmailCcNameDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the capture jobs whose EmailCcNameDocTypeFieldId equals this Id. One job can
		/// reference this field here and in the EmailCcAddress collection at the same time.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public CaptureJobCollection CaptureJobCollectionByEmailCcNameDocTypeFieldId
		{
			get
			{
				if(this._CaptureJobCollectionByEmailCcNameDocTypeFieldId == null)
				{
					this._CaptureJobCollectionByEmailCcNameDocTypeFieldId = new CaptureJobCollection();
					this._CaptureJobCollectionByEmailCcNameDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The key passed to SetPostSave is the property name, and it matches the key
					// RemovePostSave uses in the setter. Without that match, a reset would leave
					// the old collection queued for saving.
					this.SetPostSave("CaptureJobCollectionByEmailCcNameDocTypeFieldId", this._CaptureJobCollectionByEmailCcNameDocTypeFieldId);

					if(this.Id != null)
					{
						// For example, Id 5 loads in one query, on first read, all jobs whose
						// EmailCcNameDocTypeFieldId is 5.
						this._CaptureJobCollectionByEmailCcNameDocTypeFieldId.Query.Where(this._CaptureJobCollectionByEmailCcNameDocTypeFieldId.Query.EmailCcNameDocTypeFieldId == this.Id);
						this._CaptureJobCollectionByEmailCcNameDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._CaptureJobCollectionByEmailCcNameDocTypeFieldId.fks.Add(CaptureJobMetadata.ColumnNames.EmailCcNameDocTypeFieldId, this.Id);
					}
				}

				return this._CaptureJobCollectionByEmailCcNameDocTypeFieldId;
			}
			
			set 
			{ 
				// Assigning a collection throws an Exception with the message that the value must
				// be null.
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._CaptureJobCollectionByEmailCcNameDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("CaptureJobCollectionByEmailCcNameDocTypeFieldId"); 
					this._CaptureJobCollectionByEmailCcNameDocTypeFieldId = null;
					
					this.OnPropertyChanged("CaptureJobCollectionByEmailCcNameDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region CaptureJobCollectionByEmailSubjectDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the capture jobs whose EmailSubjectDocTypeFieldId equals this field's Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public CaptureJobCollection CaptureJobCollectionByEmailSubjectDocTypeFieldId
		{
			get
			{
				if(this._CaptureJobCollectionByEmailSubjectDocTypeFieldId == null)
				{
					this._CaptureJobCollectionByEmailSubjectDocTypeFieldId = new CaptureJobCollection();
					// A field bound to a non-default connection loads these jobs from that same
					// connection, because the name is copied before the query runs.
					this._CaptureJobCollectionByEmailSubjectDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("CaptureJobCollectionByEmailSubjectDocTypeFieldId", this._CaptureJobCollectionByEmailSubjectDocTypeFieldId);

					if(this.Id != null)
					{
						// Only one column is compared. Jobs that reference this field in other
						// email columns are loaded by the sibling properties.
						this._CaptureJobCollectionByEmailSubjectDocTypeFieldId.Query.Where(this._CaptureJobCollectionByEmailSubjectDocTypeFieldId.Query.EmailSubjectDocTypeFieldId == this.Id);
						this._CaptureJobCollectionByEmailSubjectDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._CaptureJobCollectionByEmailSubjectDocTypeFieldId.fks.Add(CaptureJobMetadata.ColumnNames.EmailSubjectDocTypeFieldId, this.Id);
					}
				}

				return this._CaptureJobCollectionByEmailSubjectDocTypeFieldId;
			}
			
			set 
			{ 
				// The only legal assignment is null, which resets the cache.
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._CaptureJobCollectionByEmailSubjectDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("CaptureJobCollectionByEmailSubjectDocTypeFieldId"); 
					this._CaptureJobCollectionByEmailSubjectDocTypeFieldId = null;
					
					this.OnPropertyChanged("CaptureJobCollectionByEmailSubjectDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region CaptureJobCollectionByEmailFromAddressDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the capture jobs whose EmailFromAddressDocTypeFieldId is this field's Id. Like the
		/// other CaptureJob lists, it is loaded lazily and cached per DocTypeField instance.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public CaptureJobCollection CaptureJobCollectionByEmailFromAddressDocTypeFieldId
		{
			get
			{
				if(this._CaptureJobCollectionByEmailFromAddressDocTypeFieldId == null)
				{
					this._CaptureJobCollectionByEmailFromAddressDocTypeFieldId = new CaptureJobCollection();
					this._CaptureJobCollectionByEmailFromAddressDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("CaptureJobCollectionByEmailFromAddressDocTypeFieldId", this._CaptureJobCollectionByEmailFromAddressDocTypeFieldId);

					if(this.Id != null)
					{
						// Rows are loaded only when Id is non-null, so the query never compares
						// the column with a null Id.
						this._CaptureJobCollectionByEmailFromAddressDocTypeFieldId.Query.Where(this._CaptureJobCollectionByEmailFromAddressDocTypeFieldId.Query.EmailFromAddressDocTypeFieldId == this.Id);
						this._CaptureJobCollectionByEmailFromAddressDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._CaptureJobCollectionByEmailFromAddressDocTypeFieldId.fks.Add(CaptureJobMetadata.ColumnNames.EmailFromAddressDocTypeFieldId, this.Id);
					}
				}

				return this._CaptureJobCollectionByEmailFromAddressDocTypeFieldId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._CaptureJobCollectionByEmailFromAddressDocTypeFieldId != null) 
				{ 
					// The post-save entry is dropped before the field is cleared, so a later save
					// of this DocTypeField no longer writes the discarded collection.
					this.RemovePostSave("CaptureJobCollectionByEmailFromAddressDocTypeFieldId"); 
					this._CaptureJobCollectionByEmailFromAddressDocTypeFieldId = null;
					
					this.OnPropertyChanged("CaptureJobCollectionByEmailFromAddressDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region CaptureJobCollectionByEmailDateTimeDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the capture jobs linked through EmailDateTimeDocTypeFieldId.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public CaptureJobCollection CaptureJobCollectionByEmailDateTimeDocTypeFieldId
		{
			get
			{
				// A DocTypeField that never reads this property never queries capture jobs for
				// this column.
				if(this._CaptureJobCollectionByEmailDateTimeDocTypeFieldId == null)
				{
					this._CaptureJobCollectionByEmailDateTimeDocTypeFieldId = new CaptureJobCollection();
					this._CaptureJobCollectionByEmailDateTimeDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("CaptureJobCollectionByEmailDateTimeDocTypeFieldId", this._CaptureJobCollectionByEmailDateTimeDocTypeFieldId);

					if(this.Id != null)
					{
						// For example, a field with Id 230 that two jobs reference in this column
						// gets a collection of those two jobs. The record made after the load ties
						// new jobs to 230 in the same column.
						this._CaptureJobCollectionByEmailDateTimeDocTypeFieldId.Query.Where(this._CaptureJobCollectionByEmailDateTimeDocTypeFieldId.Query.EmailDateTimeDocTypeFieldId == this.Id);
						this._CaptureJobCollectionByEmailDateTimeDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._CaptureJobCollectionByEmailDateTimeDocTypeFieldId.fks.Add(CaptureJobMetadata.ColumnNames.EmailDateTimeDocTypeFieldId, this.Id);
					}
				}

				return this._CaptureJobCollectionByEmailDateTimeDocTypeFieldId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._CaptureJobCollectionByEmailDateTimeDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("CaptureJobCollectionByEmailDateTimeDocTypeFieldId"); 
					this._CaptureJobCollectionByEmailDateTimeDocTypeFieldId = null;
					
					// Listeners are told of the reset, so bound controls that read the property
					// again trigger a fresh query.
					this.OnPropertyChanged("CaptureJobCollectionByEmailDateTimeDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region CaptureJobCollectionByEmailBodyDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the capture jobs whose EmailBodyDocTypeFieldId equals this Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public CaptureJobCollection CaptureJobCollectionByEmailBodyDocTypeFieldId
		{
			get
			{
				if(this._CaptureJobCollectionByEmailBodyDocTypeFieldId == null)
				{
					this._CaptureJobCollectionByEmailBodyDocTypeFieldId = new CaptureJobCollection();
					this._CaptureJobCollectionByEmailBodyDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The collection is queued for saving after this field whether or not any rows
					// were loaded, so jobs added to an empty collection are also written.
					this.SetPostSave("CaptureJobCollectionByEmailBodyDocTypeFieldId", this._CaptureJobCollectionByEmailBodyDocTypeFieldId);

					if(this.Id != null)
					{
						// All matching rows come back in one query, with no paging or ordering.
						this._CaptureJobCollectionByEmailBodyDocTypeFieldId.Query.Where(this._CaptureJobCollectionByEmailBodyDocTypeFieldId.Query.EmailBodyDocTypeFieldId == this.Id);
						this._CaptureJobCollectionByEmailBodyDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._CaptureJobCollectionByEmailBodyDocTypeFieldId.fks.Add(CaptureJobMetadata.ColumnNames.EmailBodyDocTypeFieldId, this.Id);
					}
				}

				return this._CaptureJobCollectionByEmailBodyDocTypeFieldId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._CaptureJobCollectionByEmailBodyDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("CaptureJobCollectionByEmailBodyDocTypeFieldId"); 
					// Clearing the field makes the next get take the creation branch again.
					this._CaptureJobCollectionByEmailBodyDocTypeFieldId = null;
					
					this.OnPropertyChanged("CaptureJobCollectionByEmailBodyDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region CaptureJobCollectionByEmailFromNameDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the capture jobs linked through EmailFromNameDocTypeFieldId. This column is
		/// separate from EmailFromAddress and EmailFrom, and each has its own collection.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public CaptureJobCollection CaptureJobCollectionByEmailFromNameDocTypeFieldId
		{
			get
			{
				if(this._CaptureJobCollectionByEmailFromNameDocTypeFieldId == null)
				{
					this._CaptureJobCollectionByEmailFromNameDocTypeFieldId = new CaptureJobCollection();
					this._CaptureJobCollectionByEmailFromNameDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("CaptureJobCollectionByEmailFromNameDocTypeFieldId", this._CaptureJobCollectionByEmailFromNameDocTypeFieldId);

					if(this.Id != null)
					{
						this._CaptureJobCollectionByEmailFromNameDocTypeFieldId.Query.Where(this._CaptureJobCollectionByEmailFromNameDocTypeFieldId.Query.EmailFromNameDocTypeFieldId == this.Id);
						// Load runs at most once per cached collection. To see rows that others
						// added in the database, set the property to null and read it again.
						this._CaptureJobCollectionByEmailFromNameDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._CaptureJobCollectionByEmailFromNameDocTypeFieldId.fks.Add(CaptureJobMetadata.ColumnNames.EmailFromNameDocTypeFieldId, this.Id);
					}
				}

				return this._CaptureJobCollectionByEmailFromNameDocTypeFieldId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				// If nothing was cached, the reset is a no-op and no notification is raised.
				if(this._CaptureJobCollectionByEmailFromNameDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("CaptureJobCollectionByEmailFromNameDocTypeFieldId"); 
					this._CaptureJobCollectionByEmailFromNameDocTypeFieldId = null;
					
					this.OnPropertyChanged("CaptureJobCollectionByEmailFromNameDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region CaptureJobCollectionByEmailToDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the capture jobs whose EmailToDocTypeFieldId refers to this field. This column is
		/// distinct from the EmailToAddress and EmailToName columns, which have their own
		/// collections.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public CaptureJobCollection CaptureJobCollectionByEmailToDocTypeFieldId
		{
			get
			{
				if(this._CaptureJobCollectionByEmailToDocTypeFieldId == null)
				{
					this._CaptureJobCollectionByEmailToDocTypeFieldId = new CaptureJobCollection();
					this._CaptureJobCollectionByEmailToDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("CaptureJobCollectionByEmailToDocTypeFieldId", this._CaptureJobCollectionByEmailToDocTypeFieldId);

					if(this.Id != null)
					{
						// The comparison uses this entity's current Id at the moment of the first
						// read. The cached result does not follow later changes to Id.
						this._CaptureJobCollectionByEmailToDocTypeFieldId.Query.Where(this._CaptureJobCollectionByEmailToDocTypeFieldId.Query.EmailToDocTypeFieldId == this.Id);
						this._CaptureJobCollectionByEmailToDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._CaptureJobCollectionByEmailToDocTypeFieldId.fks.Add(CaptureJobMetadata.ColumnNames.EmailToDocTypeFieldId, this.Id);
					}
				}

				return this._CaptureJobCollectionByEmailToDocTypeFieldId;
			}
			
			set 
			{ 
				// Passing a populated collection is rejected; to reload, assign null and read the
				// property again.
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._CaptureJobCollectionByEmailToDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("CaptureJobCollectionByEmailToDocTypeFieldId"); 
					this._CaptureJobCollectionByEmailToDocTypeFieldId = null;
					
					this.OnPropertyChanged("CaptureJobCollectionByEmailToDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region CaptureJobCollectionByEmailToAddressDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the capture jobs whose EmailToAddressDocTypeFieldId equals this Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public CaptureJobCollection CaptureJobCollectionByEmailToAddressDocTypeFieldId
		{
			get
			{
				if(this._CaptureJobCollectionByEmailToAddressDocTypeFieldId == null)
				{
					this._CaptureJobCollectionByEmailToAddressDocTypeFieldId = new CaptureJobCollection();
					this._CaptureJobCollectionByEmailToAddressDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// Queuing with SetPostSave ties the collection's save to this entity's save,
					// after this entity is written.
					this.SetPostSave("CaptureJobCollectionByEmailToAddressDocTypeFieldId", this._CaptureJobCollectionByEmailToAddressDocTypeFieldId);

					if(this.Id != null)
					{
						// For example, Id 9 loads jobs whose EmailToAddressDocTypeFieldId is 9.
						// Jobs that use 9 only in EmailToDocTypeFieldId are not included here.
						this._CaptureJobCollectionByEmailToAddressDocTypeFieldId.Query.Where(this._CaptureJobCollectionByEmailToAddressDocTypeFieldId.Query.EmailToAddressDocTypeFieldId == this.Id);
						this._CaptureJobCollectionByEmailToAddressDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._CaptureJobCollectionByEmailToAddressDocTypeFieldId.fks.Add(CaptureJobMetadata.ColumnNames.EmailToAddressDocTypeFieldId, this.Id);
					}
				}

				return this._CaptureJobCollectionByEmailToAddressDocTypeFieldId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._CaptureJobCollectionByEmailToAddressDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("CaptureJobCollectionByEmailToAddressDocTypeFieldId"); 
					// After this line, the property reads as if it had never been loaded.
					this._CaptureJobCollectionByEmailToAddressDocTypeFieldId = null;
					
					this.OnPropertyChanged("CaptureJobCollectionByEmailToAddressDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region CaptureJobCollectionByEmailToNameDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the capture jobs whose EmailToNameDocTypeFieldId equals this field's Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public CaptureJobCollection CaptureJobCollectionByEmailToNameDocTypeFieldId
		{
			get
			{
				if(this._CaptureJobCollectionByEmailToNameDocTypeFieldId == null)
				{
					this._CaptureJobCollectionByEmailToNameDocTypeFieldId = new CaptureJobCollection();
					this._CaptureJobCollectionByEmailToNameDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The post-save entry keeps a reference to this exact collection instance.
					// Replacing it is possible only through the null reset in the setter.
					this.SetPostSave("CaptureJobCollectionByEmailToNameDocTypeFieldId", this._CaptureJobCollectionByEmailToNameDocTypeFieldId);

					if(this.Id != null)
					{
						// No query runs for a field that has not been saved.
						this._CaptureJobCollectionByEmailToNameDocTypeFieldId.Query.Where(this._CaptureJobCollectionByEmailToNameDocTypeFieldId.Query.EmailToNameDocTypeFieldId == this.Id);
						this._CaptureJobCollectionByEmailToNameDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._CaptureJobCollectionByEmailToNameDocTypeFieldId.fks.Add(CaptureJobMetadata.ColumnNames.EmailToNameDocTypeFieldId, this.Id);
					}
				}

				return this._CaptureJobCollectionByEmailToNameDocTypeFieldId;
			}
			
			set 
			{ 
				// Setting anything other than null throws before any state changes.
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._CaptureJobCollectionByEmailToNameDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("CaptureJobCollectionByEmailToNameDocTypeFieldId"); 
					this._CaptureJobCollectionByEmailToNameDocTypeFieldId = null;
					
					this.OnPropertyChanged("CaptureJobCollectionByEmailToNameDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region CaptureJobCollectionByEmailCcDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the capture jobs linked through EmailCcDocTypeFieldId. This column is separate
		/// from EmailCcAddress and EmailCcName.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public CaptureJobCollection CaptureJobCollectionByEmailCcDocTypeFieldId
		{
			get
			{
				if(this._CaptureJobCollectionByEmailCcDocTypeFieldId == null)
				{
					this._CaptureJobCollectionByEmailCcDocTypeFieldId = new CaptureJobCollection();
					this._CaptureJobCollectionByEmailCcDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// As in every collection getter here, the collection is registered for saving
					// after this entity.
					this.SetPostSave("CaptureJobCollectionByEmailCcDocTypeFieldId", this._CaptureJobCollectionByEmailCcDocTypeFieldId);

					if(this.Id != null)
					{
						// The fks record after this load names EmailCcDocTypeFieldId, so the
						// hookup for new jobs targets this column and not the other Cc columns.
						this._CaptureJobCollectionByEmailCcDocTypeFieldId.Query.Where(this._CaptureJobCollectionByEmailCcDocTypeFieldId.Query.EmailCcDocTypeFieldId == this.Id);
						this._CaptureJobCollectionByEmailCcDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._CaptureJobCollectionByEmailCcDocTypeFieldId.fks.Add(CaptureJobMetadata.ColumnNames.EmailCcDocTypeFieldId, this.Id);
					}
				}

				return this._CaptureJobCollectionByEmailCcDocTypeFieldId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._CaptureJobCollectionByEmailCcDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("CaptureJobCollectionByEmailCcDocTypeFieldId"); 
					// The cached collection is dropped, and the next read rebuilds and requeries
					// it.
					this._CaptureJobCollectionByEmailCcDocTypeFieldId = null;
					
					this.OnPropertyChanged("CaptureJobCollectionByEmailCcDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region CaptureJobCollectionByEmailFromDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the capture jobs whose EmailFromDocTypeFieldId equals this Id. This is the last of
		/// the twelve CaptureJob collections.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public CaptureJobCollection CaptureJobCollectionByEmailFromDocTypeFieldId
		{
			get
			{
				if(this._CaptureJobCollectionByEmailFromDocTypeFieldId == null)
				{
					this._CaptureJobCollectionByEmailFromDocTypeFieldId = new CaptureJobCollection();
					this._CaptureJobCollectionByEmailFromDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// A save of this field writes this collection after the field itself.
					this.SetPostSave("CaptureJobCollectionByEmailFromDocTypeFieldId", this._CaptureJobCollectionByEmailFromDocTypeFieldId);

					if(this.Id != null)
					{
						// For example, with Id 40 and three jobs whose EmailFromDocTypeFieldId is
						// 40, the collection holds those three.
						this._CaptureJobCollectionByEmailFromDocTypeFieldId.Query.Where(this._CaptureJobCollectionByEmailFromDocTypeFieldId.Query.EmailFromDocTypeFieldId == this.Id);
						this._CaptureJobCollectionByEmailFromDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._CaptureJobCollectionByEmailFromDocTypeFieldId.fks.Add(CaptureJobMetadata.ColumnNames.EmailFromDocTypeFieldId, this.Id);
					}
				}

				return this._CaptureJobCollectionByEmailFromDocTypeFieldId;
			}
			
			set 
			{ 
				// Only null is accepted; any collection object throws.
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._CaptureJobCollectionByEmailFromDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("CaptureJobCollectionByEmailFromDocTypeFieldId"); 
					this._CaptureJobCollectionByEmailFromDocTypeFieldId = null;
					
					this.OnPropertyChanged("CaptureJobCollectionByEmailFromDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region DocTypeDefaultAdminSearchFieldCollectionByDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the DocTypeDefaultAdminSearchField rows whose DocTypeFieldId equals this field's
		/// Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeDefaultAdminSearchFieldCollection DocTypeDefaultAdminSearchFieldCollectionByDocTypeFieldId
		{
			get
			{
				if(this._DocTypeDefaultAdminSearchFieldCollectionByDocTypeFieldId == null)
				{
					// The collection is created empty before the query, so a caller always gets a
					// usable object, even for a new field.
					this._DocTypeDefaultAdminSearchFieldCollectionByDocTypeFieldId = new DocTypeDefaultAdminSearchFieldCollection();
					this._DocTypeDefaultAdminSearchFieldCollectionByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocTypeDefaultAdminSearchFieldCollectionByDocTypeFieldId", this._DocTypeDefaultAdminSearchFieldCollectionByDocTypeFieldId);

					if(this.Id != null)
					{
						// The lookup column is DocTypeFieldId, and the fks record after the load
						// uses the same column for rows added through this collection.
						this._DocTypeDefaultAdminSearchFieldCollectionByDocTypeFieldId.Query.Where(this._DocTypeDefaultAdminSearchFieldCollectionByDocTypeFieldId.Query.DocTypeFieldId == this.Id);
						this._DocTypeDefaultAdminSearchFieldCollectionByDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._DocTypeDefaultAdminSearchFieldCollectionByDocTypeFieldId.fks.Add(DocTypeDefaultAdminSearchFieldMetadata.ColumnNames.DocTypeFieldId, this.Id);
					}
				}

				return this._DocTypeDefaultAdminSearchFieldCollectionByDocTypeFieldId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._DocTypeDefaultAdminSearchFieldCollectionByDocTypeFieldId != null) 
				{ 
					// The reset unqueues the collection, so edits made through it are no longer
					// saved with this field.
					this.RemovePostSave("DocTypeDefaultAdminSearchFieldCollectionByDocTypeFieldId"); 
					this._DocTypeDefaultAdminSearchFieldCollectionByDocTypeFieldId = null;
					
					this.OnPropertyChanged("DocTypeDefaultAdminSearchFieldCollectionByDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region DocTypeDefaultAdminSearchResultFieldCollectionByDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the DocTypeDefaultAdminSearchResultField rows whose DocTypeFieldId equals this Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeDefaultAdminSearchResultFieldCollection DocTypeDefaultAdminSearchResultFieldCollectionByDocTypeFieldId
		{
			get
			{
				if(this._DocTypeDefaultAdminSearchResultFieldCollectionByDocTypeFieldId == null)
				{
					this._DocTypeDefaultAdminSearchResultFieldCollectionByDocTypeFieldId = new DocTypeDefaultAdminSearchResultFieldCollection();
					this._DocTypeDefaultAdminSearchResultFieldCollectionByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The collection is saved after this field as part of a hierarchical save.
					this.SetPostSave("DocTypeDefaultAdminSearchResultFieldCollectionByDocTypeFieldId", this._DocTypeDefaultAdminSearchResultFieldCollectionByDocTypeFieldId);

					if(this.Id != null)
					{
						// When Id is null, this query and the fks record are both skipped, and the
						// empty collection stays cached.
						this._DocTypeDefaultAdminSearchResultFieldCollectionByDocTypeFieldId.Query.Where(this._DocTypeDefaultAdminSearchResultFieldCollectionByDocTypeFieldId.Query.DocTypeFieldId == this.Id);
						this._DocTypeDefaultAdminSearchResultFieldCollectionByDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._DocTypeDefaultAdminSearchResultFieldCollectionByDocTypeFieldId.fks.Add(DocTypeDefaultAdminSearchResultFieldMetadata.ColumnNames.DocTypeFieldId, this.Id);
					}
				}

				return this._DocTypeDefaultAdminSearchResultFieldCollectionByDocTypeFieldId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._DocTypeDefaultAdminSearchResultFieldCollectionByDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("DocTypeDefaultAdminSearchResultFieldCollectionByDocTypeFieldId"); 
					this._DocTypeDefaultAdminSearchResultFieldCollectionByDocTypeFieldId = null;
					
					// The notification is raised only after the cache was really cleared.
					this.OnPropertyChanged("DocTypeDefaultAdminSearchResultFieldCollectionByDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region DocTypeDefaultUserSearchFieldCollectionByDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the DocTypeDefaultUserSearchField rows whose DocTypeFieldId equals this field's
		/// Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeDefaultUserSearchFieldCollection DocTypeDefaultUserSearchFieldCollectionByDocTypeFieldId
		{
			get
			{
				if(this._DocTypeDefaultUserSearchFieldCollectionByDocTypeFieldId == null)
				{
					this._DocTypeDefaultUserSearchFieldCollectionByDocTypeFieldId = new DocTypeDefaultUserSearchFieldCollection();
					this._DocTypeDefaultUserSearchFieldCollectionByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The collection is queued under its own property name, so resetting it leaves
					// the other collections queued.
					this.SetPostSave("DocTypeDefaultUserSearchFieldCollectionByDocTypeFieldId", this._DocTypeDefaultUserSearchFieldCollectionByDocTypeFieldId);

					if(this.Id != null)
					{
						// For example, Id 3 loads every user search field row whose DocTypeFieldId
						// is 3.
						this._DocTypeDefaultUserSearchFieldCollectionByDocTypeFieldId.Query.Where(this._DocTypeDefaultUserSearchFieldCollectionByDocTypeFieldId.Query.DocTypeFieldId == this.Id);
						this._DocTypeDefaultUserSearchFieldCollectionByDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._DocTypeDefaultUserSearchFieldCollectionByDocTypeFieldId.fks.Add(DocTypeDefaultUserSearchFieldMetadata.ColumnNames.DocTypeFieldId, this.Id);
					}
				}

				return this._DocTypeDefaultUserSearchFieldCollectionByDocTypeFieldId;
			}
			
			set 
			{ 
				// Assigning a non-null value throws an Exception.
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._DocTypeDefaultUserSearchFieldCollectionByDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("DocTypeDefaultUserSearchFieldCollectionByDocTypeFieldId"); 
					this._DocTypeDefaultUserSearchFieldCollectionByDocTypeFieldId = null;
					
					this.OnPropertyChanged("DocTypeDefaultUserSearchFieldCollectionByDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region DocTypeDefaultUserSearchResultFieldCollectionByDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the DocTypeDefaultUserSearchResultField rows whose DocTypeFieldId equals this Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeDefaultUserSearchResultFieldCollection DocTypeDefaultUserSearchResultFieldCollectionByDocTypeFieldId
		{
			get
			{
				if(this._DocTypeDefaultUserSearchResultFieldCollectionByDocTypeFieldId == null)
				{
					this._DocTypeDefaultUserSearchResultFieldCollectionByDocTypeFieldId = new DocTypeDefaultUserSearchResultFieldCollection();
					this._DocTypeDefaultUserSearchResultFieldCollectionByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// Registering the collection for post-save means that adding a row here and
					// saving this field also saves the row.
					this.SetPostSave("DocTypeDefaultUserSearchResultFieldCollectionByDocTypeFieldId", this._DocTypeDefaultUserSearchResultFieldCollectionByDocTypeFieldId);

					if(this.Id != null)
					{
						// The query loads all matches at once on first read and is not repeated
						// while the cache holds the collection.
						this._DocTypeDefaultUserSearchResultFieldCollectionByDocTypeFieldId.Query.Where(this._DocTypeDefaultUserSearchResultFieldCollectionByDocTypeFieldId.Query.DocTypeFieldId == this.Id);
						this._DocTypeDefaultUserSearchResultFieldCollectionByDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._DocTypeDefaultUserSearchResultFieldCollectionByDocTypeFieldId.fks.Add(DocTypeDefaultUserSearchResultFieldMetadata.ColumnNames.DocTypeFieldId, this.Id);
					}
				}

				return this._DocTypeDefaultUserSearchResultFieldCollectionByDocTypeFieldId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._DocTypeDefaultUserSearchResultFieldCollectionByDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("DocTypeDefaultUserSearchResultFieldCollectionByDocTypeFieldId"); 
					// A reset forces the next read to query the database again.
					this._DocTypeDefaultUserSearchResultFieldCollectionByDocTypeFieldId = null;
					
					this.OnPropertyChanged("DocTypeDefaultUserSearchResultFieldCollectionByDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region DocTypeFieldCollectionByRequiredEntryDependsOnDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the other DocTypeField rows whose RequiredEntryDependsOnDocTypeFieldId is this
		/// field's Id. It is the reverse side of
		/// UpToDocTypeFieldByRequiredEntryDependsOnDocTypeFieldId below. A row whose key points at
		/// its own Id is loaded here as a separate object.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeFieldCollection DocTypeFieldCollectionByRequiredEntryDependsOnDocTypeFieldId
		{
			get
			{
				if(this._DocTypeFieldCollectionByRequiredEntryDependsOnDocTypeFieldId == null)
				{
					// The child type is DocTypeField itself, so each loaded child carries its own
					// lazy properties, and those query only when read.
					this._DocTypeFieldCollectionByRequiredEntryDependsOnDocTypeFieldId = new DocTypeFieldCollection();
					this._DocTypeFieldCollectionByRequiredEntryDependsOnDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("DocTypeFieldCollectionByRequiredEntryDependsOnDocTypeFieldId", this._DocTypeFieldCollectionByRequiredEntryDependsOnDocTypeFieldId);

					if(this.Id != null)
					{
						// For example, if fields 8 and 9 have RequiredEntryDependsOnDocTypeFieldId
						// 4, field 4 gets a collection of those two.
						this._DocTypeFieldCollectionByRequiredEntryDependsOnDocTypeFieldId.Query.Where(this._DocTypeFieldCollectionByRequiredEntryDependsOnDocTypeFieldId.Query.RequiredEntryDependsOnDocTypeFieldId == this.Id);
						this._DocTypeFieldCollectionByRequiredEntryDependsOnDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._DocTypeFieldCollectionByRequiredEntryDependsOnDocTypeFieldId.fks.Add(DocTypeFieldMetadata.ColumnNames.RequiredEntryDependsOnDocTypeFieldId, this.Id);
					}
				}

				return this._DocTypeFieldCollectionByRequiredEntryDependsOnDocTypeFieldId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._DocTypeFieldCollectionByRequiredEntryDependsOnDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("DocTypeFieldCollectionByRequiredEntryDependsOnDocTypeFieldId"); 
					// Only this field's cache is cleared; the children's own caches are untouched.
					this._DocTypeFieldCollectionByRequiredEntryDependsOnDocTypeFieldId = null;
					
					this.OnPropertyChanged("DocTypeFieldCollectionByRequiredEntryDependsOnDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region DocTypeFieldCollectionByGlobalDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the DocTypeField rows whose GlobalDocTypeFieldId equals this field's Id. It is the
		/// reverse side of UpToDocTypeFieldByGlobalDocTypeFieldId.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeFieldCollection DocTypeFieldCollectionByGlobalDocTypeFieldId
		{
			get
			{
				if(this._DocTypeFieldCollectionByGlobalDocTypeFieldId == null)
				{
					this._DocTypeFieldCollectionByGlobalDocTypeFieldId = new DocTypeFieldCollection();
					this._DocTypeFieldCollectionByGlobalDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// Saving this field also saves these referring fields afterwards, through the
					// post-save queue.
					this.SetPostSave("DocTypeFieldCollectionByGlobalDocTypeFieldId", this._DocTypeFieldCollectionByGlobalDocTypeFieldId);

					if(this.Id != null)
					{
						// The filter is on GlobalDocTypeFieldId. The fks record after the load
						// uses that column with this Id for fields added through this collection.
						this._DocTypeFieldCollectionByGlobalDocTypeFieldId.Query.Where(this._DocTypeFieldCollectionByGlobalDocTypeFieldId.Query.GlobalDocTypeFieldId == this.Id);
						this._DocTypeFieldCollectionByGlobalDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._DocTypeFieldCollectionByGlobalDocTypeFieldId.fks.Add(DocTypeFieldMetadata.ColumnNames.GlobalDocTypeFieldId, this.Id);
					}
				}

				return this._DocTypeFieldCollectionByGlobalDocTypeFieldId;
			}
			
			set 
			{ 
				// Only null is allowed here.
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._DocTypeFieldCollectionByGlobalDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("DocTypeFieldCollectionByGlobalDocTypeFieldId"); 
					this._DocTypeFieldCollectionByGlobalDocTypeFieldId = null;
					
					this.OnPropertyChanged("DocTypeFieldCollectionByGlobalDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region DocTypeFieldCollectionByDuplicateValueDependsOnDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the DocTypeField rows whose DuplicateValueDependsOnDocTypeFieldId points here. It
		/// is the reverse side of UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeFieldCollection DocTypeFieldCollectionByDuplicateValueDependsOnDocTypeFieldId
		{
			get
			{
				if(this._DocTypeFieldCollectionByDuplicateValueDependsOnDocTypeFieldId == null)
				{
					this._DocTypeFieldCollectionByDuplicateValueDependsOnDocTypeFieldId = new DocTypeFieldCollection();
					this._DocTypeFieldCollectionByDuplicateValueDependsOnDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The collection is queued to be saved after this entity, as with every child
					// collection.
					this.SetPostSave("DocTypeFieldCollectionByDuplicateValueDependsOnDocTypeFieldId", this._DocTypeFieldCollectionByDuplicateValueDependsOnDocTypeFieldId);

					if(this.Id != null)
					{
						// No query runs on a new field, so a just-created field shows no
						// dependents until it has an Id and the cache is reset.
						this._DocTypeFieldCollectionByDuplicateValueDependsOnDocTypeFieldId.Query.Where(this._DocTypeFieldCollectionByDuplicateValueDependsOnDocTypeFieldId.Query.DuplicateValueDependsOnDocTypeFieldId == this.Id);
						this._DocTypeFieldCollectionByDuplicateValueDependsOnDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._DocTypeFieldCollectionByDuplicateValueDependsOnDocTypeFieldId.fks.Add(DocTypeFieldMetadata.ColumnNames.DuplicateValueDependsOnDocTypeFieldId, this.Id);
					}
				}

				return this._DocTypeFieldCollectionByDuplicateValueDependsOnDocTypeFieldId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._DocTypeFieldCollectionByDuplicateValueDependsOnDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("DocTypeFieldCollectionByDuplicateValueDependsOnDocTypeFieldId"); 
					// The dropped collection is no longer referenced by this entity.
					this._DocTypeFieldCollectionByDuplicateValueDependsOnDocTypeFieldId = null;
					
					this.OnPropertyChanged("DocTypeFieldCollectionByDuplicateValueDependsOnDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the DocTypeField rows whose FieldChoicesDependOnDocTypeFieldId equals this Id. It
		/// is the reverse side of UpToDocTypeFieldByFieldChoicesDependOnDocTypeFieldId.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeFieldCollection DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId
		{
			get
			{
				if(this._DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId == null)
				{
					this._DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId = new DocTypeFieldCollection();
					this._DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// This is the last of the four self-referencing collections, and each one is
					// queued separately for saving.
					this.SetPostSave("DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId", this._DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId);

					if(this.Id != null)
					{
						// For example, Id 12 loads the fields whose choices depend on field 12.
						this._DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId.Query.Where(this._DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId.Query.FieldChoicesDependOnDocTypeFieldId == this.Id);
						this._DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId.fks.Add(DocTypeFieldMetadata.ColumnNames.FieldChoicesDependOnDocTypeFieldId, this.Id);
					}
				}

				return this._DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId;
			}
			
			set 
			{ 
				// A non-null assignment throws rather than replacing the cached list.
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId"); 
					this._DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId = null;
					
					this.OnPropertyChanged("DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region DocTypeFieldChoiceListFilterCollectionByOwnerDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the DocTypeFieldChoiceListFilter rows whose OwnerDocTypeFieldId equals this
		/// field's Id. One filter row can name this field as both owner and source and then appear
		/// here and in the Source collection.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeFieldChoiceListFilterCollection DocTypeFieldChoiceListFilterCollectionByOwnerDocTypeFieldId
		{
			get
			{
				if(this._DocTypeFieldChoiceListFilterCollectionByOwnerDocTypeFieldId == null)
				{
					this._DocTypeFieldChoiceListFilterCollectionByOwnerDocTypeFieldId = new DocTypeFieldChoiceListFilterCollection();
					this._DocTypeFieldChoiceListFilterCollectionByOwnerDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The collection is saved after this field.
					this.SetPostSave("DocTypeFieldChoiceListFilterCollectionByOwnerDocTypeFieldId", this._DocTypeFieldChoiceListFilterCollectionByOwnerDocTypeFieldId);

					if(this.Id != null)
					{
						// The filter is on OwnerDocTypeFieldId, and the fks record after the load
						// uses the same column.
						this._DocTypeFieldChoiceListFilterCollectionByOwnerDocTypeFieldId.Query.Where(this._DocTypeFieldChoiceListFilterCollectionByOwnerDocTypeFieldId.Query.OwnerDocTypeFieldId == this.Id);
						this._DocTypeFieldChoiceListFilterCollectionByOwnerDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._DocTypeFieldChoiceListFilterCollectionByOwnerDocTypeFieldId.fks.Add(DocTypeFieldChoiceListFilterMetadata.ColumnNames.OwnerDocTypeFieldId, this.Id);
					}
				}

				return this._DocTypeFieldChoiceListFilterCollectionByOwnerDocTypeFieldId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._DocTypeFieldChoiceListFilterCollectionByOwnerDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("DocTypeFieldChoiceListFilterCollectionByOwnerDocTypeFieldId"); 
					// The cache is cleared so the next read reloads.
					this._DocTypeFieldChoiceListFilterCollectionByOwnerDocTypeFieldId = null;
					
					this.OnPropertyChanged("DocTypeFieldChoiceListFilterCollectionByOwnerDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region DocTypeFieldChoiceListFilterCollectionBySourceDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the DocTypeFieldChoiceListFilter rows whose SourceDocTypeFieldId equals this Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeFieldChoiceListFilterCollection DocTypeFieldChoiceListFilterCollectionBySourceDocTypeFieldId
		{
			get
			{
				if(this._DocTypeFieldChoiceListFilterCollectionBySourceDocTypeFieldId == null)
				{
					this._DocTypeFieldChoiceListFilterCollectionBySourceDocTypeFieldId = new DocTypeFieldChoiceListFilterCollection();
					this._DocTypeFieldChoiceListFilterCollectionBySourceDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The property name serves as the post-save key and keeps this entry apart
					// from the Owner collection of the same type.
					this.SetPostSave("DocTypeFieldChoiceListFilterCollectionBySourceDocTypeFieldId", this._DocTypeFieldChoiceListFilterCollectionBySourceDocTypeFieldId);

					if(this.Id != null)
					{
						// For example, Id 6 loads filters whose SourceDocTypeFieldId is 6,
						// whatever their owner field is.
						this._DocTypeFieldChoiceListFilterCollectionBySourceDocTypeFieldId.Query.Where(this._DocTypeFieldChoiceListFilterCollectionBySourceDocTypeFieldId.Query.SourceDocTypeFieldId == this.Id);
						this._DocTypeFieldChoiceListFilterCollectionBySourceDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._DocTypeFieldChoiceListFilterCollectionBySourceDocTypeFieldId.fks.Add(DocTypeFieldChoiceListFilterMetadata.ColumnNames.SourceDocTypeFieldId, this.Id);
					}
				}

				return this._DocTypeFieldChoiceListFilterCollectionBySourceDocTypeFieldId;
			}
			
			set 
			{ 
				// Only null may be assigned.
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._DocTypeFieldChoiceListFilterCollectionBySourceDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("DocTypeFieldChoiceListFilterCollectionBySourceDocTypeFieldId"); 
					this._DocTypeFieldChoiceListFilterCollectionBySourceDocTypeFieldId = null;
					
					this.OnPropertyChanged("DocTypeFieldChoiceListFilterCollectionBySourceDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region DocTypeFieldExternalLookupItemCollectionByDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the DocTypeFieldExternalLookupItem rows whose DocTypeFieldId equals this field's
		/// Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeFieldExternalLookupItemCollection DocTypeFieldExternalLookupItemCollectionByDocTypeFieldId
		{
			get
			{
				if(this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldId == null)
				{
					this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldId = new DocTypeFieldExternalLookupItemCollection();
					this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The collection is queued for the post-save step of a hierarchical save.
					this.SetPostSave("DocTypeFieldExternalLookupItemCollectionByDocTypeFieldId", this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldId);

					if(this.Id != null)
					{
						// On a field with no Id, this query is skipped and an empty collection is
						// cached.
						this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldId.Query.Where(this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldId.Query.DocTypeFieldId == this.Id);
						this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldId.fks.Add(DocTypeFieldExternalLookupItemMetadata.ColumnNames.DocTypeFieldId, this.Id);
					}
				}

				return this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("DocTypeFieldExternalLookupItemCollectionByDocTypeFieldId"); 
					this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldId = null;
					
					// Subscribers learn that the property has been reset.
					this.OnPropertyChanged("DocTypeFieldExternalLookupItemCollectionByDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region DocTypeFieldExternalLookupSelectItemCollectionByDestinationDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the DocTypeFieldExternalLookupSelectItem rows whose DestinationDocTypeFieldId
		/// equals this Id. The match is on the destination column only.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeFieldExternalLookupSelectItemCollection DocTypeFieldExternalLookupSelectItemCollectionByDestinationDocTypeFieldId
		{
			get
			{
				if(this._DocTypeFieldExternalLookupSelectItemCollectionByDestinationDocTypeFieldId == null)
				{
					this._DocTypeFieldExternalLookupSelectItemCollectionByDestinationDocTypeFieldId = new DocTypeFieldExternalLookupSelectItemCollection();
					this._DocTypeFieldExternalLookupSelectItemCollectionByDestinationDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The collection is saved after this field when the field is saved
					// hierarchically.
					this.SetPostSave("DocTypeFieldExternalLookupSelectItemCollectionByDestinationDocTypeFieldId", this._DocTypeFieldExternalLookupSelectItemCollectionByDestinationDocTypeFieldId);

					if(this.Id != null)
					{
						// For example, Id 21 loads select items whose DestinationDocTypeFieldId is
						// 21.
						this._DocTypeFieldExternalLookupSelectItemCollectionByDestinationDocTypeFieldId.Query.Where(this._DocTypeFieldExternalLookupSelectItemCollectionByDestinationDocTypeFieldId.Query.DestinationDocTypeFieldId == this.Id);
						this._DocTypeFieldExternalLookupSelectItemCollectionByDestinationDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._DocTypeFieldExternalLookupSelectItemCollectionByDestinationDocTypeFieldId.fks.Add(DocTypeFieldExternalLookupSelectItemMetadata.ColumnNames.DestinationDocTypeFieldId, this.Id);
					}
				}

				return this._DocTypeFieldExternalLookupSelectItemCollectionByDestinationDocTypeFieldId;
			}
			
			set 
			{ 
				// A non-null value throws.
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._DocTypeFieldExternalLookupSelectItemCollectionByDestinationDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("DocTypeFieldExternalLookupSelectItemCollectionByDestinationDocTypeFieldId"); 
					this._DocTypeFieldExternalLookupSelectItemCollectionByDestinationDocTypeFieldId = null;
					
					this.OnPropertyChanged("DocTypeFieldExternalLookupSelectItemCollectionByDestinationDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region DocTypeFieldRecognitionZoneCollectionByDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the DocTypeFieldRecognitionZone rows whose DocTypeFieldId equals this field's Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeFieldRecognitionZoneCollection DocTypeFieldRecognitionZoneCollectionByDocTypeFieldId
		{
			get
			{
				if(this._DocTypeFieldRecognitionZoneCollectionByDocTypeFieldId == null)
				{
					this._DocTypeFieldRecognitionZoneCollectionByDocTypeFieldId = new DocTypeFieldRecognitionZoneCollection();
					this._DocTypeFieldRecognitionZoneCollectionByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The queued collection is written after this field on save.
					this.SetPostSave("DocTypeFieldRecognitionZoneCollectionByDocTypeFieldId", this._DocTypeFieldRecognitionZoneCollectionByDocTypeFieldId);

					if(this.Id != null)
					{
						// All zones for the field are loaded in one query at first read.
						this._DocTypeFieldRecognitionZoneCollectionByDocTypeFieldId.Query.Where(this._DocTypeFieldRecognitionZoneCollectionByDocTypeFieldId.Query.DocTypeFieldId == this.Id);
						this._DocTypeFieldRecognitionZoneCollectionByDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._DocTypeFieldRecognitionZoneCollectionByDocTypeFieldId.fks.Add(DocTypeFieldRecognitionZoneMetadata.ColumnNames.DocTypeFieldId, this.Id);
					}
				}

				return this._DocTypeFieldRecognitionZoneCollectionByDocTypeFieldId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._DocTypeFieldRecognitionZoneCollectionByDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("DocTypeFieldRecognitionZoneCollectionByDocTypeFieldId"); 
					// Dropping the cache allows a fresh load on the next read.
					this._DocTypeFieldRecognitionZoneCollectionByDocTypeFieldId = null;
					
					this.OnPropertyChanged("DocTypeFieldRecognitionZoneCollectionByDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region DocTypeFieldRecognitionZoneConditionCollectionByDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the DocTypeFieldRecognitionZoneCondition rows whose DocTypeFieldId equals this Id.
		/// This is a separate table from the zones above, with its own query.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeFieldRecognitionZoneConditionCollection DocTypeFieldRecognitionZoneConditionCollectionByDocTypeFieldId
		{
			get
			{
				if(this._DocTypeFieldRecognitionZoneConditionCollectionByDocTypeFieldId == null)
				{
					this._DocTypeFieldRecognitionZoneConditionCollectionByDocTypeFieldId = new DocTypeFieldRecognitionZoneConditionCollection();
					this._DocTypeFieldRecognitionZoneConditionCollectionByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The collection is queued for saving after this field.
					this.SetPostSave("DocTypeFieldRecognitionZoneConditionCollectionByDocTypeFieldId", this._DocTypeFieldRecognitionZoneConditionCollectionByDocTypeFieldId);

					if(this.Id != null)
					{
						// The query is skipped when Id is null.
						this._DocTypeFieldRecognitionZoneConditionCollectionByDocTypeFieldId.Query.Where(this._DocTypeFieldRecognitionZoneConditionCollectionByDocTypeFieldId.Query.DocTypeFieldId == this.Id);
						this._DocTypeFieldRecognitionZoneConditionCollectionByDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._DocTypeFieldRecognitionZoneConditionCollectionByDocTypeFieldId.fks.Add(DocTypeFieldRecognitionZoneConditionMetadata.ColumnNames.DocTypeFieldId, this.Id);
					}
				}

				return this._DocTypeFieldRecognitionZoneConditionCollectionByDocTypeFieldId;
			}
			
			set 
			{ 
				// Only null resets; anything else throws.
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._DocTypeFieldRecognitionZoneConditionCollectionByDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("DocTypeFieldRecognitionZoneConditionCollectionByDocTypeFieldId"); 
					this._DocTypeFieldRecognitionZoneConditionCollectionByDocTypeFieldId = null;
					
					this.OnPropertyChanged("DocTypeFieldRecognitionZoneConditionCollectionByDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the DocTypeFieldSelectiveFieldChoices rows whose DocTypeFieldId equals this
		/// field's Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeFieldSelectiveFieldChoicesCollection DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId
		{
			get
			{
				if(this._DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId == null)
				{
					this._DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId = new DocTypeFieldSelectiveFieldChoicesCollection();
					this._DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The collection is registered so that it is saved with, and after, this
					// field.
					this.SetPostSave("DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId", this._DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId);

					if(this.Id != null)
					{
						// For example, Id 14 loads every selective-choice row whose DocTypeFieldId
						// is 14.
						this._DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId.Query.Where(this._DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId.Query.DocTypeFieldId == this.Id);
						this._DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId.fks.Add(DocTypeFieldSelectiveFieldChoicesMetadata.ColumnNames.DocTypeFieldId, this.Id);
					}
				}

				return this._DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId"); 
					// After the reset, the next get runs the query again.
					this._DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId = null;
					
					this.OnPropertyChanged("DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region DocTypeFieldSpentNumericValueCollectionByDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the DocTypeFieldSpentNumericValue rows whose DocTypeFieldId equals this Id. This
		/// is a zero-to-many list, unlike DocTypeFieldCurrentNumericValue further down, which is a
		/// single entity.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeFieldSpentNumericValueCollection DocTypeFieldSpentNumericValueCollectionByDocTypeFieldId
		{
			get
			{
				if(this._DocTypeFieldSpentNumericValueCollectionByDocTypeFieldId == null)
				{
					this._DocTypeFieldSpentNumericValueCollectionByDocTypeFieldId = new DocTypeFieldSpentNumericValueCollection();
					this._DocTypeFieldSpentNumericValueCollectionByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The collection is saved after this field.
					this.SetPostSave("DocTypeFieldSpentNumericValueCollectionByDocTypeFieldId", this._DocTypeFieldSpentNumericValueCollectionByDocTypeFieldId);

					if(this.Id != null)
					{
						// All matching rows are loaded with no limit when the property is first
						// read.
						this._DocTypeFieldSpentNumericValueCollectionByDocTypeFieldId.Query.Where(this._DocTypeFieldSpentNumericValueCollectionByDocTypeFieldId.Query.DocTypeFieldId == this.Id);
						this._DocTypeFieldSpentNumericValueCollectionByDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._DocTypeFieldSpentNumericValueCollectionByDocTypeFieldId.fks.Add(DocTypeFieldSpentNumericValueMetadata.ColumnNames.DocTypeFieldId, this.Id);
					}
				}

				return this._DocTypeFieldSpentNumericValueCollectionByDocTypeFieldId;
			}
			
			set 
			{ 
				// Assigning a non-null value throws.
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._DocTypeFieldSpentNumericValueCollectionByDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("DocTypeFieldSpentNumericValueCollectionByDocTypeFieldId"); 
					this._DocTypeFieldSpentNumericValueCollectionByDocTypeFieldId = null;
					
					this.OnPropertyChanged("DocTypeFieldSpentNumericValueCollectionByDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region DocTypeFileBuildItemCollectionByDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the DocTypeFileBuildItem rows whose DocTypeFieldId equals this field's Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeFileBuildItemCollection DocTypeFileBuildItemCollectionByDocTypeFieldId
		{
			get
			{
				if(this._DocTypeFileBuildItemCollectionByDocTypeFieldId == null)
				{
					this._DocTypeFileBuildItemCollectionByDocTypeFieldId = new DocTypeFileBuildItemCollection();
					this._DocTypeFileBuildItemCollectionByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The collection is queued for the post-save pass.
					this.SetPostSave("DocTypeFileBuildItemCollectionByDocTypeFieldId", this._DocTypeFileBuildItemCollectionByDocTypeFieldId);

					if(this.Id != null)
					{
						// The fks record after this load ties file build items added here to
						// DocTypeFieldId with this Id.
						this._DocTypeFileBuildItemCollectionByDocTypeFieldId.Query.Where(this._DocTypeFileBuildItemCollectionByDocTypeFieldId.Query.DocTypeFieldId == this.Id);
						this._DocTypeFileBuildItemCollectionByDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._DocTypeFileBuildItemCollectionByDocTypeFieldId.fks.Add(DocTypeFileBuildItemMetadata.ColumnNames.DocTypeFieldId, this.Id);
					}
				}

				return this._DocTypeFileBuildItemCollectionByDocTypeFieldId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._DocTypeFileBuildItemCollectionByDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("DocTypeFileBuildItemCollectionByDocTypeFieldId"); 
					// The cached collection is discarded.
					this._DocTypeFileBuildItemCollectionByDocTypeFieldId = null;
					
					this.OnPropertyChanged("DocTypeFileBuildItemCollectionByDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region DocTypeFolderBuildItemCollectionByDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the DocTypeFolderBuildItem rows whose DocTypeFieldId equals this Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeFolderBuildItemCollection DocTypeFolderBuildItemCollectionByDocTypeFieldId
		{
			get
			{
				if(this._DocTypeFolderBuildItemCollectionByDocTypeFieldId == null)
				{
					this._DocTypeFolderBuildItemCollectionByDocTypeFieldId = new DocTypeFolderBuildItemCollection();
					this._DocTypeFolderBuildItemCollectionByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The collection is saved after this field.
					this.SetPostSave("DocTypeFolderBuildItemCollectionByDocTypeFieldId", this._DocTypeFolderBuildItemCollectionByDocTypeFieldId);

					if(this.Id != null)
					{
						// The query runs only for a field that already has an Id.
						this._DocTypeFolderBuildItemCollectionByDocTypeFieldId.Query.Where(this._DocTypeFolderBuildItemCollectionByDocTypeFieldId.Query.DocTypeFieldId == this.Id);
						this._DocTypeFolderBuildItemCollectionByDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._DocTypeFolderBuildItemCollectionByDocTypeFieldId.fks.Add(DocTypeFolderBuildItemMetadata.ColumnNames.DocTypeFieldId, this.Id);
					}
				}

				return this._DocTypeFolderBuildItemCollectionByDocTypeFieldId;
			}
			
			set 
			{ 
				// A non-null value throws.
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._DocTypeFolderBuildItemCollectionByDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("DocTypeFolderBuildItemCollectionByDocTypeFieldId"); 
					this._DocTypeFolderBuildItemCollectionByDocTypeFieldId = null;
					
					this.OnPropertyChanged("DocTypeFolderBuildItemCollectionByDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region DocumentFieldCollectionByDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the DocumentField rows whose DocTypeFieldId equals this field's Id. The query has
		/// no paging, so the first read loads every matching document field into memory.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocumentFieldCollection DocumentFieldCollectionByDocTypeFieldId
		{
			get
			{
				if(this._DocumentFieldCollectionByDocTypeFieldId == null)
				{
					this._DocumentFieldCollectionByDocTypeFieldId = new DocumentFieldCollection();
					this._DocumentFieldCollectionByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The whole collection is queued for saving after this field, so changes to
					// any loaded row are saved with it.
					this.SetPostSave("DocumentFieldCollectionByDocTypeFieldId", this._DocumentFieldCollectionByDocTypeFieldId);

					if(this.Id != null)
					{
						// For example, Id 2 used by 5,000 documents loads 5,000 DocumentField rows
						// here on first read.
						this._DocumentFieldCollectionByDocTypeFieldId.Query.Where(this._DocumentFieldCollectionByDocTypeFieldId.Query.DocTypeFieldId == this.Id);
						this._DocumentFieldCollectionByDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._DocumentFieldCollectionByDocTypeFieldId.fks.Add(DocumentFieldMetadata.ColumnNames.DocTypeFieldId, this.Id);
					}
				}

				return this._DocumentFieldCollectionByDocTypeFieldId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._DocumentFieldCollectionByDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("DocumentFieldCollectionByDocTypeFieldId"); 
					// Clearing the field releases this entity's reference to the loaded rows.
					this._DocumentFieldCollectionByDocTypeFieldId = null;
					
					this.OnPropertyChanged("DocumentFieldCollectionByDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region ExportDataElementCollectionByDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the ExportDataElement rows whose DocTypeFieldId equals this Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public ExportDataElementCollection ExportDataElementCollectionByDocTypeFieldId
		{
			get
			{
				if(this._ExportDataElementCollectionByDocTypeFieldId == null)
				{
					this._ExportDataElementCollectionByDocTypeFieldId = new ExportDataElementCollection();
					this._ExportDataElementCollectionByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The collection is saved after this field.
					this.SetPostSave("ExportDataElementCollectionByDocTypeFieldId", this._ExportDataElementCollectionByDocTypeFieldId);

					if(this.Id != null)
					{
						// The query is skipped when Id is null.
						this._ExportDataElementCollectionByDocTypeFieldId.Query.Where(this._ExportDataElementCollectionByDocTypeFieldId.Query.DocTypeFieldId == this.Id);
						this._ExportDataElementCollectionByDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._ExportDataElementCollectionByDocTypeFieldId.fks.Add(ExportDataElementMetadata.ColumnNames.DocTypeFieldId, this.Id);
					}
				}

				return this._ExportDataElementCollectionByDocTypeFieldId;
			}
			
			set 
			{ 
				// Only null is accepted.
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._ExportDataElementCollectionByDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("ExportDataElementCollectionByDocTypeFieldId"); 
					this._ExportDataElementCollectionByDocTypeFieldId = null;
					
					this.OnPropertyChanged("ExportDataElementCollectionByDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region ExportDataTemplateCollectionByDocTypeFieldIdForFilenameAppend - Zero To Many
		
		/// <summary>
		/// Holds the ExportDataTemplate rows whose DocTypeFieldIdForFilenameAppend equals this
		/// field's Id. The column name breaks the DocTypeFieldId pattern, and the filter uses it as
		/// it stands.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public ExportDataTemplateCollection ExportDataTemplateCollectionByDocTypeFieldIdForFilenameAppend
		{
			get
			{
				if(this._ExportDataTemplateCollectionByDocTypeFieldIdForFilenameAppend == null)
				{
					this._ExportDataTemplateCollectionByDocTypeFieldIdForFilenameAppend = new ExportDataTemplateCollection();
					this._ExportDataTemplateCollectionByDocTypeFieldIdForFilenameAppend.es.Connection.Name = this.es.Connection.Name;
					// The collection is queued for saving after this field.
					this.SetPostSave("ExportDataTemplateCollectionByDocTypeFieldIdForFilenameAppend", this._ExportDataTemplateCollectionByDocTypeFieldIdForFilenameAppend);

					if(this.Id != null)
					{
						// The fks record after this load uses DocTypeFieldIdForFilenameAppend, so
						// templates added here are hooked up through that column.
						this._ExportDataTemplateCollectionByDocTypeFieldIdForFilenameAppend.Query.Where(this._ExportDataTemplateCollectionByDocTypeFieldIdForFilenameAppend.Query.DocTypeFieldIdForFilenameAppend == this.Id);
						this._ExportDataTemplateCollectionByDocTypeFieldIdForFilenameAppend.Query.Load();

						// Auto-hookup Foreign Keys
						this._ExportDataTemplateCollectionByDocTypeFieldIdForFilenameAppend.fks.Add(ExportDataTemplateMetadata.ColumnNames.DocTypeFieldIdForFilenameAppend, this.Id);
					}
				}

				return this._ExportDataTemplateCollectionByDocTypeFieldIdForFilenameAppend;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._ExportDataTemplateCollectionByDocTypeFieldIdForFilenameAppend != null) 
				{ 
					this.RemovePostSave("ExportDataTemplateCollectionByDocTypeFieldIdForFilenameAppend"); 
					this._ExportDataTemplateCollectionByDocTypeFieldIdForFilenameAppend = null;
					
					// The notification follows the cache reset.
					this.OnPropertyChanged("ExportDataTemplateCollectionByDocTypeFieldIdForFilenameAppend");
				} 
			} 			
		}
		#endregion

		#region PacketTemplateCollectionByKeyDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the PacketTemplate rows whose KeyDocTypeFieldId equals this Id. This is the first
		/// of three PacketTemplate collections, each on its own column.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public PacketTemplateCollection PacketTemplateCollectionByKeyDocTypeFieldId
		{
			get
			{
				if(this._PacketTemplateCollectionByKeyDocTypeFieldId == null)
				{
					this._PacketTemplateCollectionByKeyDocTypeFieldId = new PacketTemplateCollection();
					this._PacketTemplateCollectionByKeyDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The collection is saved after this field.
					this.SetPostSave("PacketTemplateCollectionByKeyDocTypeFieldId", this._PacketTemplateCollectionByKeyDocTypeFieldId);

					if(this.Id != null)
					{
						// For example, Id 30 loads templates whose KeyDocTypeFieldId is 30. A
						// template that also sorts on field 30 appears again in the sort
						// collections.
						this._PacketTemplateCollectionByKeyDocTypeFieldId.Query.Where(this._PacketTemplateCollectionByKeyDocTypeFieldId.Query.KeyDocTypeFieldId == this.Id);
						this._PacketTemplateCollectionByKeyDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._PacketTemplateCollectionByKeyDocTypeFieldId.fks.Add(PacketTemplateMetadata.ColumnNames.KeyDocTypeFieldId, this.Id);
					}
				}

				return this._PacketTemplateCollectionByKeyDocTypeFieldId;
			}
			
			set 
			{ 
				// A non-null value throws.
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._PacketTemplateCollectionByKeyDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("PacketTemplateCollectionByKeyDocTypeFieldId"); 
					this._PacketTemplateCollectionByKeyDocTypeFieldId = null;
					
					this.OnPropertyChanged("PacketTemplateCollectionByKeyDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region PacketTemplateCollectionByPrimarySortGlobalFieldId - Zero To Many
		
		/// <summary>
		/// Holds the PacketTemplate rows whose PrimarySortGlobalFieldId equals this DocTypeField's
		/// Id. The column is compared directly with this entity's Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public PacketTemplateCollection PacketTemplateCollectionByPrimarySortGlobalFieldId
		{
			get
			{
				if(this._PacketTemplateCollectionByPrimarySortGlobalFieldId == null)
				{
					this._PacketTemplateCollectionByPrimarySortGlobalFieldId = new PacketTemplateCollection();
					this._PacketTemplateCollectionByPrimarySortGlobalFieldId.es.Connection.Name = this.es.Connection.Name;
					// The collection is queued for post-save.
					this.SetPostSave("PacketTemplateCollectionByPrimarySortGlobalFieldId", this._PacketTemplateCollectionByPrimarySortGlobalFieldId);

					if(this.Id != null)
					{
						// The query is skipped for an unsaved field.
						this._PacketTemplateCollectionByPrimarySortGlobalFieldId.Query.Where(this._PacketTemplateCollectionByPrimarySortGlobalFieldId.Query.PrimarySortGlobalFieldId == this.Id);
						this._PacketTemplateCollectionByPrimarySortGlobalFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._PacketTemplateCollectionByPrimarySortGlobalFieldId.fks.Add(PacketTemplateMetadata.ColumnNames.PrimarySortGlobalFieldId, this.Id);
					}
				}

				return this._PacketTemplateCollectionByPrimarySortGlobalFieldId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._PacketTemplateCollectionByPrimarySortGlobalFieldId != null) 
				{ 
					this.RemovePostSave("PacketTemplateCollectionByPrimarySortGlobalFieldId"); 
					// Resetting clears the cache so that the next read reloads.
					this._PacketTemplateCollectionByPrimarySortGlobalFieldId = null;
					
					this.OnPropertyChanged("PacketTemplateCollectionByPrimarySortGlobalFieldId");
				} 
			} 			
		}
		#endregion

		#region PacketTemplateCollectionBySecondarySortGlobalFieldId - Zero To Many
		
		/// <summary>
		/// Holds the PacketTemplate rows whose SecondarySortGlobalFieldId equals this Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public PacketTemplateCollection PacketTemplateCollectionBySecondarySortGlobalFieldId
		{
			get
			{
				if(this._PacketTemplateCollectionBySecondarySortGlobalFieldId == null)
				{
					this._PacketTemplateCollectionBySecondarySortGlobalFieldId = new PacketTemplateCollection();
					this._PacketTemplateCollectionBySecondarySortGlobalFieldId.es.Connection.Name = this.es.Connection.Name;
					// The collection is saved after this field.
					this.SetPostSave("PacketTemplateCollectionBySecondarySortGlobalFieldId", this._PacketTemplateCollectionBySecondarySortGlobalFieldId);

					if(this.Id != null)
					{
						// The fks record after the load names SecondarySortGlobalFieldId, distinct
						// from the primary-sort and key columns.
						this._PacketTemplateCollectionBySecondarySortGlobalFieldId.Query.Where(this._PacketTemplateCollectionBySecondarySortGlobalFieldId.Query.SecondarySortGlobalFieldId == this.Id);
						this._PacketTemplateCollectionBySecondarySortGlobalFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._PacketTemplateCollectionBySecondarySortGlobalFieldId.fks.Add(PacketTemplateMetadata.ColumnNames.SecondarySortGlobalFieldId, this.Id);
					}
				}

				return this._PacketTemplateCollectionBySecondarySortGlobalFieldId;
			}
			
			set 
			{ 
				// Only null may be assigned.
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._PacketTemplateCollectionBySecondarySortGlobalFieldId != null) 
				{ 
					this.RemovePostSave("PacketTemplateCollectionBySecondarySortGlobalFieldId"); 
					this._PacketTemplateCollectionBySecondarySortGlobalFieldId = null;
					
					this.OnPropertyChanged("PacketTemplateCollectionBySecondarySortGlobalFieldId");
				} 
			} 			
		}
		#endregion

		#region PacketTemplateDocTypeCollectionByFinalSortDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the PacketTemplateDocType rows whose FinalSortDocTypeFieldId equals this field's
		/// Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public PacketTemplateDocTypeCollection PacketTemplateDocTypeCollectionByFinalSortDocTypeFieldId
		{
			get
			{
				if(this._PacketTemplateDocTypeCollectionByFinalSortDocTypeFieldId == null)
				{
					this._PacketTemplateDocTypeCollectionByFinalSortDocTypeFieldId = new PacketTemplateDocTypeCollection();
					this._PacketTemplateDocTypeCollectionByFinalSortDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The collection is queued for saving after this field.
					this.SetPostSave("PacketTemplateDocTypeCollectionByFinalSortDocTypeFieldId", this._PacketTemplateDocTypeCollectionByFinalSortDocTypeFieldId);

					if(this.Id != null)
					{
						// For example, Id 11 loads the packet template doc types whose
						// FinalSortDocTypeFieldId is 11.
						this._PacketTemplateDocTypeCollectionByFinalSortDocTypeFieldId.Query.Where(this._PacketTemplateDocTypeCollectionByFinalSortDocTypeFieldId.Query.FinalSortDocTypeFieldId == this.Id);
						this._PacketTemplateDocTypeCollectionByFinalSortDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._PacketTemplateDocTypeCollectionByFinalSortDocTypeFieldId.fks.Add(PacketTemplateDocTypeMetadata.ColumnNames.FinalSortDocTypeFieldId, this.Id);
					}
				}

				return this._PacketTemplateDocTypeCollectionByFinalSortDocTypeFieldId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._PacketTemplateDocTypeCollectionByFinalSortDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("PacketTemplateDocTypeCollectionByFinalSortDocTypeFieldId"); 
					// The cache is dropped.
					this._PacketTemplateDocTypeCollectionByFinalSortDocTypeFieldId = null;
					
					this.OnPropertyChanged("PacketTemplateDocTypeCollectionByFinalSortDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region PostScanDocumentFieldCollectionByDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the PostScanDocumentField rows whose DocTypeFieldId equals this Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public PostScanDocumentFieldCollection PostScanDocumentFieldCollectionByDocTypeFieldId
		{
			get
			{
				if(this._PostScanDocumentFieldCollectionByDocTypeFieldId == null)
				{
					this._PostScanDocumentFieldCollectionByDocTypeFieldId = new PostScanDocumentFieldCollection();
					this._PostScanDocumentFieldCollectionByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The collection is saved after this field.
					this.SetPostSave("PostScanDocumentFieldCollectionByDocTypeFieldId", this._PostScanDocumentFieldCollectionByDocTypeFieldId);

					if(this.Id != null)
					{
						// All matching rows are loaded at once on first read.
						this._PostScanDocumentFieldCollectionByDocTypeFieldId.Query.Where(this._PostScanDocumentFieldCollectionByDocTypeFieldId.Query.DocTypeFieldId == this.Id);
						this._PostScanDocumentFieldCollectionByDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._PostScanDocumentFieldCollectionByDocTypeFieldId.fks.Add(PostScanDocumentFieldMetadata.ColumnNames.DocTypeFieldId, this.Id);
					}
				}

				return this._PostScanDocumentFieldCollectionByDocTypeFieldId;
			}
			
			set 
			{ 
				// A non-null value throws.
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._PostScanDocumentFieldCollectionByDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("PostScanDocumentFieldCollectionByDocTypeFieldId"); 
					this._PostScanDocumentFieldCollectionByDocTypeFieldId = null;
					
					this.OnPropertyChanged("PostScanDocumentFieldCollectionByDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region ReportColumnCollectionByDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the ReportColumn rows whose DocTypeFieldId equals this field's Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public ReportColumnCollection ReportColumnCollectionByDocTypeFieldId
		{
			get
			{
				if(this._ReportColumnCollectionByDocTypeFieldId == null)
				{
					this._ReportColumnCollectionByDocTypeFieldId = new ReportColumnCollection();
					this._ReportColumnCollectionByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The collection is queued for the post-save pass.
					this.SetPostSave("ReportColumnCollectionByDocTypeFieldId", this._ReportColumnCollectionByDocTypeFieldId);

					if(this.Id != null)
					{
						// The query is skipped when Id is null.
						this._ReportColumnCollectionByDocTypeFieldId.Query.Where(this._ReportColumnCollectionByDocTypeFieldId.Query.DocTypeFieldId == this.Id);
						this._ReportColumnCollectionByDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._ReportColumnCollectionByDocTypeFieldId.fks.Add(ReportColumnMetadata.ColumnNames.DocTypeFieldId, this.Id);
					}
				}

				return this._ReportColumnCollectionByDocTypeFieldId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._ReportColumnCollectionByDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("ReportColumnCollectionByDocTypeFieldId"); 
					// The next read reloads from the database.
					this._ReportColumnCollectionByDocTypeFieldId = null;
					
					this.OnPropertyChanged("ReportColumnCollectionByDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region ReportFilterDocTypeFieldCollectionByDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the ReportFilterDocTypeField rows whose DocTypeFieldId equals this Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public ReportFilterDocTypeFieldCollection ReportFilterDocTypeFieldCollectionByDocTypeFieldId
		{
			get
			{
				if(this._ReportFilterDocTypeFieldCollectionByDocTypeFieldId == null)
				{
					this._ReportFilterDocTypeFieldCollectionByDocTypeFieldId = new ReportFilterDocTypeFieldCollection();
					this._ReportFilterDocTypeFieldCollectionByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The collection is saved after this field.
					this.SetPostSave("ReportFilterDocTypeFieldCollectionByDocTypeFieldId", this._ReportFilterDocTypeFieldCollectionByDocTypeFieldId);

					if(this.Id != null)
					{
						// For example, Id 7 loads the report filters whose DocTypeFieldId is 7.
						this._ReportFilterDocTypeFieldCollectionByDocTypeFieldId.Query.Where(this._ReportFilterDocTypeFieldCollectionByDocTypeFieldId.Query.DocTypeFieldId == this.Id);
						this._ReportFilterDocTypeFieldCollectionByDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._ReportFilterDocTypeFieldCollectionByDocTypeFieldId.fks.Add(ReportFilterDocTypeFieldMetadata.ColumnNames.DocTypeFieldId, this.Id);
					}
				}

				return this._ReportFilterDocTypeFieldCollectionByDocTypeFieldId;
			}
			
			set 
			{ 
				// Only null is accepted.
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._ReportFilterDocTypeFieldCollectionByDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("ReportFilterDocTypeFieldCollectionByDocTypeFieldId"); 
					this._ReportFilterDocTypeFieldCollectionByDocTypeFieldId = null;
					
					this.OnPropertyChanged("ReportFilterDocTypeFieldCollectionByDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region ReportSegmentCollectionByDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the ReportSegment rows whose DocTypeFieldId equals this field's Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public ReportSegmentCollection ReportSegmentCollectionByDocTypeFieldId
		{
			get
			{
				if(this._ReportSegmentCollectionByDocTypeFieldId == null)
				{
					this._ReportSegmentCollectionByDocTypeFieldId = new ReportSegmentCollection();
					this._ReportSegmentCollectionByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The collection is queued for saving after this field.
					this.SetPostSave("ReportSegmentCollectionByDocTypeFieldId", this._ReportSegmentCollectionByDocTypeFieldId);

					if(this.Id != null)
					{
						// The fks record after this load fixes DocTypeFieldId to this Id for
						// segments added here.
						this._ReportSegmentCollectionByDocTypeFieldId.Query.Where(this._ReportSegmentCollectionByDocTypeFieldId.Query.DocTypeFieldId == this.Id);
						this._ReportSegmentCollectionByDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._ReportSegmentCollectionByDocTypeFieldId.fks.Add(ReportSegmentMetadata.ColumnNames.DocTypeFieldId, this.Id);
					}
				}

				return this._ReportSegmentCollectionByDocTypeFieldId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._ReportSegmentCollectionByDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("ReportSegmentCollectionByDocTypeFieldId"); 
					// The cached collection is discarded.
					this._ReportSegmentCollectionByDocTypeFieldId = null;
					
					this.OnPropertyChanged("ReportSegmentCollectionByDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region WorkflowActionCollectionByDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the WorkflowAction rows whose DocTypeFieldId equals this Id. This is the first of
		/// three WorkflowAction collections on DocTypeFieldId, DocTypeFieldId2 and DocTypeFieldId3,
		/// so an action that uses this field in two of those columns is loaded twice as separate
		/// objects.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public WorkflowActionCollection WorkflowActionCollectionByDocTypeFieldId
		{
			get
			{
				if(this._WorkflowActionCollectionByDocTypeFieldId == null)
				{
					this._WorkflowActionCollectionByDocTypeFieldId = new WorkflowActionCollection();
					this._WorkflowActionCollectionByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// Each of the three WorkflowAction collections is queued under its own
					// property name.
					this.SetPostSave("WorkflowActionCollectionByDocTypeFieldId", this._WorkflowActionCollectionByDocTypeFieldId);

					if(this.Id != null)
					{
						// The filter is on DocTypeFieldId only.
						this._WorkflowActionCollectionByDocTypeFieldId.Query.Where(this._WorkflowActionCollectionByDocTypeFieldId.Query.DocTypeFieldId == this.Id);
						this._WorkflowActionCollectionByDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._WorkflowActionCollectionByDocTypeFieldId.fks.Add(WorkflowActionMetadata.ColumnNames.DocTypeFieldId, this.Id);
					}
				}

				return this._WorkflowActionCollectionByDocTypeFieldId;
			}
			
			set 
			{ 
				// A non-null value throws.
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._WorkflowActionCollectionByDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("WorkflowActionCollectionByDocTypeFieldId"); 
					this._WorkflowActionCollectionByDocTypeFieldId = null;
					
					this.OnPropertyChanged("WorkflowActionCollectionByDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region WorkflowActionCollectionByDocTypeFieldId2 - Zero To Many
		
		/// <summary>
		/// Holds the WorkflowAction rows whose DocTypeFieldId2 equals this field's Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public WorkflowActionCollection WorkflowActionCollectionByDocTypeFieldId2
		{
			get
			{
				if(this._WorkflowActionCollectionByDocTypeFieldId2 == null)
				{
					this._WorkflowActionCollectionByDocTypeFieldId2 = new WorkflowActionCollection();
					this._WorkflowActionCollectionByDocTypeFieldId2.es.Connection.Name = this.es.Connection.Name;
					// The collection is saved after this field.
					this.SetPostSave("WorkflowActionCollectionByDocTypeFieldId2", this._WorkflowActionCollectionByDocTypeFieldId2);

					if(this.Id != null)
					{
						// For example, Id 15 loads actions whose DocTypeFieldId2 is 15, even when
						// their DocTypeFieldId points at another field.
						this._WorkflowActionCollectionByDocTypeFieldId2.Query.Where(this._WorkflowActionCollectionByDocTypeFieldId2.Query.DocTypeFieldId2 == this.Id);
						this._WorkflowActionCollectionByDocTypeFieldId2.Query.Load();

						// Auto-hookup Foreign Keys
						this._WorkflowActionCollectionByDocTypeFieldId2.fks.Add(WorkflowActionMetadata.ColumnNames.DocTypeFieldId2, this.Id);
					}
				}

				return this._WorkflowActionCollectionByDocTypeFieldId2;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._WorkflowActionCollectionByDocTypeFieldId2 != null) 
				{ 
					this.RemovePostSave("WorkflowActionCollectionByDocTypeFieldId2"); 
					// The cache for this column alone is reset.
					this._WorkflowActionCollectionByDocTypeFieldId2 = null;
					
					this.OnPropertyChanged("WorkflowActionCollectionByDocTypeFieldId2");
				} 
			} 			
		}
		#endregion

		#region WorkflowActionCollectionByDocTypeFieldId3 - Zero To Many
		
		/// <summary>
		/// Holds the WorkflowAction rows whose DocTypeFieldId3 equals this Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public WorkflowActionCollection WorkflowActionCollectionByDocTypeFieldId3
		{
			get
			{
				if(this._WorkflowActionCollectionByDocTypeFieldId3 == null)
				{
					this._WorkflowActionCollectionByDocTypeFieldId3 = new WorkflowActionCollection();
					this._WorkflowActionCollectionByDocTypeFieldId3.es.Connection.Name = this.es.Connection.Name;
					// The collection is queued for saving after this field.
					this.SetPostSave("WorkflowActionCollectionByDocTypeFieldId3", this._WorkflowActionCollectionByDocTypeFieldId3);

					if(this.Id != null)
					{
						// The fks record after this load targets DocTypeFieldId3.
						this._WorkflowActionCollectionByDocTypeFieldId3.Query.Where(this._WorkflowActionCollectionByDocTypeFieldId3.Query.DocTypeFieldId3 == this.Id);
						this._WorkflowActionCollectionByDocTypeFieldId3.Query.Load();

						// Auto-hookup Foreign Keys
						this._WorkflowActionCollectionByDocTypeFieldId3.fks.Add(WorkflowActionMetadata.ColumnNames.DocTypeFieldId3, this.Id);
					}
				}

				return this._WorkflowActionCollectionByDocTypeFieldId3;
			}
			
			set 
			{ 
				// Only null is allowed.
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._WorkflowActionCollectionByDocTypeFieldId3 != null) 
				{ 
					this.RemovePostSave("WorkflowActionCollectionByDocTypeFieldId3"); 
					this._WorkflowActionCollectionByDocTypeFieldId3 = null;
					
					this.OnPropertyChanged("WorkflowActionCollectionByDocTypeFieldId3");
				} 
			} 			
		}
		#endregion

		#region WorkflowTriggerCollectionByDocTypeFieldId - Zero To Many
		
		/// <summary>
		/// Holds the WorkflowTrigger rows whose DocTypeFieldId equals this field's Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public WorkflowTriggerCollection WorkflowTriggerCollectionByDocTypeFieldId
		{
			get
			{
				if(this._WorkflowTriggerCollectionByDocTypeFieldId == null)
				{
					this._WorkflowTriggerCollectionByDocTypeFieldId = new WorkflowTriggerCollection();
					this._WorkflowTriggerCollectionByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The collection is saved after this field.
					this.SetPostSave("WorkflowTriggerCollectionByDocTypeFieldId", this._WorkflowTriggerCollectionByDocTypeFieldId);

					if(this.Id != null)
					{
						// The query is skipped for an unsaved field.
						this._WorkflowTriggerCollectionByDocTypeFieldId.Query.Where(this._WorkflowTriggerCollectionByDocTypeFieldId.Query.DocTypeFieldId == this.Id);
						this._WorkflowTriggerCollectionByDocTypeFieldId.Query.Load();

						// Auto-hookup Foreign Keys
						this._WorkflowTriggerCollectionByDocTypeFieldId.fks.Add(WorkflowTriggerMetadata.ColumnNames.DocTypeFieldId, this.Id);
					}
				}

				return this._WorkflowTriggerCollectionByDocTypeFieldId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._WorkflowTriggerCollectionByDocTypeFieldId != null) 
				{ 
					this.RemovePostSave("WorkflowTriggerCollectionByDocTypeFieldId"); 
					// The cache is cleared, and the next read queries again.
					this._WorkflowTriggerCollectionByDocTypeFieldId = null;
					
					this.OnPropertyChanged("WorkflowTriggerCollectionByDocTypeFieldId");
				} 
			} 			
		}
		#endregion

		#region DocTypeFieldCurrentNumericValue - One To One
		
		/// <summary>
		/// This is the single DocTypeFieldCurrentNumericValue whose DocTypeFieldId equals this
		/// field's Id. It is one-to-one, so it is one entity and not a collection.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeFieldCurrentNumericValue DocTypeFieldCurrentNumericValue
		{
			get
			{
				if(this._DocTypeFieldCurrentNumericValue == null)
				{
					// A fresh entity is created and cached even when Id is null, so the getter
					// never returns null.
					this._DocTypeFieldCurrentNumericValue = new DocTypeFieldCurrentNumericValue();
					this._DocTypeFieldCurrentNumericValue.es.Connection.Name = this.es.Connection.Name;
					// SetPostOneSave queues a single entity, rather than a collection, to be saved
					// after this field.
					this.SetPostOneSave("DocTypeFieldCurrentNumericValue", this._DocTypeFieldCurrentNumericValue);

					// Unlike the collection getters, no foreign-key record follows this load. A
					// new entity obtained here does not have DocTypeFieldId set by this getter.
					if(this.Id != null)
					{
						this._DocTypeFieldCurrentNumericValue.Query.Where(this._DocTypeFieldCurrentNumericValue.Query.DocTypeFieldId == this.Id);
						this._DocTypeFieldCurrentNumericValue.Query.Load();
					}
				}

				return this._DocTypeFieldCurrentNumericValue;
			}
			
			set 
			{ 
				// As with the collections, only null may be assigned.
				if(value != null) throw new Exception("'value' Must be null"); 
				 
				if(this._DocTypeFieldCurrentNumericValue != null) 
				{ 
					// RemovePostOneSave pairs with SetPostOneSave above and uses the same
					// property-name key.
					this.RemovePostOneSave("DocTypeFieldCurrentNumericValue"); 
					this._DocTypeFieldCurrentNumericValue = null;
					
					this.OnPropertyChanged("DocTypeFieldCurrentNumericValue");
				} 
			}          
		}
		#endregion

		#region DocTypeFieldFieldChoices - One To One
		
		/// <summary>
		/// This is the single DocTypeFieldFieldChoices entity whose DocTypeFieldId equals this Id.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeFieldFieldChoices DocTypeFieldFieldChoices
		{
			get
			{
				if(this._DocTypeFieldFieldChoices == null)
				{
					this._DocTypeFieldFieldChoices = new DocTypeFieldFieldChoices();
					this._DocTypeFieldFieldChoices.es.Connection.Name = this.es.Connection.Name;
					// The entity is queued as a one-to-one entry, so it is saved after this field.
					this.SetPostOneSave("DocTypeFieldFieldChoices", this._DocTypeFieldFieldChoices);

					if(this.Id != null)
					{
						// For example, Id 4 loads the field-choices row whose DocTypeFieldId is 4.
						// No query runs when Id is null.
						this._DocTypeFieldFieldChoices.Query.Where(this._DocTypeFieldFieldChoices.Query.DocTypeFieldId == this.Id);
						this._DocTypeFieldFieldChoices.Query.Load();
					}
				}

				return this._DocTypeFieldFieldChoices;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				 
				if(this._DocTypeFieldFieldChoices != null) 
				{ 
					this.RemovePostOneSave("DocTypeFieldFieldChoices"); 
					// The cached entity is dropped, and the next read creates and loads it again.
					this._DocTypeFieldFieldChoices = null;
					
					this.OnPropertyChanged("DocTypeFieldFieldChoices");
				} 
			}          
		}
		#endregion

		#region UpToDocTypeByDocTypeId - Many To One

		/// <summary>
		/// This is the DocType that this field belongs to, found by Id == DocTypeId. It is
		/// many-to-one, so the parent is saved before this field.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocType UpToDocTypeByDocTypeId
		{
			get
			{
				// Both conditions must hold. With DocTypeId null, the getter returns null rather
				// than an empty entity, and a cached parent is returned without a new query.
				if(this._UpToDocTypeByDocTypeId == null
					&& DocTypeId != null)
				{
					this._UpToDocTypeByDocTypeId = new DocType();
					this._UpToDocTypeByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					// SetPreSave queues the parent to be saved before this field. Merely reading
					// the property therefore includes the parent in a hierarchical save.
					this.SetPreSave("UpToDocTypeByDocTypeId", this._UpToDocTypeByDocTypeId);
					// For example, DocTypeId 12 loads the DocType whose Id is 12.
					this._UpToDocTypeByDocTypeId.Query.Where(this._UpToDocTypeByDocTypeId.Query.Id == this.DocTypeId);
					this._UpToDocTypeByDocTypeId.Query.Load();
				}

				return this._UpToDocTypeByDocTypeId;
			}
			
			set
			{
				// The old parent is unqueued first, so a replaced or cleared parent is not saved
				// ahead of this field.
				this.RemovePreSave("UpToDocTypeByDocTypeId");

				if(value == null)
				{
					// Assigning null clears both the key and the cached parent.
					this.DocTypeId = null;
					this._UpToDocTypeByDocTypeId = null;
				}
				else
				{
					// A parent that has not been saved may still have a null Id here.
					// ApplyPreSaveKeys copies its Id into DocTypeId after the parent is saved.
					this.DocTypeId = value.Id;
					this._UpToDocTypeByDocTypeId = value;
					// The new parent is queued so that it is saved first.
					this.SetPreSave("UpToDocTypeByDocTypeId", this._UpToDocTypeByDocTypeId);
				}
			}
		}
		#endregion

		#region UpToDocTypeFieldByRequiredEntryDependsOnDocTypeFieldId - Many To One

		/// <summary>
		/// This is the DocTypeField named by RequiredEntryDependsOnDocTypeFieldId, the other end of
		/// DocTypeFieldCollectionByRequiredEntryDependsOnDocTypeFieldId.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeField UpToDocTypeFieldByRequiredEntryDependsOnDocTypeFieldId
		{
			get
			{
				// A null key yields null. Once loaded, the parent is cached, even if the key is
				// changed directly afterwards.
				if(this._UpToDocTypeFieldByRequiredEntryDependsOnDocTypeFieldId == null
					&& RequiredEntryDependsOnDocTypeFieldId != null)
				{
					this._UpToDocTypeFieldByRequiredEntryDependsOnDocTypeFieldId = new DocTypeField();
					this._UpToDocTypeFieldByRequiredEntryDependsOnDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// Reading the property queues the loaded field to be saved before this one.
					this.SetPreSave("UpToDocTypeFieldByRequiredEntryDependsOnDocTypeFieldId", this._UpToDocTypeFieldByRequiredEntryDependsOnDocTypeFieldId);
					// For example, RequiredEntryDependsOnDocTypeFieldId 4 loads the DocTypeField
					// whose Id is 4.
					this._UpToDocTypeFieldByRequiredEntryDependsOnDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByRequiredEntryDependsOnDocTypeFieldId.Query.Id == this.RequiredEntryDependsOnDocTypeFieldId);
					this._UpToDocTypeFieldByRequiredEntryDependsOnDocTypeFieldId.Query.Load();
				}

				return this._UpToDocTypeFieldByRequiredEntryDependsOnDocTypeFieldId;
			}
			
			set
			{
				// Any previously queued parent is removed before the new value is applied.
				this.RemovePreSave("UpToDocTypeFieldByRequiredEntryDependsOnDocTypeFieldId");

				if(value == null)
				{
					this.RequiredEntryDependsOnDocTypeFieldId = null;
					this._UpToDocTypeFieldByRequiredEntryDependsOnDocTypeFieldId = null;
				}
				else
				{
					// The key and the cached parent are set together, so they agree until
					// ApplyPreSaveKeys refreshes the key at save time.
					this.RequiredEntryDependsOnDocTypeFieldId = value.Id;
					this._UpToDocTypeFieldByRequiredEntryDependsOnDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByRequiredEntryDependsOnDocTypeFieldId", this._UpToDocTypeFieldByRequiredEntryDependsOnDocTypeFieldId);
				}
			}
		}
		#endregion

		#region UpToDocTypeFieldByGlobalDocTypeFieldId - Many To One

		/// <summary>
		/// This is the DocTypeField named by GlobalDocTypeFieldId, the reverse side of
		/// DocTypeFieldCollectionByGlobalDocTypeFieldId.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeField UpToDocTypeFieldByGlobalDocTypeFieldId
		{
			get
			{
				// The parent is loaded only when nothing is cached and GlobalDocTypeFieldId has a
				// value.
				if(this._UpToDocTypeFieldByGlobalDocTypeFieldId == null
					&& GlobalDocTypeFieldId != null)
				{
					this._UpToDocTypeFieldByGlobalDocTypeFieldId = new DocTypeField();
					this._UpToDocTypeFieldByGlobalDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The loaded parent is queued for saving before this field.
					this.SetPreSave("UpToDocTypeFieldByGlobalDocTypeFieldId", this._UpToDocTypeFieldByGlobalDocTypeFieldId);
					this._UpToDocTypeFieldByGlobalDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByGlobalDocTypeFieldId.Query.Id == this.GlobalDocTypeFieldId);
					this._UpToDocTypeFieldByGlobalDocTypeFieldId.Query.Load();
				}

				return this._UpToDocTypeFieldByGlobalDocTypeFieldId;
			}
			
			set
			{
				// The setter always unqueues the old parent first.
				this.RemovePreSave("UpToDocTypeFieldByGlobalDocTypeFieldId");

				if(value == null)
				{
					// Null detaches this field from any global field.
					this.GlobalDocTypeFieldId = null;
					this._UpToDocTypeFieldByGlobalDocTypeFieldId = null;
				}
				else
				{
					// For example, assigning a field with Id 50 sets GlobalDocTypeFieldId to 50
					// and caches that field.
					this.GlobalDocTypeFieldId = value.Id;
					this._UpToDocTypeFieldByGlobalDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByGlobalDocTypeFieldId", this._UpToDocTypeFieldByGlobalDocTypeFieldId);
				}
			}
		}
		#endregion

		#region UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId - Many To One

		/// <summary>
		/// This is the DocTypeField named by DuplicateValueDependsOnDocTypeFieldId.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeField UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId
		{
			get
			{
				// When the key is null, no query runs and null is returned.
				if(this._UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId == null
					&& DuplicateValueDependsOnDocTypeFieldId != null)
				{
					this._UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId = new DocTypeField();
					this._UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The parent is registered as a pre-save entry, so it is saved first.
					this.SetPreSave("UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId", this._UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId);
					// For example, DuplicateValueDependsOnDocTypeFieldId 9 loads the field whose
					// Id is 9.
					this._UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId.Query.Id == this.DuplicateValueDependsOnDocTypeFieldId);
					this._UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId.Query.Load();
				}

				return this._UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId;
			}
			
			set
			{
				// The old parent is unqueued before the assignment.
				this.RemovePreSave("UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId");

				if(value == null)
				{
					this.DuplicateValueDependsOnDocTypeFieldId = null;
					this._UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId = null;
				}
				else
				{
					// A new, unsaved parent gives a null key here until ApplyPreSaveKeys fills it
					// in after the parent's save.
					this.DuplicateValueDependsOnDocTypeFieldId = value.Id;
					this._UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId", this._UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId);
				}
			}
		}
		#endregion

		#region UpToDocTypeFieldByFieldChoicesDependOnDocTypeFieldId - Many To One

		/// <summary>
		/// This is the DocTypeField named by FieldChoicesDependOnDocTypeFieldId. It is the last
		/// many-to-one property handled by ApplyPreSaveKeys.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeField UpToDocTypeFieldByFieldChoicesDependOnDocTypeFieldId
		{
			get
			{
				// The parent is loaded lazily only when the key is set.
				if(this._UpToDocTypeFieldByFieldChoicesDependOnDocTypeFieldId == null
					&& FieldChoicesDependOnDocTypeFieldId != null)
				{
					this._UpToDocTypeFieldByFieldChoicesDependOnDocTypeFieldId = new DocTypeField();
					this._UpToDocTypeFieldByFieldChoicesDependOnDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					// The loaded parent is queued to be saved before this field.
					this.SetPreSave("UpToDocTypeFieldByFieldChoicesDependOnDocTypeFieldId", this._UpToDocTypeFieldByFieldChoicesDependOnDocTypeFieldId);
					this._UpToDocTypeFieldByFieldChoicesDependOnDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByFieldChoicesDependOnDocTypeFieldId.Query.Id == this.FieldChoicesDependOnDocTypeFieldId);
					this._UpToDocTypeFieldByFieldChoicesDependOnDocTypeFieldId.Query.Load();
				}

				return this._UpToDocTypeFieldByFieldChoicesDependOnDocTypeFieldId;
			}
			
			set
			{
				// Any previous pre-save entry is removed first.
				this.RemovePreSave("UpToDocTypeFieldByFieldChoicesDependOnDocTypeFieldId");

				if(value == null)
				{
					// Null clears both the key and the cached parent.
					this.FieldChoicesDependOnDocTypeFieldId = null;
					this._UpToDocTypeFieldByFieldChoicesDependOnDocTypeFieldId = null;
				}
				else
				{
					// The key is copied from the new parent, and the parent is queued to be saved
					// first.
					this.FieldChoicesDependOnDocTypeFieldId = value.Id;
					this._UpToDocTypeFieldByFieldChoicesDependOnDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByFieldChoicesDependOnDocTypeFieldId", this._UpToDocTypeFieldByFieldChoicesDependOnDocTypeFieldId);
				}
			}
		}
		#endregion

		/// <summary>
		/// Lists every child collection for hierarchical data binding.
		/// </summary>
		protected override System.Collections.Generic.List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			// There is one descriptor for each of the 46 zero-to-many properties above. The
			// one-to-one and many-to-one properties are not listed. Each name string matches its
			// property name exactly, so renaming a property means changing the string here too.
			System.Collections.Generic.List<esPropertyDescriptor> props = new System.Collections.Generic.List<esPropertyDescriptor>();
			
			// Each descriptor pairs the collection type with a new blank item of the element type.
			props.Add(new esPropertyDescriptor(this, "ApprovalProcessMemberFieldPermissionCollectionByDocTypeFieldId", typeof(ApprovalProcessMemberFieldPermissionCollection), new ApprovalProcessMemberFieldPermission()));
			props.Add(new esPropertyDescriptor(this, "CaptureJobCollectionByEmailCcAddressDocTypeFieldId", typeof(CaptureJobCollection), new CaptureJob()));
			props.Add(new esPropertyDescriptor(this, "CaptureJobCollectionByEmailCcNameDocTypeFieldId", typeof(CaptureJobCollection), new CaptureJob()));
			props.Add(new esPropertyDescriptor(this, "CaptureJobCollectionByEmailSubjectDocTypeFieldId", typeof(CaptureJobCollection), new CaptureJob()));
			props.Add(new esPropertyDescriptor(this, "CaptureJobCollectionByEmailFromAddressDocTypeFieldId", typeof(CaptureJobCollection), new CaptureJob()));
			props.Add(new esPropertyDescriptor(this, "CaptureJobCollectionByEmailDateTimeDocTypeFieldId", typeof(CaptureJobCollection), new CaptureJob()));
			props.Add(new esPropertyDescriptor(this, "CaptureJobCollectionByEmailBodyDocTypeFieldId", typeof(CaptureJobCollection), new CaptureJob()));
			props.Add(new esPropertyDescriptor(this, "CaptureJobCollectionByEmailFromNameDocTypeFieldId", typeof(CaptureJobCollection), new CaptureJob()));
			props.Add(new esPropertyDescriptor(this, "CaptureJobCollectionByEmailToDocTypeFieldId", typeof(CaptureJobCollection), new CaptureJob()));
			props.Add(new esPropertyDescriptor(this, "CaptureJobCollectionByEmailToAddressDocTypeFieldId", typeof(CaptureJobCollection), new CaptureJob()));
			props.Add(new esPropertyDescriptor(this, "CaptureJobCollectionByEmailToNameDocTypeFieldId", typeof(CaptureJobCollection), new CaptureJob()));
			props.Add(new esPropertyDescriptor(this, "CaptureJobCollectionByEmailCcDocTypeFieldId", typeof(CaptureJobCollection), new CaptureJob()));
			props.Add(new esPropertyDescriptor(this, "CaptureJobCollectionByEmailFromDocTypeFieldId", typeof(CaptureJobCollection), new CaptureJob()));
			props.Add(new esPropertyDescriptor(this, "DocTypeDefaultAdminSearchFieldCollectionByDocTypeFieldId", typeof(DocTypeDefaultAdminSearchFieldCollection), new DocTypeDefaultAdminSearchField()));
			props.Add(new esPropertyDescriptor(this, "DocTypeDefaultAdminSearchResultFieldCollectionByDocTypeFieldId", typeof(DocTypeDefaultAdminSearchResultFieldCollection), new DocTypeDefaultAdminSearchResultField()));
			props.Add(new esPropertyDescriptor(this, "DocTypeDefaultUserSearchFieldCollectionByDocTypeFieldId", typeof(DocTypeDefaultUserSearchFieldCollection), new DocTypeDefaultUserSearchField()));
			props.Add(new esPropertyDescriptor(this, "DocTypeDefaultUserSearchResultFieldCollectionByDocTypeFieldId", typeof(DocTypeDefaultUserSearchResultFieldCollection), new DocTypeDefaultUserSearchResultField()));
			// The four DocTypeField self-collections use DocTypeField as both the owner type and
			// the item type.
			props.Add(new esPropertyDescriptor(this, "DocTypeFieldCollectionByRequiredEntryDependsOnDocTypeFieldId", typeof(DocTypeFieldCollection), new DocTypeField()));
			props.Add(new esPropertyDescriptor(this, "DocTypeFieldCollectionByGlobalDocTypeFieldId", typeof(DocTypeFieldCollection), new DocTypeField()));
			props.Add(new esPropertyDescriptor(this, "DocTypeFieldCollectionByDuplicateValueDependsOnDocTypeFieldId", typeof(DocTypeFieldCollection), new DocTypeField()));
			props.Add(new esPropertyDescriptor(this, "DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId", typeof(DocTypeFieldCollection), new DocTypeField()));
			props.Add(new esPropertyDescriptor(this, "DocTypeFieldChoiceListFilterCollectionByOwnerDocTypeFieldId", typeof(DocTypeFieldChoiceListFilterCollection), new DocTypeFieldChoiceListFilter()));
			props.Add(new esPropertyDescriptor(this, "DocTypeFieldChoiceListFilterCollectionBySourceDocTypeFieldId", typeof(DocTypeFieldChoiceListFilterCollection), new DocTypeFieldChoiceListFilter()));
			props.Add(new esPropertyDescriptor(this, "DocTypeFieldExternalLookupItemCollectionByDocTypeFieldId", typeof(DocTypeFieldExternalLookupItemCollection), new DocTypeFieldExternalLookupItem()));
			props.Add(new esPropertyDescriptor(this, "DocTypeFieldExternalLookupSelectItemCollectionByDestinationDocTypeFieldId", typeof(DocTypeFieldExternalLookupSelectItemCollection), new DocTypeFieldExternalLookupSelectItem()));
			props.Add(new esPropertyDescriptor(this, "DocTypeFieldRecognitionZoneCollectionByDocTypeFieldId", typeof(DocTypeFieldRecognitionZoneCollection), new DocTypeFieldRecognitionZone()));
			props.Add(new esPropertyDescriptor(this, "DocTypeFieldRecognitionZoneConditionCollectionByDocTypeFieldId", typeof(DocTypeFieldRecognitionZoneConditionCollection), new DocTypeFieldRecognitionZoneCondition()));
			props.Add(new esPropertyDescriptor(this, "DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId", typeof(DocTypeFieldSelectiveFieldChoicesCollection), new DocTypeFieldSelectiveFieldChoices()));
			props.Add(new esPropertyDescriptor(this, "DocTypeFieldSpentNumericValueCollectionByDocTypeFieldId", typeof(DocTypeFieldSpentNumericValueCollection), new DocTypeFieldSpentNumericValue()));
			props.Add(new esPropertyDescriptor(this, "DocTypeFileBuildItemCollectionByDocTypeFieldId", typeof(DocTypeFileBuildItemCollection), new DocTypeFileBuildItem()));
			props.Add(new esPropertyDescriptor(this, "DocTypeFolderBuildItemCollectionByDocTypeFieldId", typeof(DocTypeFolderBuildItemCollection), new DocTypeFolderBuildItem()));
			props.Add(new esPropertyDescriptor(this, "DocumentFieldCollectionByDocTypeFieldId", typeof(DocumentFieldCollection), new DocumentField()));
			props.Add(new esPropertyDescriptor(this, "ExportDataElementCollectionByDocTypeFieldId", typeof(ExportDataElementCollection), new ExportDataElement()));
			props.Add(new esPropertyDescriptor(this, "ExportDataTemplateCollectionByDocTypeFieldIdForFilenameAppend", typeof(ExportDataTemplateCollection), new ExportDataTemplate()));
			props.Add(new esPropertyDescriptor(this, "PacketTemplateCollectionByKeyDocTypeFieldId", typeof(PacketTemplateCollection), new PacketTemplate()));
			props.Add(new esPropertyDescriptor(this, "PacketTemplateCollectionByPrimarySortGlobalFieldId", typeof(PacketTemplateCollection), new PacketTemplate()));
			props.Add(new esPropertyDescriptor(this, "PacketTemplateCollectionBySecondarySortGlobalFieldId", typeof(PacketTemplateCollection), new PacketTemplate()));
			props.Add(new esPropertyDescriptor(this, "PacketTemplateDocTypeCollectionByFinalSortDocTypeFieldId", typeof(PacketTemplateDocTypeCollection), new PacketTemplateDocType()));
			props.Add(new esPropertyDescriptor(this, "PostScanDocumentFieldCollectionByDocTypeFieldId", typeof(PostScanDocumentFieldCollection), new PostScanDocumentField()));
			props.Add(new esPropertyDescriptor(this, "ReportColumnCollectionByDocTypeFieldId", typeof(ReportColumnCollection), new ReportColumn()));
			props.Add(new esPropertyDescriptor(this, "ReportFilterDocTypeFieldCollectionByDocTypeFieldId", typeof(ReportFilterDocTypeFieldCollection), new ReportFilterDocTypeField()));
			props.Add(new esPropertyDescriptor(this, "ReportSegmentCollectionByDocTypeFieldId", typeof(ReportSegmentCollection), new ReportSegment()));
			props.Add(new esPropertyDescriptor(this, "WorkflowActionCollectionByDocTypeFieldId", typeof(WorkflowActionCollection), new WorkflowAction()));
			props.Add(new esPropertyDescriptor(this, "WorkflowActionCollectionByDocTypeFieldId2", typeof(WorkflowActionCollection), new WorkflowAction()));
			props.Add(new esPropertyDescriptor(this, "WorkflowActionCollectionByDocTypeFieldId3", typeof(WorkflowActionCollection), new WorkflowAction()));
			props.Add(new esPropertyDescriptor(this, "WorkflowTriggerCollectionByDocTypeFieldId", typeof(WorkflowTriggerCollection), new WorkflowTrigger()));
			
			// A new list is built on every call.
			return props;
		}
	
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			// A deleted entity is skipped, so its keys are not rewritten during the save. The copy
			// happens only when a parent object is cached through the getter or the setter.
			if(!this.es.IsDeleted && this._UpToDocTypeByDocTypeId != null)
			{
				// For example, a new DocType assigned through the setter left DocTypeId null. Once
				// that DocType is saved and receives Id 12, this line sets DocTypeId to 12 before
				// this field is written.
				this.DocTypeId = this._UpToDocTypeByDocTypeId.Id;
			}
			// The same copy applies to each self-referencing parent. A key set directly, with no
			// cached parent, is left as it is.
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByRequiredEntryDependsOnDocTypeFieldId != null)
			{
				this.RequiredEntryDependsOnDocTypeFieldId = this._UpToDocTypeFieldByRequiredEntryDependsOnDocTypeFieldId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByGlobalDocTypeFieldId != null)
			{
				this.GlobalDocTypeFieldId = this._UpToDocTypeFieldByGlobalDocTypeFieldId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId != null)
			{
				this.DuplicateValueDependsOnDocTypeFieldId = this._UpToDocTypeFieldByDuplicateValueDependsOnDocTypeFieldId.Id;
			}
			// This is the last of the five parent keys, and it follows the same rule as the lines
			// above.
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByFieldChoicesDependOnDocTypeFieldId != null)
			{
				this.FieldChoicesDependOnDocTypeFieldId = this._UpToDocTypeFieldByFieldChoicesDependOnDocTypeFieldId.Id;
			}
		}
	}
}
