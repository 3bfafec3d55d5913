/*
 * Shows the field recognition zones of one document type in a grid, lets an admin reorder them,
 * and saves the new order. On the first request the page fills the catalog and document type
 * labels and flattens the stored zones into a list of ZoneItem rows. That list is kept in
 * ViewState, and the grid's columns are built in code before it is bound. On postbacks the list is
 * restored from ViewState, Up/Down commands move rows within it and rebind, and Apply writes the
 * list position of each zone as its ItemOrder. Details and Delete redirect to other pages with the
 * zone id, and for French UI cultures the six measurement columns are shown in centimeters.
 */
namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	using Dravobex.ContentCentral.BusinessObjects;
	using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
	using Dravobex.ContentCentral.SearchEngine;
	using Dravobex.ContentCentral.WebUI.Admin;
	using Dravobex.ContentCentral.WebUI.Controls;
	using Dravobex.NetExt;
	using System;
	using System.Collections.Generic;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using Infragistics.WebUI.WebDataInput;
    using EntitySpaces.Core;
	using System.Globalization;
	using System.Linq;

	public class AdminDocTypeFieldRecognitionZones : DocTypeAdminForAnyCatalogBasePage
	{
		#region Session Parms

		/// <summary>
		/// Session key holding the grid page index; BindData restores it through SetPageFromSession
		/// and the page-change handler overwrites it.
		/// </summary>
		private const string sessionDocTypeZonesPageNo = "sessionDocTypeZonesPageNo";
		#endregion

		#region Private Member Variables

		/// <summary>
		/// ViewState key for the zone list, so reordering survives postbacks without reloading from
		/// the database.
		/// </summary>
		private const string VS_Zones = "VS_Zones";
		/// <summary>
		/// Zone rows in display order; this order is exactly the order Apply persists.
		/// </summary>
		private List<ZoneItem> _zoneDataSource = new List<ZoneItem>();

		/// <summary>
		/// Grid column positions, -1 until BindData creates the columns in this request;
		/// ItemDataBound checks for -1 before touching a cell.
		/// </summary>
		private int colIdIndex = -1;
		private int colEnabledIndex = -1;
        private int colWidth = -1;
        private int colHeight = -1;
        private int colHTolerance = -1;
        private int colVTolerance = -1;

        /// <summary>
        /// Set in OnInit from the UI culture; when true, ItemDataBound replaces the inch text of
        /// the position, size and tolerance columns.
        /// </summary>
        private bool useCentimeters;
        /// <summary>
        /// Inches to centimeters factor, e.g. a left position of 1.5 in is shown as 3.81 followed
        /// by the centimeter abbreviation.
        /// </summary>
        private decimal cminchconversion = 2.54M;
        private int colLeft = -1;
        private int colTop = -1;

		#endregion

		#region Controls

		protected HtmlForm Form1;
		protected wucAdminTop WucAdminTop1;
		protected Label Label1;
		protected Label Label5;
		protected Label labelCatalogName;
		protected HtmlTableRow trCatalogDescription;
		protected Label Label7;
		protected Label labelCatalogDescription;
		protected Label Label2;
		protected Label labelDocType;
		protected HtmlTableRow trDocTypeDescription;
		protected Label Label6;
		protected Label labelDocTypeDescription;
		protected Label Label8;
		protected DataGridWithPageInfo dgZones;
		protected WebImageButton ibAddZone;
		protected WebImageButton uxApply;
		protected WebImageButton uxCancel;

		#endregion

		#region LifeCycleHandlers

		/// <summary>
		/// Nothing is kept to clear; OnInit still calls this before redirecting away.
		/// </summary>
		public override void RemoveSessionParms()
		{
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

            // Without a document type to edit the page cannot load anything, so it returns to the
            // document type list; Response.Redirect ends the request here.
            if (_editDocTypeId == Guid.Empty)
            {
                RemoveSessionParms();

                Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
            }
            // Only the two-letter language is compared, so any UI culture sharing the language of
            // the culture built from Language.FR_CA gets centimeters, not just that one region.
            if (System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName == CultureInfo.CreateSpecificCulture(Language.FR_CA.ToCultureString()).TwoLetterISOLanguageName)
            {
                useCentimeters = true;            
            }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Labels and the zone list are built only once; postbacks rely on ViewState for the
			// labels and the list.
			if (!IsPostBack)
			{

                var entDocType = new DocType();
                entDocType.LoadByPrimaryKey(_editDocTypeId);

                labelCatalogName.Text = entDocType.UpToCatalogByCatalogId.Name;

                if (!string.IsNullOrEmpty(entDocType.UpToCatalogByCatalogId.Description))
                {
                    labelCatalogDescription.Text = entDocType.UpToCatalogByCatalogId.Description;
                }
                else
                {
                    // Hides the whole description row instead of showing an empty one.
                    trCatalogDescription.Visible = false;
                }

                labelDocType.Text = entDocType.Name;
                if (!string.IsNullOrEmpty(entDocType.Description))
                {
                    labelDocTypeDescription.Text = entDocType.Description;
                }
                else
                {
                    trDocTypeDescription.Visible = false;
                }

				// Must precede BindData, which reads _zoneDataSource for paging and binding.
				BuildZones();
                BindData();

			}
			else
			{

				// If the entry is missing, the empty list from the field initializer stays, so
				// commands and Apply act on no rows.
				if (this.ViewState[VS_Zones] != null)
				{
					_zoneDataSource = this.ViewState[VS_Zones] as List<ZoneItem>;
				}

			}
		}
		#endregion

		#region Public Methods

		#endregion

		#region Private Methods

		/// <summary>
		/// Loads the document type's zones and turns each into a ZoneItem with display-ready type
		/// and condition text, keeping the order the collection returns.
		/// </summary>
		private void BuildZones()
		{
			_zoneDataSource = new List<ZoneItem>();

			var zones = new DocTypeFieldRecognitionZoneCollection();
            zones.LoadZonesByDocType(_editDocTypeId, null);

			foreach (DocTypeFieldRecognitionZone zone in zones)
			{
                var condition = "";
                var entCondition = new DocTypeFieldRecognitionZoneCondition();
				// The condition is looked up with the zone's own Id as its primary key; when no
				// such record exists the condition text stays empty.
				if (entCondition.LoadByPrimaryKey(zone.Id.Value))
				{
                    // E.g. field Invoice, operator "Equals", value A1 gives "[Invoice] equals
                    // (A1)".
                    condition = string.Format("[{0}] {1} ({2})",entCondition.UpToDocTypeFieldByDocTypeFieldId.Name,entCondition.ConditionOperator.ToLowerInvariant(),entCondition.DocTypeFieldValue);
				}
				
				var recognitionType = "";
				// Recognition types other than Barcode and Ocr fall through and show an
				// empty type.
				switch (zone.RecognitionTypeEnum)
				{
					case ZonalRecognitionType.Barcode:
						recognitionType = GetLocalResourceObject("SR_CustomBarcode").ToString();
						break;
					case ZonalRecognitionType.Ocr:
						recognitionType = GetLocalResourceObject("SR_OCR").ToString();
						break;
				}
				
				// Each nullable value read with .Value must be set, or this throws
				// InvalidOperationException; note the condition is passed before the two
				// tolerances.
				var item = new ZoneItem(zone.Id.Value, zone.UpToDocTypeFieldByDocTypeFieldId.Name, zone.DocTypeFieldId.Value, recognitionType, zone.Enabled.Value, zone.PageNumber.Value, zone.LeftPosition.Value, zone.TopPosition.Value, zone.Width.Value, zone.Height.Value, condition,zone.HorizontalTolerance.Value,zone.VerticalTolerance.Value);

				_zoneDataSource.Add(item);
			}

			// Stores the list for later postbacks, where OnLoad reads it back.
			this.ViewState.Add(VS_Zones, _zoneDataSource);
		}

		/// <summary>
		/// Restores the page index, creates the grid columns on the first call in a request, then
		/// binds the zone list.
		/// </summary>
		private void BindData()
		{
            // SetPageFromSession gets the stored page and the row count, and its result is written
            // back so the session always holds the page actually used.
            Session.Add(sessionDocTypeZonesPageNo, dgZones.SetPageFromSession(Session[sessionDocTypeZonesPageNo], _zoneDataSource.Count));

			if (colIdIndex == -1)
			{
				//create the ID column
				var colGridId = new BoundColumn();
				// Hidden key column; DataKeyField below makes DataKeys return the zone id that
				// Details and Delete put in the URL.
				colGridId.DataField = "DocTypeFieldRecognitionZoneId";
				colGridId.Visible = false;
                dgZones.Columns.Add(colGridId);
				colIdIndex = dgZones.Columns.IndexOf(colGridId);

				//create the field name column
				var colGridName = new BoundColumn();
				colGridName.DataField = "DocTypeFieldName";
                colGridName.HeaderText = GetLocalResourceObject("SR_FieldToPopulate").ToString();
				colGridName.SortExpression = colGridName.DataField;
				colGridName.ItemStyle.Font.Bold = true;
                dgZones.Columns.Add(colGridName);

				//create the type column
				var colGridType = new BoundColumn();
				colGridType.DataField = "Type";
                colGridType.HeaderText = GetLocalResourceObject("SR_Type").ToString();
				colGridType.SortExpression = colGridType.DataField;
                dgZones.Columns.Add(colGridType);

                colGridType = new BoundColumn();
                colGridType.DataField = "Enabled";
                colGridType.HeaderText = GetLocalResourceObject("SR_Enabled").ToString();
                colGridType.SortExpression = colGridType.DataField;
                dgZones.Columns.Add(colGridType);
                // Recorded so ItemDataBound can swap the bound True/False text for localized
                // Yes/No.
                colEnabledIndex = dgZones.Columns.IndexOf(colGridType);

                colGridType = new BoundColumn();
                colGridType.DataField = "PageNumber";
                colGridType.HeaderText = GetLocalResourceObject("SR_Page").ToString();
                colGridType.SortExpression = colGridType.DataField;
                dgZones.Columns.Add(colGridType);

				//create the left position column
				var colGridLeft = new BoundColumn();
				colGridLeft.DataField = "LeftPosition";
                colGridLeft.HeaderText = GetLocalResourceObject("SR_Left").ToString();
                // The raw value is shown with an inch suffix; ItemDataBound overwrites it when
                // centimeters are in use.
                colGridLeft.DataFormatString = "{0}in";
				colGridLeft.SortExpression = colGridLeft.DataField;
                dgZones.Columns.Add(colGridLeft);
                colLeft = dgZones.Columns.IndexOf(colGridLeft);

				//create the top position column
				var colGridTop = new BoundColumn();
                colGridTop.DataField = "TopPosition";
                colGridTop.HeaderText = GetLocalResourceObject("SR_Top").ToString();
                colGridTop.DataFormatString = "{0}in";
				colGridTop.SortExpression = colGridTop.DataField;
                dgZones.Columns.Add(colGridTop);
                colTop = dgZones.Columns.IndexOf(colGridTop);

				//create the width column
				var colGridWidth = new BoundColumn();
                colGridWidth.DataField = "Width";
                colGridWidth.HeaderText = GetLocalResourceObject("SR_Width").ToString();
				colGridWidth.DataFormatString = "{0}in";
				colGridWidth.SortExpression = colGridWidth.DataField;
                dgZones.Columns.Add(colGridWidth);
                colWidth = dgZones.Columns.IndexOf(colGridWidth);

				//create the height column
				var colGridHeight = new BoundColumn();
                colGridHeight.DataField = "Height";
                colGridHeight.HeaderText = GetLocalResourceObject("SR_Height").ToString();
				colGridHeight.DataFormatString = "{0}in";
				colGridHeight.SortExpression = colGridHeight.DataField;
                dgZones.Columns.Add(colGridHeight);
                colHeight = dgZones.Columns.IndexOf(colGridHeight);

                colGridHeight = new BoundColumn();
                colGridHeight.DataField = "HorizontalTolerance";
                colGridHeight.HeaderText = GetLocalResourceObject("SR_HTolerance").ToString();
                colGridHeight.DataFormatString = "{0}in";
                colGridHeight.SortExpression = colGridHeight.DataField;
                dgZones.Columns.Add(colGridHeight);
                colHTolerance = dgZones.Columns.IndexOf(colGridHeight);

                colGridHeight = new BoundColumn();
                colGridHeight.DataField = "VerticalTolerance";
                colGridHeight.HeaderText = GetLocalResourceObject("SR_VTolerance").ToString();
                colGridHeight.DataFormatString = "{0}in";
                colGridHeight.SortExpression = colGridHeight.DataField;
                dgZones.Columns.Add(colGridHeight);
                colVTolerance = dgZones.Columns.IndexOf(colGridHeight);



				//create the condition column
				var colGridSearchMode = new BoundColumn();
				colGridSearchMode.DataField = "Condition";
                colGridSearchMode.HeaderText = GetLocalResourceObject("SR_Condition").ToString();
				colGridSearchMode.SortExpression = colGridSearchMode.DataField;
                dgZones.Columns.Add(colGridSearchMode);
				
                // Must name a ZoneItem property, since DataKeys is filled from it during binding.
                dgZones.DataKeyField = "DocTypeFieldRecognitionZoneId";
			}

			dgZones.DataSource = _zoneDataSource;
			// This overload also receives the row count, matching the count given to
			// SetPageFromSession above.
			dgZones.DataBind(_zoneDataSource.Count);
		}
		#endregion

		#region Helper Methods

		#endregion

		#region Public Properties

		#endregion

		#region Event Handlers

		#region dgZones_ItemDataBound

		/// <summary>
		/// Hides the move buttons at the ends of the whole list, localizes the Enabled cell, and
		/// converts measurements to centimeters when needed.
		/// </summary>
		protected void dgZones_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{

			if (e.Item.ItemType == ListItemType.Item ||
				e.Item.ItemType == ListItemType.AlternatingItem ||
				e.Item.ItemType == ListItemType.SelectedItem)
			{

				// Absolute position in the full list, e.g. PageSize 10, page index 1, row 3 gives
				// 13; it indexes _zoneDataSource below.
				var itemIndex = e.Item.ItemIndex + (dgZones.CurrentPageIndex * dgZones.PageSize);

				//--Up Button--
				var ibMoveItemUp = e.Item.FindControl("ibMoveItemUp") as ImageButton;
				ibMoveItemUp.Visible = true;
				// The first row overall cannot move up and the last cannot move down, matching the
				// guards in dgZones_ItemCommand.
				if (itemIndex == 0)
				{
					ibMoveItemUp.Visible = false;
				}

				//--Down Button--
				var ibMoveItemDown = e.Item.FindControl("ibMoveItemDown") as ImageButton;
				ibMoveItemDown.Visible = true;
                if (itemIndex == _zoneDataSource.Count - 1)
				{
					ibMoveItemDown.Visible = false;
				}

                if (colEnabledIndex > -1)
                {
                    // A bound bool renders as its ToString text, so comparing with true.ToString()
                    // detects enabled zones.
                    if (e.Item.Cells[colEnabledIndex].Text == true.ToString())
                    {
                        e.Item.Cells[colEnabledIndex].Text = LocalizedResources.SR_Yes;
                    }
                    else
                    {
                        e.Item.Cells[colEnabledIndex].Text = LocalizedResources.SR_No;
                    }
                }

                // Values come from the list rather than the cell text, so no inch suffix needs
                // parsing; e.g. 2 in becomes 5.08, and N2 formats with the current culture, so
                // French cultures show a decimal comma.
                if (useCentimeters && _zoneDataSource.Count > 0)
                {
                    string cm = GetLocalResourceObject("SR_Centimeters_Abbreviation").ToString();
                    if (colLeft > -1)
                    {
                        e.Item.Cells[colLeft].Text = (_zoneDataSource[itemIndex].LeftPosition * cminchconversion).ToString("N2") + cm;
                    }
                    if (colTop > -1)
                    {
                        e.Item.Cells[colTop].Text = (_zoneDataSource[itemIndex].TopPosition * cminchconversion).ToString("N2") + cm;
                    }
                    if (colWidth > -1)
                    {
                        e.Item.Cells[colWidth].Text = (_zoneDataSource[itemIndex].Width * cminchconversion).ToString("N2") + cm;
                    }
                    if (colHeight > -1)
                    {
                        e.Item.Cells[colHeight].Text = (_zoneDataSource[itemIndex].Height * cminchconversion).ToString("N2") + cm;
                    }
                    if (colHTolerance > -1)
                    {
                        e.Item.Cells[colHTolerance].Text = (_zoneDataSource[itemIndex].HorizontalTolerance * cminchconversion).ToString("N2") + cm;
                    }
                    if (colVTolerance > -1)
                    {
                        e.Item.Cells[colVTolerance].Text = (_zoneDataSource[itemIndex].VerticalTolerance * cminchconversion).ToString("N2") + cm;
                    }
                }
				
			}
		}
		#endregion

		#region dgZones_ItemCommand

		/// <summary>
		/// Moves a row within the in-memory list or redirects to the details or delete page for
		/// that zone.
		/// </summary>
		protected void dgZones_ItemCommand(object source, DataGridCommandEventArgs e)
		{
			var gotoUrl = "";
			UrlParams urlParams = null;

			var itemIndex = e.Item.ItemIndex + (dgZones.CurrentPageIndex * dgZones.PageSize);
			ZoneItem itemToMove = null;
			
			switch (e.CommandName)
			{
				case "Up":
					// Moving is done by removing the row and reinserting it one place over, e.g.
					// A,B,C with Up on C (2): remove gives A,B, insert at 1 gives A,C,B.
					if (itemIndex > 0)
					{
						itemToMove = _zoneDataSource[itemIndex];
						_zoneDataSource.RemoveAt(itemIndex);
						_zoneDataSource.Insert(itemIndex - 1, itemToMove);
					}
					break;

				case "Down":
					if (itemIndex < _zoneDataSource.Count - 1)
					{
						itemToMove = _zoneDataSource[itemIndex];
						_zoneDataSource.RemoveAt(itemIndex);
						_zoneDataSource.Insert(itemIndex + 1, itemToMove);
					}
					break;
					
				case "Details":
					// DataKeys is indexed by the row on the current page, not the absolute index;
					// the N format writes the key as 32 hex digits without hyphens.
					gotoUrl = string.Format("{0:N}", dgZones.DataKeys[e.Item.ItemIndex]);
					urlParams = new UrlParams("~/Classic/Admin/Catalogs/AdminDocTypeFieldRecognitionZoneDetails.aspx");
					urlParams["id"] = gotoUrl;
					Response.Redirect(urlParams.Url);
					return;
				
				case "Delete":
					gotoUrl = string.Format("{0:N}", dgZones.DataKeys[e.Item.ItemIndex]);
					urlParams = new UrlParams("~/Classic/Admin/Catalogs/AdminDeleteDocTypeFieldRecognitionZone.aspx");
					urlParams["id"] = gotoUrl;
					Response.Redirect(urlParams.Url);
					return;

				// Unknown commands return without rebinding.
				default:
					return;
			}

			// Rebinds so the grid shows the new order; nothing is saved until Apply.
			BindData();
		}
		#endregion

		#region dgZones_PageIndexChanged

		protected void dgZones_PageIndexChanged(object sender, DataGridPageChangedEventArgs e)
		{
			// BindData reads this session value, so the new page index must be stored before
			// rebinding.
			Session.Add(sessionDocTypeZonesPageNo, e.NewPageIndex);
			BindData();
		}
		#endregion

		#region ibAddZone_Click

		/// <summary>
		/// No id is passed, so the details page starts a new zone.
		/// </summary>
		protected void ibAddZone_Click(object sender, ButtonEventArgs e)
		{

            //this is a brand new doctype zoned recognition zone
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFieldRecognitionZoneDetails.aspx");

		}
		#endregion

		#region uxApply_Click

		/// <summary>
		/// Numbers the zones 1..n in the current list order and saves them in one collection Save,
		/// e.g. after moving C up: A=1, C=2, B=3.
		/// </summary>
		protected void uxApply_Click(object sender, ButtonEventArgs e)
		{
            var col = new DocTypeFieldRecognitionZoneCollection();

			var itemOrder = 0;
			foreach (ZoneItem item in _zoneDataSource)
			{
				itemOrder ++;
				var zone = new DocTypeFieldRecognitionZone();
				zone.LoadByPrimaryKey(item.DocTypeFieldRecognitionZoneId);
				// Each entity is loaded fresh, so only ItemOrder is changed here; the other values
				// shown in the grid are not written back.
				zone.ItemOrder = itemOrder;
				
				col.AttachEntity(zone);
			}

			col.Save();

            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
		}
		#endregion

		#region uxCancel_Click

		/// <summary>
		/// Leaves without saving, so any in-memory reordering is dropped.
		/// </summary>
		protected void uxCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
		}
		#endregion

		#endregion

		#region Serializable Item Classes

		/// <summary>
		/// Serializable because the list of these items is stored in ViewState; the property names
		/// must match the DataField strings in BindData.
		/// </summary>
		[Serializable]
		private class ZoneItem
		{

			public ZoneItem(Guid docTypeFieldRecognitionZoneId, string docTypeFieldName, Guid docTypeFieldId, string type,  bool enabled, int pageNumber, decimal leftPosition, decimal topPosition, decimal width, decimal height, string condition, decimal horizontalTolerance, decimal verticalTolerance)
			{
                this.DocTypeFieldRecognitionZoneId = docTypeFieldRecognitionZoneId;
                this.DocTypeFieldName = docTypeFieldName;
                this.DocTypeFieldId = docTypeFieldId;
                this.Type = type;
                this.Enabled = enabled;
                this.PageNumber = pageNumber;
                this.LeftPosition = leftPosition;
                this.TopPosition = topPosition;
                this.Width = width;
                this.Height = height;
                this.Condition = condition;
                this.HorizontalTolerance = horizontalTolerance;
                this.VerticalTolerance = verticalTolerance;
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

		#endregion
	}
}
