/*
 * Entity for one approval status record linking an approval process to a document, with the status
 * stored as the name of a TypeOfStatus value. LoadByApprovalProcessAndDocument picks that pair's
 * newest record. Status and Details turn the stored name into localized text, and Details also
 * loads the process member to show who acted. The parent properties load lazily and register for
 * pre-save, so ApplyPreSaveKeys writes each parent's current Id back into the foreign keys before
 * a save.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Data;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class ApprovalProcessStatus : esApprovalProcessStatus
	{
		/// <summary>
		/// Shared by Query and GetDynamicQuery; the conditions set in
		/// LoadByApprovalProcessAndDocument stay on it until QueryReset.
		/// </summary>
		private ApprovalProcessStatusQuery query;

		public bool LoadByApprovalProcessAndDocument(Guid approvalProcessId, Guid documentId)
		{
			// Sorting by CreatedUtc descending and keeping Top 1 gives the latest status for this
			// process and document pair, so older records are ignored.
			Query.Where(Query.And(Query.ApprovalProcessId.Equal(approvalProcessId), Query.DocumentId.Equal(documentId)));
			Query.OrderBy(Query.CreatedUtc.Descending);
			Query.es.Top = 1;
			return Query.Load();
		}
		
		/// <summary>
		/// Joined to the enum name to build a resource key, for example
		/// "SR_ApprovalStatusType_Rejected".
		/// </summary>
		public const string ResourcePrefix = "SR_ApprovalStatusType_";

		public const string OrderByApprovalProcessStatus = "OrderByApprovalProcessStatus";
		
		public enum TypeOfStatus
		{
			Approved,
			Rejected,
			InProgress,
			Removed,
			New
		}
		
		/// <summary>
		/// StatusType must hold one of the five enum names exactly, because Enum.Parse is
		/// case-sensitive and throws on any other string. The setter stores the name, for example
		/// InProgress → "InProgress".
		/// </summary>
		public TypeOfStatus StatusTypeEnum
		{
			get { return (TypeOfStatus)Enum.Parse(typeof(TypeOfStatus), StatusType); }
			set { StatusType = value.ToString(); }
		}
		
		public string Status
		{
		    // Reads StatusTypeEnum, so it throws on the same unparsable StatusType values.
		    get { return LocalizedResources.ResourceManager.GetString(ResourcePrefix + StatusTypeEnum.ToString()); }
		}

		public string Details
		{
			get
			{
				string retVal = "";
                string stampDateString = "";
                // CreatedUtc is converted to server local time before formatting. If there is no
                // timestamp the date text stays empty, which changes the Approved, Rejected and
                // Removed branches below.
                if (CreatedUtc.HasValue)
                {
                    DateTime ts = CreatedUtc.Value;
                    ts = ts.ToLocalTime();
                    stampDateString = ts.ToShortDateString() + " " + ts.ToShortTimeString();
                }
                string memberName = "";
                // Each read of Details loads the member and its approval process from the
                // database.
                ApprovalProcessMember apMember = new ApprovalProcessMember();
                if (ApprovalProcessMemberId.HasValue)
                {
                    if (apMember.LoadByPrimaryKey(ApprovalProcessMemberId.Value))
                    {
                        // The override name is used only when the process allows overrides and the
                        // override is not empty; otherwise the member's own name is shown.
                        if (apMember.UpToApprovalProcessByApprovalProcessId.AllowMemberNameOverride.Value
                            && !string.IsNullOrEmpty(apMember.MemberNameOverride))
                        {
                            // We use override if configured to
                            memberName = apMember.MemberNameOverride;
                        }
                        else
                        {
                            memberName = apMember.MemberName;
                        }
                    }
                }

				switch (StatusTypeEnum)
				{
					// The New text ignores both the member and the timestamp.
					case TypeOfStatus.New:
						retVal = LocalizedResources.SR_ApprovalProcessStatus_NeverApproved;
						break;
					case TypeOfStatus.InProgress:
                        if (!string.IsNullOrEmpty(memberName))
						{
							// The member phrase ends with a trailing space even when no date
							// follows, and without a member name only the date phrase is used.
							retVal = string.Format(LocalizedResources.SR_ApprovalProcessStatus_InProgressByMember, memberName) + " ";
						}
                        if (!string.IsNullOrEmpty(stampDateString))
						{
							retVal += string.Format(LocalizedResources.SR_ApprovalProcessStatus_InProgressDateTime, stampDateString);
						}
						break;
					case TypeOfStatus.Approved:
                        // With member and date, the result is ApprovedOnBy(date, member). With
                        // only a date, it is ApprovedOn(date). With no date the result is empty,
                        // even if a member is known. Rejected follows the same rules.
                        if (!string.IsNullOrEmpty(memberName) && !string.IsNullOrEmpty(stampDateString))
						{
                            retVal = string.Format(LocalizedResources.SR_ApprovalProcessStatus_ApprovedOnBy, stampDateString, memberName);
						}
                        else if (!string.IsNullOrEmpty(stampDateString))
						{
                            retVal = string.Format(LocalizedResources.SR_ApprovalProcessStatus_ApprovedOn, stampDateString);
						}
						break;
					case TypeOfStatus.Rejected:
                        if (!string.IsNullOrEmpty(memberName) && !string.IsNullOrEmpty(stampDateString))
						{
                            retVal = string.Format(LocalizedResources.SR_ApprovalProcessStatus_RejectedOnBy, stampDateString, memberName);
						}
                        else if (!string.IsNullOrEmpty(stampDateString))
						{
                            retVal = string.Format(LocalizedResources.SR_ApprovalProcessStatus_RejectedOn, stampDateString);
						}
						break;
					case TypeOfStatus.Removed:
                        if (!string.IsNullOrEmpty(stampDateString))
						{
							// Removed uses only the date and never names the member.
							retVal = string.Format(LocalizedResources.SR_ApprovalProcessStatus_RemovedOn, stampDateString);
						}
						break;
				}

				return retVal;
			}
		}

	#region Related Entities

		[System.Xml.Serialization.XmlIgnore]
		public ApprovalProcess UpToApprovalProcessByApprovalProcessId
		{
			get
			{
				// Loads the process once, on first access, using this entity's connection, and
				// registers it so ApplyPreSaveKeys refreshes ApprovalProcessId.
				if(this._UpToApprovalProcessByApprovalProcessId == null)
				{
					if(this.ApprovalProcessId != null)
					{
						this._UpToApprovalProcessByApprovalProcessId = new ApprovalProcess();
						this._UpToApprovalProcessByApprovalProcessId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToApprovalProcessByApprovalProcessId", this._UpToApprovalProcessByApprovalProcessId);
						this._UpToApprovalProcessByApprovalProcessId.Query.Where(this._UpToApprovalProcessByApprovalProcessId.Query.Id == this.ApprovalProcessId);
						this._UpToApprovalProcessByApprovalProcessId.Query.Load();
					}
				}
					
				return this._UpToApprovalProcessByApprovalProcessId;
			}
			
			set
			{
				this.RemovePreSave("UpToApprovalProcessByApprovalProcessId");
				
				// Reference comparison; setting null clears ApprovalProcessId and the cached
				// process.
				bool changed = this._UpToApprovalProcessByApprovalProcessId != value;

				if(value == null)
				{
					this.ApprovalProcessId = null;
					this._UpToApprovalProcessByApprovalProcessId = null;
				}
				else
				{
					this.ApprovalProcessId = value.Id;
					this._UpToApprovalProcessByApprovalProcessId = value;
					this.SetPreSave("UpToApprovalProcessByApprovalProcessId", this._UpToApprovalProcessByApprovalProcessId);
				}
				
				if (changed)
				    this.OnPropertyChanged("UpToApprovalProcessByApprovalProcessId");
			}
		}
		
		[System.Xml.Serialization.XmlIgnore]
		public Document UpToDocumentByDocumentId
		{
			get
			{
				// Same lazy, one-time load for the document, registered for the DocumentId
				// refresh.
				if(this._UpToDocumentByDocumentId == null)
				{
					if(this.DocumentId != null)
					{
						this._UpToDocumentByDocumentId = new Document();
						this._UpToDocumentByDocumentId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToDocumentByDocumentId", this._UpToDocumentByDocumentId);
						this._UpToDocumentByDocumentId.Query.Where(this._UpToDocumentByDocumentId.Query.Id == this.DocumentId);
						this._UpToDocumentByDocumentId.Query.Load();
					}
				}
					
				return this._UpToDocumentByDocumentId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocumentByDocumentId");
				
				bool changed = this._UpToDocumentByDocumentId != value;

				if(value == null)
				{
					this.DocumentId = null;
					this._UpToDocumentByDocumentId = null;
				}
				else
				{
					this.DocumentId = value.Id;
					this._UpToDocumentByDocumentId = value;
					this.SetPreSave("UpToDocumentByDocumentId", this._UpToDocumentByDocumentId);
				}
				
				if (changed)
				    this.OnPropertyChanged("UpToDocumentByDocumentId");
			}
		}
		
	
		#endregion
		
		#region esGetHierarchicalProperties
		
		/// <summary>
		/// Returns an empty list, so no child collections are exposed.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			
			return props;
		}
		
		#endregion
		
		#region esApplyPreSaveKeys
		
		protected override void ApplyPreSaveKeys()
		{
			// Skipped for deleted entities. Otherwise each cached parent's Id is copied into its
			// foreign key before the row is written.
			if (!this.es.IsDeleted && this._UpToApprovalProcessByApprovalProcessId != null)
			{
				this.ApprovalProcessId = this._UpToApprovalProcessByApprovalProcessId.Id;
			}
			if (!this.es.IsDeleted && this._UpToDocumentByDocumentId != null)
			{
				this.DocumentId = this._UpToDocumentByDocumentId.Id;
			}
		}
		
		#endregion
		
		#region esApplyPostSaveKeys
		
		protected override void ApplyPostSaveKeys()
		{

		}
		
		#endregion
		
		#region esApplyPostOneSaveKeys
		
		protected override void ApplyPostOneSaveKeys()
		{
		}
		
		#endregion
		
			
		/// <summary>
		/// Constructs a new object.
		/// </summary>
		public ApprovalProcessStatus() : base() {}
		

		
		

		/// <summary>
		/// Constructs a new object from a DataRow
		/// </summary>
		public ApprovalProcessStatus(DataRow row) : base(row) {}				
		
		/// <summary>
		/// Provides direct access to the MetaData layer.
		/// </summary>
		override protected IMetadata Meta
		{
			get { return ApprovalProcessStatusMetadata.Meta(); }
		}
		
		
		/// <summary>
		/// Used internally by the entity's hierarchical properties.
		/// </summary>
		override protected esApprovalProcessStatusQuery GetDynamicQuery()
		{
			// Creates the query lazily and returns the same instance on later calls.
			if (this.query == null)
			{
				this.query = new ApprovalProcessStatusQuery();
				this.InitQuery(query);
			}
			
			return this.query;
		}
		
		/// <summary>
		/// Allows you to query some records.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public ApprovalProcessStatusQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new ApprovalProcessStatusQuery();
					this.InitQuery(query);
				}
				
				return this.query;
			}
		}
		
		/// <summary>
		/// Resets the 'query' property.
		/// </summary>
		public void QueryReset()
		{
			// The next Query access builds a fresh query, dropping earlier conditions.
			this.query = null;
		}
				
		/// <summary>
		/// Loads a single record based on the passed in Query.
		/// </summary>
		/// <param name="query"></param>
		/// <returns></returns>
		public bool Load(ApprovalProcessStatusQuery query)
		{
			// Replaces the cached query with the caller's query before loading.
			this.query = query;
			this.InitQuery(query);
			return this.Query.Load();
		}
	}
}
