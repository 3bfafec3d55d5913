/*
 * Lets an admin choose fields from the master column list, put them in order, and add them as
 * system columns to every user's grid layouts. On the first request, it lists every field open to
 * user access and sets the starting order to 100. The add and remove buttons move selected items
 * between the two list boxes, and up and down move a single item within the target list. Apply
 * loops over all users and every grid type except "All". If LoadByGridType returns false, it first
 * fills that grid with the master columns for the type. It then adds each chosen field not already
 * present, with consecutive orders from the start value, and saves once per user per grid.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using System.Xml.Serialization;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using static Dravobex.ContentCentral.BusinessObjects.SystemField;
using Dravobex.ContentCentral.WebUI.Controls;
using Dravobex.NetExt;
using EntitySpaces.Core;

using Infragistics;
using Infragistics.Web.UI.LayoutControls;
using Infragistics.Web.UI.GridControls;
using Infragistics.Web.UI.EditorControls;


#endregion using

namespace Dravobex.ContentCentral.WebUI.Admin
{
    /// <summary>
    /// Admin page for add system fields to users
    /// </summary>
    public class AdminUpdateUserSystemFields : AdminBasePage
    {
        #region Web Custom Controls

        protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;
        protected wucAdminTop    WucAdminTop1;

        #endregion Web Custom Controls

        #region Web Controls

        protected System.Web.UI.WebControls.Label          labelHeader;
        protected System.Web.UI.WebControls.Label          Label2;
        protected System.Web.UI.WebControls.ListBox        lbAvailableFields;
        protected System.Web.UI.WebControls.ImageButton    ibAdd;
        protected System.Web.UI.WebControls.ImageButton    ibRemove;
        protected System.Web.UI.WebControls.Label          Label4;
        protected System.Web.UI.WebControls.ListBox        lbFieldsToAddFields;
        protected System.Web.UI.WebControls.ImageButton    ibUp;
        protected System.Web.UI.WebControls.ImageButton    ibDown;
        protected System.Web.UI.WebControls.Label          labelFieldOrderStart;
        protected Infragistics.Web.UI.EditorControls.WebNumericEditor wneFieldOrderStart;
        protected System.Web.UI.WebControls.Label          labelNote;

        protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

        protected System.Web.UI.WebControls.Label labelPleaseWait;

        #endregion Web Controls

        #region Event Handlers

        ////////////////////////////////////////////////////////////////////////////////
        protected override void OnInit
        (
            EventArgs e
        )
        {
            this.PagePermissionType = AdminPermission.PermissionType.SystemFields;

            base.OnInit(e);
        }
        ////////////////////////////////////////////////////////////////////////////////
        protected override void OnLoad
        (
            EventArgs e
        )
        {
            base.OnLoad(e);

            if( IsPostBack == false )
            {
                // The start value places the new system fields after any default columns, which
                // are numbered from 0.
                wneFieldOrderStart.ValueInt = 100;

                LoadEnabledSystemFields();
            }
        }
        ////////////////////////////////////////////////////////////////////////////////
        private void LoadEnabledSystemFields()
        {
            // The SortedList orders entries by column key, not by header text. The ContainsKey
            // check keeps the first header for a repeated key and avoids the exception Add throws
            // on a duplicate key.
            SortedList itemsList = new SortedList();

            foreach( var columnInfo in MasterColumnInfo.Items )
            {
                // A column is left out only when AllowUserAccess is false.
                if( ( columnInfo.AllowUserAccess != false ) &&
                    ( itemsList.ContainsKey( columnInfo.Key ) == false ) )
                {
                    itemsList.Add( columnInfo.Key, columnInfo.LocalizedHeader );
                }
            }

            lbAvailableFields.Items.Clear();
            lbAvailableFields.DataSource = itemsList;
            // Binding a SortedList enumerates DictionaryEntry values, so "Value" supplies the
            // header text and "Key" supplies the column key.
            lbAvailableFields.DataTextField  = "Value";
            lbAvailableFields.DataValueField = "Key";
            lbAvailableFields.DataBind( );
        }

        ////////////////////////////////////////////////////////////////////////////////
        protected void ibAdd_Click( object sender, System.Web.UI.ImageClickEventArgs e )
        {
            // Walking backwards keeps RemoveAt from shifting items that have not been visited yet.
            // Inserting each item at the same fixed position keeps the original order. For
            // example, with A and C selected in [A,B,C] and an empty target, C goes in at 0 and
            // then A goes in at 0, giving [A,C].
            int count = lbFieldsToAddFields.Items.Count;

            for( int i = lbAvailableFields.Items.Count - 1; i > -1; i-- )
            {
                System.Web.UI.WebControls.ListItem item = lbAvailableFields.Items[ i ];

                if( item.Selected == true )
                {
                    lbAvailableFields.Items.RemoveAt( i );
                    lbFieldsToAddFields.Items.Insert( count, item );
                    item.Selected = false;
                }
            }
        }

        ////////////////////////////////////////////////////////////////////////////////
        protected void ibRemove_Click( object sender, System.Web.UI.ImageClickEventArgs e )
        {
            // Works the same way as ibAdd_Click in the other direction: items returned in one
            // click keep their order and follow the existing available items.
            int count = lbAvailableFields.Items.Count;

            for( int i = lbFieldsToAddFields.Items.Count - 1; i > -1; i-- )
            {
                System.Web.UI.WebControls.ListItem item = lbFieldsToAddFields.Items[ i ];

                if( item.Selected == true )
                {
                    lbFieldsToAddFields.Items.RemoveAt( i );
                    lbAvailableFields.Items.Insert( count, item );
                    item.Selected = false;
                }
            }
        }

        protected void ibUp_Click( object sender, System.Web.UI.ImageClickEventArgs e )
        {
            // SelectedIndex is the first selected item, or -1 when nothing is selected. Index 0 is
            // already at the top. When several items are selected, only the first moves and the
            // others are deselected.
            int index = lbFieldsToAddFields.SelectedIndex;

            if( index < 1 )
            {
                return;
            }

            foreach( ListItem item in lbFieldsToAddFields.Items )
            {
                item.Selected = false;
            }

            // The same ListItem object is moved below, so it stays selected after the remove and
            // insert.
            lbFieldsToAddFields.Items[ index ].Selected = true;

            ListItem selected = lbFieldsToAddFields.Items[ index ];
            lbFieldsToAddFields.Items.Remove( selected );
            lbFieldsToAddFields.Items.Insert( index - 1, selected );
        }

        protected void ibDown_Click( object sender, System.Web.UI.ImageClickEventArgs e )
        {
            int index = lbFieldsToAddFields.SelectedIndex;

            // Nothing happens when no item is selected or when the selected item is already last.
            if( index < 0 || index >= lbFieldsToAddFields.Items.Count - 1 )
            {
                return;
            }

            foreach( ListItem item in lbFieldsToAddFields.Items )
            {
                item.Selected = false;
            }

            lbFieldsToAddFields.Items[ index ].Selected = true;

            ListItem selected = lbFieldsToAddFields.Items[ index ];
            lbFieldsToAddFields.Items.Remove( selected );
            lbFieldsToAddFields.Items.Insert( index + 1, selected );
        }

        protected void ibApply_Click( object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e )
        {
            // Every user is processed, with one load and one save for each grid type.
            UserCollection users = new UserCollection();

            users.LoadAll();

            foreach( User user1 in users )
            {
                foreach( TypeOfGrid typeOfGrid in System.Enum.GetValues( typeof( TypeOfGrid ) ) )
                {
                    // "All" is matched by name, so it gets no grid-fields of its own.
                    if( typeOfGrid.ToString() != "All" )
                    {
                        GridResultsFieldCollection gridResultsFieldCollection = new GridResultsFieldCollection();

                        // IF NO FIELDS ARE SELECTED, THEN ADD ALL FOR THAT GRID (USER)
                        if( gridResultsFieldCollection.LoadByGridType( user1.Id.Value, typeOfGrid, true ) == false )
                        {
                            ColumnInfoCollection list = GetMasterGridColumnInfoByGridType( typeOfGrid );
                            // Default columns are numbered 0, 1, 2 and so on. With the default
                            // start of 100, the system fields follow them as long as a grid has
                            // fewer than 100 default columns.
                            int gridResultsFieldOrder = 0;

                            foreach( ColumnInfo info in list.Items )
                            {
                                GridResultsField gridResultsField = gridResultsFieldCollection.AddNew();
                                gridResultsField.DisplayInGrid = true;
                                gridResultsField.UserId = user1.Id.Value;
                                gridResultsField.FieldOrder = gridResultsFieldOrder++;
                                gridResultsField.GridTypeEnum = typeOfGrid;
                                gridResultsField.FieldTypeEnum = GridColumn.TypeOfField.Grid;
                                gridResultsField.GridColumnKey = info.Key;
                            }
                        }

                        // SYSTEM COLUMNS
                        int upcomingFieldsOrder = wneFieldOrderStart.ValueInt;

                        foreach( System.Web.UI.WebControls.ListItem item in lbFieldsToAddFields.Items )
                        {
                            // The filter narrows the collection to rows with this key, so Count
                            // tells whether the field already exists. Single quotes are doubled so
                            // they stay inside the quoted filter literal.
                            gridResultsFieldCollection.Filter = string.Format( "{0} = '{1}'", GridResultsFieldMetadata.ColumnNames.GridColumnKey, ( item.Value ?? string.Empty ).Replace( "'", "''" ) );

                            if( gridResultsFieldCollection.Count == 0 )
                            {
                                GridResultsField gridResultsField = gridResultsFieldCollection.AddNew();
                                gridResultsField.AddNew();
                                gridResultsField.GridColumnKey = item.Value;
                                gridResultsField.UserId = user1.Id.Value;
                                gridResultsField.GridTypeEnum = typeOfGrid;
                                gridResultsField.FieldTypeEnum = GridColumn.TypeOfField.System;
                                gridResultsField.DisplayInGrid = true;
                                gridResultsField.FieldOrder = upcomingFieldsOrder;
                            }

                            // Cleared so the next item's filter starts from the full collection.
                            gridResultsFieldCollection.Filter = null;

                            upcomingFieldsOrder++;
                        }

                        // A single Save stores both the default columns and the new system fields
                        // for this user and grid type.
                        gridResultsFieldCollection.Save();
                    }
                }
            }

            RemoveSessionParms( );
            // The redirect runs only after every user and grid has been saved.
            Response.Redirect( "~/Admin/AdminSystemFields.aspx" );
        }

        protected void ibBack_Click( object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e )
        {
            RemoveSessionParms( );
            Response.Redirect( "~/Admin/AdminSystemFields.aspx" );
        }

        #endregion Event Handlers

        #region Supporting Methods

        public override void RemoveSessionParms()
        {
        }

        #endregion Supporting Methods
    }
}
