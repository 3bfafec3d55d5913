/*
 * Represents a signatory of a signature session, with lookups by session plus email or user, and
 * count checks. The checks test for unsubmitted signatories on a document and for workflow-ordered
 * signatures in a session. Email is lowercased both when saved and when searched, so lookups
 * ignore case. Parent session and user references load lazily and feed their ids back through
 * pre-save keys. The child signature collection is registered for post-save, so newly added
 * signatures receive this signatory's Id once it has been saved.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class SignatureSessionSignatory : esSignatureSessionSignatory
	{
		/// <summary>
		/// Cached query reused by Query, GetDynamicQuery and the custom loaders until QueryReset or
		/// Load replaces it.
		/// </summary>
		private SignatureSessionSignatoryQuery query;

		#region Custom Methods

		public bool LoadBySignatureSessionAndEmailAddress(Guid signatureSessionId, string emailAddress)
		{
			SignatureSessionSignatoryQuery query = this.Query;
			query.Where(query.SignatureSessionId.Equal(signatureSessionId));
			// The search value is lowercased to match what Save stores; for example "MixedCase" is
			// searched as "mixedcase". A null emailAddress throws here.
			query.Where(query.Email.Equal(emailAddress.ToLowerInvariant()));
			return query.Load();
		}

		/// <summary>
		/// Appends both conditions to the shared cached query and returns whether Load read a row.
		/// </summary>
		public bool LoadBySignatureSessionAndUserId(Guid signatureSessionId, Guid userId)
		{
			SignatureSessionSignatoryQuery query = this.Query;
			query.Where(query.SignatureSessionId.Equal(signatureSessionId));
			query.Where(query.UserId.Equal(userId));
			return query.Load();
		}

		/// <summary>
		/// Static check that uses a throwaway entity only to reach its query. It joins each
		/// signatory to its session, filters by the session's document, the user and Submitted
		/// false, and returns true when at least one row is counted.
		/// </summary>
		public static bool HasDocumentAndUser(Guid documentId, Guid userId)
		{
			SignatureSessionSignatory emp = new SignatureSessionSignatory();
			SignatureSessionSignatoryQuery empQ = emp.Query;
  
			SignatureSessionQuery ssQ = new SignatureSessionQuery("ssq");
			empQ.InnerJoin(ssQ).On(empQ.SignatureSessionId == ssQ.Id);
			empQ.Where(ssQ.DocumentId.Equal(documentId));
			empQ.Where(empQ.UserId.Equal(userId));
			empQ.Where(empQ.Submitted.Equal(false));
			// CountAll turns the select into a row count, so ExecuteScalar returns that count.
			empQ.es.CountAll = true;
			return ((int)empQ.ExecuteScalar() > 0);
		}

		public override void Save() {
			// Email is normalized before saving; null or empty values are left as they are.
			if (!string.IsNullOrEmpty(this.Email)) { this.Email = this.Email.ToLowerInvariant(); }
			base.Save();
		}

		/// <summary>
		/// Runs raw SQL built from the entity source names. It counts signature rows belonging to
		/// any signatory in the same session as signatoryId whose WorkflowOrder is set. An unknown
		/// signatoryId makes the subquery empty, so nothing matches and the result is false.
		/// </summary>
		public bool SignatureSessionHasWorkflowBySignatoryId(Guid signatoryId)
		{
			SignatureSessionSignatorySignature ssss = new SignatureSessionSignatorySignature();
			System.Text.StringBuilder sbQuery = new System.Text.StringBuilder();
			sbQuery.AppendFormat("SELECT COUNT(0) FROM [{0}] SSSS", ssss.es.Source);
			sbQuery.AppendFormat(" INNER JOIN [{0}] SSS ON SSS.[{1}] = SSSS.[{2}]", this.es.Source, "Id", "SignatureSessionSignatoryId");
			// The subquery looks up the session of the given signatory, widening the count to
			// every signatory of that session.
			sbQuery.AppendFormat(" WHERE SSS.[{0}] = (SELECT SSS_Sub.[{0}]", "SignatureSessionId");
			sbQuery.AppendFormat("   FROM [{0}] SSS_Sub", this.es.Source);
			sbQuery.AppendFormat("   WHERE SSS_Sub.[{0}] = @signatoryId)", "Id");
			sbQuery.AppendFormat(" AND SSSS.[{0}] IS NOT NULL", "WorkflowOrder");

			EntitySpaces.Interfaces.esParameters esParams = new esParameters();
			// The id is passed as a parameter in string form, not spliced into the SQL text.
			esParams.Add("signatoryId", signatoryId.ToString());
			return ((int)this.ExecuteScalar(esQueryType.Text, sbQuery.ToString(), esParams)) > 0;
		}
		#endregion

		#region SignatureSessionSignatorySignature - Zero To Many
		private SignatureSessionSignatorySignatureCollection _SignatureSessionSignatorySignatureCollectionBySignatureSessionSignatoryId;

		[System.Xml.Serialization.XmlIgnore]
		public SignatureSessionSignatorySignatureCollection SignatureSessionSignatorySignatureCollectionBySignatureSessionSignatoryId
		{
			get
			{
				// Built once per instance and registered for post-save so ApplyPostSaveKeys can
				// stamp new children with this Id.
				if(this._SignatureSessionSignatorySignatureCollectionBySignatureSessionSignatoryId == null)
				{
					this._SignatureSessionSignatorySignatureCollectionBySignatureSessionSignatoryId = new SignatureSessionSignatorySignatureCollection();
					this._SignatureSessionSignatorySignatureCollectionBySignatureSessionSignatoryId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("SignatureSessionSignatorySignatureCollectionBySignatureSessionSignatoryId", this._SignatureSessionSignatorySignatureCollectionBySignatureSessionSignatoryId);
					
					// A signatory without an Id gets an empty collection with no load; its added
					// items get their key in ApplyPostSaveKeys.
					if(this.Id != null)
					{
						this._SignatureSessionSignatorySignatureCollectionBySignatureSessionSignatoryId.Query.Where(this._SignatureSessionSignatorySignatureCollectionBySignatureSessionSignatoryId.Query.SignatureSessionSignatoryId == this.Id);
						this._SignatureSessionSignatorySignatureCollectionBySignatureSessionSignatoryId.Query.Load();

						// Auto-hookup Foreign Keys
						this._SignatureSessionSignatorySignatureCollectionBySignatureSessionSignatoryId.fks.Add(SignatureSessionSignatorySignatureMetadata.ColumnNames.SignatureSessionSignatoryId, this.Id);
					}
				}

				return this._SignatureSessionSignatorySignatureCollectionBySignatureSessionSignatoryId;
			}
			
			set
			{
				// Only null is accepted; assigning null discards the cached collection so the next
				// get reloads it.
				if(value != null) throw new Exception("'value' Must be null");
				
				if(this._SignatureSessionSignatorySignatureCollectionBySignatureSessionSignatoryId != null) 
				{ 
					// Unregisters the collection so its items are no longer processed after this
					// entity saves.
					this.RemovePostSave("SignatureSessionSignatorySignatureCollectionBySignatureSessionSignatoryId");
					this._SignatureSessionSignatorySignatureCollectionBySignatureSessionSignatoryId = null;
					
					this.OnPropertyChanged("SignatureSessionSignatorySignatureCollectionBySignatureSessionSignatoryId");
				}
			} 			
		}
		#endregion

		#region UpTo SignatureSession - Many To One
		/// <summary>
		/// Many to one association with table "SignatureSession".
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public SignatureSession UpToSignatureSessionBySignatureSessionId
		{
			get
			{
				// Loads the parent session once per instance, and only while SignatureSessionId is
				// set; otherwise it returns null.
				if(this._UpToSignatureSessionBySignatureSessionId == null
					&& SignatureSessionId != null					)
				{
					this._UpToSignatureSessionBySignatureSessionId = new SignatureSession();
					this._UpToSignatureSessionBySignatureSessionId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToSignatureSessionBySignatureSessionId", this._UpToSignatureSessionBySignatureSessionId);
					this._UpToSignatureSessionBySignatureSessionId.Query.Where(this._UpToSignatureSessionBySignatureSessionId.Query.Id == this.SignatureSessionId);
					this._UpToSignatureSessionBySignatureSessionId.Query.Load();
				}

				return this._UpToSignatureSessionBySignatureSessionId;
			}
			
			set
			{
				// Null clears SignatureSessionId and the cache; an entity sets the key from its Id
				// and is re-registered for pre-save.
				this.RemovePreSave("UpToSignatureSessionBySignatureSessionId");
				

				bool changed = this._UpToSignatureSessionBySignatureSessionId != value;

				if(value == null)
				{
					this.SignatureSessionId = null;
					this._UpToSignatureSessionBySignatureSessionId = null;
				}
				else
				{
					this.SignatureSessionId = value.Id;
					this._UpToSignatureSessionBySignatureSessionId = value;
					this.SetPreSave("UpToSignatureSessionBySignatureSessionId", this._UpToSignatureSessionBySignatureSessionId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToSignatureSessionBySignatureSessionId");
				}
			}
		}
		#endregion
		

		#region UpTo User - Many To One
		/// <summary>
		/// Many to one association with table "User".
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public User UpToUserByUserId
		{
			get
			{
				// Same lazy single load for the user, skipped while UserId is null.
				if(this._UpToUserByUserId == null
					&& UserId != null					)
				{
					this._UpToUserByUserId = new User();
					this._UpToUserByUserId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToUserByUserId", this._UpToUserByUserId);
					this._UpToUserByUserId.Query.Where(this._UpToUserByUserId.Query.Id == this.UserId);
					this._UpToUserByUserId.Query.Load();
				}

				return this._UpToUserByUserId;
			}
			
			set
			{
				this.RemovePreSave("UpToUserByUserId");
				

				// Reference comparison taken before the overwrite; it decides whether a property
				// change is raised.
				bool changed = this._UpToUserByUserId != value;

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
				
				if(changed)
				{
					this.OnPropertyChanged("UpToUserByUserId");
				}
			}
		}
		#endregion
		
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			// Exposes the child signatures as a hierarchical property; the new signature instance
			// supplies the item type description.
			props.Add(new esPropertyDescriptor(this, "SignatureSessionSignatorySignatureCollectionBySignatureSessionSignatoryId", typeof(SignatureSessionSignatorySignatureCollection), new SignatureSessionSignatorySignature()));
			
			return props;
		}
		
		protected override void ApplyPreSaveKeys()
		{
			// Skipped for deleted rows; otherwise the cached parents' Ids are copied into the
			// foreign keys just before saving.
			if(!this.es.IsDeleted && this._UpToSignatureSessionBySignatureSessionId != null)
			{
				this.SignatureSessionId = this._UpToSignatureSessionBySignatureSessionId.Id;
			}
			if(!this.es.IsDeleted && this._UpToUserByUserId != null)
			{
				this.UserId = this._UpToUserByUserId.Id;
			}
		}
		
		protected override void ApplyPostSaveKeys()
		{
			if(this._SignatureSessionSignatorySignatureCollectionBySignatureSessionSignatoryId != null)
			{
                foreach(SignatureSessionSignatorySignature obj in this._SignatureSessionSignatorySignatureCollectionBySignatureSessionSignatoryId)
				{
					// Only newly added children are updated, because they cannot have had this
					// signatory's Id before it was saved.
					if(obj.es.IsAdded)
					{
						obj.SignatureSessionSignatoryId = this.Id;
					}
				}
			}
		}

		protected override void ApplyPostOneSaveKeys()
		{
		}
				
		public SignatureSessionSignatory()
		{
		}
	
		public SignatureSessionSignatory(DataRow row)
			: base(row)
		{
		}
		
		protected override IMetadata Meta
		{
			get
			{
				return SignatureSessionSignatoryMetadata.Meta();
			}
		}
		
		
		protected override esSignatureSessionSignatoryQuery GetDynamicQuery()
		{
			// Shares the same cached query instance as the Query property.
			if(this.query == null) 
			{
				this.query = new SignatureSessionSignatoryQuery();	
				this.InitQuery(query);
			}
			return this.query;
		}

		[System.ComponentModel.Browsable(false)]
		public SignatureSessionSignatoryQuery Query
		{
			get
			{
				if(this.query == null) 
				{
					this.query = new SignatureSessionSignatoryQuery();	
				    this.InitQuery(query);
				}
				return this.query;
			}
		}
		
		public void QueryReset()
		{
            // Clears the cached query, including any conditions appended by the custom loaders.
            this.query = null;
        }

		/// <summary>
		/// Replaces the cached query with the caller's, initializes it for this entity, and returns
		/// the Load result.
		/// </summary>
		public bool Load(SignatureSessionSignatoryQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
	}
}
