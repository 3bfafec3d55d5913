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
    public class AdminSearchFields : DocTypeAdminForAnyCatalogBasePage
    {
        protected wucAdminTop WucAdminTop1;
        protected Label Label6;
        protected Label Label7;
        protected Label labelCatalogName;
        protected HtmlTableRow trCatalogDescription;
        protected Label Label9;
        protected Label labelCatalogDescription;
        protected Label Label5;
        protected Label labelDocType;
        protected HtmlTableRow trDocTypeDescription;
        protected Label Label1;
        protected Label labelDocTypeDescription;
        protected Label Label3;
        protected ListBox lbAvailableFields;
        protected ImageButton ibAdd;
        protected ImageButton ibRemove;
        protected Label Label4;
        protected ListBox lbSearchFields;
        protected LinkButton lbAddTemplateFields;
        protected ImageButton ibUp;
        protected ImageButton ibDown;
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

                LoadSearchFieldsFromDB();
            }
        }

        /// <summary>
        /// This keeps the same rule as the results page: each field id sits in exactly one of the
        /// two lists.
        /// </summary>
        private void LoadSearchFieldsFromDB()
        {
            // clear both lists
            lbAvailableFields.Items.Clear();
            lbSearchFields.Items.Clear();

            // load the DocTypeDefaultAdminSearchField records into the lbSearchFields list box in order
            DocTypeDefaultAdminSearchFieldCollection dtdasfColl = new DocTypeDefaultAdminSearchFieldCollection();
            dtdasfColl.LoadCustom( _editDocTypeId );
            foreach ( DocTypeDefaultAdminSearchField dtdaField in dtdasfColl )
            {
                lbSearchFields.Items.Add( new ListItem( dtdaField.UpToDocTypeFieldByDocTypeFieldId.Name,
                                                        dtdaField.DocTypeFieldId.Value.ToString( "N" ) ) );
            }

            // load all of the remaining DocTypeField records into the lbAvailableFields list box, an A-Z sort
            DocTypeFieldCollection dtfColl = new DocTypeFieldCollection();
			// Search fields include table fields as well as standard ones, unlike the results
			// page, but still exclude line-item fields.
			dtfColl.LoadByDocTypeIdAndFieldType( _editDocTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem );
            foreach ( DocTypeField dtf in dtfColl )
            {
                // if it is not already in the search list
                Boolean onSearchList = lbSearchFields.Items.Cast<ListItem>().Any( x => new Guid( x.Value ) == dtf.Id.Value );
                if ( !onSearchList )
                {
                    lbAvailableFields.Items.Add( new ListItem( dtf.Name, dtf.Id.Value.ToString( "N" ) ) );
                }
            }
        }

        protected void ibAdd_Click( Object sender, ImageClickEventArgs e )
        {
            // add the next item that has scrolled off the display to the end of the list
            Int32 tailIndex = lbSearchFields.Items.Count;
        
            // move every selected item over from the available to the search lists
            for ( int index = lbAvailableFields.Items.Count - 1; index > -1; index-- )
            {
                ListItem li = lbAvailableFields.Items[ index ];
                if ( li.Selected )
                {
                    lbAvailableFields.Items.RemoveAt( index );
                    lbSearchFields.Items.Insert( tailIndex, li );

                    li.Selected = false;
                }
            }
        }

        protected void ibRemove_Click( Object sender, ImageClickEventArgs e )
        {
            // add the next item that has scrolled off the display to the end of the list
            Int32 tailIndex = lbAvailableFields.Items.Count;

            // move every selected item over from the search to the available lists
            for ( int index = lbSearchFields.Items.Count - 1; index > -1; index-- )
            {
                ListItem li = lbSearchFields.Items[ index ];
                if ( li.Selected )
                {
                    lbSearchFields.Items.RemoveAt( index );
                    lbAvailableFields.Items.Insert( tailIndex, li );

                    li.Selected = false;
                }
            }
        }

        protected void ibUp_Click( Object sender, ImageClickEventArgs e )
        {
            // Find the selected item.
            Int32 oldIndex = lbSearchFields.SelectedIndex;

            // Nothing to move if no selection
            if ( oldIndex == -1 || oldIndex == 0 )
            {
                return;
            }

            // Deselect all the select items.
            foreach ( ListItem li in lbSearchFields.Items )
            {
                li.Selected = false;
            }

            // Select the selected item.
            lbSearchFields.Items[ oldIndex ].Selected = true;

            // Move the selected item up one.
            ListItem selected = lbSearchFields.Items[ oldIndex ];
            lbSearchFields.Items.Remove( selected );
            lbSearchFields.Items.Insert( oldIndex - 1, selected );
        }

        protected void ibDown_Click( Object sender, ImageClickEventArgs e )
        {
            // Find the selected item.
            Int32 oldIndex = lbSearchFields.SelectedIndex;

            // Nothing to move if no selection.
            if ( oldIndex == -1 || lbSearchFields.Items.Count - 1 == oldIndex )
            {
                return;
            }

            // Deselect all the select items.
            foreach ( ListItem li in lbSearchFields.Items )
            {
                li.Selected = false;
            }

            // Select the selected item.
            lbSearchFields.Items[ oldIndex ].Selected = true;

            // Move the selected item down one.
            ListItem selected = lbSearchFields.Items[ oldIndex ];
            lbSearchFields.Items.Remove( selected );
            lbSearchFields.Items.Insert( oldIndex + 1, selected );
        }

        protected void ibApply_Click( Object sender, ButtonEventArgs e )
        {
            // We need to update the DTDASF records based on the lbSearchFields contents.
            List<Guid> lstSelectedDocTypeFieldIdsInOrderSelected = lbSearchFields.Items.Cast<ListItem>().Select(itm => new Guid(itm.Value)).ToList();
			Dravobex.ContentCentral.BusinessObjects.DocTypeDefaultAdminSearchFieldCollection.UpdateFields(_editDocTypeId, lstSelectedDocTypeFieldIdsInOrderSelected);


            RemoveSessionParms();
            Response.Redirect( "~/Admin/Catalogs/AdminDocTypes.aspx" );
        }

        protected void ibCancel_Click( Object sender, ButtonEventArgs e )
        {
            RemoveSessionParms();
            Response.Redirect( "~/Admin/Catalogs/AdminDocTypes.aspx" );
        }

		/// <summary>
		/// This appends the doc type's capture fields in their capture order. Fields already in the
		/// search list keep their position, and nothing is removed from that list.
		/// </summary>
		protected void lbAddTemplateFields_Click( Object sender, EventArgs e )
		{
			// load the CaptureFields
			DocTypeFieldCollection dtfColl = new DocTypeFieldCollection();
			dtfColl.LoadCaptureFieldsInOrder( _editDocTypeId );

			// get a reference to the lists
			ListBox selectedList = lbSearchFields;
			ListBox availableList = lbAvailableFields;

			// for each field returned, find it in the available cabinet fields lits.  If it exists move it to the selected list
			foreach ( DocTypeField dtf in dtfColl )
			{
				// look to see if this field is already in the available fields list.  If so, remove it
				ListItem li = availableList.Items.FindByValue( dtf.Id.Value.ToString( "N" ) );
				if ( li != null )
				{
					// The field is removed from the available list first, so it never shows in
					// both lists.
					availableList.Items.Remove( li );
				}

				// look to see if this field already exists in the selected list.  If so, do nothing
				// otherwise create the item and add it
				li = selectedList.Items.FindByValue( dtf.Id.Value.ToString( "N" ) );
				if ( li == null )
				{
					selectedList.Items.Add( new ListItem( dtf.Name, dtf.Id.Value.ToString( "N" ) ) );
				}
			}
		}

        public override void RemoveSessionParms()
        {
            // Do nothing here since this page does not use any session variables.
        }
    }
}
