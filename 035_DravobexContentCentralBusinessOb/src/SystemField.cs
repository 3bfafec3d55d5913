/*
 * Extends the generated SystemField entity with rules for built-in document fields, and builds the
 * master list of grid columns for those fields. Save sets the AllowSearch flag for most field
 * types, using FieldTypeEnum, which parses the stored FieldType string. GetMasterColumnInfo first
 * picks a set of prebuilt columns for one of four display contexts. It then walks the stored
 * SystemField rows in FieldOrder and adds the matching column for each, filtering approval and
 * packet status columns by user permission, and finally appends the prebuilt columns not yet
 * added. The lazily loaded parent properties keep ApprovalProcessId and PacketTemplateId in step
 * with the related objects, and ApplyPreSaveKeys copies their Ids back before a save.
 */
using System;
using System.Web;
using System.Web.UI;
using System.ComponentModel;
using System.Data;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.Xsl;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'SystemField' table
	/// </summary>
	
	[Serializable]
	public class SystemField : esSystemField
	{
        public const string ResourcePrefix = "SR_SystemFieldType_";

        /// <summary>
        /// The member names are stored as text in FieldType (see FieldTypeEnum), so renaming a
        /// member stops rows already saved under the old name from parsing.
        /// </summary>
        public enum TypeOfField
        {
            ApprovalProcessStatus = 0,
            LastModifiedByUser = 1,
            DateModified = 2,
            FilePath = 3,
            FileSize = 4,
            VersionMajor = 5,
            PacketCompletionStatus = 6,
            DateCreated = 7,
            PagesCaptured = 8
        }

        public override void AddNew()
        {
            base.AddNew();
            // New rows start with both flags off, but Save may still turn AllowSearch on for some
            // field types.
            this.AllowUserAccess = false;
            this.AllowSearch = false;
        }

        public override void Save()
        {
            // Only added or modified rows get their search flag adjusted; deleted or unchanged
            // rows go straight to base.Save.
            if (this.es.RowState == DataRowState.Added || this.es.RowState == DataRowState.Modified)
            {
                // AllowSearch is fixed per type: on for ApprovalProcessStatus,
                // PacketCompletionStatus and LastModifiedByUser, and off for the file, date and
                // page fields. VersionMajor has no case, so whatever value it holds is kept.
                // FieldTypeEnum throws if FieldType is empty or not a member name.
                switch (this.FieldTypeEnum)
                {
                    case TypeOfField.ApprovalProcessStatus: this.AllowSearch = true; break;
                    case TypeOfField.PacketCompletionStatus: this.AllowSearch = true; break;
                    case TypeOfField.FilePath: this.AllowSearch = false; break;
                    case TypeOfField.FileSize: this.AllowSearch = false; break;
                    case TypeOfField.LastModifiedByUser: this.AllowSearch = true; break;
                    case TypeOfField.DateModified: this.AllowSearch = false; break;
                    case TypeOfField.DateCreated: this.AllowSearch = false; break;
                    case TypeOfField.PagesCaptured: this.AllowSearch = false; break;
                }
            }

            base.Save();
        }

        /// <summary>
        /// Adds a filter on ApprovalProcessId to this entity's stored Query and loads it; the
        /// result is true when a row was found. The Query object stays on the entity, so see
        /// QueryReset before reusing the entity for another lookup.
        /// </summary>
        public bool LoadByApprovalProcess(Guid approvalProcessId)
        {
            this.Query.Where(this.Query.ApprovalProcessId.Equal(approvalProcessId));
            return this.Query.Load();
        }

        /// <summary>
        /// Same pattern as LoadByApprovalProcess, filtering on PacketTemplateId instead.
        /// </summary>
        public bool LoadByPacketTemplate(Guid packetTemplateId)
        {
            this.Query.Where(this.Query.PacketTemplateId.Equal(packetTemplateId));
            return this.Query.Load();
        }

        /// <summary>
        /// Enum.Parse is case-sensitive here and throws for a null, empty or unknown FieldType. The
        /// setter stores the member name, so TypeOfField.FileSize is saved as "FileSize".
        /// </summary>
        public TypeOfField FieldTypeEnum { get { return (TypeOfField)Enum.Parse(typeof(TypeOfField), this.FieldType); } set { this.FieldType = value.ToString(); } }

        /// <summary>
        /// These shortcuts pass no user, so no permission filtering happens, and none of them
        /// selects the coding queue mode.
        /// </summary>
        public static GridColumn.ColumnInfoCollection MasterColumnInfo { get { return GetMasterColumnInfo(null, false, false); } }
        public static GridColumn.ColumnInfoCollection MasterColumnInfoForCatalogBrowser { get { return GetMasterColumnInfo(null, true, false); } }
        public static GridColumn.ColumnInfoCollection MasterColumnInfoForFieldOnlySearch { get { return GetMasterColumnInfo(null, false, true); } }

        /// <summary>
        /// The flags are checked in order: isForCatalogBrowser wins over isForFieldOnlySearch, and
        /// isForCodingQueue matters only when both are false. Columns from stored SystemField rows
        /// come first, in FieldOrder, followed by any prebuilt columns not yet added. Passing a
        /// userId hides the status columns for approval processes and packet templates that the
        /// user cannot reach.
        /// </summary>
        public static GridColumn.ColumnInfoCollection GetMasterColumnInfo(Guid? userId, bool isForCatalogBrowser, bool isForFieldOnlySearch, bool isForCodingQueue = false)
        {
            GridColumn.ColumnInfoCollection masterColumnInfo = new GridColumn.ColumnInfoCollection();
            GridColumn.TypeOfField systemFieldType = GridColumn.TypeOfField.System;
            GridColumn.ColumnInfoCollection realVersionColumnInfo = new GridColumn.ColumnInfoCollection();
            // All catalog browser columns read from the DocumentVersionFileCB source.
            if (isForCatalogBrowser)
            {
                realVersionColumnInfo.Add(new GridColumn.ColumnInfo(systemFieldType, SystemField.TypeOfField.FilePath, GridColumn.TypeOfData.Text, new DocumentVersionFileCB().es.Source, DocumentVersionFileCB.ColumnNames.DocName, false));
                realVersionColumnInfo.Add(new GridColumn.ColumnInfo(systemFieldType, SystemField.TypeOfField.FileSize, GridColumn.TypeOfData.Numeric, new DocumentVersionFileCB().es.Source, DocumentVersionFileCB.ColumnNames.FileSize, false));
                realVersionColumnInfo.Add(new GridColumn.ColumnInfo(systemFieldType, SystemField.TypeOfField.VersionMajor, GridColumn.TypeOfData.Numeric, new DocumentVersionFileCB().es.Source, DocumentVersionFileCB.ColumnNames.VersionMajor, false));
                realVersionColumnInfo.Add(new GridColumn.ColumnInfo(systemFieldType, SystemField.TypeOfField.LastModifiedByUser, GridColumn.TypeOfData.Text, new DocumentVersionFileCB().es.Source, DocumentVersionFileCB.ColumnNames.DomainUserName, false));
                realVersionColumnInfo.Add(new GridColumn.ColumnInfo(systemFieldType, SystemField.TypeOfField.DateModified, GridColumn.TypeOfData.Date, new DocumentVersionFileCB().es.Source, DocumentVersionFileCB.ColumnNames.DocVersionCreatedUtc, false));
                realVersionColumnInfo.Add(new GridColumn.ColumnInfo(systemFieldType, SystemField.TypeOfField.DateCreated, GridColumn.TypeOfData.Date, new DocumentVersionFileCB().es.Source, DocumentVersionFileCB.ColumnNames.DocCreatedUtc, false));
                realVersionColumnInfo.Add(new GridColumn.ColumnInfo(systemFieldType, SystemField.TypeOfField.PagesCaptured, GridColumn.TypeOfData.Numeric, new DocumentVersionFileCB().es.Source, DocumentVersionFileCB.ColumnNames.PagesCaptured, false));
            }
            else if (isForFieldOnlySearch)
            {
                // Field-only search reads the current-version columns held on the DocumentS
                // source.
                realVersionColumnInfo.Add(new GridColumn.ColumnInfo(systemFieldType, SystemField.TypeOfField.FilePath, GridColumn.TypeOfData.Text, new DocumentS().es.Source, DocumentS.ColumnNames.CurrentDocName, false));
                realVersionColumnInfo.Add(new GridColumn.ColumnInfo(systemFieldType, SystemField.TypeOfField.FileSize, GridColumn.TypeOfData.Numeric, new DocumentS().es.Source, DocumentS.ColumnNames.CurrentFileSize, false));
                realVersionColumnInfo.Add(new GridColumn.ColumnInfo(systemFieldType, SystemField.TypeOfField.VersionMajor, GridColumn.TypeOfData.Numeric, new DocumentS().es.Source, DocumentS.ColumnNames.CurrentVersionMajor, false));
                realVersionColumnInfo.Add(new GridColumn.ColumnInfo(systemFieldType, SystemField.TypeOfField.LastModifiedByUser, GridColumn.TypeOfData.Text, new DocumentS().es.Source, DocumentS.ColumnNames.CurrentDomainUserName, false));
                realVersionColumnInfo.Add(new GridColumn.ColumnInfo(systemFieldType, SystemField.TypeOfField.DateModified, GridColumn.TypeOfData.Date, new DocumentS().es.Source, DocumentS.ColumnNames.CurrentDocVersionCreatedUtc, false));
                realVersionColumnInfo.Add(new GridColumn.ColumnInfo(systemFieldType, SystemField.TypeOfField.DateCreated, GridColumn.TypeOfData.Date, new DocumentS().es.Source, DocumentS.ColumnNames.DocCreatedUtc, false));
                realVersionColumnInfo.Add(new GridColumn.ColumnInfo(systemFieldType, SystemField.TypeOfField.PagesCaptured, GridColumn.TypeOfData.Numeric, new DocumentS().es.Source, DocumentS.ColumnNames.CurrentPagesCaptured, false));
            }
            else
            {
                // The coding queue gets only two prebuilt columns, DateCreated and PagesCaptured,
                // both from PostScanDocument. Stored rows of the other file types then have no
                // prebuilt column to match in the default branch below.
                if (!isForCodingQueue)
                {
                    // In the default view, file name and size come from DocumentVersionFile, while
                    // version, user and modified date come from DocumentVersion.
                    realVersionColumnInfo.Add(new GridColumn.ColumnInfo(systemFieldType, SystemField.TypeOfField.FilePath, GridColumn.TypeOfData.Text, new DocumentVersionFile().es.Source, DocumentVersionFile.ColumnNames.DocName, false));
                    realVersionColumnInfo.Add(new GridColumn.ColumnInfo(systemFieldType, SystemField.TypeOfField.FileSize, GridColumn.TypeOfData.Numeric, new DocumentVersionFile().es.Source, DocumentVersionFile.ColumnNames.FileSize, false));
                    realVersionColumnInfo.Add(new GridColumn.ColumnInfo(systemFieldType, SystemField.TypeOfField.VersionMajor, GridColumn.TypeOfData.Numeric, new DocumentVersion().es.Source, DocumentVersion.ColumnNames.VersionMajor, false));
                    realVersionColumnInfo.Add(new GridColumn.ColumnInfo(systemFieldType, SystemField.TypeOfField.LastModifiedByUser, GridColumn.TypeOfData.Text, new DocumentVersion().es.Source, DocumentVersion.ColumnNames.DomainUserName, false));
                    realVersionColumnInfo.Add(new GridColumn.ColumnInfo(systemFieldType, SystemField.TypeOfField.DateModified, GridColumn.TypeOfData.Date, new DocumentVersion().es.Source, DocumentVersion.ColumnNames.CreatedUtc, false));
                }
                if (isForCodingQueue)
                {
                    realVersionColumnInfo.Add(new GridColumn.ColumnInfo(systemFieldType, SystemField.TypeOfField.DateCreated, GridColumn.TypeOfData.Date, new PostScanDocument().es.Source, PostScanDocument.ColumnNames.CreatedUtc, false));
                }
                else
                {
                    realVersionColumnInfo.Add(new GridColumn.ColumnInfo(systemFieldType, SystemField.TypeOfField.DateCreated, GridColumn.TypeOfData.Date, new Document().es.Source, Document.ColumnNames.CreatedUtc, false));
                }
                if (isForCodingQueue)
                {
                    realVersionColumnInfo.Add(new GridColumn.ColumnInfo(systemFieldType, SystemField.TypeOfField.PagesCaptured, GridColumn.TypeOfData.Numeric, new PostScanDocument().es.Source, PostScanDocument.ColumnNames.PagesCaptured, false));
                }
                else
                {
                    realVersionColumnInfo.Add(new GridColumn.ColumnInfo(systemFieldType, SystemField.TypeOfField.PagesCaptured, GridColumn.TypeOfData.Numeric, new DocumentVersion().es.Source, DocumentVersion.ColumnNames.PagesCaptured, false));
                }
            }

            SystemFieldCollection actualCustomSystemFields = new SystemFieldCollection();
            // The collection's LoadAll orders by FieldOrder, and that ordering fixes the order of
            // the configured columns in the result.
            actualCustomSystemFields.LoadAll();
            foreach (SystemField fieldToAdd in actualCustomSystemFields)
            {
                GridColumn.ColumnInfo cieToAdd = null;
                switch (fieldToAdd.FieldTypeEnum)
                {
                    case SystemField.TypeOfField.ApprovalProcessStatus:
                        // With a userId, the column is kept only if the user belongs to the
                        // document type of the linked approval process. This reads
                        // UpToApprovalProcessByApprovalProcessId, which can run a query per row,
                        // and the casts require both the process and its DocTypeId to be present.
                        if ((userId == null || DocTypePermissionCollection.UserIsMemberOfDocType((Guid)userId, (Guid)fieldToAdd.UpToApprovalProcessByApprovalProcessId.DocTypeId, null, false)))
                        {
                            cieToAdd = new GridColumn.ColumnInfo(systemFieldType, fieldToAdd.FieldTypeEnum, GridColumn.TypeOfData.Text, new ApprovalProcessStatus().es.Source, ApprovalProcessStatus.ColumnNames.OrderByApprovalProcessStatus, (bool)fieldToAdd.AllowUserAccess);
                            // CustomGuid records which approval process this column reports on,
                            // since each such row is tied to one process.
                            cieToAdd.CustomGuid = (Guid)fieldToAdd.ApprovalProcessId;
                        }
                        break;
                    case SystemField.TypeOfField.PacketCompletionStatus:
                        // With a userId, the column is kept only if the user can access at least
                        // one document type in the packet template.
                        if ((userId == null || DocTypePermissionCollection.UserHasAccessToAnyDocTypeInPacketTemplate((Guid)userId, (Guid)fieldToAdd.PacketTemplateId)))
                        {
                            cieToAdd = new GridColumn.ColumnInfo(systemFieldType, fieldToAdd.FieldTypeEnum, GridColumn.TypeOfData.Text, new PacketCompletion().es.Source, PacketCompletion.ColumnNames.OrderByPacketCompletion, (bool)fieldToAdd.AllowUserAccess);
                            cieToAdd.CustomGuid = (Guid)fieldToAdd.PacketTemplateId;
                        }
                        break;
                    default:
                        // Other types reuse the prebuilt column whose original key matches the
                        // stored FieldType string. The row supplies only the access flags, and
                        // AdminOnly makes FilePath columns admin-only.
                        cieToAdd = realVersionColumnInfo.FromOriginalKey(fieldToAdd.FieldType);
                        if (cieToAdd != null)
                        {
                            cieToAdd.AllowUserAccess = (bool)fieldToAdd.AllowUserAccess;
                            cieToAdd.IsAdminOnly = fieldToAdd.AdminOnly;
                        }
                        break;
                }
                if (cieToAdd != null)
                {
                    // SystemFieldId links the column back to the row that configured it.
                    cieToAdd.SystemFieldId = fieldToAdd.Id;
                    // A column whose key is already in the list is not added again, so the first
                    // row for a given key wins.
                    if (masterColumnInfo.FromKey(cieToAdd.Key) == null) masterColumnInfo.Add(cieToAdd);
                }
            }

            foreach (GridColumn.ColumnInfo cieAlreadyInMasterList in realVersionColumnInfo.Items)
            {
                // Prebuilt columns with no stored row are appended after the configured ones, so
                // they still appear, carrying the false AllowUserAccess they were built with.
                if (masterColumnInfo.FromKey(cieAlreadyInMasterList.Key) == null) masterColumnInfo.Add(cieAlreadyInMasterList);
            }

            return masterColumnInfo;
        }

        public bool AdminOnly
        {
            get
            {
                // Returning early on an empty FieldType avoids the exception FieldTypeEnum would
                // throw. Only FilePath fields are admin-only.
                if (string.IsNullOrEmpty(this.FieldType)) return false;
                switch (this.FieldTypeEnum)
                {
                    case SystemField.TypeOfField.FilePath: return true;
                    default: return false;
                }
            }
        }


		#region UpToApprovalProcessByApprovalProcessId - Many To One
		
		[System.Xml.Serialization.XmlIgnore]
		public ApprovalProcess UpToApprovalProcessByApprovalProcessId
		{
			get
			{
				// Loads the parent approval process on first read, only when ApprovalProcessId is
				// set, using the same named connection, and caches it in the field.
				if(this._UpToApprovalProcessByApprovalProcessId == null && ApprovalProcessId != null)
				{
					this._UpToApprovalProcessByApprovalProcessId = new ApprovalProcess();
					this._UpToApprovalProcessByApprovalProcessId.es.Connection.Name = this.es.Connection.Name;
					// Registering the parent under this name lets ApplyPreSaveKeys copy its Id
					// into ApprovalProcessId before save.
					this.SetPreSave("UpToApprovalProcessByApprovalProcessId", this._UpToApprovalProcessByApprovalProcessId);
					this._UpToApprovalProcessByApprovalProcessId.Query.Where(this._UpToApprovalProcessByApprovalProcessId.Query.Id == this.ApprovalProcessId);
					this._UpToApprovalProcessByApprovalProcessId.Query.Load();
				}
				return this._UpToApprovalProcessByApprovalProcessId;
			}
			
			set
			{
				// The old registration is dropped first, so assigning null leaves no parent
				// pending for ApplyPreSaveKeys.
				this.RemovePreSave("UpToApprovalProcessByApprovalProcessId");
				

				// This is a reference comparison, so assigning the same object again raises no
				// PropertyChanged.
				bool changed = this._UpToApprovalProcessByApprovalProcessId != value;

				if(value == null)
				{
					this.ApprovalProcessId = null;
					this._UpToApprovalProcessByApprovalProcessId = null;
				}
				else
				{
					// The foreign key follows the new parent's Id at once, and ApplyPreSaveKeys
					// copies it again at save time.
					this.ApprovalProcessId = value.Id;
					this._UpToApprovalProcessByApprovalProcessId = value;
					this.SetPreSave("UpToApprovalProcessByApprovalProcessId", this._UpToApprovalProcessByApprovalProcessId);
				}
				
				if(changed) this.OnPropertyChanged("UpToApprovalProcessByApprovalProcessId");
			}
		}
		#endregion
		

		#region UpToPacketTemplateByPacketTemplateId - Many To One
		
		[System.Xml.Serialization.XmlIgnore]
		public PacketTemplate UpToPacketTemplateByPacketTemplateId
		{
			get
			{
				// Same lazy load and key syncing as the approval process relation, applied to
				// PacketTemplateId.
				if(this._UpToPacketTemplateByPacketTemplateId == null && PacketTemplateId != null)
				{
					this._UpToPacketTemplateByPacketTemplateId = new PacketTemplate();
					this._UpToPacketTemplateByPacketTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToPacketTemplateByPacketTemplateId", this._UpToPacketTemplateByPacketTemplateId);
					this._UpToPacketTemplateByPacketTemplateId.Query.Where(this._UpToPacketTemplateByPacketTemplateId.Query.Id == this.PacketTemplateId);
					this._UpToPacketTemplateByPacketTemplateId.Query.Load();
				}
				return this._UpToPacketTemplateByPacketTemplateId;
			}
			
			set
			{
				this.RemovePreSave("UpToPacketTemplateByPacketTemplateId");
				

				bool changed = this._UpToPacketTemplateByPacketTemplateId != value;

				if(value == null)
				{
					this.PacketTemplateId = null;
					this._UpToPacketTemplateByPacketTemplateId = null;
				}
				else
				{
					this.PacketTemplateId = value.Id;
					this._UpToPacketTemplateByPacketTemplateId = value;
					this.SetPreSave("UpToPacketTemplateByPacketTemplateId", this._UpToPacketTemplateByPacketTemplateId);
				}
				
				if(changed) this.OnPropertyChanged("UpToPacketTemplateByPacketTemplateId");
			}
		}
		#endregion
		
		/// <summary>
		/// No hierarchical child properties are exposed for this entity.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			
			return props;
		}
		
		/// <summary>
		/// Called by ApplyPreSaveKeys
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
            // Skipped for deleted rows. Otherwise each cached parent's Id is copied into its
            // foreign key, so the stored key matches the related object at save time.
            if (!this.es.IsDeleted && this._UpToApprovalProcessByApprovalProcessId != null)
			{
				this.ApprovalProcessId = this._UpToApprovalProcessByApprovalProcessId.Id;
			}
            if (!this.es.IsDeleted && this._UpToPacketTemplateByPacketTemplateId != null)
			{
				this.PacketTemplateId = this._UpToPacketTemplateByPacketTemplateId.Id;
			}
		}

		/// <summary>
		/// Called by ApplyPostSaveKeys
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
		}
		
		protected override void ApplyPostOneSaveKeys()
		{
		}

		#region Constructors
		public SystemField() : base()
		{
		}

		public SystemField(DataRow row) : base(row)
		{
		}
		#endregion
		
		/// <summary>
		/// Gets the related Metadata, used for dynamic queries.
		/// </summary>
		protected override IMetadata Meta
		{
			get { return SystemFieldMetadata.Meta(); }
		}
		
		#region Dynamic Query Related
		
		/// <summary>
		/// Lazily created query shared by Query, GetDynamicQuery and the Load helpers; QueryReset
		/// clears it.
		/// </summary>
		SystemFieldQuery query;
		
		/// <summary>
		/// Get the query set that was used to load the object, if any, for use in subsequent re-queries.
		/// </summary>
		protected override esSystemFieldQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new SystemFieldQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		[Browsable(false)]
		public SystemFieldQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new SystemFieldQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		/// <summary>
		/// This resets the Query and DynamicQuery objects.
		/// Call this each time you reuse the entity, so that a fresh one is created
		/// when you re-query the data source.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(SystemFieldQuery query)
		{
			// Replaces any earlier query, so filters built through Query before this call are
			// dropped.
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		#endregion		
		

	}
}
