using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{	
	/// <summary>
	/// Encapsulates the 'dbo.vApprovalProcessStepCompletion' table
	/// </summary>

	[Serializable]
	public class ApprovalProcessStepCompletion : esApprovalProcessStepCompletion
	{
        private ApprovalProcessStepCompletionQuery query;

        /// <summary>
        /// Convenience property, interpreting the string column 
        /// 'Direction' as a DirectionType enum
        /// </summary>
        public DirectionType DirectionEnum
        {
            get
            {
                // Enum.Parse throws if Direction is null or holds text that is neither "Approval"
                // nor "Rejection"; the match is case-sensitive.
                return ((DirectionType)Enum.Parse(typeof(DirectionType), this.Direction));
            }
            set
            {
                // Stores the enum name as text, so renaming a DirectionType member changes what
                // gets written to the column.
                this.Direction = value.ToString();
            }
        }

        /// <summary>
        /// Load the first completion for the specified ApprovalProcessStep
        /// </summary>
        public bool LoadFirstCompletionByApprovalProcessStep(
            Guid approvalProcessStepId)
        {
            // Conditions add onto the cached Query, so calling this twice on the same instance
            // stacks filters unless QueryReset is called first.
            this.Query.Where(
                this.Query.ApprovalProcessStepId.Equal(approvalProcessStepId));
            // No ordering is set, so which row counts as "first" is left to the database rather
            // than fixed by Id.
            this.Query.es.Top = 1;
            return this.Query.Load();
        }

		
		/// <summary>
		/// Allows you to retrieve a <see cref="Dravobex.ContentCentral.BusinessObjects.ApprovalProcessStep"/> object that is
		/// related to this object through the foreign key
		/// <see cref="Dravobex.ContentCentral.BusinessObjects.vApprovalProcessStepCompletion.ApprovalProcessStepId"/>.
		/// </summary>
        [XmlIgnore]
        public ApprovalProcessStep UpToApprovalProcessStepByApprovalProcessStepId
        {
            get
            {
                if(this._UpToApprovalProcessStepByApprovalProcessStepId == null)
                {
                    // With no ApprovalProcessStepId the getter returns null and caches nothing, so
                    // a later getter call tries the load again.
                    if (this.ApprovalProcessStepId.HasValue)
                    {
                        this._UpToApprovalProcessStepByApprovalProcessStepId = new ApprovalProcessStep();
                        // The related entity uses the same named connection as this one, so both
                        // read from the same database.
                        this._UpToApprovalProcessStepByApprovalProcessStepId.es.Connection.Name = this.es.Connection.Name;
                        // Registered before the load so that ApplyPreSaveKeys copies the step's Id
                        // back into ApprovalProcessStepId on save.
                        this.SetPreSave("UpToApprovalProcessStepByApprovalProcessStepId", this._UpToApprovalProcessStepByApprovalProcessStepId);
                        this._UpToApprovalProcessStepByApprovalProcessStepId.Query.Where(this._UpToApprovalProcessStepByApprovalProcessStepId.Query.Id == this.ApprovalProcessStepId);
                        this._UpToApprovalProcessStepByApprovalProcessStepId.Query.Load();
                    }
                }
                
                return this._UpToApprovalProcessStepByApprovalProcessStepId;
            }
            set
            {
                // Clears the old pre-save link first so a replaced or cleared step can no longer
                // overwrite the foreign key at save time.
                this.RemovePreSave("UpToApprovalProcessStepByApprovalProcessStepId");
                

                // This is a reference comparison, so assigning the same instance again raises no
                // change notification.
                bool changedReference = this._UpToApprovalProcessStepByApprovalProcessStepId != value;
                if(value == null)
                {
					this.ApprovalProcessStepId = null;
					this._UpToApprovalProcessStepByApprovalProcessStepId = null;
					
                }
                else
                {
				
					this.ApprovalProcessStepId = value.Id;
					
					this._UpToApprovalProcessStepByApprovalProcessStepId = value;
					this.SetPreSave("UpToApprovalProcessStepByApprovalProcessStepId", this._UpToApprovalProcessStepByApprovalProcessStepId);
					
                }
                
                if (changedReference)
                    this.OnPropertyChanged("UpToApprovalProcessStepByApprovalProcessStepId");
            }
        }
		
		/// <summary>
		/// Allows you to retrieve a <see cref="Dravobex.ContentCentral.BusinessObjects.User"/> object that is
		/// related to this object through the foreign key
		/// <see cref="Dravobex.ContentCentral.BusinessObjects.vApprovalProcessStepCompletion.UserId"/>.
		/// </summary>
        [XmlIgnore]
        public User UpToUserByUserId
        {
            get
            {
                if(this._UpToUserByUserId == null)
                {
                    // Same lazy-load rule as the step reference: no UserId means null, and a load
                    // is tried again on each access.
                    if (this.UserId.HasValue)
                    {
                        this._UpToUserByUserId = new User();
                        this._UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
                        this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
                        this._UpToUserByUserId.Query.Where(this._UpToUserByUserId.Query.Id == this.UserId);
                        this._UpToUserByUserId.Query.Load();
                    }
                }
                
                return this._UpToUserByUserId;
            }
            set
            {
                // Drops the previous user's pre-save link before the foreign key is reassigned.
                this.RemovePreSave("UpToUserByUserId");
                

                bool changedReference = this._UpToUserByUserId != value;
                if(value == null)
                {
					this.UserId = null;
					this._UpToUserByUserId = null;
					
                }
                else
                {
				
					this.UserId = value.Id;
					
					this._UpToUserByUserId = value;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
					
                }
                
                if (changedReference)
                    this.OnPropertyChanged("UpToUserByUserId");
            }
        }
		
		
		
		override protected List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			
			return props;
		}
		
		/// <summary>
		/// Runs before save, so the Ids of linked step and user objects win over any value set
		/// directly on the foreign key columns. Deleted rows are skipped.
		/// </summary>
		override protected void ApplyPreSaveKeys()
		{
		
			if(!this.es.IsDeleted && this._UpToApprovalProcessStepByApprovalProcessStepId != null)
			{
				this.ApprovalProcessStepId = this._UpToApprovalProcessStepByApprovalProcessStepId.Id;
			}
		
			if(!this.es.IsDeleted && this._UpToUserByUserId != null)
			{
				this.UserId = this._UpToUserByUserId.Id;
			}
		}
		
		override protected void ApplyPostSaveKeys()
		{
		
		}

		override protected void ApplyPostOneSaveKeys()
		{
		
		}
		
		
			
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ApprovalProcessStepCompletion"/> class.
		/// </summary>
		public ApprovalProcessStepCompletion()
			: base()
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ApprovalProcessStepCompletion"/> class
		/// using a <see cref="DataRow"/>.
		/// </summary>
		/// <param name="row">The <see cref="DataRow"/>to load the object from.</param>
		public ApprovalProcessStepCompletion(DataRow row)
			: base(row)
		{
		}
		
		
		
		protected override IMetadata Meta
		{		
			get 
			{
				return ApprovalProcessStepCompletionMetadata.Meta();
			}
		}
		

		
		/// <summary>
		/// Shares the same lazily created query field as Query, so filters set through either one
		/// apply to both.
		/// </summary>
		protected override esApprovalProcessStepCompletionQuery GetDynamicQuery()
		{
		    if(this.query == null)
		    {
			    this.query = new ApprovalProcessStepCompletionQuery();
			    this.InitQuery(this.query);
			}
			return this.query;
		}


        /// <summary>
        /// Type safe property returning this object's
        /// query. Avoids passing a string
        /// to Load()/LoadByPrimaryKey(). The returned value,
        /// assuming it's not null, is the <see cref="esApprovalProcessStepCompletionQuery"/> 
        /// object used in the last query for this object.
        /// </summary>
        [Browsable(false)]
        public ApprovalProcessStepCompletionQuery Query
        {
            get
            {
                if(this.query == null)
                {
                    this.query = new ApprovalProcessStepCompletionQuery();
                    this.InitQuery(query);
                }
                
                return this.query;
            }
        }
		
		
		/// <summary>
		/// Resets the internal Query object so that
		/// new queries can be executed against this Entity.
		/// </summary>
		/// <remarks>
		/// Each time the querying functions are called 
		/// without a query (e.g. Load()), a new query is constructed.
		/// This only happens if the Query property is null.
		/// Use this function if you wish to force a new query
		/// to be created.
		/// </remarks>
		public void QueryReset()
		{
		    this.query = null;
		}
		
				
		
		/// <summary>
		/// Used internally to associate an already instantiated <see cref="ApprovalProcessStepCompletionQuery"/>
		/// with this entity.
		/// </summary>
		/// <param name="query">An instance of the<see cref="ApprovalProcessStepCompletionQuery"/> class.</param>
		/// <returns>A bool true if successful, false if not.</returns>
		public bool Load(ApprovalProcessStepCompletionQuery query)
		{
		    // Replaces the cached query, so earlier Where clauses on Query are dropped and the
		    // passed-in query's filters are used.
		    this.query = query;
		    this.InitQuery(this.query);
			return this.Query.Load();
		}
    	
		#region Enums

        public enum DirectionType
        {
            /// <summary>
            /// The member names are the exact strings stored in Direction; see DirectionEnum.
            /// </summary>
            Approval,Rejection
        }

		#endregion
    }	
}
