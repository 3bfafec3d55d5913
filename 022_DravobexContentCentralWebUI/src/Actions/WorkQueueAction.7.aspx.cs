/*
 * Nested helper types for the work-queue action page. They supply an ordering for assignees, two
 * grid column templates built in code (a remove image button and a select checkbox), and a
 * comparer that orders document infos by their current version. The remove button carries its row
 * index as its command argument, set during data binding, so a row-command handler can tell which
 * row was clicked. The checkbox takes its ID from a constant on the outer page class, so page code
 * can find it in each row by that ID.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.Common;
using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.CCWebServices;
using Dravobex.ContentCentral.BusinessObjects;
using System.Linq.Expressions;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;
using Anthem;
using System.Xml.Serialization;
using System.Reflection.Emit;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class WorkQueueAction : ActionsBasePage
    {
        private partial class Assignee : IComparable<Assignee>
        {
            public WorkQueueDocument.MemberType Type
            {
                get { return _type; }
                set { _type = value; }
            }

            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }

            public string EmailAddress
            {
                get { return _emailAddress; }
                set { _emailAddress = value; }
            }

            public string Description
            {
                get { return _description; }
                set { _description = value; }
            }

            /// <summary>
            /// Builds one key per side from the enum member name of Type followed by the lowercased
            /// Name, then compares the keys with culture-sensitive string comparison. For example,
            /// a Type named User with Name "Bob" gives the key "Userbob". Because the two parts are
            /// joined rather than compared in turn, type names of different lengths can interleave
            /// with name text. A null Name throws here.
            /// </summary>
            public int CompareTo(Assignee other)
            {
                String thisNameForComparison = (this.Type.ToString() + this.Name.ToLower());
                String otherNameForComparison = (other.Type.ToString() + other.Name.ToLower());
                return thisNameForComparison.CompareTo(otherNameForComparison);
            }
        }

        private class GridViewRemoveButtonTemplate : ITemplate
        {
            private readonly string _removeAltText;
            private readonly string _removeToolTip;

            public GridViewRemoveButtonTemplate(string removeAltText, string removeToolTip)
            {
                _removeAltText = removeAltText;
                _removeToolTip = removeToolTip;
            }

            public void InstantiateIn(Control container)
            {
                // Called once for each row cell that uses this template, so every row gets its own
                // button with the same ID, unique inside the row's naming container.
                ImageButton img = new ImageButton();
                img.ImageUrl = "~/Classic/images/delete.png";
                img.ID = "ibRemove";
                img.AlternateText = this._removeAltText;
                img.ToolTip = this._removeToolTip;
                img.CommandName = "Remove";
                // The row index is not known when the button is created, so it is filled in later
                // when the row data-binds.
                img.DataBinding += new EventHandler(this.ibRemove_DataBinding);
                container.Controls.Add(img);
            }

            private void ibRemove_DataBinding(object sender, EventArgs e)
            {
                ImageButton sourceImageButton = (ImageButton)sender;
                // The cast holds because the template is instantiated inside a grid row, which is
                // the button's naming container; used in any other container, it throws an
                // InvalidCastException.
                GridViewRow updateRow = (GridViewRow)sourceImageButton.NamingContainer;
                sourceImageButton.CommandArgument = updateRow.RowIndex.ToString();
            }
        }

        private class GridViewSelectCheckboxTemplate : ITemplate
        {
            public void InstantiateIn(Control container)
            {
                CheckBox chkBox = new CheckBox();
                chkBox.ID = WorkQueueAction.idCheckboxAddAssignee;
                container.Controls.Add(chkBox);
            }
        }

        private class DocInfoByDocTypeComparer : IComparer<DocInfo>
        {
            /// <summary>
            /// Each call loads the current version of both documents from storage, so a sort makes
            /// two loads per comparison. A DocInfo that is not a DocIdDocInfo becomes null through
            /// the as-cast and throws when DocId is read. A document with no current version throws
            /// at Value. The key is the doc type name, then the doc type id as 32 hex digits ("N"
            /// format), then the version's base name, so equal type names are separated by type id
            /// before base names are compared.
            /// </summary>
            public int Compare(DocInfo x, DocInfo y)
            {
                var currVerMjrIdX = Document.GetDocCurrentVersionMajorId((x as DocIdDocInfo).DocId);
                var currVerX = new DocumentVersionFile();
                currVerX.LoadByPrimaryKey(currVerMjrIdX.Value);

                var currVerMjrIdY = Document.GetDocCurrentVersionMajorId((y as DocIdDocInfo).DocId);
                var currVerY = new DocumentVersionFile();
                currVerY.LoadByPrimaryKey(currVerMjrIdY.Value);
                
                var nameX = currVerX.UpToDocumentVersion.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.Name + x.DocTypeId.ToString("N") + currVerX.BaseName;
                var nameY = currVerY.UpToDocumentVersion.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.Name + y.DocTypeId.ToString("N") + currVerY.BaseName;

                return nameX.CompareTo(nameY);
            }
        }

    }
}
