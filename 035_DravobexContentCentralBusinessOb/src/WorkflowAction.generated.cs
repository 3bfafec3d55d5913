/*
 * Gives the WorkflowAction entity navigation to its related rows. Three child collections hold
 * rows whose WorkflowActionId points at this action, and twenty-one parent properties each load
 * one row through a key column of this action. Every navigation property loads lazily on first
 * read into a private field, reuses this entity's connection name and registers what it loaded
 * with the save machinery: children for post-save, parents for pre-save. During a save,
 * ApplyPreSaveKeys copies each cached parent's Id into its key column, and ApplyPostSaveKeys
 * stamps this action's Id onto newly added children. Query and GetDynamicQuery share one lazily
 * created query object.
 */
using System;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'WorkflowAction' table
	/// </summary>
	[Serializable]
	public partial class WorkflowAction : esWorkflowAction
	{
		#region WorkflowActionGroupCollectionByWorkflowActionId - Zero To Many
		
		/// <summary>
		/// Child WorkflowActionGroup rows that reference this action. The first read builds and
		/// caches the collection, and later reads return that same instance, so rows changed in the
		/// database afterwards are not seen until the property is set to null to drop the cache.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public WorkflowActionGroupCollection WorkflowActionGroupCollectionByWorkflowActionId
		{
			get
			{
				// Only the first read, or the first read after the setter cleared the field,
				// reaches the database.
				if(this._WorkflowActionGroupCollectionByWorkflowActionId == null)
				{
					this._WorkflowActionGroupCollectionByWorkflowActionId = new WorkflowActionGroupCollection();
					// Copying the connection name makes the child collection read and save through
					// the same named connection as this entity.
					this._WorkflowActionGroupCollectionByWorkflowActionId.es.Connection.Name = this.es.Connection.Name;
					// The collection is registered even when nothing gets loaded, so rows added to
					// the empty collection of an unsaved action are still processed after the
					// action is saved.
					this.SetPostSave("WorkflowActionGroupCollectionByWorkflowActionId", this._WorkflowActionGroupCollectionByWorkflowActionId);

					// An unsaved action has a null Id. The collection then stays empty, no query
					// runs and no foreign key is hooked up, so added rows get their
					// WorkflowActionId only from ApplyPostSaveKeys.
					if(this.Id != null)
					{
						// For an action with Id 42 this loads every WorkflowActionGroup row whose
						// WorkflowActionId equals 42.
						this._WorkflowActionGroupCollectionByWorkflowActionId.Query.Where(this._WorkflowActionGroupCollectionByWorkflowActionId.Query.WorkflowActionId == this.Id);
						this._WorkflowActionGroupCollectionByWorkflowActionId.Query.Load();

						// Auto-hookup Foreign Keys
						this._WorkflowActionGroupCollectionByWorkflowActionId.fks.Add(WorkflowActionGroupMetadata.ColumnNames.WorkflowActionId, this.Id);
					}
				}

				return this._WorkflowActionGroupCollectionByWorkflowActionId;
			}
			
			// Only null may be assigned; doing so discards the cached collection so the next read
			// reloads it from the database.
			set 
			{ 
				// Assigning a collection throws before any state changes, because the getter
				// always builds its own collection from the query.
				if(value != null) throw new Exception("'value' Must be null"); 
				
				// If nothing was cached yet, the setter does nothing and raises no change
				// notification.
				if(this._WorkflowActionGroupCollectionByWorkflowActionId != null) 
				{ 
					// Unregistering first keeps a later save of this entity from also saving the
					// discarded collection and any unsaved edits in it.
					this.RemovePostSave("WorkflowActionGroupCollectionByWorkflowActionId"); 
					this._WorkflowActionGroupCollectionByWorkflowActionId = null;
					
					this.OnPropertyChanged("WorkflowActionGroupCollectionByWorkflowActionId");
				} 
			} 			
		}
		
		/// <summary>
		/// Backing field, where null means not yet loaded. ApplyPostSaveKeys reads this field
		/// rather than the property, so saving never triggers a load.
		/// </summary>
		private WorkflowActionGroupCollection _WorkflowActionGroupCollectionByWorkflowActionId;
		#endregion

		#region WorkflowActionUserCollectionByWorkflowActionId - Zero To Many
		
		/// <summary>
		/// Same lazy pattern as the group collection, here for WorkflowActionUser rows that
		/// reference this action. It has its own cache and post-save registration, independent of
		/// the other two collections.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public WorkflowActionUserCollection WorkflowActionUserCollectionByWorkflowActionId
		{
			get
			{
				// Each child collection is cached separately, so reading this one loads neither
				// the group rows nor the rule-action rows.
				if(this._WorkflowActionUserCollectionByWorkflowActionId == null)
				{
					this._WorkflowActionUserCollectionByWorkflowActionId = new WorkflowActionUserCollection();
					this._WorkflowActionUserCollectionByWorkflowActionId.es.Connection.Name = this.es.Connection.Name;
					this.SetPostSave("WorkflowActionUserCollectionByWorkflowActionId", this._WorkflowActionUserCollectionByWorkflowActionId);

					// With a null Id no WorkflowActionUser query runs; an action with Id 42 loads
					// only rows whose WorkflowActionId is 42.
					if(this.Id != null)
					{
						this._WorkflowActionUserCollectionByWorkflowActionId.Query.Where(this._WorkflowActionUserCollectionByWorkflowActionId.Query.WorkflowActionId == this.Id);
						this._WorkflowActionUserCollectionByWorkflowActionId.Query.Load();

						// Auto-hookup Foreign Keys
						this._WorkflowActionUserCollectionByWorkflowActionId.fks.Add(WorkflowActionUserMetadata.ColumnNames.WorkflowActionId, this.Id);
					}
				}

				return this._WorkflowActionUserCollectionByWorkflowActionId;
			}
			
			set 
			{ 
				// Clearing by assigning null is the only allowed write; passing a collection
				// throws before anything changes.
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._WorkflowActionUserCollectionByWorkflowActionId != null) 
				{ 
					// The post-save key is the property name string, and it must match the string
					// used in the getter for the registration to be removed.
					this.RemovePostSave("WorkflowActionUserCollectionByWorkflowActionId"); 
					this._WorkflowActionUserCollectionByWorkflowActionId = null;
					
					this.OnPropertyChanged("WorkflowActionUserCollectionByWorkflowActionId");
				} 
			} 			
		}
		
		/// <summary>
		/// Null until WorkflowActionUserCollectionByWorkflowActionId is first read, and again after
		/// it is cleared.
		/// </summary>
		private WorkflowActionUserCollection _WorkflowActionUserCollectionByWorkflowActionId;
		#endregion

		#region WorkflowRuleActionCollectionByWorkflowActionId - Zero To Many
		
		/// <summary>
		/// WorkflowRuleAction rows that reference this action. This is the third and last child
		/// collection listed in GetHierarchicalProperties and stamped in ApplyPostSaveKeys.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public WorkflowRuleActionCollection WorkflowRuleActionCollectionByWorkflowActionId
		{
			get
			{
				if(this._WorkflowRuleActionCollectionByWorkflowActionId == null)
				{
					this._WorkflowRuleActionCollectionByWorkflowActionId = new WorkflowRuleActionCollection();
					this._WorkflowRuleActionCollectionByWorkflowActionId.es.Connection.Name = this.es.Connection.Name;
					// The post-save registration lets a save of this action also process added or
					// changed rule-action rows after the action row itself.
					this.SetPostSave("WorkflowRuleActionCollectionByWorkflowActionId", this._WorkflowRuleActionCollectionByWorkflowActionId);

					if(this.Id != null)
					{
						// The Where call limits the load to this action's Id; without it, Load
						// would read WorkflowRuleAction rows for every action.
						this._WorkflowRuleActionCollectionByWorkflowActionId.Query.Where(this._WorkflowRuleActionCollectionByWorkflowActionId.Query.WorkflowActionId == this.Id);
						this._WorkflowRuleActionCollectionByWorkflowActionId.Query.Load();

						// Auto-hookup Foreign Keys
						this._WorkflowRuleActionCollectionByWorkflowActionId.fks.Add(WorkflowRuleActionMetadata.ColumnNames.WorkflowActionId, this.Id);
					}
				}

				return this._WorkflowRuleActionCollectionByWorkflowActionId;
			}
			
			set 
			{ 
				if(value != null) throw new Exception("'value' Must be null"); 
				
				if(this._WorkflowRuleActionCollectionByWorkflowActionId != null) 
				{ 
					this.RemovePostSave("WorkflowRuleActionCollectionByWorkflowActionId"); 
					this._WorkflowRuleActionCollectionByWorkflowActionId = null;
					
					this.OnPropertyChanged("WorkflowRuleActionCollectionByWorkflowActionId");
				} 
			} 			
		}
		
		/// <summary>
		/// Backing field for the rule-action collection; while it is null, ApplyPostSaveKeys skips
		/// this collection.
		/// </summary>
		private WorkflowRuleActionCollection _WorkflowRuleActionCollectionByWorkflowActionId;
		#endregion

		#region UpToApprovalProcessByApprovalProcessId - Many To One

		/// <summary>
		/// Parent ApprovalProcess named by ApprovalProcessId. Later reads return the cached object
		/// even if ApprovalProcessId has been changed directly in the meantime. At save,
		/// ApplyPreSaveKeys copies that cached object's Id back into ApprovalProcessId. Once this
		/// property has been read, switch parents through it rather than through the key alone.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public ApprovalProcess UpToApprovalProcessByApprovalProcessId
		{
			get
			{
				// With a null key nothing loads and null is returned. A cached object is returned
				// as it is, with no check that it still matches the key.
				if(this._UpToApprovalProcessByApprovalProcessId == null
					&& ApprovalProcessId != null)
				{
					// The result of Load is not checked, so a key with no matching row still
					// caches and returns a non-null, empty ApprovalProcess.
					this._UpToApprovalProcessByApprovalProcessId = new ApprovalProcess();
					this._UpToApprovalProcessByApprovalProcessId.es.Connection.Name = this.es.Connection.Name;
					// The pre-save registration means saving this action also handles the parent
					// first, so a new parent has its Id before ApplyPreSaveKeys copies it.
					this.SetPreSave("UpToApprovalProcessByApprovalProcessId", this._UpToApprovalProcessByApprovalProcessId);
					this._UpToApprovalProcessByApprovalProcessId.Query.Where(this._UpToApprovalProcessByApprovalProcessId.Query.Id == this.ApprovalProcessId);
					this._UpToApprovalProcessByApprovalProcessId.Query.Load();
				}

				return this._UpToApprovalProcessByApprovalProcessId;
			}
			
			set
			{
				// The old registration is removed first, so a replaced parent is no longer saved
				// together with this action.
				this.RemovePreSave("UpToApprovalProcessByApprovalProcessId");

				// Null clears both the key column and the cache, and leaves no pre-save
				// registration behind.
				if(value == null)
				{
					this.ApprovalProcessId = null;
					this._UpToApprovalProcessByApprovalProcessId = null;
				}
				else
				{
					// value.Id can still be null for an unsaved parent; ApplyPreSaveKeys fills in
					// the real key once the pre-save has inserted it.
					this.ApprovalProcessId = value.Id;
					this._UpToApprovalProcessByApprovalProcessId = value;
					this.SetPreSave("UpToApprovalProcessByApprovalProcessId", this._UpToApprovalProcessByApprovalProcessId);
				}
			}
		}

		#endregion

		#region UpToApprovalProcessGroupByApprovalProcessGroupId - Many To One

		/// <summary>
		/// Parent ApprovalProcessGroup named by ApprovalProcessGroupId, with the same load-once,
		/// pre-save and key-copy rules as UpToApprovalProcessByApprovalProcessId.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public ApprovalProcessGroup UpToApprovalProcessGroupByApprovalProcessGroupId
		{
			get
			{
				// For ApprovalProcessGroupId 5, the first read queries the ApprovalProcessGroup
				// with Id 5 and keeps it. Changing only the key to 6 afterwards still returns the
				// group with Id 5.
				if(this._UpToApprovalProcessGroupByApprovalProcessGroupId == null
					&& ApprovalProcessGroupId != null)
				{
					this._UpToApprovalProcessGroupByApprovalProcessGroupId = new ApprovalProcessGroup();
					this._UpToApprovalProcessGroupByApprovalProcessGroupId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToApprovalProcessGroupByApprovalProcessGroupId", this._UpToApprovalProcessGroupByApprovalProcessGroupId);
					this._UpToApprovalProcessGroupByApprovalProcessGroupId.Query.Where(this._UpToApprovalProcessGroupByApprovalProcessGroupId.Query.Id == this.ApprovalProcessGroupId);
					this._UpToApprovalProcessGroupByApprovalProcessGroupId.Query.Load();
				}

				return this._UpToApprovalProcessGroupByApprovalProcessGroupId;
			}
			
			set
			{
				// This runs before both branches, so assigning the same group again simply
				// registers it afresh.
				this.RemovePreSave("UpToApprovalProcessGroupByApprovalProcessGroupId");

				if(value == null)
				{
					this.ApprovalProcessGroupId = null;
					this._UpToApprovalProcessGroupByApprovalProcessGroupId = null;
				}
				else
				{
					this.ApprovalProcessGroupId = value.Id;
					this._UpToApprovalProcessGroupByApprovalProcessGroupId = value;
					this.SetPreSave("UpToApprovalProcessGroupByApprovalProcessGroupId", this._UpToApprovalProcessGroupByApprovalProcessGroupId);
				}
			}
		}

		#endregion

		#region UpToApprovalProcessMemberByApprovalProcessMemberId - Many To One

		/// <summary>
		/// Parent ApprovalProcessMember named by ApprovalProcessMemberId. Its cache is independent
		/// of the process and group references, and nothing here ties the three to related rows.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public ApprovalProcessMember UpToApprovalProcessMemberByApprovalProcessMemberId
		{
			get
			{
				if(this._UpToApprovalProcessMemberByApprovalProcessMemberId == null
					&& ApprovalProcessMemberId != null)
				{
					this._UpToApprovalProcessMemberByApprovalProcessMemberId = new ApprovalProcessMember();
					// The parent inherits this entity's connection name, so the lookup and its
					// pre-save use the same connection.
					this._UpToApprovalProcessMemberByApprovalProcessMemberId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToApprovalProcessMemberByApprovalProcessMemberId", this._UpToApprovalProcessMemberByApprovalProcessMemberId);
					this._UpToApprovalProcessMemberByApprovalProcessMemberId.Query.Where(this._UpToApprovalProcessMemberByApprovalProcessMemberId.Query.Id == this.ApprovalProcessMemberId);
					this._UpToApprovalProcessMemberByApprovalProcessMemberId.Query.Load();
				}

				return this._UpToApprovalProcessMemberByApprovalProcessMemberId;
			}
			
			set
			{
				this.RemovePreSave("UpToApprovalProcessMemberByApprovalProcessMemberId");

				if(value == null)
				{
					this.ApprovalProcessMemberId = null;
					this._UpToApprovalProcessMemberByApprovalProcessMemberId = null;
				}
				else
				{
					// The key and the cache are set together, so reading ApprovalProcessMemberId
					// right after the assignment gives value.Id.
					this.ApprovalProcessMemberId = value.Id;
					this._UpToApprovalProcessMemberByApprovalProcessMemberId = value;
					this.SetPreSave("UpToApprovalProcessMemberByApprovalProcessMemberId", this._UpToApprovalProcessMemberByApprovalProcessMemberId);
				}
			}
		}

		#endregion

		#region UpToCatalogByCatalogId - Many To One

		/// <summary>
		/// Parent Catalog named by CatalogId. A second property reads a Catalog through
		/// NewCatalogId, and each has its own field, so both load separately even when the two keys
		/// are equal.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public Catalog UpToCatalogByCatalogId
		{
			get
			{
				if(this._UpToCatalogByCatalogId == null
					&& CatalogId != null)
				{
					this._UpToCatalogByCatalogId = new Catalog();
					this._UpToCatalogByCatalogId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToCatalogByCatalogId", this._UpToCatalogByCatalogId);
					this._UpToCatalogByCatalogId.Query.Where(this._UpToCatalogByCatalogId.Query.Id == this.CatalogId);
					this._UpToCatalogByCatalogId.Query.Load();
				}

				return this._UpToCatalogByCatalogId;
			}
			
			set
			{
				this.RemovePreSave("UpToCatalogByCatalogId");

				if(value == null)
				{
					// Clearing the catalog also sets CatalogId to null, so the stored row loses
					// its catalog reference on the next save.
					this.CatalogId = null;
					this._UpToCatalogByCatalogId = null;
				}
				else
				{
					this.CatalogId = value.Id;
					this._UpToCatalogByCatalogId = value;
					this.SetPreSave("UpToCatalogByCatalogId", this._UpToCatalogByCatalogId);
				}
			}
		}

		#endregion

		#region UpToCatalogByNewCatalogId - Many To One

		/// <summary>
		/// Parent Catalog named by NewCatalogId and independent of UpToCatalogByCatalogId;
		/// assigning one never changes the other's key.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public Catalog UpToCatalogByNewCatalogId
		{
			get
			{
				if(this._UpToCatalogByNewCatalogId == null
					&& NewCatalogId != null)
				{
					this._UpToCatalogByNewCatalogId = new Catalog();
					this._UpToCatalogByNewCatalogId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToCatalogByNewCatalogId", this._UpToCatalogByNewCatalogId);
					this._UpToCatalogByNewCatalogId.Query.Where(this._UpToCatalogByNewCatalogId.Query.Id == this.NewCatalogId);
					this._UpToCatalogByNewCatalogId.Query.Load();
				}

				return this._UpToCatalogByNewCatalogId;
			}
			
			set
			{
				this.RemovePreSave("UpToCatalogByNewCatalogId");

				if(value == null)
				{
					this.NewCatalogId = null;
					this._UpToCatalogByNewCatalogId = null;
				}
				else
				{
					this.NewCatalogId = value.Id;
					this._UpToCatalogByNewCatalogId = value;
					this.SetPreSave("UpToCatalogByNewCatalogId", this._UpToCatalogByNewCatalogId);
				}
			}
		}

		#endregion

		#region UpToDocTypeByNewDocTypeId - Many To One

		/// <summary>
		/// DocType named by NewDocTypeId. This entity has three DocType keys (NewDocTypeId,
		/// CreatingDocTypeId and DocTypeId), each with its own cached parent and pre-save
		/// registration.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocType UpToDocTypeByNewDocTypeId
		{
			get
			{
				if(this._UpToDocTypeByNewDocTypeId == null
					&& NewDocTypeId != null)
				{
					this._UpToDocTypeByNewDocTypeId = new DocType();
					this._UpToDocTypeByNewDocTypeId.es.Connection.Name = this.es.Connection.Name;
					// The registration string differs for each of the three DocType properties, so
					// they never overwrite each other's registration.
					this.SetPreSave("UpToDocTypeByNewDocTypeId", this._UpToDocTypeByNewDocTypeId);
					this._UpToDocTypeByNewDocTypeId.Query.Where(this._UpToDocTypeByNewDocTypeId.Query.Id == this.NewDocTypeId);
					this._UpToDocTypeByNewDocTypeId.Query.Load();
				}

				return this._UpToDocTypeByNewDocTypeId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeByNewDocTypeId");

				if(value == null)
				{
					this.NewDocTypeId = null;
					this._UpToDocTypeByNewDocTypeId = null;
				}
				else
				{
					this.NewDocTypeId = value.Id;
					this._UpToDocTypeByNewDocTypeId = value;
					this.SetPreSave("UpToDocTypeByNewDocTypeId", this._UpToDocTypeByNewDocTypeId);
				}
			}
		}

		#endregion

		#region UpToDocTypeByCreatingDocTypeId - Many To One

		/// <summary>
		/// DocType named by CreatingDocTypeId, loaded once while the key is non-null and cached
		/// like the other parents.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocType UpToDocTypeByCreatingDocTypeId
		{
			get
			{
				if(this._UpToDocTypeByCreatingDocTypeId == null
					&& CreatingDocTypeId != null)
				{
					this._UpToDocTypeByCreatingDocTypeId = new DocType();
					this._UpToDocTypeByCreatingDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeByCreatingDocTypeId", this._UpToDocTypeByCreatingDocTypeId);
					this._UpToDocTypeByCreatingDocTypeId.Query.Where(this._UpToDocTypeByCreatingDocTypeId.Query.Id == this.CreatingDocTypeId);
					this._UpToDocTypeByCreatingDocTypeId.Query.Load();
				}

				return this._UpToDocTypeByCreatingDocTypeId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeByCreatingDocTypeId");

				if(value == null)
				{
					this.CreatingDocTypeId = null;
					this._UpToDocTypeByCreatingDocTypeId = null;
				}
				else
				{
					this.CreatingDocTypeId = value.Id;
					this._UpToDocTypeByCreatingDocTypeId = value;
					this.SetPreSave("UpToDocTypeByCreatingDocTypeId", this._UpToDocTypeByCreatingDocTypeId);
				}
			}
		}

		#endregion

		#region UpToDocTypeByDocTypeId - Many To One

		/// <summary>
		/// DocType named by DocTypeId. When several DocType keys hold the same value, each property
		/// still loads and caches its own instance.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocType UpToDocTypeByDocTypeId
		{
			get
			{
				if(this._UpToDocTypeByDocTypeId == null
					&& DocTypeId != null)
				{
					this._UpToDocTypeByDocTypeId = new DocType();
					this._UpToDocTypeByDocTypeId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeByDocTypeId", this._UpToDocTypeByDocTypeId);
					this._UpToDocTypeByDocTypeId.Query.Where(this._UpToDocTypeByDocTypeId.Query.Id == this.DocTypeId);
					this._UpToDocTypeByDocTypeId.Query.Load();
				}

				return this._UpToDocTypeByDocTypeId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeByDocTypeId");

				if(value == null)
				{
					this.DocTypeId = null;
					this._UpToDocTypeByDocTypeId = null;
				}
				else
				{
					this.DocTypeId = value.Id;
					this._UpToDocTypeByDocTypeId = value;
					this.SetPreSave("UpToDocTypeByDocTypeId", this._UpToDocTypeByDocTypeId);
				}
			}
		}

		#endregion

		#region UpToDocTypeFieldByDocTypeFieldId - Many To One

		/// <summary>
		/// DocTypeField named by DocTypeFieldId; the Id2 and Id3 variants below follow the same
		/// rules with their own keys and fields.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeField UpToDocTypeFieldByDocTypeFieldId
		{
			get
			{
				if(this._UpToDocTypeFieldByDocTypeFieldId == null
					&& DocTypeFieldId != null)
				{
					this._UpToDocTypeFieldByDocTypeFieldId = new DocTypeField();
					this._UpToDocTypeFieldByDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", this._UpToDocTypeFieldByDocTypeFieldId);
					this._UpToDocTypeFieldByDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByDocTypeFieldId.Query.Id == this.DocTypeFieldId);
					// One query runs per first read, so reading all three field properties costs
					// up to three separate loads.
					this._UpToDocTypeFieldByDocTypeFieldId.Query.Load();
				}

				return this._UpToDocTypeFieldByDocTypeFieldId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldByDocTypeFieldId");

				if(value == null)
				{
					this.DocTypeFieldId = null;
					this._UpToDocTypeFieldByDocTypeFieldId = null;
				}
				else
				{
					this.DocTypeFieldId = value.Id;
					this._UpToDocTypeFieldByDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId", this._UpToDocTypeFieldByDocTypeFieldId);
				}
			}
		}

		#endregion

		#region UpToDocTypeFieldByDocTypeFieldId2 - Many To One

		/// <summary>
		/// DocTypeField named by DocTypeFieldId2.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeField UpToDocTypeFieldByDocTypeFieldId2
		{
			get
			{
				if(this._UpToDocTypeFieldByDocTypeFieldId2 == null
					&& DocTypeFieldId2 != null)
				{
					this._UpToDocTypeFieldByDocTypeFieldId2 = new DocTypeField();
					this._UpToDocTypeFieldByDocTypeFieldId2.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId2", this._UpToDocTypeFieldByDocTypeFieldId2);
					this._UpToDocTypeFieldByDocTypeFieldId2.Query.Where(this._UpToDocTypeFieldByDocTypeFieldId2.Query.Id == this.DocTypeFieldId2);
					this._UpToDocTypeFieldByDocTypeFieldId2.Query.Load();
				}

				return this._UpToDocTypeFieldByDocTypeFieldId2;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldByDocTypeFieldId2");

				if(value == null)
				{
					this.DocTypeFieldId2 = null;
					this._UpToDocTypeFieldByDocTypeFieldId2 = null;
				}
				else
				{
					// Assigning here changes only DocTypeFieldId2; DocTypeFieldId and
					// DocTypeFieldId3 keep their values.
					this.DocTypeFieldId2 = value.Id;
					this._UpToDocTypeFieldByDocTypeFieldId2 = value;
					this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId2", this._UpToDocTypeFieldByDocTypeFieldId2);
				}
			}
		}

		#endregion

		#region UpToDocTypeFieldByDocTypeFieldId3 - Many To One

		/// <summary>
		/// DocTypeField named by DocTypeFieldId3, the last of the three field references that
		/// ApplyPreSaveKeys copies.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeField UpToDocTypeFieldByDocTypeFieldId3
		{
			get
			{
				if(this._UpToDocTypeFieldByDocTypeFieldId3 == null
					&& DocTypeFieldId3 != null)
				{
					this._UpToDocTypeFieldByDocTypeFieldId3 = new DocTypeField();
					this._UpToDocTypeFieldByDocTypeFieldId3.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId3", this._UpToDocTypeFieldByDocTypeFieldId3);
					this._UpToDocTypeFieldByDocTypeFieldId3.Query.Where(this._UpToDocTypeFieldByDocTypeFieldId3.Query.Id == this.DocTypeFieldId3);
					this._UpToDocTypeFieldByDocTypeFieldId3.Query.Load();
				}

				return this._UpToDocTypeFieldByDocTypeFieldId3;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldByDocTypeFieldId3");

				if(value == null)
				{
					this.DocTypeFieldId3 = null;
					this._UpToDocTypeFieldByDocTypeFieldId3 = null;
				}
				else
				{
					this.DocTypeFieldId3 = value.Id;
					this._UpToDocTypeFieldByDocTypeFieldId3 = value;
					this.SetPreSave("UpToDocTypeFieldByDocTypeFieldId3", this._UpToDocTypeFieldByDocTypeFieldId3);
				}
			}
		}

		#endregion

		#region UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId - Many To One

		/// <summary>
		/// DocTypeFieldExternalLookup named by DocTypeFieldExternalLookupId, loaded and cached on
		/// the first read while that key is non-null.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocTypeFieldExternalLookup UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId
		{
			get
			{
				if(this._UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId == null
					&& DocTypeFieldExternalLookupId != null)
				{
					this._UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId = new DocTypeFieldExternalLookup();
					this._UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId", this._UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId);
					this._UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId.Query.Where(this._UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId.Query.Id == this.DocTypeFieldExternalLookupId);
					this._UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId.Query.Load();
				}

				return this._UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId");

				if(value == null)
				{
					this.DocTypeFieldExternalLookupId = null;
					this._UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId = null;
				}
				else
				{
					this.DocTypeFieldExternalLookupId = value.Id;
					this._UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId = value;
					this.SetPreSave("UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId", this._UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId);
				}
			}
		}

		#endregion

		#region UpToDocumentFolderByDocumentFolderId - Many To One

		/// <summary>
		/// DocumentFolder named by DocumentFolderId. If an unsaved folder is assigned, its Id
		/// reaches DocumentFolderId only when ApplyPreSaveKeys runs during the save.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public DocumentFolder UpToDocumentFolderByDocumentFolderId
		{
			get
			{
				if(this._UpToDocumentFolderByDocumentFolderId == null
					&& DocumentFolderId != null)
				{
					this._UpToDocumentFolderByDocumentFolderId = new DocumentFolder();
					this._UpToDocumentFolderByDocumentFolderId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocumentFolderByDocumentFolderId", this._UpToDocumentFolderByDocumentFolderId);
					this._UpToDocumentFolderByDocumentFolderId.Query.Where(this._UpToDocumentFolderByDocumentFolderId.Query.Id == this.DocumentFolderId);
					this._UpToDocumentFolderByDocumentFolderId.Query.Load();
				}

				return this._UpToDocumentFolderByDocumentFolderId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocumentFolderByDocumentFolderId");

				if(value == null)
				{
					this.DocumentFolderId = null;
					this._UpToDocumentFolderByDocumentFolderId = null;
				}
				else
				{
					this.DocumentFolderId = value.Id;
					this._UpToDocumentFolderByDocumentFolderId = value;
					this.SetPreSave("UpToDocumentFolderByDocumentFolderId", this._UpToDocumentFolderByDocumentFolderId);
				}
			}
		}

		#endregion

		#region UpToExportDataTemplateByExportDataTemplateId - Many To One

		/// <summary>
		/// ExportDataTemplate named by ExportDataTemplateId; while the key is null, null is
		/// returned and no query runs.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public ExportDataTemplate UpToExportDataTemplateByExportDataTemplateId
		{
			get
			{
				if(this._UpToExportDataTemplateByExportDataTemplateId == null
					&& ExportDataTemplateId != null)
				{
					this._UpToExportDataTemplateByExportDataTemplateId = new ExportDataTemplate();
					this._UpToExportDataTemplateByExportDataTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToExportDataTemplateByExportDataTemplateId", this._UpToExportDataTemplateByExportDataTemplateId);
					this._UpToExportDataTemplateByExportDataTemplateId.Query.Where(this._UpToExportDataTemplateByExportDataTemplateId.Query.Id == this.ExportDataTemplateId);
					this._UpToExportDataTemplateByExportDataTemplateId.Query.Load();
				}

				return this._UpToExportDataTemplateByExportDataTemplateId;
			}
			
			set
			{
				this.RemovePreSave("UpToExportDataTemplateByExportDataTemplateId");

				if(value == null)
				{
					this.ExportDataTemplateId = null;
					this._UpToExportDataTemplateByExportDataTemplateId = null;
				}
				else
				{
					this.ExportDataTemplateId = value.Id;
					this._UpToExportDataTemplateByExportDataTemplateId = value;
					this.SetPreSave("UpToExportDataTemplateByExportDataTemplateId", this._UpToExportDataTemplateByExportDataTemplateId);
				}
			}
		}

		#endregion

		#region UpToExternalApplicationByExternalApplicationId - Many To One

		/// <summary>
		/// ExternalApplication named by ExternalApplicationId. Reading it after setting the key
		/// directly still returns any application cached earlier.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public ExternalApplication UpToExternalApplicationByExternalApplicationId
		{
			get
			{
				if(this._UpToExternalApplicationByExternalApplicationId == null
					&& ExternalApplicationId != null)
				{
					this._UpToExternalApplicationByExternalApplicationId = new ExternalApplication();
					this._UpToExternalApplicationByExternalApplicationId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToExternalApplicationByExternalApplicationId", this._UpToExternalApplicationByExternalApplicationId);
					this._UpToExternalApplicationByExternalApplicationId.Query.Where(this._UpToExternalApplicationByExternalApplicationId.Query.Id == this.ExternalApplicationId);
					this._UpToExternalApplicationByExternalApplicationId.Query.Load();
				}

				return this._UpToExternalApplicationByExternalApplicationId;
			}
			
			set
			{
				this.RemovePreSave("UpToExternalApplicationByExternalApplicationId");

				if(value == null)
				{
					this.ExternalApplicationId = null;
					this._UpToExternalApplicationByExternalApplicationId = null;
				}
				else
				{
					this.ExternalApplicationId = value.Id;
					this._UpToExternalApplicationByExternalApplicationId = value;
					this.SetPreSave("UpToExternalApplicationByExternalApplicationId", this._UpToExternalApplicationByExternalApplicationId);
				}
			}
		}

		#endregion

		#region UpToIntegrationApplicationByIntegrationApplicationId - Many To One

		/// <summary>
		/// IntegrationApplication named by IntegrationApplicationId and loaded once per cache
		/// lifetime; assigning null is the way to drop the cached object.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public IntegrationApplication UpToIntegrationApplicationByIntegrationApplicationId
		{
			get
			{
				if(this._UpToIntegrationApplicationByIntegrationApplicationId == null
					&& IntegrationApplicationId != null)
				{
					this._UpToIntegrationApplicationByIntegrationApplicationId = new IntegrationApplication();
					this._UpToIntegrationApplicationByIntegrationApplicationId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToIntegrationApplicationByIntegrationApplicationId", this._UpToIntegrationApplicationByIntegrationApplicationId);
					this._UpToIntegrationApplicationByIntegrationApplicationId.Query.Where(this._UpToIntegrationApplicationByIntegrationApplicationId.Query.Id == this.IntegrationApplicationId);
					this._UpToIntegrationApplicationByIntegrationApplicationId.Query.Load();
				}

				return this._UpToIntegrationApplicationByIntegrationApplicationId;
			}
			
			set
			{
				this.RemovePreSave("UpToIntegrationApplicationByIntegrationApplicationId");

				if(value == null)
				{
					this.IntegrationApplicationId = null;
					this._UpToIntegrationApplicationByIntegrationApplicationId = null;
				}
				else
				{
					this.IntegrationApplicationId = value.Id;
					this._UpToIntegrationApplicationByIntegrationApplicationId = value;
					this.SetPreSave("UpToIntegrationApplicationByIntegrationApplicationId", this._UpToIntegrationApplicationByIntegrationApplicationId);
				}
			}
		}

		#endregion

		#region UpToMessageTemplateByMessageTemplateId - Many To One

		/// <summary>
		/// MessageTemplate named by MessageTemplateId. Assigning a template registers it for
		/// pre-save, so a template edited after assignment is processed ahead of this action when
		/// it is saved.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public MessageTemplate UpToMessageTemplateByMessageTemplateId
		{
			get
			{
				if(this._UpToMessageTemplateByMessageTemplateId == null
					&& MessageTemplateId != null)
				{
					this._UpToMessageTemplateByMessageTemplateId = new MessageTemplate();
					this._UpToMessageTemplateByMessageTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToMessageTemplateByMessageTemplateId", this._UpToMessageTemplateByMessageTemplateId);
					this._UpToMessageTemplateByMessageTemplateId.Query.Where(this._UpToMessageTemplateByMessageTemplateId.Query.Id == this.MessageTemplateId);
					this._UpToMessageTemplateByMessageTemplateId.Query.Load();
				}

				return this._UpToMessageTemplateByMessageTemplateId;
			}
			
			set
			{
				this.RemovePreSave("UpToMessageTemplateByMessageTemplateId");

				if(value == null)
				{
					this.MessageTemplateId = null;
					this._UpToMessageTemplateByMessageTemplateId = null;
				}
				else
				{
					this.MessageTemplateId = value.Id;
					this._UpToMessageTemplateByMessageTemplateId = value;
					this.SetPreSave("UpToMessageTemplateByMessageTemplateId", this._UpToMessageTemplateByMessageTemplateId);
				}
			}
		}

		#endregion

		#region UpToPacketTemplateByPacketTemplateId - Many To One

		/// <summary>
		/// PacketTemplate named by PacketTemplateId. As with the other parents, a key with no
		/// matching row still yields an empty, non-null object.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public PacketTemplate UpToPacketTemplateByPacketTemplateId
		{
			get
			{
				if(this._UpToPacketTemplateByPacketTemplateId == null
					&& PacketTemplateId != null)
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
			}
		}

		#endregion

		#region UpToReportTemplateByReportTemplateId - Many To One

		/// <summary>
		/// ReportTemplate named by ReportTemplateId.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public ReportTemplate UpToReportTemplateByReportTemplateId
		{
			get
			{
				if(this._UpToReportTemplateByReportTemplateId == null
					&& ReportTemplateId != null)
				{
					this._UpToReportTemplateByReportTemplateId = new ReportTemplate();
					this._UpToReportTemplateByReportTemplateId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToReportTemplateByReportTemplateId", this._UpToReportTemplateByReportTemplateId);
					this._UpToReportTemplateByReportTemplateId.Query.Where(this._UpToReportTemplateByReportTemplateId.Query.Id == this.ReportTemplateId);
					this._UpToReportTemplateByReportTemplateId.Query.Load();
				}

				return this._UpToReportTemplateByReportTemplateId;
			}
			
			set
			{
				// Because the registration is removed before the value is checked, assigning null
				// also stops the old report template from being saved with this action.
				this.RemovePreSave("UpToReportTemplateByReportTemplateId");

				if(value == null)
				{
					this.ReportTemplateId = null;
					this._UpToReportTemplateByReportTemplateId = null;
				}
				else
				{
					this.ReportTemplateId = value.Id;
					this._UpToReportTemplateByReportTemplateId = value;
					this.SetPreSave("UpToReportTemplateByReportTemplateId", this._UpToReportTemplateByReportTemplateId);
				}
			}
		}

		#endregion

		#region UpToUserByUserId - Many To One

		/// <summary>
		/// User named by UserId. With UserId 12, the first read loads the User whose Id is 12, and
		/// later reads reuse that object.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public User UpToUserByUserId
		{
			get
			{
				if(this._UpToUserByUserId == null
					&& UserId != null)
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
			}
		}

		#endregion

		#region UpToUserByWorkflowRuleId - Many To One

		/// <summary>
		/// Loads the User whose Id equals this action's WorkflowRuleId; assigning a User writes
		/// that user's Id into WorkflowRuleId.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public User UpToUserByWorkflowRuleId
		{
			get
			{
				if(this._UpToUserByWorkflowRuleId == null
					&& WorkflowRuleId != null)
				{
					this._UpToUserByWorkflowRuleId = new User();
					this._UpToUserByWorkflowRuleId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToUserByWorkflowRuleId", this._UpToUserByWorkflowRuleId);
					this._UpToUserByWorkflowRuleId.Query.Where(this._UpToUserByWorkflowRuleId.Query.Id == this.WorkflowRuleId);
					this._UpToUserByWorkflowRuleId.Query.Load();
				}

				return this._UpToUserByWorkflowRuleId;
			}
			
			set
			{
				this.RemovePreSave("UpToUserByWorkflowRuleId");

				if(value == null)
				{
					this.WorkflowRuleId = null;
					this._UpToUserByWorkflowRuleId = null;
				}
				else
				{
					// ApplyPreSaveKeys also writes this cached User's Id into WorkflowRuleId at
					// save time.
					this.WorkflowRuleId = value.Id;
					this._UpToUserByWorkflowRuleId = value;
					this.SetPreSave("UpToUserByWorkflowRuleId", this._UpToUserByWorkflowRuleId);
				}
			}
		}

		#endregion

		/// <summary>
		/// Lists every child collection for hierarchical data binding.
		/// </summary>
		protected override System.Collections.Generic.List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			// Only the three child collections are returned, not the parent references. Each
			// descriptor gets an empty instance of the collection's item type.
			System.Collections.Generic.List<esPropertyDescriptor> props = new System.Collections.Generic.List<esPropertyDescriptor>();
			
			props.Add(new esPropertyDescriptor(this, "WorkflowActionGroupCollectionByWorkflowActionId", typeof(WorkflowActionGroupCollection), new WorkflowActionGroup()));
			props.Add(new esPropertyDescriptor(this, "WorkflowActionUserCollectionByWorkflowActionId", typeof(WorkflowActionUserCollection), new WorkflowActionUser()));
			props.Add(new esPropertyDescriptor(this, "WorkflowRuleActionCollectionByWorkflowActionId", typeof(WorkflowRuleActionCollection), new WorkflowRuleAction()));
			
			return props;
		}
	
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			// For an entity not marked deleted, every cached parent's Id overwrites the matching
			// key, so a parent first inserted with new Id 7 makes ApprovalProcessId 7. Only
			// backing fields are read, so a parent never read or assigned is skipped and its key
			// keeps whatever was set directly. A deleted entity keeps all its keys unchanged.
			if(!this.es.IsDeleted && this._UpToApprovalProcessByApprovalProcessId != null)
			{
				this.ApprovalProcessId = this._UpToApprovalProcessByApprovalProcessId.Id;
			}
			if(!this.es.IsDeleted && this._UpToApprovalProcessGroupByApprovalProcessGroupId != null)
			{
				this.ApprovalProcessGroupId = this._UpToApprovalProcessGroupByApprovalProcessGroupId.Id;
			}
			if(!this.es.IsDeleted && this._UpToApprovalProcessMemberByApprovalProcessMemberId != null)
			{
				this.ApprovalProcessMemberId = this._UpToApprovalProcessMemberByApprovalProcessMemberId.Id;
			}
			if(!this.es.IsDeleted && this._UpToCatalogByCatalogId != null)
			{
				this.CatalogId = this._UpToCatalogByCatalogId.Id;
			}
			// Both Catalog keys are refreshed independently, each from its own cached parent.
			if(!this.es.IsDeleted && this._UpToCatalogByNewCatalogId != null)
			{
				this.NewCatalogId = this._UpToCatalogByNewCatalogId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeByNewDocTypeId != null)
			{
				this.NewDocTypeId = this._UpToDocTypeByNewDocTypeId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeByCreatingDocTypeId != null)
			{
				this.CreatingDocTypeId = this._UpToDocTypeByCreatingDocTypeId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeByDocTypeId != null)
			{
				this.DocTypeId = this._UpToDocTypeByDocTypeId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByDocTypeFieldId != null)
			{
				this.DocTypeFieldId = this._UpToDocTypeFieldByDocTypeFieldId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByDocTypeFieldId2 != null)
			{
				this.DocTypeFieldId2 = this._UpToDocTypeFieldByDocTypeFieldId2.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByDocTypeFieldId3 != null)
			{
				this.DocTypeFieldId3 = this._UpToDocTypeFieldByDocTypeFieldId3.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId != null)
			{
				this.DocTypeFieldExternalLookupId = this._UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocumentFolderByDocumentFolderId != null)
			{
				this.DocumentFolderId = this._UpToDocumentFolderByDocumentFolderId.Id;
			}
			if(!this.es.IsDeleted && this._UpToExportDataTemplateByExportDataTemplateId != null)
			{
				this.ExportDataTemplateId = this._UpToExportDataTemplateByExportDataTemplateId.Id;
			}
			if(!this.es.IsDeleted && this._UpToExternalApplicationByExternalApplicationId != null)
			{
				this.ExternalApplicationId = this._UpToExternalApplicationByExternalApplicationId.Id;
			}
			if(!this.es.IsDeleted && this._UpToIntegrationApplicationByIntegrationApplicationId != null)
			{
				this.IntegrationApplicationId = this._UpToIntegrationApplicationByIntegrationApplicationId.Id;
			}
			if(!this.es.IsDeleted && this._UpToMessageTemplateByMessageTemplateId != null)
			{
				this.MessageTemplateId = this._UpToMessageTemplateByMessageTemplateId.Id;
			}
			if(!this.es.IsDeleted && this._UpToPacketTemplateByPacketTemplateId != null)
			{
				this.PacketTemplateId = this._UpToPacketTemplateByPacketTemplateId.Id;
			}
			if(!this.es.IsDeleted && this._UpToReportTemplateByReportTemplateId != null)
			{
				this.ReportTemplateId = this._UpToReportTemplateByReportTemplateId.Id;
			}
			if(!this.es.IsDeleted && this._UpToUserByUserId != null)
			{
				this.UserId = this._UpToUserByUserId.Id;
			}
			if(!this.es.IsDeleted && this._UpToUserByWorkflowRuleId != null)
			{
				this.WorkflowRuleId = this._UpToUserByWorkflowRuleId.Id;
			}
		}
	
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostSave.
		/// </summary>
		protected override void ApplyPostSaveKeys()
		{
			// Only rows in the added state receive this action's Id. After this action is inserted
			// with Id 42, each new child gets WorkflowActionId 42, while modified or unchanged
			// children keep their key. Collections never read are null and are skipped without a
			// load.
			if(this._WorkflowActionGroupCollectionByWorkflowActionId != null)
			{
				foreach(WorkflowActionGroup obj in this._WorkflowActionGroupCollectionByWorkflowActionId)
				{
					// This excludes rows loaded by the getter, which already carry this action's
					// Id.
					if(obj.es.IsAdded)
					{
						obj.WorkflowActionId = this.Id;
					}
				}
			}
			if(this._WorkflowActionUserCollectionByWorkflowActionId != null)
			{
				foreach(WorkflowActionUser obj in this._WorkflowActionUserCollectionByWorkflowActionId)
				{
					if(obj.es.IsAdded)
					{
						obj.WorkflowActionId = this.Id;
					}
				}
			}
			if(this._WorkflowRuleActionCollectionByWorkflowActionId != null)
			{
				foreach(WorkflowRuleAction obj in this._WorkflowRuleActionCollectionByWorkflowActionId)
				{
					if(obj.es.IsAdded)
					{
						obj.WorkflowActionId = this.Id;
					}
				}
			}
		}

		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostOneSave.
		/// </summary>
		protected override void ApplyPostOneSaveKeys()
		{
		}

		/// <summary>
		/// Creates an empty entity with no query; the query is built on first use.
		/// </summary>
		public WorkflowAction()
		{
		}

		/// <summary>
		/// Builds the entity over an existing DataRow handed to the base class; the query field
		/// still starts null.
		/// </summary>
		public WorkflowAction(DataRow row)
			: base(row)
		{
		}

		/// <summary>
		/// Metadata for the WorkflowAction table, supplied by WorkflowActionMetadata.
		/// </summary>
		protected override IMetadata Meta
		{
			get
			{
				return WorkflowActionMetadata.Meta();
			}
		}

		protected override esWorkflowActionQuery GetDynamicQuery()
		{
			// This shares the query field with Query, so a Where set through either one is seen by
			// both; InitQuery runs only when the field is created.
			if(this.query == null)
			{
				// A new query is tied to this entity by InitQuery before its first use.
				this.query = new WorkflowActionQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

		/// <summary>
		/// Hidden from designers. Each access returns the same query until QueryReset or Load
		/// replaces it, so earlier Where criteria stay on it.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public WorkflowActionQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new WorkflowActionQuery();
					this.InitQuery(this.query);
				}
				return this.query;
			}
		}

		/// <summary>
		/// Dropping the field makes the next Query or GetDynamicQuery call build and initialise a
		/// fresh query with no earlier criteria.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Adopts the caller's query in place of any existing one, initialises it for this entity
		/// and loads; the bool returned is the result of that Load. The query stays stored
		/// afterwards, so a later Query access returns it.
		/// </summary>
		public bool Load(WorkflowActionQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			// this.Query returns the query just stored because the field is no longer null, so no
			// new query is created here.
			return this.Query.Load();
		}

		/// <summary>
		/// Created lazily by Query or GetDynamicQuery, replaced by Load and cleared by QueryReset.
		/// </summary>
		private WorkflowActionQuery query;
	}
}
