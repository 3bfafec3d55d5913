/*
 * Business entity for one admin permission row, linked to a user or a group, with one boolean
 * column per admin menu area named "Allow" plus the PermissionType name. Save first collects the
 * user and group ids the row touches and refuses the write if any of them is tied to an API
 * connection. Static helpers turn the PermissionType enum into the UI list, filter it by licensed
 * edition, and build the SQL that checks whether a user holds permissions directly or through a
 * group. The checkbox helpers render and read back a grid whose control IDs and column names come
 * from the same type names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class AdminPermission : esAdminPermission
	{
		/// <summary>
		/// Shared by Query and GetDynamicQuery, so conditions added by LoadByUser or LoadByGroup go
		/// onto this one cached object until QueryReset clears it.
		/// </summary>
		private AdminPermissionQuery query;

		public override void Save()
		{
			// The check runs before base.Save, so a rejected row throws and nothing is written.
			EnsureServiceIdentityRelationshipMutationAllowed();
			base.Save();
		}

		/// <summary>
		/// Throws InvalidOperationException if any candidate user id comes back from
		/// GetBackingServiceUserIds, or if any candidate group is reported to contain such a user.
		/// With no candidates (an unchanged or deleted row) both checks see empty input and the
		/// save goes ahead.
		/// </summary>
		internal void EnsureServiceIdentityRelationshipMutationAllowed()
		{
			var candidateUserIds = new HashSet<Guid>();
			var candidateGroupIds = new HashSet<Guid>();
			CollectServiceIdentityRelationshipCandidates(candidateUserIds, candidateGroupIds);

			var integrationClientManager = new IntegrationClientManager();
			bool containsServiceIdentity = integrationClientManager.GetBackingServiceUserIds(candidateUserIds).Count > 0;
			containsServiceIdentity |= candidateGroupIds.Any(integrationClientManager.GroupContainsBackingServiceUser);

			if (containsServiceIdentity)
			{
				throw new InvalidOperationException("This account belongs to an API connection and cannot be edited. Manage or revoke the connection from Administration > API Connections.");
			}
		}

		/// <summary>
		/// Adds the ids this row affects to the caller's sets. The collection's Save feeds every
		/// row into the same two sets and checks them once. Unchanged and deleted rows add nothing.
		/// Added rows add their current UserId and GroupId. Modified rows also add the original
		/// values, so moving a permission away from a protected user or group is caught as well as
		/// moving one onto it.
		/// </summary>
		internal void CollectServiceIdentityRelationshipCandidates(ISet<Guid> candidateUserIds, ISet<Guid> candidateGroupIds)
		{
			if (es.RowState == DataRowState.Unchanged || es.RowState == DataRowState.Deleted)
			{
				return;
			}

			if (UserId.HasValue)
			{
				candidateUserIds.Add(UserId.Value);
			}

			if (GroupId.HasValue)
			{
				candidateGroupIds.Add(GroupId.Value);
			}

			if (es.RowState == DataRowState.Modified)
			{
				// A column that was null before the edit comes back as DBNull, so both null and
				// DBNull are skipped before the Guid cast.
				var originalUserId = GetOriginalColumnValue(AdminPermissionMetadata.ColumnNames.UserId, DataRowVersion.Original);
				if (originalUserId != null && originalUserId != System.DBNull.Value)
				{
					candidateUserIds.Add((Guid)originalUserId);
				}

				var originalGroupId = GetOriginalColumnValue(AdminPermissionMetadata.ColumnNames.GroupId, DataRowVersion.Original);
				if (originalGroupId != null && originalGroupId != System.DBNull.Value)
				{
					candidateGroupIds.Add((Guid)originalGroupId);
				}
			}
		}
		
		/// <summary>
		/// The declaration order here sets the order of PermissionTypesForUI and so the order of
		/// the checkbox grid. Each name other than NotAllowed and MainMenu must match an
		/// "Allow"-prefixed column, for example Users → AllowUsers.
		/// </summary>
		public enum PermissionType
		{
			NotAllowed,

			MainMenu,
			ExternalDataSources,
			Users,
			Groups,
			GlobalFields,
			SystemFields,
			Catalogs,
			PacketTemplates,
			Workflow,
			MessageTemplates,
			ReportTemplates,
			ExportDataTemplates,
			UserMenus,
			CustomMenuItems,
			Themes,
			EventViewer,
			Integrations
		}

		/// <summary>
		/// Joined to a type name to form the column name, for example "Allow" + "Catalogs" =
		/// "AllowCatalogs". Used by the checkbox helpers, the snapshot and the SQL.
		/// </summary>
		public static readonly string PermissionObjectPrefix = "Allow";
		/// <summary>
		/// Joined to a type name to form the checkbox ID, for example "admPermCBThemes". The ID is
		/// what lets SetValuesFromUICheckBoxes find the control again.
		/// </summary>
		public static readonly string CheckBoxPrefix = "admPermCB";

		/// <summary>
		/// Builds a new list on each read: the 18 enum names minus NotAllowed and MainMenu, which
		/// leaves 16 names in declaration order.
		/// </summary>
		public static List<string> PermissionTypesForUI 
			{ 
				get 
				{ 
					List<string> pt = new List<string>(Enum.GetNames(typeof(PermissionType)));
					pt.Remove(PermissionType.NotAllowed.ToString());
					pt.Remove(PermissionType.MainMenu.ToString());
					return pt;
				}
			}
		/// <summary>
		/// Workgroup gets only the seven types in the last group. Enterprise and Hosting get all 16
		/// UI types. Any other edition gets 13, because ExternalDataSources, Workflow and
		/// MessageTemplates are left out. NotAllowed and MainMenu reach the default branch and are
		/// never available.
		/// </summary>
		public static bool IsMenuItemAvailableForEdition(ContentCentralEdition edition, PermissionType permissionType)
		{
			switch (permissionType)
			{
				case PermissionType.ExternalDataSources:
				case PermissionType.Workflow:
				case PermissionType.MessageTemplates:
					return edition == ContentCentralEdition.Enterprise || edition == ContentCentralEdition.Hosting;
				case PermissionType.PacketTemplates:
				case PermissionType.ReportTemplates:
				case PermissionType.ExportDataTemplates:
				case PermissionType.UserMenus:
				case PermissionType.CustomMenuItems:
				case PermissionType.Themes:
					return edition != ContentCentralEdition.Workgroup;
				case PermissionType.Users:
				case PermissionType.Groups:
				case PermissionType.GlobalFields:
				case PermissionType.SystemFields:
				case PermissionType.Catalogs:
				case PermissionType.EventViewer:
				case PermissionType.Integrations:
					return true;
				default:
					return false;
			}
		}
		/// <summary>
		/// Keeps the PermissionTypesForUI order, parsing each name back to its enum value.
		/// UserHasSpecifiedPermissions uses the result as its fallback set when no types are
		/// passed.
		/// </summary>
		public static List<PermissionType> GetMenuPermissionTypesForEdition(ContentCentralEdition edition)
		{
			List<PermissionType> permissionTypes = new List<PermissionType>();
			foreach (string name in PermissionTypesForUI)
			{
				PermissionType type = (PermissionType)Enum.Parse(typeof(PermissionType), name);
				if (IsMenuItemAvailableForEdition(edition, type))
				{
					permissionTypes.Add(type);
				}
			}
			return permissionTypes;
		}

		/// <summary>
		/// Filters on UserId and returns the result of Query.Load. The filter is added to the
		/// shared cached query.
		/// </summary>
		public bool LoadByUser(System.Guid userId)
		{
			Query.Where(new object[]{Query.UserId.Equal(userId)});
			return Query.Load();
		}
		public bool LoadByGroup(System.Guid groupId)
		{
			Query.Where(new object[]{Query.GroupId.Equal(groupId)});
			return Query.Load();
		}
		/// <summary>
		/// Lays out two checkboxes per row, since a new row starts whenever i is even. The 16 UI
		/// types fill 8 rows. Each box is labelled from the "SR_AdminPermission_" resource for its
		/// type and starts checked only if its column is true; a null column shows unchecked.
		/// </summary>
		public void GenerateTableForUI(System.Web.UI.Control UI)
		{
			Table tableForUI  = new Table();
			UI.Controls.Add(tableForUI);
			
			TableRow tableRow =  new TableRow();
			int colNumber = 2;
			for (int i = 0; i < PermissionTypesForUI.Count; i++)
			{
				if (i % colNumber == 0)
				{
					tableRow = new TableRow();
					tableForUI.Rows.Add(tableRow);
				}
				TableCell tableCell =  new TableCell();
				tableRow.Cells.Add(tableCell);

				CheckBox cb = new CheckBox();
				cb.CssClass = "labelSmall";
				cb.Style.Add(HtmlTextWriterStyle.PaddingBottom, "0px");
				cb.ID = CheckBoxPrefix + PermissionTypesForUI[i];
				cb.Text = LocalizedResources.ResourceManager.GetString("SR_AdminPermission_" + PermissionTypesForUI[i]);            
				cb.Checked = GetSystemBoolean(PermissionObjectPrefix + PermissionTypesForUI[i]) ?? false;
				tableCell.Controls.Add(cb);
			}
		}
		/// <summary>
		/// Copies each checkbox's state into the matching Allow column. A type whose checkbox is
		/// not found under the given control keeps its current value. Nothing is saved here.
		/// </summary>
		public void SetValuesFromUICheckBoxes(System.Web.UI.Control UI)
		{
			foreach (string pType in PermissionTypesForUI)
			{
				CheckBox cb = UI.FindControl(CheckBoxPrefix + pType) as CheckBox;
				if (cb != null)
				{
					SetSystemBoolean(PermissionObjectPrefix + pType, cb.Checked);
				}
			}
		}

		/// <summary>
		/// Snapshots the current per-menu-item permission flags of this entity.
		/// Returns a dictionary keyed by PermissionType name (e.g. "Users", "Catalogs"),
		/// with a boolean representing whether that item is currently granted.
		/// </summary>
		public Dictionary<string, bool> GetCurrentPermissionsSnapshot()
		{
			var snapshot = new Dictionary<string, bool>();
			foreach (string pType in PermissionTypesForUI)
			{
				bool? val = GetSystemBoolean(PermissionObjectPrefix + pType);
				// A null column counts as not granted, so the snapshot always has all 16 keys with
				// plain true or false.
				snapshot[pType] = (val.HasValue && val.Value);
			}
			return snapshot;
		}

		/// <summary>
		/// Collects the PermissionType names that are TRUE in `current` but were FALSE
		/// (or absent) in `prior` into `added`, and those that were TRUE in `prior`
		/// but are no longer TRUE in `current` into `removed`.
		/// </summary>
		public static void DiffPermissions(
			Dictionary<string, bool> prior,
			Dictionary<string, bool> current,
			out List<string> added,
			out List<string> removed)
		{
			added   = new List<string>();
			removed = new List<string>();

			// Only the 16 UI names are compared. Extra keys in either dictionary are ignored, and
			// a null dictionary counts as all off. For example, prior {Users: true} and current
			// {Users: false, Themes: true} give added [Themes] and removed [Users].
			foreach (string pType in PermissionTypesForUI)
			{
				bool wasOn = prior   != null && prior.ContainsKey(pType)   && prior[pType];
				bool isOn  = current != null && current.ContainsKey(pType) && current[pType];

				if (isOn && !wasOn)      added.Add(pType);
				else if (!isOn && wasOn) removed.Add(pType);
			}
		}

		public static bool UserHasSpecifiedPermissions(Guid userId, params PermissionType[] permissionTypes)
		{
			AdminPermission ap = new AdminPermission();
			GroupMembership gMem = new GroupMembership();
            User user = new User();

            // Check if the user is an administrator. If so, return true without further queries.
            if (user.LoadByPrimaryKey(userId))
            {
                if (user.IsAdministrator())
                    return true;
            }

			// Table and column names come from entity metadata and enum names, and the user id
			// goes in as the @userId parameter. The LEFT JOIN matches every permission row linked
			// to the user directly or through a group membership. These rows are then aggregated
			// as one group with no GROUP BY.
			StringBuilder sql = new StringBuilder();

				sql.Append("IF ((");
					sql.AppendFormat("SELECT TOP 1 COUNT(*) FROM [{0}]", ap.es.Source);
					
					sql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", gMem.es.Source, ap.es.Source, AdminPermissionMetadata.ColumnNames.GroupId, GroupMembershipMetadata.ColumnNames.GroupId);
					sql.AppendFormat(" WHERE (([{0}].[{1}] IS NOT NULL AND [{0}].[{1}] = @userId)", ap.es.Source, AdminPermissionMetadata.ColumnNames.UserId);
					sql.AppendFormat("   OR ([{0}].[{1}] IS NOT NULL AND [{2}].[{3}] = @userId))", ap.es.Source, AdminPermissionMetadata.ColumnNames.GroupId, gMem.es.Source, GroupMembershipMetadata.ColumnNames.UserId);

					sql.Append("  HAVING (");
					StringBuilder havingSql = new StringBuilder();
					if (permissionTypes.Length >= 1)
					{
						foreach (PermissionType pType in permissionTypes)
						{
							if (havingSql.Length > 0)
								havingSql.Append(" AND ");

							// Explicit types are joined with AND, so every requested flag must be
							// 1 on at least one matching row. For example, a direct row with
							// AllowUsers = 1 and a group row with AllowCatalogs = 1 pass a request
							// for Users and Catalogs together.
							havingSql.AppendFormat("MAX(CAST([{0}].[{1}] AS INT)) = 1", ap.es.Source, PermissionObjectPrefix + pType.ToString());
						}
					}
					else
					{
						// With no types passed, the check becomes an OR across the menu types of
						// the current license edition, so any single granted area is enough.
						List<PermissionType> menuPermissionTypes = GetMenuPermissionTypesForEdition(new UserLicense().Edition);
						foreach (PermissionType pType in menuPermissionTypes)
						{
							if (havingSql.Length > 0)
								havingSql.Append(" OR ");

							havingSql.AppendFormat("MAX(CAST([{0}].[{1}] AS INT)) = 1", ap.es.Source, PermissionObjectPrefix + pType.ToString());
						}
					}
					sql.Append(havingSql.ToString());
					sql.Append(")");

				// If no row matches, MAX is NULL and HAVING fails, so the subquery gives no count
				// and the ELSE branch returns 0. Convert.ToBoolean then maps 1 to true and 0 to
				// false.
				sql.Append(") > 0) SELECT 1");
					sql.Append(" ELSE SELECT 0");

			var parms = new esParameters();
			parms.Add("userId", userId);
			return Convert.ToBoolean(ap.ExecuteScalar(esQueryType.Text, sql.ToString(), parms));
		}
	#region Related Entities

		[System.Xml.Serialization.XmlIgnore]
		public Group UpToGroupByGroupId
		{
			get
			{
				// Loads the group once, on first access, using this entity's connection name.
				// Registering it for pre-save lets ApplyPreSaveKeys copy its Id back into GroupId.
				// If GroupId is null, the getter returns null and keeps checking on later reads.
				if(this._UpToGroupByGroupId == null)
				{
					if(this.GroupId != null)
					{
						this._UpToGroupByGroupId = new Group();
						this._UpToGroupByGroupId.es.Connection.Name = this.es.Connection.Name;
						this.SetPreSave("UpToGroupByGroupId", this._UpToGroupByGroupId);
						this._UpToGroupByGroupId.Query.Where(this._UpToGroupByGroupId.Query.Id == this.GroupId);
						this._UpToGroupByGroupId.Query.Load();
					}
				}
					
				return this._UpToGroupByGroupId;
			}
			
			set
			{
				this.RemovePreSave("UpToGroupByGroupId");
				
				// Compares references, so assigning the same instance again raises no change
				// notification. Setting null clears both the cached group and GroupId.
				bool changed = this._UpToGroupByGroupId != value;

				if(value == null)
				{
					this.GroupId = null;
					this._UpToGroupByGroupId = null;
				}
				else
				{
					this.GroupId = value.Id;
					this._UpToGroupByGroupId = value;
					this.SetPreSave("UpToGroupByGroupId", this._UpToGroupByGroupId);
				}
				
				if (changed)
				    this.OnPropertyChanged("UpToGroupByGroupId");
			}
		}
		
		[System.Xml.Serialization.XmlIgnore]
		public User UpToUserByUserId
		{
			get
			{
				// Works like the group property: one lazy load on the same connection, registered
				// so ApplyPreSaveKeys refreshes UserId.
				if(this._UpToUserByUserId == null)
				{
					if(this.UserId != null)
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
				this.RemovePreSave("UpToUserByUserId");
				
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
				
				if (changed)
				    this.OnPropertyChanged("UpToUserByUserId");
			}
		}

		
	
		#endregion
		
		#region esGetHierarchicalProperties
		
		/// <summary>
		/// Returns an empty list, so no child collections are exposed as hierarchical properties.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			
			return props;
		}
		
		#endregion
		
		#region esApplyPreSaveKeys
		
		/// <summary>
		/// Skipped for deleted entities. Otherwise each cached parent's current Id is copied into
		/// the foreign key, so a parent whose Id was assigned or changed after linking is written
		/// with its current key.
		/// </summary>
		protected override void ApplyPreSaveKeys()
		{
			if (!this.es.IsDeleted && this._UpToGroupByGroupId != null)
			{
				this.GroupId = this._UpToGroupByGroupId.Id;
			}
			if (!this.es.IsDeleted && this._UpToUserByUserId != null)
			{
				this.UserId = this._UpToUserByUserId.Id;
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
		public AdminPermission() : base() {}
		

		
		

		/// <summary>
		/// Constructs a new object from a DataRow
		/// </summary>
		public AdminPermission(DataRow row) : base(row) {}				
		
		/// <summary>
		/// Provides direct access to the MetaData layer.
		/// </summary>
		override protected IMetadata Meta
		{
			get { return AdminPermissionMetadata.Meta(); }
		}
		
		
		/// <summary>
		/// Used internally by the entity's hierarchical properties.
		/// </summary>
		override protected esAdminPermissionQuery GetDynamicQuery()
		{
			// Creates and initializes the query lazily on first use and returns the same instance
			// on every later call.
			if (this.query == null)
			{
				this.query = new AdminPermissionQuery();
				this.InitQuery(query);
			}
			
			return this.query;
		}
		
		/// <summary>
		/// Allows you to query some records.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public AdminPermissionQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new AdminPermissionQuery();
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
			// The next Query access then builds a fresh query, which drops the conditions added by
			// earlier Load calls.
			this.query = null;
		}
				
		/// <summary>
		/// Loads a single record based on the passed in Query.
		/// </summary>
		/// <param name="query"></param>
		/// <returns></returns>
		public bool Load(AdminPermissionQuery query)
		{
			// Replaces the cached query with the caller's query, so later Query reads return this
			// object.
			this.query = query;
			this.InitQuery(query);
			return this.Query.Load();
		}
	}
}
