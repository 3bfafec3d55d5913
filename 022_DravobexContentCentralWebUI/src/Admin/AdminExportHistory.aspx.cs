using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	/// <summary>
	/// Completed-export (history) view of the workflow export queue.
	/// </summary>
	public partial class AdminExportHistory : AdminBasePage
	{
		/// <summary>
		/// ViewState key that keeps the document type entry flag across postbacks, since
		/// Context.Items holds it for the first request only.
		/// </summary>
		private const string DocTypeContextViewStateKey = "FromDocTypeWorkflow";

		#region Properties

		protected Dictionary<Guid, ExportQueueDocumentInfo> DocumentInfo { get; private set; }

		protected int PageNumber { get; private set; }

		protected int PageSize
		{
			get { return 50; }
		}

		protected int TotalCount { get; private set; }

		/// <summary>
		/// Rounds up so a partial last page counts: 101 rows at 50 per page gives 3 pages; no rows
		/// gives 0.
		/// </summary>
		protected int TotalPages
		{
			get
			{
				return this.TotalCount == 0
					? 0
					: (int)Math.Ceiling( this.TotalCount / (double)this.PageSize );
			}
		}

		#endregion

		#region Page events

		protected override void OnInit(EventArgs e)
		{
			this.PagePermissionType = AdminPermission.PermissionType.Workflow;

			base.OnInit( e );
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad( e );

			// capture the doc type entry context on the first (non-postback) load only — once
			// captured it is carried through ViewState for every subsequent request
			if( ! this.IsPostBack
				&& this.Context.Items[ "ExportQueue.FromDocTypeWorkflow" ] != null )
			{
				this.ViewState[ DocTypeContextViewStateKey ] = true;
			}

			// Postbacks rebuild the grid only through the pager and refresh handlers, so only the
			// first request loads here.
			if( ! this.IsPostBack )
			{
				this.LoadHistory();
			}
		}

		#endregion

		#region Events

		/// <summary>
		/// Builds the URL back to the export queue, carrying the integration application or
		/// integration type filter when one was active so the Queue button preserves it.
		/// </summary>
		private string BuildQueueUrl()
		{
			// Return to the document type queue when entered from there, so the Queue button goes
			// back to where the user came from.
			string path = this.IsFromDocTypeContext()
				? "~/Admin/Catalogs/Workflow/AdminDocTypeExportQueue.aspx"
				: "~/Admin/Workflow/AdminExportQueue.aspx";

			string integrationApplicationId = this.Request.QueryString[ "integrationApplicationId" ];
			string integrationType = this.Request.QueryString[ "integrationType" ];

			string query = null;
			// The application id takes precedence; when both parameters are present only it is
			// carried over.
			if( ! string.IsNullOrEmpty( integrationApplicationId ) )
			{
				query = "?integrationApplicationId=" + Server.UrlEncode( integrationApplicationId );
			}
			else if( ! string.IsNullOrEmpty( integrationType ) )
			{
				query = "?integrationType=" + Server.UrlEncode( integrationType );
			}

			return path + query;
		}

		protected void btnQueue_Click(object sender, EventArgs e)
		{
			this.Response.Redirect( this.BuildQueueUrl() );
		}

		/// <summary>
		/// Whether this export history view was entered from a document type workflow. The
		/// context survives postbacks through the page ViewState.
		/// </summary>
		private bool IsFromDocTypeContext()
		{
			if( this.Context != null
				&& this.Context.Items[ "ExportQueue.FromDocTypeWorkflow" ] != null )
			{
				return true;
			}

			object value = this.ViewState[ DocTypeContextViewStateKey ];

			return value is bool && (bool)value;
		}

		/// <summary>
		/// Resolves the optional integration application filter from the query string: an
		/// exact integration application id, or an integration type (every application of
		/// that type). Returns null when no filter applies (app level), otherwise the list of
		/// integration application ids to filter by (possibly empty), plus a display label for
		/// the filtered context.
		/// </summary>
		private List<Guid> ResolveIntegrationApplicationIdFilter(out string filterLabel)
		{
			filterLabel = null;

			string appIdString = this.Request.QueryString[ "integrationApplicationId" ];
			string integrationType = this.Request.QueryString[ "integrationType" ];

			Guid appId;
			// An id that does not parse as a GUID is ignored and falls through to the integration
			// type check.
			if( ! string.IsNullOrEmpty( appIdString ) && Guid.TryParse( appIdString, out appId ) )
			{
				filterLabel = "&nbsp;&mdash;&nbsp;Filtered by Integration: " + appId;
				return new List<Guid> { appId };
			}

			if( ! string.IsNullOrEmpty( integrationType ) )
			{
				IntegrationApplicationCollection apps = new IntegrationApplicationCollection();
				apps.Query.Where( apps.Query.Application == integrationType );

				// Load returning false means no application has this type.
				if( apps.Query.Load() )
				{
					List<Guid> ids = apps.Cast<IntegrationApplication>()
						.Where( a => a.Id.HasValue )
						.Select( a => a.Id.Value )
						.ToList();

					// HtmlEncode is needed because the label is written as HTML; the GUID branch
					// needs none since a parsed GUID holds only hex digits and dashes.
					filterLabel = "&nbsp;&mdash;&nbsp;Filtered by Integration Type: "
						+ Server.HtmlEncode( integrationType );

					return ids;
				}

				// an integration type with no matching application resolves to no rows
				return new List<Guid>();
			}

			// Null, not an empty list: null means no filter at all, while an empty list means
			// nothing matches.
			return null;
		}

		private void LoadHistory()
		{
			this.PageNumber = this.ResolvePageNumber();

			string filterLabel;
			List<Guid> filter = this.ResolveIntegrationApplicationIdFilter( out filterLabel );

			if( filterLabel != null )
			{
				this.labelIntegrationFilter.Visible = true;
				this.labelIntegrationFilter.Text = filterLabel;
			}

			// completed exports
			WorkflowExportQueueItemCollection items = new WorkflowExportQueueItemCollection();

			int totalCount;
			bool loaded = items.LoadHistory(
				filter, this.PageNumber, this.PageSize, out totalCount );

			this.TotalCount = totalCount;

			// a saved page number can outlive the data (e.g. rows were deleted between
			// requests); step back to the last page that still has rows
			if( this.PageNumber > 1 && this.PageNumber > this.TotalPages )
			{
				this.PageNumber = Math.Max( 1, this.TotalPages );
				// Stored back so the next Prev or Next steps from the corrected page.
				this.ViewState[ "PageNumber" ] = this.PageNumber;

				if( this.TotalCount > 0 )
				{
					items = new WorkflowExportQueueItemCollection();
					// totalCount from this reload is not copied to TotalCount; the first query's
					// count is kept.
					loaded = items.LoadHistory( filter, this.PageNumber, this.PageSize, out totalCount );
				}
			}

			if( ! loaded || this.TotalCount == 0 )
			{
				this.panelGrid.Visible = false;
				this.labelStatus.Text = "No completed exports yet.";
				this.UpdatePagerControls();

				return;
			}

			this.panelGrid.Visible = true;

			// Example: page 3 at 50 per page with 120 rows shows rows 101 to 120.
			int firstRow = ( this.PageNumber - 1 ) * this.PageSize + 1;
			int lastRow = Math.Min( this.PageNumber * this.PageSize, this.TotalCount );

			this.labelStatus.Text = string.Format(
				"Showing {0}–{1} of {2} completed export{3}.",
				firstRow,
				lastRow,
				this.TotalCount,
				this.TotalCount == 1 ? string.Empty : "s" );

			// resolve batch/document/integration labels for the whole page in bulk
			this.DocumentInfo = ExportQueueDocumentInfo.BuildLookup(
				myUtil.GetCurrentUser( this ),
				items.Cast<WorkflowExportQueueItem>()
					.Where( i => i.DocumentId.HasValue )
					.Select( i => i.DocumentId.Value ) );

			this.rptItems.DataSource = items;
			this.rptItems.DataBind();

			this.UpdatePagerControls();
		}

		private int ResolvePageNumber()
		{
			object value = this.ViewState[ "PageNumber" ];

			if( value is int )
			{
				int pageNumber = (int)value;

				// Zero, negative or non-int values fall back to page 1.
				if( pageNumber >= 1 )
				{
					return pageNumber;
				}
			}

			return 1;
		}

		private void UpdatePagerControls()
		{
			this.labelPageInfo.Text = this.TotalPages == 0
				? string.Empty
				: string.Format( "Page {0} of {1}", this.PageNumber, this.TotalPages );

			this.btnPrevPage.Enabled = this.PageNumber > 1;
			this.btnNextPage.Enabled = this.PageNumber < this.TotalPages;

			// The pager shows only when there is more than one page.
			this.panelPager.Visible = this.TotalPages > 1;
		}

		protected void btnPrevPage_Click(object sender, EventArgs e)
		{
			this.ViewState[ "PageNumber" ] = Math.Max( 1, this.ResolvePageNumber() - 1 );
			this.LoadHistory();
		}

		protected void btnNextPage_Click(object sender, EventArgs e)
		{
			// No upper bound here; LoadHistory pulls an out-of-range page back to the last one.
			this.ViewState[ "PageNumber" ] = this.ResolvePageNumber() + 1;
			this.LoadHistory();
		}

		/// <summary>
		/// Refresh re-queries the history — new export runs may have added rows since the page
		/// was loaded.
		/// </summary>
		protected void btnRefresh_Click(object sender, EventArgs e)
		{
			this.LoadHistory();
		}

		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{
			this.RemoveSessionParms();

			if( this.IsFromDocTypeContext() )
			{
				this.Response.Redirect(
					"~/Admin/Catalogs/Workflow/AdminDocTypeWorkflow.aspx" );
			}
			else
			{
				this.Response.Redirect(
					"~/Admin/Workflow/AdminWorkflow.aspx" );
			}
		}

		public override void RemoveSessionParms()
		{
		}

		#endregion
	}
}
