/*
 * Lists workflow actions in an admin grid, filtered by action type, free text and a hide-pre-built
 * checkbox, and, outside doc-type mode, also by catalog and document type. On the first request
 * OnLoad fills the dropdowns, restores earlier choices from Session and binds the grid. Later
 * selection, checkbox, filter and paging events call BindDataGrid, which reloads the shared
 * _workflowActions collection through LoadActions before binding. OnUnload writes the dropdown
 * values back to Session on every request, so the next first load starts where the last request
 * ended. Row buttons redirect to configured pages with the row's id, and ItemDataBound fills the
 * computed cells of each row.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Controls;
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	/// <summary>
	/// The host must set IsDocType and _editDocTypeId before OnLoad runs, since OnLoad, LoadActions
	/// and ItemDataBound all read them; with IsDocType true the list is limited to one document
	/// type and the catalog and doc type filters are hidden.
	/// </summary>
	public class wucWorkflowActions : System.Web.UI.UserControl
	{
		//*************************************************
		#region Controls
		//*************************************************

		protected Label Label1;
		protected HtmlTable tableLocation;
		protected Label Label5;
		protected Label labelCatalogName;
		protected HtmlTableRow trCatalogDescription;
		protected Label Label7;
		protected Label labelCatalogDescription;
		protected Label Label2;
		protected Label uxDocType;
		protected HtmlTableRow trDocTypeDescription;
		protected Label Label4;
		protected Label uxDocTypeDescription;
		protected Label labelType;
		protected DropDownList listType;
		protected Label labelCatalog;
		protected DropDownList listCatalog;
		protected Label labelDocType;
		protected DropDownList listDocType;
		protected HtmlGenericControl hrSeparator;
		protected DataGridWithPageInfo dgActions;
		protected WebImageButton ibAddAction;
		protected TextBox textFilter;
		protected WebImageButton ibFilter;
		protected HtmlGenericControl divClear;
		protected WebImageButton ibClear;
		protected CheckBox cbHidePreBuilt;
		protected WebImageButton ibBack;

		#endregion

		//*************************************************
		#region Public Properties
		//*************************************************

		public bool IsDocType { get; set; }
		/// <summary>
		/// Document type whose actions are listed when IsDocType is true; OnLoad loads it for the
		/// header labels, and it is passed to LoadCustom and HideFromDocType.
		/// </summary>
		public Guid _editDocTypeId { get; set; }
		/// <summary>
		/// Redirect targets for Back, Add, Details, Duplicate and Delete; the row commands add the
		/// action id to the last three as an id parameter.
		/// </summary>
		public string RedirectLocation { get; set; }
		public string DuplicateLocation { get; set; }
		public string DetailsLocation { get; set; }
		public string DeleteLocation { get; set; }

		#endregion

		//*************************************************
		#region Event Handlers

		//
		// Page Event Handlers
		//

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad( e );

			// setting a hidden field to handle the Enter key press submit button event
			this.Parent.Page.ClientScript.RegisterHiddenField( "__EVENTTARGET", ibFilter.UniqueID );

			// Dropdowns, labels and the grid are built only on the first request; on postbacks
			// they come back from view state and the event handlers rebind.
			if ( !IsPostBack )
			{
				//
				// display catalog and doc type names
				//

				if ( IsDocType )
				{
					// Loads the edited doc type so its name and its parent catalog's name and
					// description fill the location table.
					DocType d = new DocType();
					d.LoadByPrimaryKey( _editDocTypeId );

					labelCatalogName.Text = d.UpToCatalogByCatalogId.Name;

					if ( !string.IsNullOrEmpty( d.UpToCatalogByCatalogId.Description ) )
					{
						labelCatalogDescription.Text = d.UpToCatalogByCatalogId.Description;
					}
					else
					{
						// An empty description hides the whole row rather than showing a blank
						// value.
						trCatalogDescription.Visible = false;
					}

					uxDocType.Text = d.Name;

					if ( !string.IsNullOrEmpty( d.Description ) )
					{
						uxDocTypeDescription.Text = d.Description;
					}
					else
					{
						trDocTypeDescription.Visible = false;
					}
				}
				else
				{
					// Outside doc-type mode there is no single catalog or doc type to show, so the
					// location table is hidden.
					tableLocation.Visible = false;
				}

				//
				// pre-fill controls
				//

				if ( Session["SessionHidePreBuilt"] != null )
				{
					// cbHidePreBuilt_CheckedChanged stores bool.ToString(), "True" or "False",
					// which bool.Parse reads back.
					bool preBuiltFlag = bool.Parse( ( string ) Session["SessionHidePreBuilt"] );

					cbHidePreBuilt.Checked = preBuiltFlag;
				}

				if ( Session["SessionActionTextFilter"] != null )
				{
					string textFilter = ( string ) Session["SessionActionTextFilter"];

					if ( !string.IsNullOrEmpty( textFilter ) )
					{
						this.textFilter.Text = textFilter;
					}
				}

				//
				// display action types
				//
				WorkflowAction wa = new WorkflowAction();
				wa.AddActionTypes( IsDocType );

				foreach ( WorkflowAction.ActionType type in wa.TypesForUserAdditions )
				{
					// In doc-type mode types flagged DisplayInGlobalAdminScopeOnly are skipped; in
					// global mode every type from TypesForUserAdditions is listed.
					if ( ( IsDocType && !type.DisplayInGlobalAdminScopeOnly )
						|| !IsDocType
					)
					{
						listType.Items.Add( new ListItem( type.ActionDescription, type.Type ) );
					}
				}

				WorkflowRule.SortList( listType );

				// Inserted after sorting so the all-types entry stays at index 0, which
				// LoadActions treats as no type filter.
				listType.Items.Insert( 0, new ListItem( GetLocalResourceObject("SR_AllTypes").ToString(), Guid.Empty.ToString("N") ) );

				if ( listType.Items.Count >= 1 )
				{
					listType.SelectedIndex = 0;

					if ( Session["SessionActionType"] != null )
					{
						// The saved type is restored only if it is still in the list; otherwise
						// the all-types entry stays selected.
						ListItem li = listType.Items.FindByValue( ( string ) Session["SessionActionType"] );

						if ( li != null )
						{
							listType.SelectedValue = li.Value;
						}
					}
				}

				// show catalog/doc type filters
				if ( IsDocType )
				{
					labelCatalog.Visible = false;
					labelDocType.Visible = false;
					listCatalog.Visible = false;
					listDocType.Visible = false;
					hrSeparator.Visible = false;
				}
				else
				{
					//
					// load catalog dropdown
					//

					listCatalog.Items.Add( new ListItem( GetLocalResourceObject("SR_GlobalOnly").ToString(), "IdGlobal" ) );
					// Index 0 is global only and index 1 is all catalogs; real catalogs start at
					// index 2, which is why LoadActions and listCatalog_SelectedIndexChanged test
					// indexes 0 and 1.
					listCatalog.Items.Add( new ListItem( GetLocalResourceObject("SR_AllCatalogs").ToString(), Guid.Empty.ToString("N") ) );

					CatalogCollection cc = new CatalogCollection();
					cc.LoadAll();

					foreach ( Catalog c in cc )
					{
						listCatalog.Items.Add( new ListItem( c.Name, c.Id.Value.ToString("N") ) );
					}

					if ( listCatalog.Items.Count >= 2 ) // at least LOTS available
					{
						// Defaults to the first real catalog; a saved Session value overrides it
						// when it matches an item.
						listCatalog.SelectedIndex = 2; // first LOTS item available

						if ( Session["SessionCatalog"] != null )
						{
							ListItem li = listCatalog.Items.FindByValue( ( string ) Session["SessionCatalog"] );

							if ( li != null )
							{
								listCatalog.SelectedValue = li.Value;
							}
						}
					}

					// fill doc type if catalog specified
					if ( listCatalog.SelectedIndex > 1 )
					{
						// fill doc types
						FillDocTypeList();
					}
					else
					{
						// With global only or all catalogs selected there is no doc type to pick,
						// so that filter is hidden.
						labelDocType.Visible = false;
						listDocType.Visible = false;
					}
				}

				//
				// load data grid
				//

				BindDataGrid( false );
			}

			//
			// show link to clear search button, do every postback
			//

			divClear.Visible = !string.IsNullOrEmpty( textFilter.Text.Trim() );
		}

		protected override void OnUnload(EventArgs e)
		{
			// Runs at the end of every request, so these keys hold the last rendered selection for
			// OnLoad and FillDocTypeList to restore on the next first load.
			Session.Add( "SessionActionType", listType.SelectedValue );
			Session.Add( "SessionCatalog", listCatalog.SelectedValue );
			Session.Add( "SessionDocType", listDocType.SelectedValue );

			base.OnUnload( e );
		}

		//
		// utility functions
		//

		protected void LoadActions()
        {
            // Uses the text box value, not the Session copy, so an unsubmitted edit in the box
            // also filters.
            string textFilter = this.textFilter.Text.Trim();
            bool hidePreBuilt = this.cbHidePreBuilt.Checked;

            // Chooses the LoadCustom arguments from the dropdown indexes: a catalog id or doc type
            // id (or null), three flags, a type value or null, then the text filter and
            // hidePreBuilt.
            if (IsDocType)
            {
                // In doc-type mode the catalog and doc type lists are ignored and _editDocTypeId
                // is always the doc type passed.
                if (this.listType.SelectedIndex == 0) // all types
                {
                    _workflowActions.LoadCustom(null, this._editDocTypeId, false, false, true, null, textFilter, hidePreBuilt);
                }
                else
                {
                    _workflowActions.LoadCustom(null, this._editDocTypeId, false, false, true, this.listType.SelectedValue, textFilter, hidePreBuilt);
                }
            }
            else
            {
                if (this.listType.SelectedIndex == 0) // all types
                {
                    if (this.listCatalog.SelectedIndex == 0) // global only 
                    {
                        _workflowActions.LoadCustom(null, null, false, true, false, null, textFilter, hidePreBuilt);
                    }
                    else if (this.listCatalog.SelectedIndex == 1) // all catalogs 
                    {
                        _workflowActions.LoadCustom(null, null, true, false, false, null, textFilter, hidePreBuilt);
                    }
                    else
                    {
                        if (this.listDocType.SelectedIndex == 0) // all doc types
                        {
                            // A real catalog with all doc types passes only the catalog id, parsed
                            // from the 32-digit "N" format value OnLoad gave the item.
                            _workflowActions.LoadCustom(new Guid(listCatalog.SelectedValue), null, false, false, false, null, textFilter, hidePreBuilt);
                        }
                        else
                        {
                            // A specific doc type passes only that doc type's id, with the catalog
                            // left null.
                            _workflowActions.LoadCustom(null, new Guid(listDocType.SelectedValue), false, false, false, null, textFilter, hidePreBuilt);
                        }
                    }
                }
                else
                {
                    // Same catalog and doc type branches as above, but with the selected type
                    // value passed as the type filter.
                    if (this.listCatalog.SelectedIndex == 0) // global only 
                    {
                        _workflowActions.LoadCustom(null, null, false, true, false, listType.SelectedValue, textFilter, hidePreBuilt);
                    }
                    else if (this.listCatalog.SelectedIndex == 1) // all catalogs 
                    {
                        _workflowActions.LoadCustom(null, null, false, false, false, listType.SelectedValue, textFilter, hidePreBuilt);
                    }
                    else
                    {
                        if (this.listDocType.SelectedIndex == 0) // all doc types
                        {
                            _workflowActions.LoadCustom(new Guid(listCatalog.SelectedValue), null, false, false, false, listType.SelectedValue, textFilter, hidePreBuilt);
                        }
                        else
                        {
                            _workflowActions.LoadCustom(null, new Guid(listDocType.SelectedValue), false, false, false, listType.SelectedValue, textFilter, hidePreBuilt);
                        }
                    }
                }
            }
        }

		/// <summary>
		/// Rebuilds the doc type dropdown for the selected catalog and picks a default, restoring
		/// the Session choice on the first request.
		/// </summary>
		protected void FillDocTypeList()
		{
			// Cleared first because listCatalog_SelectedIndexChanged calls this again on each
			// catalog change.
			listDocType.Items.Clear();

			listDocType.Items.Add( new ListItem( GetLocalResourceObject("SR_AllDocumentTypes").ToString(), Guid.Empty.ToString("N") ) );

			DocTypeCollection dtc = new DocTypeCollection();

			// For global only or all catalogs nothing is loaded, leaving just the all-doc-types
			// entry.
			if ( listCatalog.SelectedIndex > 1 )
			{
				dtc.LoadByCatalogId( new Guid ( listCatalog.SelectedValue ) );
			}

			foreach ( DocType dt in dtc )
			{
				listDocType.Items.Add( new ListItem( dt.Name, dt.Id.Value.ToString("N") ) );
			}

			if ( listDocType.Items.Count >= 1 )
			{
				// Preselects the first real doc type; a catalog with three doc types gives four
				// items, and index 1 is the first of them.
				listDocType.SelectedIndex = 1; // first item available

				// Session is consulted only on the first request; after a catalog change on
				// postback the first doc type stays selected.
				if ( !IsPostBack && Session["SessionDocType"] != null )
				{
					ListItem li = listDocType.Items.FindByValue( ( string ) Session["SessionDocType"] );

					if ( li != null )
					{
						listDocType.SelectedValue = li.Value;
					}
				}
			}
		}

		//
		// other UI event handlers
		//

		protected void listCatalog_SelectedIndexChanged( object sender, EventArgs e )
		{
			// Indexes 0 and 1 are the fixed global only and all catalogs entries, for which
			// LoadActions ignores the doc type list.
			if ( listCatalog.SelectedIndex == 0 // global only
				|| listCatalog.SelectedIndex == 1 // all catalogs
			) 
			{
				// hide doc type
				labelDocType.Visible = false;
				listDocType.Visible = false;
			}
			else
			{
				//
				// show and refresh doc types
				//

				labelDocType.Visible = true;
				listDocType.Visible = true;

				FillDocTypeList();
			}

			// A new filter changes the result set, so paging restarts at the first page.
			BindDataGrid( true );
		}

		protected void listDocType_SelectedIndexChanged( object sender, EventArgs e )
		{
			BindDataGrid( true );
		}

		protected void listType_SelectedIndexChanged( object sender, EventArgs e )
		{
			BindDataGrid( true );
		}

		protected void cbHidePreBuilt_CheckedChanged( object sender, EventArgs e )
		{
			// Stored as a string so OnLoad can restore the checkbox with bool.Parse.
			Session.Add( "SessionHidePreBuilt", cbHidePreBuilt.Checked.ToString() );

			BindDataGrid( true );
		}

		protected void dgActions_PageIndexChanged( object sender, DataGridPageChangedEventArgs e )
		{
			// Saved before binding because BindDataGrid(false) reads the page back from this key.
			Session.Add( "SessionActionPageNo", e.NewPageIndex );

			BindDataGrid( false );
		}

		//
		// DataGrid Handlers
		//

		private WorkflowActionCollection _workflowActions = new WorkflowActionCollection();

		protected void ibAddAction_Click( object sender, ButtonEventArgs e )
		{
			Response.Redirect( DetailsLocation );
		}

		protected void ibBack_Click( object sender, ButtonEventArgs e )
		{
			Response.Redirect( RedirectLocation );
		}

		protected void ibFilter_Click( object sender, ButtonEventArgs e )
		{
			// Saved so OnLoad refills the filter box on the next first load.
			Session.Add( "SessionActionTextFilter", textFilter.Text.Trim() );

			BindDataGrid( true );
		}

		protected void ibClear_Click(object sender, ButtonEventArgs e)
		{
			// An empty filter is stored as an empty string, which OnLoad skips when restoring.
			textFilter.Text = "";
			Session.Add("SessionActionTextFilter", textFilter.Text.Trim());

			divClear.Visible = false;

			BindDataGrid( true );
		}

		//
		// DataGrid Handlers
		//
        private int colIdIndex = -1;
        /// <summary>
        /// Column positions set by BindDataGrid when it adds columns; -1 means not yet added on
        /// this instance, and ItemDataBound skips any cell whose index is still -1.
        /// </summary>
        private int colTypeIndex = -1;
        private int colCatalogIndex = -1;
        private int colDocTypeIndex = -1;
        private int colDetailsIndex = -1;

		protected void dgActions_ItemCommand( object source, DataGridCommandEventArgs e )
		{
			// Only data rows carry a data key; header, footer and pager rows are ignored.
			if ( e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.SelectedItem )
			{
				// DataKeys come from DataKeyField "Id" set in BindDataGrid, formatted as 32 hex
				// digits without dashes.
				string sId = string.Format( "{0:N}", dgActions.DataKeys[e.Item.ItemIndex] );

				UrlParams go = null;
				int index = e.Item.ItemIndex;

				switch( e.CommandName )
				{
					case "Details":
						go = new UrlParams( DetailsLocation );
						go["id"] = sId;
						// Response.Redirect(string) ends the response, so the BindDataGrid call
						// after the switch is reached only for other command names.
						Response.Redirect( go.Url );
						break;

					case "Duplicate":
						go = new UrlParams( DuplicateLocation );
						go["id"] = sId;
						Response.Redirect( go.Url );
						break;

					case "Delete":
						go = new UrlParams( DeleteLocation );
						go["id"] = sId;
						Response.Redirect( go.Url );
						break;
				}

				BindDataGrid( false );
			}
		}

		protected void dgActions_ItemDataBound( object sender, DataGridItemEventArgs e )
		{
			if ( e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.SelectedItem )
			{
				WorkflowAction workflowAction = new WorkflowAction();
				WorkflowAction.ActionType actionType;

				if ( colIdIndex > -1 )
				{
					Guid id;

					try
					{
						// The id is read back from the hidden Id column; unparsable text or an
						// unknown record returns, leaving the row's computed cells unfilled.
						id = new Guid( e.Item.Cells[colIdIndex].Text );
					}
					catch
					{
						return;
					}

					if ( !workflowAction.LoadByPrimaryKey( id ) )
					{
						return;
					}
				}

				//
				// allow some configuration for locked action
				// - replace Details -> View and no Delete actions
				// - do not expose actions up to catalog or global
				// 
				if ( workflowAction.HideFromDocType( _editDocTypeId, IsDocType ) )
				{
					// Actions hidden from this doc type get a view icon instead of the edit icon
					// and lose their Delete button.
					ImageButton ibDetails = e.Item.FindControl( "ibDetails" ) as ImageButton;

					if ( ibDetails != null )
					{
						ibDetails.ImageUrl = "~/Classic/images/view.png";
					}

					ImageButton ibDelete = e.Item.FindControl( "ibDelete" ) as ImageButton;

					if ( ibDelete != null )
					{
						ibDelete.Visible = false;
					}

					// In doc-type mode Duplicate is also hidden, unless the action's scope is Any
					// or DocType.
					if ( IsDocType
						&& workflowAction.ActiveActionType.ScopeType != WorkflowRule.ScopeType.Any
						&& workflowAction.ActiveActionType.ScopeType != WorkflowRule.ScopeType.DocType
					)
					{
						ImageButton ibDuplicate = e.Item.FindControl( "ibDuplicate" ) as ImageButton;

						if ( ibDuplicate != null )
						{
							ibDuplicate.Visible = false;
						}
					}
				}

                // The Type column's bound value is replaced by the readable description of that
                // type.
                actionType = workflowAction.GetActionType(workflowAction.Type);

				if ( colTypeIndex > -1 )
				{
					e.Item.Cells[colTypeIndex].Text = actionType.ActionDescription;
				}

				if ( colCatalogIndex > -1 )
				{
					// The catalog name comes from the action's own catalog, else from its doc
					// type's catalog; an action with neither shows a dash.
					if ( workflowAction.CatalogId != null )
					{
						e.Item.Cells[colCatalogIndex].Text = workflowAction.UpToCatalogByCatalogId.Name;
					}
					else if ( workflowAction.DocTypeId != null )
					{
						e.Item.Cells[colCatalogIndex].Text = workflowAction.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
					}
					else
					{
						e.Item.Cells[colCatalogIndex].Text = "&ndash;"; // Global Only
					}
				}

				if ( colDocTypeIndex > -1 )
				{
					if ( workflowAction.DocTypeId != null )
					{
						e.Item.Cells[colDocTypeIndex].Text = workflowAction.UpToDocTypeByDocTypeId.Name;
					}
					else
					{
						e.Item.Cells[colDocTypeIndex].Text = "&ndash;"; // Global Only
					}
				}

				if ( colDetailsIndex > -1 )
				{
					workflowAction.ActiveActionType.RenderAbstractDetails( e.Item.Cells[colDetailsIndex], IsDocType );
				}
			}
		}

		/// <summary>
		/// Reloads the actions, sets the page, adds grid columns once per instance, then binds;
		/// resetPage true goes to page 0, false restores the saved page.
		/// </summary>
		private void BindDataGrid( bool resetPage )
		{
			LoadActions();

			if ( resetPage )
			{
				dgActions.CurrentPageIndex = 0;
			}
			else
			{
				// The saved page and the item count go to SetPageFromSession, and the returned
				// page is saved back to Session.
				Session.Add( "SessionActionPageNo", dgActions.SetPageFromSession( Session["SessionActionPageNo"], _workflowActions.Count ) );
			}

			// Columns are added only on the first bind of this instance, which also fills the
			// column index fields.
			if ( colIdIndex == -1 )
			{
				BoundColumn bc = new BoundColumn();
				bc.DataField = "Id";
				bc.Visible = false;
				dgActions.Columns.Add( bc );
				// IndexOf records the real position, which also counts any columns declared in the
				// grid markup.
				colIdIndex = dgActions.Columns.IndexOf( bc );

				TemplateColumn tc;

				// The catalog and doc type columns exist only outside doc-type mode; inside it
				// their indexes stay -1 and ItemDataBound skips them.
				if ( !IsDocType )
				{
					tc = new TemplateColumn();
					tc.HeaderText = GetLocalResourceObject("SR_Catalog").ToString();
					dgActions.Columns.Add( tc );
					colCatalogIndex = dgActions.Columns.IndexOf( tc );

					tc = new TemplateColumn();
					tc.HeaderText = GetLocalResourceObject("SR_DocType").ToString();
					dgActions.Columns.Add( tc );
					colDocTypeIndex = dgActions.Columns.IndexOf( tc );
				}

				bc = new BoundColumn();
				bc.DataField = "Type";
				bc.HeaderText = GetLocalResourceObject("SR_Type").ToString();
				bc.SortExpression = bc.DataField;
				bc.ItemStyle.Font.Bold = true;
				dgActions.Columns.Add( bc );
				colTypeIndex = dgActions.Columns.IndexOf( bc );

				bc = new BoundColumn();
				bc.DataField = "Name";
				bc.HeaderText = GetLocalResourceObject("SR_Name").ToString();
				bc.SortExpression = bc.DataField;
				dgActions.Columns.Add( bc );

				tc = new TemplateColumn();
				tc.HeaderText = GetLocalResourceObject("SR_Details").ToString();
				dgActions.Columns.Add( tc );
				colDetailsIndex = dgActions.Columns.IndexOf( tc );

				// Makes each row's Id available in DataKeys for dgActions_ItemCommand.
				dgActions.DataKeyField = "Id";
			}

			dgActions.DataSource = _workflowActions;
			dgActions.DataBind( _workflowActions.Count );
		}

		#endregion
	}
}
