/*
 * Represents one external application record: it defines the '$' tokens an argument string may
 * contain, checks whether a given argument string can run in the current item's context, and loads
 * related rows only when first asked for them. The CustomMenuItemSource and WorkflowAction child
 * collections and the Catalog and DocType parents are cached in fields after first access. Parents
 * are registered for pre-save and children for post-save. ApplyPreSaveKeys copies parent Ids into
 * this row before it is written, and ApplyPostSaveKeys stamps this row's Id onto newly added
 * children afterwards. The query object is built lazily and shared by GetDynamicQuery, Query,
 * QueryReset and Load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System.Xml.Serialization;
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'ExternalApplication' table
	/// </summary>

	[Serializable]
	public class ExternalApplication : esExternalApplication
	{
		#region External app argument variables

		/// <summary>
		/// "$docversion" is the leading part of "$docversionmajor" and "$docversionminor", so a
		/// plain substring test for the shorter token also matches strings that contain only the
		/// longer ones.
		/// </summary>
		public const string ObjectVarForArguments = "$object";
		public const string DocIdVarForArguments = "$docid";
		public const string DocFolderVarForArguments = "$docfolder";
		public const string DocFileNameVarForArguments = "$docfilename";
		public const string DocBaseNameVarForArguments = "$docbasename";
		public const string DocVersionVarForArguments = "$docversion";
		public const string DocVersionMajorVarForArguments = "$docversionmajor";
		public const string DocVersionMinorVarForArguments = "$docversionminor";
		public const string CatalogVarForArguments = "$catalog";
		public const string DocTypeVarForArguments = "$doctype";
		/// <summary>
		/// Ends with an open bracket, so this is only the opening part of a token and not a
		/// complete one.
		/// </summary>
		public const string FieldVarForArguments = "$field:[";

		public const string ActingUserUserNameVarForArguments = "$actinguserusername";
		public const string ActingUserFirstNameVarForArguments = "$actinguserfirstname";
		public const string ActingUserLastNameVarForArguments = "$actinguserlastname";
		public const string ActingUserEmailAddressVarForArguments = "$actinguseremailaddress";

		public const string APNameVarForArguments = "$apname";
		public const string APActionVarForArguments = "$apaction"; // approved or rejected
		public const string APDateVarForArguments = "$apdate";
		public const string APTimeVarForArguments = "$aptime";
		public const string APPriorityVarForArguments = "$appriority";
		public const string APNoteVarForArguments = "$apnote";

		/// <summary>
		/// GetCustomMenuArgumentError rejects these four assigner tokens, but only for Coding Queue
		/// items.
		/// </summary>
		public const string APAssigningUserUserNameVarForArguments = "$apassignerusername";
		public const string APAssigningUserFirstNameVarForArguments = "$apassignerfirstname";
		public const string APAssigningUserLastNameVarForArguments = "$apassignerlastname";
		public const string APAssigningUserEmailAddressVarForArguments = "$apassigneremailaddress";

		// Packet Fields
		public const string PacketNameVarForArguments = "$packetname";
		/// <summary>
		/// GetCustomMenuArgumentError rejects every packet token, including PacketName above,
		/// whatever the item type.
		/// </summary>
		public const string PacketFieldNameVarForArguments = "$packetfieldname";
		public const string PacketFieldValueVarForArguments = "$packetfieldvalue";
		public const string PacketStatusVarForArguments = "$packetstatus";
		#endregion

        /// <summary>
        /// Lies outside the argument-variable region and is not checked by
        /// GetCustomMenuArgumentError.
        /// </summary>
        public const string ClickId = "$clickid";

        /// <summary>
        /// Returns a non-null error suitable for showing the user, or null if the 
        /// external application can be run.
        /// </summary>
        public static string GetCustomMenuArgumentError(string arguments, bool isCodingQueueItem)
        {
            // A null argument string is treated as empty, contains no token, and so yields null,
            // meaning the application can run.
            string args = arguments ?? string.Empty;

            // Packet argument variables cannot be filled in for this item.
            string[] packetVars = new string[]
            {
                PacketNameVarForArguments, PacketFieldNameVarForArguments,
                PacketFieldValueVarForArguments, PacketStatusVarForArguments
            };
            // Packet tokens are checked first, so "$packetstatus $apassignername" on a Coding
            // Queue item gets the packet message. string.Contains is ordinal and case-sensitive,
            // so "$PacketStatus" is not matched.
            foreach (string v in packetVars)
            {
                if (args.Contains(v))
                    return "This external application requires packet values that are " +
                        "unavailable for this item.";
            }

            // Approval-process assigner variables cannot be used on a
            // Coding Queue item.
            if (isCodingQueueItem)
            {
                // Only reached for Coding Queue items. On other items the assigner tokens pass
                // without error.
                string[] assignerVars = new string[]
                {
                    APAssigningUserUserNameVarForArguments, APAssigningUserFirstNameVarForArguments,
                    APAssigningUserLastNameVarForArguments, APAssigningUserEmailAddressVarForArguments
                };
                foreach (string v in assignerVars)
                {
                    if (args.Contains(v))
                        return "This external application requires an approval-process " +
                            "assigner and cannot run on a Coding Queue item.";
                }
            }

            // Only packet and assigner tokens are tested. Any other token, known or unknown,
            // passes.
            return null;
        }

        /// <summary>
        /// Prepares a new record and sets the default values
        /// of the object's properties.
        /// </summary>
        public override void AddNew()
        {
            // The four text columns start as empty strings instead of null. CatalogId and
            // DocTypeId are not set, so a new record has no catalog or doc type until one is
            // assigned.
            base.AddNew();
            this.Name = "";
            this.Path = "";
            this.Arguments = "";
            this.DoubleQuoteEscapeCharacter="";
        }
		
		/// <summary>
        /// Zero or More Related as a Collection
        /// 0:N
        /// </summary>
        [XmlIgnore]
        public CustomMenuItemSourceCollection CustomMenuItemSourceCollectionByExternalApplicationId
        {
            get
            {
                // Built on first access only and reused after that, so rows changed in the
                // database later are not seen until the setter is given null to clear the cache.
                // The collection uses this entity's connection name and is registered for
                // post-save.
                if(_CustomMenuItemSourceCollectionByExternalApplicationId == null)
                {
                    _CustomMenuItemSourceCollectionByExternalApplicationId = new CustomMenuItemSourceCollection();
                    _CustomMenuItemSourceCollectionByExternalApplicationId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("CustomMenuItemSourceCollectionByExternalApplicationId", _CustomMenuItemSourceCollectionByExternalApplicationId);

					// An unsaved entity with a null Id gets an empty collection with no foreign
					// key. After save, ApplyPostSaveKeys fills ExternalApplicationId on any
					// children added to it meanwhile.
					if (this.Id != null)
					{
						_CustomMenuItemSourceCollectionByExternalApplicationId.Query.Where(_CustomMenuItemSourceCollectionByExternalApplicationId.Query.ExternalApplicationId == this.Id);
						_CustomMenuItemSourceCollectionByExternalApplicationId.Query.Load();					
                        _CustomMenuItemSourceCollectionByExternalApplicationId.fks.Add(CustomMenuItemSourceMetadata.ColumnNames.ExternalApplicationId, this.Id);
                    }													
                }

                return _CustomMenuItemSourceCollectionByExternalApplicationId;
            }
            
            set
            {
                // The setter only clears: null drops the cache and its post-save registration. Any
                // other value throws.
                if(value != null) throw new Exception("'value' Must be null");
                if(_CustomMenuItemSourceCollectionByExternalApplicationId != null) 
                {
                    this.RemovePostSave("CustomMenuItemSourceCollectionByExternalApplicationId");
                    _CustomMenuItemSourceCollectionByExternalApplicationId = null;
                    this.OnPropertyChanged("CustomMenuItemSourceCollectionByExternalApplicationId");
                } 
            }
        }
		
		/// <summary>
        /// Zero or More Related as a Collection
        /// 0:N
        /// </summary>
        [XmlIgnore]
        public WorkflowActionCollection WorkflowActionCollectionByExternalApplicationId
        {
            get
            {
                // Follows the same lazy-load, cache and post-save pattern as the
                // CustomMenuItemSource collection above.
                if(_WorkflowActionCollectionByExternalApplicationId == null)
                {
                    _WorkflowActionCollectionByExternalApplicationId = new WorkflowActionCollection();
                    _WorkflowActionCollectionByExternalApplicationId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("WorkflowActionCollectionByExternalApplicationId", _WorkflowActionCollectionByExternalApplicationId);

					if (this.Id != null)
					{
						_WorkflowActionCollectionByExternalApplicationId.Query.Where(_WorkflowActionCollectionByExternalApplicationId.Query.ExternalApplicationId == this.Id);
						_WorkflowActionCollectionByExternalApplicationId.Query.Load();					
                        _WorkflowActionCollectionByExternalApplicationId.fks.Add(WorkflowActionMetadata.ColumnNames.ExternalApplicationId, this.Id);
                    }													
                }

                return _WorkflowActionCollectionByExternalApplicationId;
            }
            
            set
            {
                if(value != null) throw new Exception("'value' Must be null");
                if(_WorkflowActionCollectionByExternalApplicationId != null) 
                {
                    this.RemovePostSave("WorkflowActionCollectionByExternalApplicationId");
                    _WorkflowActionCollectionByExternalApplicationId = null;
                    this.OnPropertyChanged("WorkflowActionCollectionByExternalApplicationId");
                } 
            }
        }
		
		[XmlIgnore]
		public Catalog UpToCatalogByCatalogId
		{
			get
			{
				// Returns null while CatalogId is null. Otherwise it loads the Catalog once and
				// registers it for pre-save, so it is saved before this row.
				if(_UpToCatalogByCatalogId == null
					&& CatalogId != null					)
				{
					_UpToCatalogByCatalogId = new Catalog();
					_UpToCatalogByCatalogId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToCatalogByCatalogId", _UpToCatalogByCatalogId);
					_UpToCatalogByCatalogId.Query.Where(_UpToCatalogByCatalogId.Query.Id == this.CatalogId);
					_UpToCatalogByCatalogId.Query.Load();
				}

				return _UpToCatalogByCatalogId;
			}
			
			set
			{
				// Drops any earlier pre-save registration first, so replacing the parent never
				// leaves the old one queued for saving.
				this.RemovePreSave("UpToCatalogByCatalogId");
				

				// Computed before the field is replaced, so PropertyChanged fires only when a
				// different object or null is assigned.
				bool changed = _UpToCatalogByCatalogId != value;

				if(value == null)
				{
					this.CatalogId = null;					
					this._UpToCatalogByCatalogId = null;
				}
				else
				{
					// The Id is copied now, but ApplyPreSaveKeys copies it again at save time.
					// That picks up an Id the catalog receives when it is saved itself.
					this.CatalogId = value.Id;					
					this._UpToCatalogByCatalogId = value;
					this.SetPreSave("UpToCatalogByCatalogId", _UpToCatalogByCatalogId);					
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToCatalogByCatalogId");
				}
			}
		}
		
		[XmlIgnore]
		public DocType UpToDocTypeByDocTypeId
		{
			get
			{
				// Mirrors UpToCatalogByCatalogId: it loads only when DocTypeId is set and is
				// registered for pre-save.
				if(_UpToDocTypeByDocTypeId == null
					&& DocTypeId != null					)
				{
					_UpToDocTypeByDocTypeId = new DocType();
					_UpToDocTypeByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);
					_UpToDocTypeByDocTypeId.Query.Where(_UpToDocTypeByDocTypeId.Query.Id == this.DocTypeId);
					_UpToDocTypeByDocTypeId.Query.Load();
				}

				return _UpToDocTypeByDocTypeId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeByDocTypeId");
				

				bool changed = _UpToDocTypeByDocTypeId != value;

				if(value == null)
				{
					this.DocTypeId = null;					
					this._UpToDocTypeByDocTypeId = null;
				}
				else
				{
					this.DocTypeId = value.Id;					
					this._UpToDocTypeByDocTypeId = value;
					this.SetPreSave("UpToDocTypeByDocTypeId", _UpToDocTypeByDocTypeId);					
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToDocTypeByDocTypeId");
				}
			}
		}
		#region Protected Members

		//We don't require much in the way of hierarchicals but we'll at least 
		//provide support for root entities with one level of hierarchicals.
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
            // Only the two child collections are exposed as hierarchical properties. The Catalog
            // and DocType parent references are not.
            List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
		
			props.Add(new esPropertyDescriptor(this, "CustomMenuItemSourceCollectionByExternalApplicationId", typeof(CustomMenuItemSourceCollection), new CustomMenuItemSource()));
			props.Add(new esPropertyDescriptor(this, "WorkflowActionCollectionByExternalApplicationId", typeof(WorkflowActionCollection), new WorkflowAction()));

			return props;
		}
		
		#endregion
		
		#region Pre/Post Save Support Methods
	
		protected override void ApplyPreSaveKeys()
		{
			// Skipped for deleted rows. Otherwise it overwrites the key columns with the cached
			// parents' Ids. For example, a Catalog that was assigned unsaved and then saved puts
			// its final Id into CatalogId here.
			if(!this.es.IsDeleted && this._UpToCatalogByCatalogId != null)
			{
				this.CatalogId = this._UpToCatalogByCatalogId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeByDocTypeId != null)
			{
				this.DocTypeId = this._UpToDocTypeByDocTypeId.Id;
			}
		}

		#endregion

		#region Pre/Post Save Support Methods

		protected override void ApplyPostSaveKeys()
		{
            // Runs after this row is saved, so this.Id is known. Only children whose row state is
            // added get it. Existing children keep their current ExternalApplicationId.
            if(_CustomMenuItemSourceCollectionByExternalApplicationId != null)
            {
				foreach(CustomMenuItemSource obj in _CustomMenuItemSourceCollectionByExternalApplicationId)
				{
					if(obj.es.IsAdded)
					{
						obj.ExternalApplicationId = this.Id;
					}
				}
            }
            if(_WorkflowActionCollectionByExternalApplicationId != null)
            {
				foreach(WorkflowAction obj in _WorkflowActionCollectionByExternalApplicationId)
				{
					if(obj.es.IsAdded)
					{
						obj.ExternalApplicationId = this.Id;
					}
				}
            }
		}

		/// <summary>
		/// Nothing needs fixing up after a single-entity save.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
		}

		#endregion	

		#region Private Members
		
		/// <summary>
		/// These stay null until the matching getter runs. Setting the property to null resets
		/// them.
		/// </summary>
		private CustomMenuItemSourceCollection _CustomMenuItemSourceCollectionByExternalApplicationId;
		private WorkflowActionCollection _WorkflowActionCollectionByExternalApplicationId;
		#endregion

	
		



		/// <summary>
		/// Initializes a new instance of the <see cref="ExternalApplication"/> class.
		/// </summary>
		public ExternalApplication()
		{
		}	
	
		/// <summary>
		/// Initializes a new instance of the <see cref="ExternalApplication"/> class.
		/// </summary>
		/// <param name="row">The data row.</param>
		public ExternalApplication(DataRow row) : base(row)
		{
		}
		
		/// <summary>
		/// Gets the MetaData for the object.
		/// </summary>
		/// <value>The meta data.</value>
		protected override IMetadata Meta
		{
			get
			{
				return ExternalApplicationMetadata.Meta();
			}
		}

		/// <summary>
		/// Gets the DynamicQuery object for this instance.
		/// </summary>
		protected override esExternalApplicationQuery GetDynamicQuery()
		{
			// Shares the query field with the Query property, so both return the same object until
			// QueryReset or Load replaces it.
			if (this.query == null)
			{
				this.query = new ExternalApplicationQuery();
				base.InitQuery(this.query);
			}
			return this.query as esExternalApplicationQuery;
		}

		#region Query Logic

		/// <summary>
		/// Gets a <see cref="ExternalApplicationQuery"/> that can be used to dynamically query the ExternalApplication repeatedly.
		/// </summary>
		/// <value>The query.</value>
		/// <seealso cref="ExternalApplicationQuery"/>		
		[Browsable(false)]
		public ExternalApplicationQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new ExternalApplicationQuery();
					InitQuery(this.query);
				}

				return this.query;
			}
		}
		
		/// <summary>
		/// Resets the query.
		/// </summary>
		public void QueryReset()
		{
			// The next access builds a fresh query without the Where and OrderBy clauses added
			// before.
			this.query = null;
		}	

        /// <summary>
        /// Loads a record based on the query.
        /// </summary>
        /// <param name="query">The Query.</param>		
		/// <seealso cref="ExternalApplicationQuery"/>		
		/// <returns>
        /// Returns <c>true</c> if the ExternalApplication is successfully found in the database; otherwise, <c>false</c>
        /// <para>If you attempt to load a non-existent record then this Entity's RowState will be set to <c>AddNew</c>., The default values are supplied for all columns.</para>
		/// </returns>
		public bool Load(ExternalApplicationQuery query)
		{
            // Replaces the cached query with the caller's, so later reads of Query return this
            // object and its clauses.
            this.query = query;	
			base.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion	
		
		private ExternalApplicationQuery query;
	}
}
