/*
 * Lets a user pick a catalog and then one of its doctypes from two dropdowns. It shows the catalog
 * and doctype buttons the user's permissions allow, and builds a panel of links to the doctype
 * settings pages. OnInit works out the user and permission flags, and the combo fill methods and
 * OnLoad read them. On the first load, OnLoad fills the combos and restores the selection from two
 * session keys. On every request it then recomputes button visibility for the current selection.
 * The two selection handlers write the chosen ids back into those same session keys, and each
 * button click redirects to another admin page.
 */
using System;

using Infragistics.WebUI.WebDataInput;
using Infragistics.Web.UI.ListControls;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class AdminDocTypes : DocTypeAdminForAnyCatalogBasePage
	{
		/// <summary>
		/// ASP.NET raises Init before Load, so these flags are already set when OnLoad and the fill
		/// methods read them; the page object is created per request, so they are recomputed on
		/// every request.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			currentUser = myUtil.GetCurrentUser(this);

			isAdmin = currentUser.IsAdministrator();

			AdminPermissionSettings apsExt = new AdminPermissionSettings();
			// FillCatalogCombo reads this setting to decide whether a user with catalog admin
			// permission sees every catalog or only the catalogs they administer through
			// membership.
			limitCatalogAdminCatalogAccessByCatalogMembership = apsExt.LimitCatalogAdminCatalogAccessByCatalogMembership;
			hasCatalogAdminPermission = currentUser.HasSpecifiedAdminPermissions(PermissionType.Catalogs);
			// This combined flag controls only the create catalog and back buttons; the
			// per-catalog buttons use isAdminOrCatalogAdminForSelectedCatalog.
			isAdminOrHasCatalogAdminPermission = isAdmin || hasCatalogAdminPermission;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e); // Always call the base to raise the event
			// The builder appends its markup to panelTools at the end of OnLoad, even when the
			// panel ends up hidden.
			NavItemBuilder navBuilder = new NavItemBuilder(this.panelTools);

			if ( CatalogCollection.TotalCatalogs == 0 )
			{
				this.panelTools.Visible     = false;
				this.trDocTypes.Visible     = false;
				this.wddCatalogs1.Visible   = false;
			}

			// The rename, delete and set default buttons start hidden, and the checks further down
			// turn them back on only when the current selection qualifies, so any path that skips
			// those checks leaves them hidden.
			this.ibCreateCatalog.Visible	= isAdminOrHasCatalogAdminPermission;
			this.ibRenameCatalog.Visible	= false;
			this.ibDeleteCatalog.Visible	= false;

			this.ibRenameDocType.Visible	= false;
			this.ibDeleteDocType.Visible	= false;
			this.ibSetDefaultDocType.Visible= false;

			this.ibBack.Visible				= isAdminOrHasCatalogAdminPermission;

			// On postback the combos are not refilled here, so only the per-catalog permission
			// flag, a field that does not survive between requests, is recomputed from the current
			// selection.
			if ( IsPostBack )
			{
				if ( this.wddCatalogs1.Items.Count > 0 )
				{
					// Combo values are Guids in "N" format (32 hex digits, no hyphens), as written
					// by FillCatalogCombo, and the Guid constructor parses that format.
					Guid catalogId = new Guid( this.wddCatalogs1.SelectedValue );
					isAdminOrCatalogAdminForSelectedCatalog = currentUser.IsAdminOrCatalogAdminForCatalog( catalogId );
				}
				else
				{
					// With no catalog listed there is nothing to restore later, so the stored ids
					// are dropped.
					this.Session.Remove("parmAdminCatalogs_CatalogId_string");
					this.Session.Remove("parmAdminCatalogs_DocTypeId_string");
				}
			}

			if ( ! IsPostBack )
			{
				// The panel stays hidden until a selection handler or the check near the end of
				// this block shows it.
				this.panelTools.Visible = false;

				FillCatalogCombo();

				if ( this.Session["parmAdminCatalogs_CatalogId_string"] != null )
				{
					// The stored id is the SelectedValue saved by wddCatalogs1_SelectionChanged,
					// so it is in the same "N" format.
					Guid catalogId = new Guid( (string)this.Session["parmAdminCatalogs_CatalogId_string"] );
					isAdminOrCatalogAdminForSelectedCatalog = currentUser.IsAdminOrCatalogAdminForCatalog( catalogId );

					Catalog cat = new Catalog();
					if ( cat.LoadByPrimaryKey( catalogId ) )
					{
						foreach ( DropDownItem ddi in this.wddCatalogs1.Items )
						{
							// Items are matched by comparing "N"-format strings, the same format
							// FillCatalogCombo uses for item values.
							if ( cat.Id.Value.ToString("N") == ddi.Value )
							{
								this.wddCatalogs1.SelectedValue = ddi.Value;
								break;
							}
						}

						// FillDocTypeCombo is called directly rather than through the selection
						// handler, so the stored doctype id is not overwritten before the doctype
						// restore below reads it.
						FillDocTypeCombo();
					}
					else
					{
						// The stored catalog no longer loads, so the page falls back to the first
						// listed catalog.
						if ( this.wddCatalogs1.Items.Count > 0 )
						{
							this.wddCatalogs1.SelectedItemIndex = 0;
							// The handler ignores its arguments, so nulls are enough; it also
							// refills the doctypes and stores the new ids in session.
							wddCatalogs1_SelectionChanged(null,null);
						}
						else
						{
							this.labelDocType.Visible = false;
							this.wddDocTypes1.Visible = false;
							this.ibCreateDocType.Visible = false;
							this.Session.Remove("parmAdminCatalogs_CatalogId_string");
							this.Session.Remove("parmAdminCatalogs_DocTypeId_string");
						}
					}
				}
				else if ( this.wddCatalogs1.Items.Count > 0 )
				{
					this.wddCatalogs1.SelectedItemIndex = 0;
					wddCatalogs1_SelectionChanged(null,null);
				}
				else
				{
					this.labelDocType.Visible = false;
					this.wddDocTypes1.Visible = false;
					this.ibCreateDocType.Visible = false;
					this.Session.Remove("parmAdminCatalogs_CatalogId_string");
					this.Session.Remove("parmAdminCatalogs_DocTypeId_string");
				}

				// If a fallback above ran the catalog handler, this key now holds that catalog's
				// first doctype, so the restore selects it.
				if ( this.Session["parmAdminCatalogs_DocTypeId_string"] != null )
				{
					Guid docTypeId = new Guid( (string)this.Session["parmAdminCatalogs_DocTypeId_string"] );

					DocType dt = new DocType();
					if ( dt.LoadByPrimaryKey( docTypeId ) )
					{
						foreach ( DropDownItem ddi in this.wddDocTypes1.Items )
						{
							if ( dt.Id.Value.ToString("N") == ddi.Value )
							{
								this.wddDocTypes1.SelectedValue = ddi.Value;
								break;
							}
						}

						// Is the doctype from session not listed in list?
						if ( this.wddDocTypes1.SelectedItemIndex < 0 )
						{
							// Falls back to the first doctype when the stored doctype loads but is
							// not in the user's list, for example when it belongs to another
							// catalog.
							this.wddDocTypes1.SelectedItemIndex = 0;
							wddDocTypes1_SelectionChanged(null,null);
						}
					}
					else if ( this.wddDocTypes1.Items.Count > 0 )
					{
						// The stored doctype no longer exists, so the first listed doctype is used
						// and its id replaces the stale one in session.
						this.wddDocTypes1.SelectedItemIndex = 0;

						wddDocTypes1_SelectionChanged(null,null);
					}

					// The tools panel is shown only when both combos have a selection.
					if ( this.SelectedCatalogIndex != -1 && this.SelectedDocTypeIndex != -1 )
					{
						this.panelTools.Visible = true;
					}
				}
				else
				{
					if ( this.wddDocTypes1.Items.Count > 0 )
					{
						this.wddDocTypes1.SelectedItemIndex = 0;
						wddDocTypes1_SelectionChanged(null,null);
					}
				}
			}

			// Runs on every request, after any restore, and sets button visibility for whatever is
			// now selected.
			if ( wddCatalogs1.Items.Count > 0 )
			{
				Guid selCatId = new Guid( wddCatalogs1.SelectedValue );

				this.ibRenameCatalog.Visible = isAdminOrCatalogAdminForSelectedCatalog;
				// Delete starts out with the same visibility as rename and is withdrawn below if
				// any doctype of the catalog still holds content.
				this.ibDeleteCatalog.Visible = isAdminOrCatalogAdminForSelectedCatalog;

				Catalog cat = new Catalog();
				// The load result is not checked; the loop below works from this catalog's related
				// doctype collection.
				cat.LoadByPrimaryKey( selCatId );

				// One doctype with documents or unprocessed scans is enough to hide delete, so the
				// loop stops there.
				foreach ( DocType docType in cat.DocTypeCollectionByCatalogId )
				{
					// You can't delete a catalog if it has any doctypes with documents or unprocessed scans
					if ( docType.GetDocumentCountForDocType() > 0 || docType.PostScanDocumentCollectionByDocTypeId.Count > 0 )
					{
						this.ibDeleteCatalog.Visible = false;
						break;
					}
				}

				// Applies the same rules as wddDocTypes1_SelectionChanged, and both must change
				// together. For an admin, a non-default doctype with 0 documents and 0 scans gets
				// rename, delete and set default, while the default doctype gets only rename.
				if ( wddDocTypes1.Items.Count > 0 )
				{
					Guid selDocTypeId = new Guid( wddDocTypes1.SelectedValue );

					DocType selDocType = new DocType();
					selDocType.LoadByPrimaryKey( selDocTypeId );

					// You can't delete the current doctype if it has any documents or unprocessed scans
					if ( selDocType.GetDocumentCountForDocType() == 0 && selDocType.PostScanDocumentCollectionByDocTypeId.Count == 0 )
					{
						// You can't delete the default doctype
						if ( selDocType.Id.Value != selDocType.UpToCatalogByCatalogId.DefaultDocTypeId.Value )
						{
							this.ibDeleteDocType.Visible = isAdminOrCatalogAdminForSelectedCatalog;
						}
					}

					this.ibRenameDocType.Visible = isAdminOrCatalogAdminForSelectedCatalog;

					// You don't need to set the default doctype if it is already the default doctype
					if ( selDocType.Id.Value != selDocType.UpToCatalogByCatalogId.DefaultDocTypeId.Value )
					{
						this.ibSetDefaultDocType.Visible = isAdminOrCatalogAdminForSelectedCatalog;
					}
				}

				this.ibCreateDocType.Visible = isAdminOrCatalogAdminForSelectedCatalog;
			}

			// The membership link is shown to admins and catalog admins of the selected catalog,
			// or to anyone when the doctype admin setting allows membership management.
			if ( isAdminOrCatalogAdminForSelectedCatalog || new DocTypeAdminSettings().AllowManageDocTypeMembership )
			{
				navBuilder.AddNavItem( (string)GetLocalResourceObject( "SR_Membership" ),
									   (string)GetLocalResourceObject( "SR_MembershipDesc" ),
									   "~/Admin/Catalogs/AdminDocTypeMembership.aspx",
									   "../../Classic/images/catalogs_membership.png" );
			}

			// The permissions and fields links are added for every edition and every user who
			// reaches this page.
			navBuilder.AddNavItem( (string)GetLocalResourceObject( "SR_Permissions" ),
								   (string)GetLocalResourceObject( "SR_PermissionsDesc" ),
								   "~/Admin/Catalogs/AdminDocTypePermissions.aspx",
								   "../../Classic/images/catalogs_permissions.png" );

			navBuilder.AddNavItem( (string)GetLocalResourceObject( "SR_Fields" ),
								   (string)GetLocalResourceObject( "SR_FieldsDesc" ),
								   "~/Admin/Catalogs/AdminDocTypeFields.aspx",
								   "../../Classic/images/catalogs_fields.png" );

			// Nav items depend on the edition; Workgroup omits the recognition, lookup, capture and
			// retention pages.
			if ( _edition != BusinessObjects.Licensing.ContentCentralEdition.Workgroup )
			{
				navBuilder.AddNavItem( (string)GetLocalResourceObject( "SR_ZonalRecognition" ),
									   (string)GetLocalResourceObject( "SR_ZonalRecognitionDesc" ),
									   "~/Admin/Catalogs/AdminDocTypeFieldRecognitionZones.aspx",
									   "../../Classic/images/catalogs_zonalrecognition.png" );

				navBuilder.AddNavItem( (string)GetLocalResourceObject( "SR_FieldLookupIntegration" ),
									   (string)GetLocalResourceObject( "SR_FieldLookupIntegrationDesc" ),
									   "~/Admin/Catalogs/AdminDocTypeFieldExternalLookups.aspx",
									   "../../Classic/images/catalogs_fieldlookups.png" );
			}

			// The approval process, workflow and message template links are added only for the
			// Hosting and Enterprise editions.
			if ( ( _edition == BusinessObjects.Licensing.ContentCentralEdition.Hosting ) || ( _edition == BusinessObjects.Licensing.ContentCentralEdition.Enterprise ) )
			{
				navBuilder.AddNavItem( (string)GetLocalResourceObject( "SR_ApprovalProcesses" ),
									   (string)GetLocalResourceObject( "SR_ApprovalProcessesDesc" ),
									   "~/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx",
									   "../../Classic/images/catalogs_approvalprocess.png" );

				navBuilder.AddNavItem( (string)GetLocalResourceObject( "SR_Workflow" ),
									   (string)GetLocalResourceObject( "SR_WorkflowDesc" ),
									   "~/Admin/Catalogs/Workflow/AdminDocTypeWorkflow.aspx",
									   "../../Classic/images/catalogs_workflow.png" );

				navBuilder.AddNavItem( (string)GetLocalResourceObject( "SR_MessageTemplates" ),
									   (string)GetLocalResourceObject( "SR_MessageTemplatesDesc" ),
									   "~/Admin/Catalogs/AdminDocTypeMessageTemplates.aspx",
									   "../../Classic/images/catalogs_messagetemplates.png" );
			}

			navBuilder.AddNavItem( (string)GetLocalResourceObject( "SR_FolderFileBuilding" ),
								   (string)GetLocalResourceObject( "SR_FolderFileBuildingDesc" ),
								   "~/Admin/Catalogs/AdminDocTypeFolderFileBuilding.aspx",
								   "../../Classic/images/catalogs_folderfilebuilding.png" );

			// This second check keeps capture forms and retention after the folder and file
			// building link in the panel order.
			if ( _edition != BusinessObjects.Licensing.ContentCentralEdition.Workgroup )
			{
				navBuilder.AddNavItem( (string)GetLocalResourceObject( "SR_CaptureForms" ),
									   (string)GetLocalResourceObject( "SR_CaptureFormsDesc" ),
									   "~/Admin/Catalogs/AdminDocTypeCaptureForms.aspx",
									   "../../Classic/images/catalogs_captureforms.png" );

				navBuilder.AddNavItem( (string)GetLocalResourceObject( "SR_RetentionPolicy" ),
									   (string)GetLocalResourceObject( "SR_RetentionPolicyDesc" ),
									   "~/Admin/Catalogs/AdminDocTypeRetention.aspx",
									   "../../Classic/images/catalogs_retention.png" );
			}
		}

		/// <summary>
		/// SelectedCatalogIndex gets or sets the selected item in the catalog combo.
		/// -1 means no catalog is selected.
		/// </summary>
		private int SelectedCatalogIndex
		{
			get
			{
				return this.wddCatalogs1.SelectedItemIndex;
			}
			// Values above the last index are ignored, while -1 and other negatives pass through
			// to the control. With 3 items, setting 3 does nothing and setting 2 selects the last
			// item.
			set
			{
				int val = value;
				if ( val > this.wddCatalogs1.Items.Count - 1 )
				{
					return;
				}
				else
				{
					this.wddCatalogs1.SelectedItemIndex = val;
				}
			}
		}

		/// <summary>
		/// SelectedDocTypeIndex gets or sets the selected item in the doctype combo.
		/// -1 means no docType is selected.
		/// </summary>
		private int SelectedDocTypeIndex
		{
			get
			{
				return this.wddDocTypes1.SelectedItemIndex;
			}
			// Same rule as SelectedCatalogIndex. With an empty doctype list, setting 0 is ignored
			// because 0 > -1, so the assignment in wddCatalogs1_SelectionChanged leaves the
			// selection unchanged.
			set
			{
				int val = value;
				if ( val > this.wddDocTypes1.Items.Count - 1 )
				{
					return;
				}
				else
				{
					this.wddDocTypes1.SelectedItemIndex = val;
				}
			}
		}

		/// <summary>
		/// FillCatalogCombo loads the catalog combo.
		/// </summary>
		private void FillCatalogCombo()
		{
			// Only the Id, Name and Description columns are queried, which are all that the combo
			// items and the merge need.
			CatalogCollection catalogCollection = new CatalogCollection();
			catalogCollection.Query.Select(catalogCollection.Query.Id, 
										   catalogCollection.Query.Name, 
										   catalogCollection.Query.Description);
			if ( isAdmin )
			{
				// Admin gets all
				catalogCollection.LoadAll();
			}
			else 
			{
				// Records whether catalogCollection already holds every catalog, in which case the
				// membership catalogs are not merged in.
				bool isLoadingAllCatalogs = false;

				if ( hasCatalogAdminPermission )
				{
					if ( limitCatalogAdminCatalogAccessByCatalogMembership )
					{
						catalogCollection.LoadCatalogsByCatalogAdminMembership( currentUser.Id.Value, 
																				catalogCollection.Query.Id, 
																				catalogCollection.Query.Name, 
																				catalogCollection.Query.Description );
					}
					else
					{
						catalogCollection.LoadAll();
						isLoadingAllCatalogs = true;
					}
				}

				CatalogCollection catalogUserMembershipCollection = new CatalogCollection();
				// Adds the catalogs the user reaches through membership with the
				// "AllowDocTypeAdmin" permission, whatever their admin rights.
				catalogUserMembershipCollection.LoadCatalogsByMembershipAndOptionalPermission( currentUser, 
					"AllowDocTypeAdmin",
					false, 
					catalogUserMembershipCollection.Query.Id, 
					catalogUserMembershipCollection.Query.Name, 
					catalogUserMembershipCollection.Query.Description );

				// When the admin-based list is empty, the membership list is used as it stands,
				// without the Name sort applied to the merged list.
				if ( catalogCollection.Count == 0 )
				{
					catalogCollection = catalogUserMembershipCollection;
				}
				else if ( !isLoadingAllCatalogs && catalogUserMembershipCollection.Count > 0 )
				{
					// Merges without duplicates, matching on primary key. Admin catalogs A and C
					// plus member catalogs B and C attach only B, and the sort gives A, B, C.
					foreach ( Catalog catalog in catalogUserMembershipCollection )
					{
						if ( catalogCollection.FindByPrimaryKey( catalog.Id.Value ) == null )
						{
							catalogCollection.AttachEntity( catalog );
						}
					}

					catalogCollection.Sort = "Name";
				}
			}

			// The combo is cleared first so that a refill does not duplicate items; each item's
			// value is the catalog Guid in "N" format.
			this.wddCatalogs1.Items.Clear();

			foreach( Catalog cat in catalogCollection )
			{
				this.wddCatalogs1.Items.Add( new DropDownItem( cat.Name, cat.Id.Value.ToString("N") ) );
			}
		}

		/// <summary>
		/// FillDocTypeCombo loads the doctype combo.
		/// </summary>
		private void FillDocTypeCombo()
		{
			// Needs a selected catalog: the Guid constructor throws on a value that is not a valid
			// Guid.
			Guid catalogId  = new Guid( this.wddCatalogs1.SelectedValue );

			DocTypeCollection docTypeCollection = new DocTypeCollection();
			// Admins and catalog admins of this catalog get every doctype; other users get only
			// the doctypes where they hold the "AllowDocTypeAdmin" permission.
			if ( isAdminOrCatalogAdminForSelectedCatalog )
			{
				// Admin gets all
				docTypeCollection.Query.Select
				(
					docTypeCollection.Query.Id,
					docTypeCollection.Query.CatalogId,
					docTypeCollection.Query.Name,
					docTypeCollection.Query.Description
				);

				docTypeCollection.LoadByCatalogId( catalogId );
			}
			else 
			{
				docTypeCollection.LoadByCatalogAndSpecifiedPermission( catalogId, currentUser, "AllowDocTypeAdmin", false );
			}

			this.wddDocTypes1.Items.Clear();

			if ( this.wddCatalogs1.Items.Count > 0 )
			{
				// insertItemIndex is the next slot for non-default doctypes. The default is
				// inserted at 0 and the index moves up with it, so the others keep their load
				// order. Loading B, D (default), C gives B, then D, B, then D, B, C.
				int insertItemIndex = 0;

				// The default doctype must appear as the first item in the combo box
				foreach ( DocType docType in docTypeCollection )
				{
					if ( docType.Id.Value == docType.UpToCatalogByCatalogId.DefaultDocTypeId.Value )
					{
						string docTypeName = docType.Name;

						// A doctype whose name already equals the localized default text is not
						// given the default label a second time.
						if ( docType.Name != (string)GetLocalResourceObject("SR_Default") )
						{
							docTypeName = string.Format( (string)GetLocalResourceObject( "SR_NameDefault" ), docType.Name );
						}

						this.wddDocTypes1.Items.Insert( 0, new DropDownItem( docTypeName, docType.Id.Value.ToString("N") ) );
						insertItemIndex++;
					}
					else
					{
						this.wddDocTypes1.Items.Insert( insertItemIndex++, new DropDownItem( docType.Name, docType.Id.Value.ToString("N") ) );
					}
				}
			}
		}

		/// <summary>
		/// wddCatalogs1_SelectionChanged updates the UserControl based on the option selected.
		/// </summary>
		protected void wddCatalogs1_SelectionChanged(object sender, DropDownSelectionChangedEventArgs e)
		{
			// -1 means no catalog is selected, and then the session ids are cleared instead.
			if ( -1 != SelectedCatalogIndex )
			{
				Guid selCatId = new Guid( this.wddCatalogs1.SelectedValue );
				// Must be recomputed before FillDocTypeCombo, which reads this flag to choose
				// between all doctypes and permitted doctypes.
				isAdminOrCatalogAdminForSelectedCatalog = currentUser.IsAdminOrCatalogAdminForCatalog( selCatId );

				this.panelTools.Visible = true;

				// HttpSessionState.Add replaces any value already stored under the key.
				this.Session.Add( "parmAdminCatalogs_CatalogId_string", this.wddCatalogs1.SelectedValue );

				this.wddDocTypes1.Items.Clear();

				FillDocTypeCombo();

				// Selects the first doctype and runs its handler, so the doctype session key and
				// the doctype buttons follow the new catalog.
				SelectedDocTypeIndex = 0;

				wddDocTypes1_SelectionChanged(null,null);
			}
			else
			{
				this.panelTools.Visible = false;
				this.Session.Remove( "parmAdminCatalogs_DocTypeId_string" );
				this.Session.Remove( "parmAdminCatalogs_CatalogId_string" );
			}
		}

		/// <summary>
		/// wddDocTypes1_SelectionChanged updates the UserControl based on the option selected.
		/// </summary>
		protected void wddDocTypes1_SelectionChanged(object sender, DropDownSelectionChangedEventArgs e)
		{
			// Stores the selected doctype id in session, or removes it when nothing is selected.
			if ( -1 != SelectedDocTypeIndex )
			{
				this.panelTools.Visible = true;

				this.Session.Add( "parmAdminCatalogs_DocTypeId_string", this.wddDocTypes1.SelectedValue );
			}
			else
			{
				this.panelTools.Visible = false;
				this.Session.Remove( "parmAdminCatalogs_DocTypeId_string" );
			}

			// ASP.NET raises postback change events after Load, so this recomputes the doctype
			// buttons for the newly chosen doctype using the same rules as OnLoad.
			if ( wddDocTypes1.Items.Count > 0 )
			{
				// You can't delete the current doctype if it has any documents or unprocessed scans
				DocType selDocType = new DocType();
				selDocType.LoadByPrimaryKey( new Guid( wddDocTypes1.SelectedValue ) );

				if ( selDocType.GetDocumentCountForDocType() == 0 && selDocType.PostScanDocumentCollectionByDocTypeId.Count == 0 )
				{
					// You can't delete the default doctype
					if ( selDocType.Id.Value != selDocType.UpToCatalogByCatalogId.DefaultDocTypeId.Value )
					{
						this.ibDeleteDocType.Visible = isAdminOrCatalogAdminForSelectedCatalog;
					}
				}

				this.ibRenameDocType.Visible = isAdminOrCatalogAdminForSelectedCatalog;

				// You don't need to set the default doctype if it is already the default doctype
				if ( selDocType.Id.Value != selDocType.UpToCatalogByCatalogId.DefaultDocTypeId.Value )
				{
					this.ibSetDefaultDocType.Visible = isAdminOrCatalogAdminForSelectedCatalog;
				}
			}
		}

		/// <summary>
		/// ibCreateCatalog_Click redirects to the create catalog page.
		/// </summary>
		protected void ibCreateCatalog_Click(object sender, ButtonEventArgs e)
		{
			// Response.Redirect with only a URL ends the current response, so nothing after it
			// runs; the other click handlers work the same way.
			Response.Redirect( "~/Admin/Catalogs/AdminCatalogCreate.aspx" );
		}

		/// <summary>
		/// ibCreateDocType_Click redirects to the create doctype page.
		/// </summary>
		protected void ibCreateDocType_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect( "~/Admin/Catalogs/AdminDocTypeCreate.aspx" );
		}

		/// <summary>
		/// ibRenameCatalog_Click redirects to the rename catalog page.
		/// </summary>
		protected void ibRenameCatalog_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect( "~/Admin/Catalogs/AdminCatalogRename.aspx" );
		}

		/// <summary>
		/// ibDeleteCatalog_Click redirects to the delete catalog page.
		/// </summary>
		protected void ibDeleteCatalog_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect( "~/Admin/Catalogs/AdminDeleteCatalog.aspx" );
		}

		/// <summary>
		/// ibRenameDocType_Click redirects to the rename doctype page.
		/// </summary>
		protected void ibRenameDocType_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect( "~/Admin/Catalogs/AdminDocTypeRename.aspx" );
		}

		/// <summary>
		/// ibDeleteDocType_Click redirects to the delete doctype page.
		/// </summary>
		protected void ibDeleteDocType_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect("~/Admin/Catalogs/AdminDeleteDocType.aspx");
		}

		/// <summary>
		/// ibSetDefaultDocType_Click redirects to the set default doctype page.
		/// </summary>
		protected void ibSetDefaultDocType_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect("~/Admin/Catalogs/AdminSetDefaultDocType.aspx");
		}

		/// <summary>
		/// ibBack_Click redirects to the main menu page.
		/// </summary>
		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect( "~/Admin/AdminMainMenu.aspx" );
		}

		/// <summary>
		/// Clears the same two session keys that the selection handlers and OnLoad write and
		/// remove.
		/// </summary>
		public override void RemoveSessionParms()
		{
			this.Session.Remove( "parmAdminCatalogs_DocTypeId_string" );
			this.Session.Remove( "parmAdminCatalogs_CatalogId_string" );
		}

		/// <summary>
		/// Returns true for every user, so only this page's own permission flags govern what is
		/// shown.
		/// </summary>
		public override bool IsCurrentUserDocTypeAdminForSelectedDocType()
		{
			return true; // This page handles its own checking.
		}

		/// <summary>
		/// Set once in OnInit; an administrator gets all catalogs in FillCatalogCombo.
		/// </summary>
		private bool isAdmin;
		private bool hasCatalogAdminPermission;
		private bool isAdminOrHasCatalogAdminPermission;

		private bool limitCatalogAdminCatalogAccessByCatalogMembership;

		/// <summary>
		/// Recomputed from the selected catalog on each request and in the catalog handler; it
		/// drives the per-catalog buttons and the doctype query.
		/// </summary>
		private bool isAdminOrCatalogAdminForSelectedCatalog;

		private User currentUser;

		/// <summary>
		/// Builds the link panel markup under a container, using a stack whose top is the element
		/// that new items are added to.
		/// </summary>
		private class NavItemBuilder
		{
			/// <summary>
			/// Counts the items added; the wrapper elements are created only when the first item is
			/// added, so a builder with no items adds nothing.
			/// </summary>
			private int itemsAdded = 0;
			private System.Collections.Generic.Stack<System.Web.UI.Control> _controlStack = new System.Collections.Generic.Stack<System.Web.UI.Control>();

			public NavItemBuilder(System.Web.UI.Control container)
			{
				_controlStack.Push(container);
			}

			public void AddNavItem(string navText, string navDescription, string navUrl, string imageSource)
			{
				// On the first call this pushes div.navContainer, adds an hr separator inside it,
				// then pushes div.navItemsContainer. The result is panel > navContainer > hr +
				// navItemsContainer > navItem…, and every later item goes straight into
				// navItemsContainer.
				if (itemsAdded == 0)
				{
					// Add nav container
					System.Web.UI.HtmlControls.HtmlGenericControl navContainer = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
					navContainer.Attributes["class"] = "navContainer";
					_controlStack.Peek().Controls.Add(navContainer);
					_controlStack.Push(navContainer);
				}

				if (itemsAdded == 0)
				{
					// Add separator
					System.Web.UI.HtmlControls.HtmlGenericControl hrSeparator = new System.Web.UI.HtmlControls.HtmlGenericControl("hr");
					hrSeparator.Attributes["class"] = "separator";
					hrSeparator.Attributes["style"] = "margin-bottom: 0px";
					_controlStack.Peek().Controls.Add(hrSeparator);
				}

				if (itemsAdded == 0)
				{
					// Add nav items container
					System.Web.UI.HtmlControls.HtmlGenericControl navItemsContainer = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
					navItemsContainer.Attributes["class"] = "navItemsContainer";
					_controlStack.Peek().Controls.Add(navItemsContainer);
					_controlStack.Push(navItemsContainer);
				}

				// Add default nav item layout components

				System.Web.UI.HtmlControls.HtmlGenericControl navItem = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
				navItem.Attributes["class"] = "navItem";
				// Each item is a div.navItem holding an icon link and a content block with the
				// text link and the description.
				_controlStack.Peek().Controls.Add(navItem);

				System.Web.UI.HtmlControls.HtmlGenericControl navIcon = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
				navIcon.Attributes["class"] = "navIcon";
				navItem.Controls.Add(navIcon);

				System.Web.UI.WebControls.HyperLink navLink = new System.Web.UI.WebControls.HyperLink();
				navLink.BorderWidth = System.Web.UI.WebControls.Unit.Point(0);
				navLink.NavigateUrl = navUrl;
				navLink.ToolTip = navText;
				navIcon.Controls.Add(navLink);

				System.Web.UI.HtmlControls.HtmlImage navImage = new System.Web.UI.HtmlControls.HtmlImage();
				navImage.Border = 0;
				// The icon is rendered at 64 by 64 pixels with no border, whatever size the image
				// file is.
				navImage.Height = 64;
				navImage.Width = 64;
				navImage.Src = imageSource;
				navLink.Controls.Add(navImage);

				System.Web.UI.HtmlControls.HtmlGenericControl navContent = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
				navContent.Attributes["class"] = "navContent";
				navItem.Controls.Add(navContent);

				System.Web.UI.HtmlControls.HtmlGenericControl linkDiv = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
				linkDiv.Attributes["class"] = "navLink";
				navContent.Controls.Add(linkDiv);

				System.Web.UI.WebControls.HyperLink navText2 = new System.Web.UI.WebControls.HyperLink();
				navText2.NavigateUrl = navUrl;
				// The link text is HTML-encoded, so any markup in the resource string is shown
				// literally.
				navText2.Text = System.Web.HttpUtility.HtmlEncode(navText);
				linkDiv.Controls.Add(navText2);

				System.Web.UI.HtmlControls.HtmlGenericControl navDesc = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
				navDesc.Attributes["class"] = "navDesc";
				// InnerHtml is given encoded text, so the description is shown as plain text and
				// not parsed as markup.
				navDesc.InnerHtml = System.Web.HttpUtility.HtmlEncode(navDescription);
				navContent.Controls.Add(navDesc);

				itemsAdded++;

				// Spacer
				System.Web.UI.LiteralControl lc = new System.Web.UI.LiteralControl("\r\n");
				// Puts a line break in the rendered HTML after each item, inside
				// navItemsContainer.
				_controlStack.Peek().Controls.Add(lc);
			}
		}
	}
}
