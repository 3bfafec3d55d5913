using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    // Base for pages that are the same for ANY catalog.
    public class AdminResultsFields : DocTypeAdminForAnyCatalogBasePage
    {
        protected wucAdminTop WucAdminTop1;
        protected Label Label1;
        protected Label Label7;
        protected Label labelCatalogName;
        protected HtmlTableRow trCatalogDescription;
        protected Label Label9;
        protected Label labelCatalogDescription;
        protected Label Label5;
        protected Label labelDocType;
        protected HtmlTableRow trDocTypeDescription;
        protected Label Label6;
        protected Label labelDocTypeDescription;
        protected Label Label3;
        protected ListBox lbAvailableFields;
        protected ImageButton ibAdd;
        protected ImageButton ibRemove;
        protected Label Label4;
        protected ListBox lbResultsFields;
        protected LinkButton lbAddSearchFields;
        protected ImageButton ibUp;
        protected ImageButton ibDown;
        protected Label Label2;
        protected WebImageButton ibApply;
        protected WebImageButton ibCancel;

        protected override void OnInit( EventArgs e )
        {
            base.OnInit( e );

            // Must have an editDocType.
            if ( _editDocTypeId == Guid.Empty )
            {
                RemoveSessionParms();
                Response.Redirect( "~/Admin/Catalogs/AdminDocTypes.aspx" );
            }

			// This runs on every request, postbacks included, before OnLoad builds the lists, so
			// the special fields exist as DocTypeField rows when the lists are loaded.
			DocTypeFieldCollection.AddSpecialSearchResultsFields( _editDocTypeId );
        }

        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );

            if ( !IsPostBack )
            {
                DocType editDocType = new DocType();
                editDocType.LoadByPrimaryKey( _editDocTypeId );

                labelCatalogName.Text = editDocType.UpToCatalogByCatalogId.Name;
                if ( !String.IsNullOrEmpty( editDocType.UpToCatalogByCatalogId.Description ) )
                {
                    labelCatalogDescription.Text = editDocType.UpToCatalogByCatalogId.Description;
                }
                else
                {
                    trCatalogDescription.Visible = false;
                }
                labelDocType.Text = editDocType.Name;
                if ( !String.IsNullOrEmpty( editDocType.Description ) )
                {
                    labelDocTypeDescription.Text = editDocType.Description;
                }
                else
                {
                    trDocTypeDescription.Visible = false;
                }

                LoadSearchResultsFieldsFromDB();
            }
        }

        /// <summary>
        /// Each field id appears in exactly one list. Any field already in the results list is left
        /// out of the available list, and both lists are cleared first so a reload never duplicates
        /// items.
        /// </summary>
        private void LoadSearchResultsFieldsFromDB()
        {
            // clear both lists
            lbAvailableFields.Items.Clear();
            lbResultsFields.Items.Clear();

            // load the DocTypeDefaultAdminSearchResultField records into the lbResultsFields list box in order
            DocTypeDefaultAdminSearchResultFieldCollection dtdasrfColl = new DocTypeDefaultAdminSearchResultFieldCollection();
            dtdasrfColl.LoadCustom( _editDocTypeId );
            foreach ( DocTypeDefaultAdminSearchResultField dtdaField in dtdasrfColl )
            {
                // Special fields are stored under a key name. When the localizer returns null for
                // a plain field, its stored name is shown instead.
                String displayName = DocTypeField.GetSpecialFieldLocalizedFromKey( dtdaField.UpToDocTypeFieldByDocTypeFieldId.Name ) ?? dtdaField.UpToDocTypeFieldByDocTypeFieldId.Name;
                // List values use the "N" Guid format (32 hex digits, no dashes), which the Guid
                // constructor parses back in the event handlers.
                lbResultsFields.Items.Add( new ListItem( displayName, dtdaField.DocTypeFieldId.Value.ToString( "N" ) ) );
            }

            // load all of the remaining DocTypeField records into the lbAvailableFields list box, an A-Z sort
            DocTypeFieldCollection dtfColl = new DocTypeFieldCollection();
			// Only standard, non line-item fields are offered as result columns.
			dtfColl.LoadByDocTypeIdAndFieldType( _editDocTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem );
            foreach ( DocTypeField dtf in dtfColl )
            {
                // if it is not already in the results list
                Boolean onResultsList = lbResultsFields.Items.Cast<ListItem>().Any( x => new Guid( x.Value ) == dtf.Id.Value );
                if ( !onResultsList )
                {
                    String displayName = DocTypeField.GetSpecialFieldLocalizedFromKey( dtf.Name ) ?? dtf.Name;
                    lbAvailableFields.Items.Add( new ListItem( displayName, dtf.Id.Value.ToString( "N" ) ) );
                }
			}
        }

        protected void ibAdd_Click( Object sender, ImageClickEventArgs e )
        {
            // add the next item that has scrolled off the display to the end of the list
            Int32 tailIndex = lbResultsFields.Items.Count;

            // move every selected item over from the available to the results lists
            for ( int index = lbAvailableFields.Items.Count - 1; index > -1; index-- )
            {
                ListItem li = lbAvailableFields.Items[ index ];
                if ( li.Selected )
                {
                    lbAvailableFields.Items.RemoveAt( index );
                    lbResultsFields.Items.Insert( tailIndex, li );

                    // Clearing Selected stops the moved item from appearing selected in its new
                    // list.
                    li.Selected = false;
                }
            }
        }

        protected void ibRemove_Click( Object sender, ImageClickEventArgs e )
        {
            // add the next item that has scrolled off the display to the end of the list
            Int32 tailIndex = lbAvailableFields.Items.Count;

            // move every selected item over from the results to the available lists
            for ( int index = lbResultsFields.Items.Count - 1; index > -1; index-- )
            {
                ListItem li = lbResultsFields.Items[ index ];
                if ( li.Selected )
                {
                    lbResultsFields.Items.RemoveAt( index );
                    lbAvailableFields.Items.Insert( tailIndex, li );

                    li.Selected = false;
                }
            }
        }

        protected void ibUp_Click( Object sender, ImageClickEventArgs e )
        {
            // Find the selected item.
            Int32 oldIndex = lbResultsFields.SelectedIndex;

            // Nothing to move if no selection
            if ( oldIndex == -1 || oldIndex == 0 )
            {
                return;
            }

            // Deselect all the select items.
            foreach ( ListItem li in lbResultsFields.Items )
            {
                li.Selected = false;
            }

            // Select the selected item.
            lbResultsFields.Items[ oldIndex ].Selected = true;

            // Move the selected item up one.
            ListItem selected = lbResultsFields.Items[ oldIndex ];
            lbResultsFields.Items.Remove( selected );
            lbResultsFields.Items.Insert( oldIndex - 1, selected );
        }

        protected void ibDown_Click( Object sender, ImageClickEventArgs e )
        {
            // Find the selected item.
            Int32 oldIndex = lbResultsFields.SelectedIndex;

            // Nothing to move if no selection.
            if ( oldIndex == -1 || lbResultsFields.Items.Count - 1 == oldIndex )
            {
                return;
            }

            // Deselect all the select items.
            foreach ( ListItem li in lbResultsFields.Items )
            {
                li.Selected = false;
            }

            // Select the selected item.
            lbResultsFields.Items[ oldIndex ].Selected = true;

            // Move the selected item down one.
            ListItem selected = lbResultsFields.Items[ oldIndex ];
            lbResultsFields.Items.Remove( selected );
            // After Remove, the list is one shorter, so oldIndex + 1 is at most Count and Insert
            // stays in range.
            lbResultsFields.Items.Insert( oldIndex + 1, selected );
        }

        protected void ibApply_Click( Object sender, ButtonEventArgs e )
        {
            // We need to update the DTDASRF records based on the lbResultsFields contents.
            List<Guid> lstSelectedDocTypeFieldIdsInOrderSelected = lbResultsFields.Items.Cast<ListItem>( ).Select( itm => new Guid( itm.Value ) ).ToList();

			DocTypeDefaultAdminSearchResultFieldCollection.UpdateFields( _editDocTypeId, lstSelectedDocTypeFieldIdsInOrderSelected );

            RemoveSessionParms();
            Response.Redirect( "~/Admin/Catalogs/AdminDocTypes.aspx" );
        }

        protected void ibCancel_Click( Object sender, ButtonEventArgs e )
        {
            RemoveSessionParms();
            Response.Redirect( "~/Admin/Catalogs/AdminDocTypes.aspx" );
        }

		/// <summary>
		/// This merges the doc type's saved search fields into the results list. Fields already
		/// there keep their place, and new ones are appended in load order.
		/// </summary>
		protected void lbAddSearchFields_Click( Object sender, EventArgs e )
		{
			// load the DefaultAdminSerahFields
			DocTypeDefaultAdminSearchFieldCollection dtdasf = new DocTypeDefaultAdminSearchFieldCollection();
			dtdasf.LoadCustom( _editDocTypeId );

			// get a reference to the lists
			ListBox selectedList = lbResultsFields;
			ListBox availableList = lbAvailableFields;

			// for each field returned, find it in the available cabinet fields lits.  If it exists move it to the selected list
			foreach ( DocTypeDefaultAdminSearchField dtf in dtdasf )
			{
				// look to see if this field is already in the available fields list.  If so, remove it
				ListItem li = availableList.Items.FindByValue( dtf.DocTypeFieldId.Value.ToString( "N" ) );
				if ( li != null )
				{
					availableList.Items.Remove( li );
				}

				// look to see if this field already exists in the selected list.  If so, do nothing
				// otherwise create the item and add it
				li = selectedList.Items.FindByValue( dtf.DocTypeFieldId.Value.ToString( "N" ) );
				if ( li == null )
				{
					// Unlike the initial load, this uses the raw field name, so special fields
					// added here show their key rather than the localized text.
					selectedList.Items.Add( new ListItem( dtf.UpToDocTypeFieldByDocTypeFieldId.Name, dtf.DocTypeFieldId.Value.ToString( "N" ) ) );
				}
			}
		}

        public override void RemoveSessionParms()
        {
            // Do nothing here since this page does not use any session variables.
        }
    }
}
