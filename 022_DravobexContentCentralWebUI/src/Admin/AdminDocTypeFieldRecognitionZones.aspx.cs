/*
 * Lists the recognition zones of one document type in a paged grid and lets an administrator
 * reorder them, open a zone's details or delete page, and save the new order. On first load it
 * fills the catalog and document type labels, builds a list of ZoneItem rows from the stored zones
 * and puts that list in ViewState. On postbacks it takes the list back from ViewState, so Up and
 * Down commands change the same list from one request to the next. BindData adds the grid columns
 * once per page instance and binds the list. The item-bound handler hides move arrows at the ends,
 * shows yes/no for Enabled, and under French UI cultures rewrites sizes in centimeters. Apply
 * saves each zone's position as its item order.
 */
using System;
using System.Collections.Generic;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Dravobex.NetExt;

using SR = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	#region Code-Behind Class

	public class AdminDocTypeFieldRecognitionZones : DocTypeAdminForAnyCatalogBasePage
	{
        #region Fields
        /// <summary>
        /// Session key for the grid's current page index; BindData reads and writes it, and the
        /// page-change handler writes it.
        /// </summary>
        private const string sessionDocTypeZonesPageNo = "sessionDocTypeZonesPageNo";
        /// <summary>
        /// ViewState key for the zone list; ZoneItem is marked Serializable so the list can be
        /// stored there.
        /// </summary>
        private const string VS_Zones = "VS_Zones";
        /// <summary>
        /// Working list in display order; a zone's position here becomes its saved ItemOrder in
        /// uxApply_Click.
        /// </summary>
        private List<ZoneItem> _zoneDataSource = new List<ZoneItem>();
        /// <summary>
        /// Column positions stay -1 until BindData adds the columns; dgZones_ItemDataBound only
        /// touches a cell when its index is above -1, and colIdIndex also marks that the columns
        /// were already built.
        /// </summary>
        private int colIdIndex = -1;
        private int colEnabledIndex = -1;
        private int colWidth = -1;
        private int colHeight = -1;
        private int colHTolerance = -1;
        private int colVTolerance = -1;
        private int colLeft = -1;
        private int colTop = -1;

        /// <summary>
        /// The conversion rate from inches to centimeters
        /// </summary>
        private decimal cminchconversion = 2.54m;
        /// <summary>
        /// Set in OnInit when the UI language matches that of the French Canada culture; switches
        /// the size columns from inches to centimeters.
        /// </summary>
        private bool useCentimeters;

        protected wucAdminTop WucAdminTop1;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.Label labelCatalogName;
        protected System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.Label labelCatalogDescription;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label labelDocType;
        protected System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.Label labelDocTypeDescription;
        protected System.Web.UI.WebControls.Label Label8;
        protected Dravobex.ContentCentral.WebUI.Controls.DataGridWithPageInfo dgZones;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddZone;
        protected Infragistics.WebUI.WebDataInput.WebImageButton uxApply;
        protected Infragistics.WebUI.WebDataInput.WebImageButton uxCancel;

        #endregion //Fields

        #region Event Handlers

        #region Page-Level Events

        /// <summary>
        /// Runs base initialization first so _editDocTypeId is set before it is checked.
        /// </summary>
        protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

            // With no document type to edit, the page sends the user back to the document type
            // list.
            if (_editDocTypeId == Guid.Empty)
            {
                RemoveSessionParms();
                Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
            }

            // Only the two-letter language is compared, so any French UI culture matches, not just
            // French Canada; for example fr-FR gives "fr", which equals the "fr" of the culture
            // built from Language.FR_CA.
            if (System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName ==
                System.Globalization.CultureInfo.
                    CreateSpecificCulture(Language.FR_CA.ToCultureString()).TwoLetterISOLanguageName)
            {
                useCentimeters = true;
            }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			// Only the first request reads from the database; postbacks work from the list kept in
			// ViewState.
			if (!IsPostBack)
			{
                DocType editDocType = new DocType();
                editDocType.LoadByPrimaryKey(_editDocTypeId);

                labelCatalogName.Text = editDocType.UpToCatalogByCatalogId.Name;

                // A description row is hidden instead of showing an empty label.
                if (!string.IsNullOrEmpty(editDocType.UpToCatalogByCatalogId.Description))
                    labelCatalogDescription.Text = editDocType.UpToCatalogByCatalogId.Description;
                else
                    trCatalogDescription.Visible = false;

                labelDocType.Text = editDocType.Name;

                if (!string.IsNullOrEmpty(editDocType.Description))
                    labelDocTypeDescription.Text = editDocType.Description;
                else
                    trDocTypeDescription.Visible = false;

                // BuildZones must run before BindData, since BindData binds and counts
                // _zoneDataSource.
                BuildZones();
                BindData();
            }
			else
			{
                // If ViewState holds no list, _zoneDataSource stays the empty list from its
                // initializer.
                if (ViewState[VS_Zones] != null)
                {
                    // The field now points at the same list object that ViewState holds, so
                    // reordering it in dgZones_ItemCommand carries over to the next postback when
                    // ViewState is saved.
                    _zoneDataSource = ViewState[VS_Zones] as List<ZoneItem>;
                }
            }
		}

        /// <summary>
        /// Turns each stored zone for the document type into a display row, in the order
        /// LoadZonesByDocType returns them, and stores the list in ViewState.
        /// </summary>
        private void BuildZones()
        {
            _zoneDataSource = new List<ZoneItem>();

            DocTypeFieldRecognitionZoneCollection zones = new DocTypeFieldRecognitionZoneCollection();            
            zones.LoadZonesByDocType(_editDocTypeId);

            foreach (DocTypeFieldRecognitionZone zone in zones)
            {
                string condition = "";
                DocTypeFieldRecognitionZoneCondition zoneCondition = new DocTypeFieldRecognitionZoneCondition();
                // A condition is looked up with the zone's own id as its key; when none loads, the
                // condition text stays empty.
                if (zoneCondition.LoadByPrimaryKey(zone.Id.Value))
                {
                    // Builds text such as "[Total] greater than (100)", with the field name in
                    // brackets, the operator in lower case and the value in parentheses.
                    condition = string.Format("[{0}] {1} ({2})", zoneCondition.UpToDocTypeFieldByDocTypeFieldId.Name,
                        zoneCondition.ConditionOperator.ToLowerInvariant(), zoneCondition.DocTypeFieldValue);
                }
                    
                string zoneTypeName = "";
                // A recognition type other than Barcode or Ocr leaves the type name empty.
                switch (zone.RecognitionTypeEnum)
                {
                    case ZonalRecognitionType.Barcode:
                        zoneTypeName = GetLocalResourceObject("SR_CustomBarcode").ToString();
                        break;
                    case ZonalRecognitionType.Ocr:
                        zoneTypeName = GetLocalResourceObject("SR_OCR").ToString();
                        break;
                }

                // Every nullable column is read with .Value, so a null in any of them throws
                // InvalidOperationException.
                ZoneItem zoneItem = new ZoneItem(zone.Id.Value, zone.UpToDocTypeFieldByDocTypeFieldId.Name,
                    zone.DocTypeFieldId.Value, zoneTypeName,
                    zone.Enabled.Value, zone.PageNumber.Value, zone.LeftPosition.Value,
                    zone.TopPosition.Value, zone.Width.Value, zone.Height.Value, condition,
                    zone.HorizontalTolerance.Value, zone.VerticalTolerance.Value);

                _zoneDataSource.Add(zoneItem);
            }

            // Saves the built list for later postbacks, where OnLoad restores it.
            ViewState.Add(VS_Zones, _zoneDataSource);
        }

        private void BindData()
        {
            // Writes back the page index returned by dgZones.SetPageFromSession, given the stored
            // index and the row count, so the grid reopens on the same page.
            Session.Add(sessionDocTypeZonesPageNo,
                dgZones.SetPageFromSession(Session[sessionDocTypeZonesPageNo], _zoneDataSource.Count));

            // Columns are added only while the index is still -1, so a second BindData call on the
            // same page instance does not add them again.
            if (colIdIndex == -1)
            {
                System.Web.UI.WebControls.BoundColumn col = new System.Web.UI.WebControls.BoundColumn();

                // Hidden key column; together with DataKeyField below it gives the Details and
                // Delete commands the zone id of each row.
                col.DataField = "DocTypeFieldRecognitionZoneId";
                col.Visible = false;
                dgZones.Columns.Add(col);
                colIdIndex = dgZones.Columns.IndexOf(col);

                col = new System.Web.UI.WebControls.BoundColumn();
                col.DataField = "DocTypeFieldName";
                col.HeaderText = GetLocalResourceObject("SR_FieldToPopulate").ToString();
                col.SortExpression = col.DataField;
                col.ItemStyle.Font.Bold = true;
                dgZones.Columns.Add(col);

                col = new System.Web.UI.WebControls.BoundColumn();
                col.DataField = "Type";
                col.HeaderText = GetLocalResourceObject("SR_Type").ToString();
                col.SortExpression = col.DataField;
                dgZones.Columns.Add(col);

                col = new System.Web.UI.WebControls.BoundColumn();
                col.DataField = "Enabled";
                col.HeaderText = GetLocalResourceObject("SR_Enabled").ToString();
                col.SortExpression = col.DataField;
                dgZones.Columns.Add(col);
                colEnabledIndex = dgZones.Columns.IndexOf(col);

                col = new System.Web.UI.WebControls.BoundColumn();
                col.DataField = "PageNumber";
                col.HeaderText = GetLocalResourceObject("SR_Page").ToString();
                col.SortExpression = col.DataField;
                dgZones.Columns.Add(col);

                col = new System.Web.UI.WebControls.BoundColumn();
                col.DataField = "LeftPosition";
                col.HeaderText = GetLocalResourceObject("SR_Left").ToString();
                // Sizes are stored and shown in inches by default; dgZones_ItemDataBound replaces
                // this text when centimeters are in use.
                col.DataFormatString = "{0}in";
                col.SortExpression = col.DataField;
                dgZones.Columns.Add(col);
                colLeft = dgZones.Columns.IndexOf(col);

                col = new System.Web.UI.WebControls.BoundColumn();
                col.DataField = "TopPosition";
                col.HeaderText = GetLocalResourceObject("SR_Top").ToString();
                col.DataFormatString = "{0}in";
                col.SortExpression = col.DataField;
                dgZones.Columns.Add(col);
                colTop = dgZones.Columns.IndexOf(col);

                col = new System.Web.UI.WebControls.BoundColumn();
                col.DataField = "Width";
                col.HeaderText = GetLocalResourceObject("SR_Width").ToString();
                col.DataFormatString = "{0}in";
                col.SortExpression = col.DataField;
                dgZones.Columns.Add(col);
                colWidth = dgZones.Columns.IndexOf(col);

                col = new System.Web.UI.WebControls.BoundColumn();
                col.DataField = "Height";
                col.HeaderText = GetLocalResourceObject("SR_Height").ToString();
                col.DataFormatString = "{0}in";
                col.SortExpression = col.DataField;
                dgZones.Columns.Add(col);
                colHeight = dgZones.Columns.IndexOf(col);

                col = new System.Web.UI.WebControls.BoundColumn();
                col.DataField = "HorizontalTolerance";
                col.HeaderText = GetLocalResourceObject("SR_HTolerance").ToString();
                col.DataFormatString = "{0}in";
                col.SortExpression = col.DataField;
                dgZones.Columns.Add(col);
                colHTolerance = dgZones.Columns.IndexOf(col);

                col = new System.Web.UI.WebControls.BoundColumn();
                col.DataField = "VerticalTolerance";
                col.HeaderText = GetLocalResourceObject("SR_VTolerance").ToString();
                col.DataFormatString = "{0}in";
                col.SortExpression = col.DataField;
                dgZones.Columns.Add(col);
                colVTolerance = dgZones.Columns.IndexOf(col);

                col = new System.Web.UI.WebControls.BoundColumn();
                col.DataField = "Condition";
                col.HeaderText = GetLocalResourceObject("SR_Condition").ToString();
                col.SortExpression = col.DataField;
                dgZones.Columns.Add(col);

                // DataKeys will hold the zone ids of the rows on the current page only.
                dgZones.DataKeyField = "DocTypeFieldRecognitionZoneId";
            }

            dgZones.DataSource = _zoneDataSource;
            dgZones.DataBind(_zoneDataSource.Count);
        }
        #endregion //Page-Level Events

        #region Control Events

        /// <summary>
        /// Serializable so the list can be kept in ViewState between postbacks.
        /// </summary>
        [Serializable]
        private class ZoneItem
        {
            public ZoneItem(Guid docTypeFieldRecognitionZoneId, string docTypeFieldName, Guid docTypeFieldId,
                string type, bool enabled, int pageNumber, decimal leftPosition, decimal topPosition, decimal width,
                decimal height, string condition, decimal horizontalTolerance, decimal verticalTolerance)
            {
                DocTypeFieldRecognitionZoneId = docTypeFieldRecognitionZoneId;
                DocTypeFieldName = docTypeFieldName;
                DocTypeFieldId = docTypeFieldId;
                Type = type;
                Enabled = enabled;
                PageNumber = pageNumber;
                LeftPosition = leftPosition;
                TopPosition = topPosition;
                Width = width;
                Height = height;
                Condition = condition;
                HorizontalTolerance = horizontalTolerance;
                VerticalTolerance = verticalTolerance;
            }

            public Guid DocTypeFieldRecognitionZoneId { get; set; }
            public string DocTypeFieldName { get; set; }
            public Guid DocTypeFieldId { get; set; }
            public string Type { get; set; }
            public bool Enabled { get; set; }
            public int PageNumber { get; set; }
            public decimal LeftPosition { get; set; }
            public decimal TopPosition { get; set; }
            public decimal Width { get; set; }
            public decimal Height { get; set; }
            public string Condition { get; set; }
            public decimal HorizontalTolerance { get; set; }
            public decimal VerticalTolerance { get; set; }
        }
        
        /// <summary>
        /// Adjusts each data row after binding; header, footer and pager rows are left alone.
        /// </summary>
        protected void dgZones_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item || e.Item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem || e.Item.ItemType == System.Web.UI.WebControls.ListItemType.SelectedItem)
            {
                // Converts the row's position on the page to its position in the whole list; with
                // page size 10, page index 1 and ItemIndex 3, the result is 13.
                int itemIndex = e.Item.ItemIndex + (dgZones.CurrentPageIndex * dgZones.PageSize);

                System.Web.UI.WebControls.ImageButton ibMoveItemUp = e.Item.FindControl("ibMoveItemUp") as System.Web.UI.WebControls.ImageButton;
                ibMoveItemUp.Visible = true;

                // The first row in the whole list cannot move up.
                if (itemIndex == 0)
                {
                    ibMoveItemUp.Visible = false;
                }

                System.Web.UI.WebControls.ImageButton ibMoveItemDown = e.Item.FindControl("ibMoveItemDown") as System.Web.UI.WebControls.ImageButton;
                ibMoveItemDown.Visible = true;

                // The last row in the whole list cannot move down.
                if (itemIndex == _zoneDataSource.Count - 1)
                {
                    ibMoveItemDown.Visible = false;
                }

                if (colEnabledIndex > -1)
                {
                    // A bool bound to a BoundColumn renders as "True" or "False", so the cell text
                    // is compared with true.ToString() and swapped for the localized yes or no.
                    if (e.Item.Cells[colEnabledIndex].Text == true.ToString())
                    {
                        e.Item.Cells[colEnabledIndex].Text = SR.SR_Yes;
                    }
                    else
                    {
                        e.Item.Cells[colEnabledIndex].Text = SR.SR_No;
                    }
                }

                // Each size is recomputed from the list rather than the cell text, using the
                // absolute row index; 1.5 in times 2.54 gives 3.81, formatted with N2 to two
                // decimals with the current culture's separators, then followed by the localized
                // abbreviation.
                if (useCentimeters && _zoneDataSource.Count > 0)
                {
                    var abbrev = GetLocalResourceObject("SR_Centimeters_Abbreviation").ToString();

                    if (colLeft > -1)
                    {
                        var cmLeft = (_zoneDataSource[itemIndex].LeftPosition * cminchconversion);
                        e.Item.Cells[colLeft].Text = cmLeft.ToString("N2") + abbrev;
                    }

                    if (colTop > -1)
                    {
                        var cmTop = (_zoneDataSource[itemIndex].TopPosition * cminchconversion);
                        e.Item.Cells[colTop].Text = cmTop.ToString("N2") + abbrev;
                    }

                    if (colWidth > -1)
                    {
                        var cmWidth = (_zoneDataSource[itemIndex].Width * cminchconversion);
                        e.Item.Cells[colWidth].Text = cmWidth.ToString("N2") + abbrev;
                    }

                    if (colHeight > -1)
                    {
                        var cmHeight = (_zoneDataSource[itemIndex].Height * cminchconversion);
                        e.Item.Cells[colHeight].Text = cmHeight.ToString("N2") + abbrev;
                    }

                    if (colHTolerance > -1)
                    {
                        var cmHTolerance = (_zoneDataSource[itemIndex].HorizontalTolerance * cminchconversion);
                        e.Item.Cells[colHTolerance].Text = cmHTolerance.ToString("N2") + abbrev;
                    }

                    if (colVTolerance > -1)
                    {
                        var cmVTolerance = (_zoneDataSource[itemIndex].VerticalTolerance * cminchconversion);
                        e.Item.Cells[colVTolerance].Text = cmVTolerance.ToString("N2") + abbrev;
                    }
                }
            }
            
        }

        /// <summary>
        /// Handles the row buttons; Up and Down reorder the list in memory, and Details and Delete
        /// leave for other pages.
        /// </summary>
        protected void dgZones_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            string id;
            UrlParams u;

            // Absolute index into _zoneDataSource, computed the same way as in
            // dgZones_ItemDataBound.
            int itemIndex = e.Item.ItemIndex + (dgZones.CurrentPageIndex*dgZones.PageSize);

            ZoneItem zonePosition = null;
            switch (e.CommandName)
            {
                case "Up":
                    {
                        // Moving the first row up changes nothing, but the grid is still rebound.
                        if (itemIndex > 0)
                        {
                            zonePosition = _zoneDataSource[itemIndex];

                            _zoneDataSource.RemoveAt(itemIndex);
                            // Removing and reinserting one place earlier swaps the row with the
                            // one above it; for example, with list A, B, C and index 2, the list
                            // becomes A, C, B.
                            _zoneDataSource.Insert(itemIndex - 1, zonePosition);
                        }
                        // Rebinding shows the new order; it is only kept in ViewState until Apply
                        // saves it.
                        BindData();
                        break;
                    }
                case "Down":
                    {
                        if (itemIndex < _zoneDataSource.Count - 1)
                        {
                            zonePosition = _zoneDataSource[itemIndex];

                            _zoneDataSource.RemoveAt(itemIndex);
                            _zoneDataSource.Insert(itemIndex + 1, zonePosition);
                        }

                        BindData();
                        break;
                    }
                case "Details":
                    {
                        // DataKeys is indexed by the page-relative ItemIndex, unlike the list; the
                        // N format writes the Guid as 32 hex digits without hyphens.
                        id = string.Format("{0:N}", dgZones.DataKeys[e.Item.ItemIndex]);

                        u = new UrlParams("~/Admin/Catalogs/AdminDocTypeFieldRecognitionZoneDetails.aspx");

                        u["id"] = id;

                        Response.Redirect(u.Url);
                        break;
                    }
                case "Delete":
                    {
                        id = string.Format("{0:N}", dgZones.DataKeys[e.Item.ItemIndex]);

                        u = new UrlParams("~/Admin/Catalogs/AdminDeleteDocTypeFieldRecognitionZone.aspx");

                        u["id"] = id;

                        Response.Redirect(u.Url);
                        break;
                    }
            }
        }

        protected void dgZones_PageIndexChanged(object sender, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            // The new page index is stored before rebinding, so BindData's session lookup picks it
            // up.
            Session.Add(sessionDocTypeZonesPageNo, e.NewPageIndex);
            BindData();
        }

        protected void ibAddZone_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Opens the details page without an id, which is how a new zone is started.
            Response.Redirect("~/Admin/Catalogs/AdminDocTypeFieldRecognitionZoneDetails.aspx");
        }

        /// <summary>
        /// Saves the order shown in the grid: the zones are reloaded by id and numbered 1, 2, 3 and
        /// so on in list order, then saved together.
        /// </summary>
        protected void uxApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            DocTypeFieldRecognitionZoneCollection zoneCollection = new DocTypeFieldRecognitionZoneCollection();

            int itemNum = 0;

            foreach (ZoneItem zoneItem in _zoneDataSource)
            {
                itemNum = itemNum + 1;

                DocTypeFieldRecognitionZone zone = new DocTypeFieldRecognitionZone();
                zone.LoadByPrimaryKey(zoneItem.DocTypeFieldRecognitionZoneId);
                // ItemOrder is one-based; the first zone in the list gets 1, not 0.
                zone.ItemOrder = itemNum;

                zoneCollection.AttachEntity(zone);
            }

            // All zones are saved in one collection call, and then the user is sent back to the
            // document type list.
            zoneCollection.Save();
            Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
        }

        protected void uxCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Leaves without saving, so any reordering done with Up and Down is dropped.
            Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
        }

		/// <summary>
		/// The override has no body, so the grid page index stored under sessionDocTypeZonesPageNo
		/// stays in session when OnInit redirects.
		/// </summary>
		public override void RemoveSessionParms()
		{
		}

		#endregion //Control Events

        #endregion //Event Handlers
    }
    #endregion //Code-Behind Class
}
