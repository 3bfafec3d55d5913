/*
 * Provides the content-card grid for the review approval queue, built on the shared document data
 * source with the ReviewApprovalQueue grid type. Every query is keyed on the current user's id
 * with the review loaders of ApprovalProcessStepCollection. The total count is cached after its
 * first query. Each page of approval steps becomes cards through the admin approval queue's shared
 * card builder, with approve and reject actions turned off.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;
using System.Web.UI;
using System.Data;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls;
using System.Xml.Serialization;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls;
using EntitySpaces.Interfaces;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Page = System.Web.UI.Page;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
	public class ContentCardCollectionReviewApprovalQueueDataSource : Base.ContentCardCollectionDocumentDataSource
	{
		/// <summary>
		/// Only page, user, document id and session come from the caller; the grid type is fixed
		/// here, and two base arguments are passed as null.
		/// </summary>
		public ContentCardCollectionReviewApprovalQueueDataSource(Page page, User currentUser, Guid? documentId, HttpSessionState sessionState) : base(page, currentUser, documentId, null, sessionState, TypeOfGrid.ReviewApprovalQueue, null)
		{
		}

		public override DocTypeCollection GetDocTypesInDataset(ColumnFilters2 filters)
		{
			DocTypeCollection docTypeCollection = new DocTypeCollection();
			// Uses the filters handed in by the caller rather than the _filters field that the
			// count and paging calls read.
			docTypeCollection.LoadByReviewApprovalProcessSteps(_currentUser.Id.Value, filters);
			return docTypeCollection;
		}

		public override int GetTotalFiles()
		{
			// Only the first call queries; later calls return TotalFilesCached unchanged. The
			// arguments match LoadByReviewPaged so the count and the pages apply the same user,
			// document, filters and fields.
			if (!TotalFilesCached.HasValue) TotalFilesCached = ApprovalProcessStepCollection.GetCountByReview(_currentUser.Id.Value, null, null, _documentId, _filters, Fields);

			return TotalFilesCached.Value;
		}

		public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
		{
			List<ContentCard> contentCardList = new List<ContentCard>();

			ApprovalProcessStepCollection approvalProcessStepCollection = new ApprovalProcessStepCollection();
			// The page index is passed plus one, so page 0 is requested as page 1; the sort comes
			// entirely from _dataOrder.
			approvalProcessStepCollection.LoadByReviewPaged(_currentUser.Id.Value, null, null, _documentId, 1 + pageNumber, pageSize, _dataOrder.FieldDataType, _dataOrder.DataTable, _dataOrder.DataColumn, _dataOrder.Custom, _dataOrder.Descending, _filters, Fields);

			// These settings objects and the business-hours calculator are created once per page
			// and shared by every card built in the loop.
			ApprovalProcessSettings approvalProcessSettings = new ApprovalProcessSettings();
			DocPropsSettings docPropsSettings = new DocPropsSettings();
			BusinessHoursCalculation businessHoursCalculation = new BusinessHoursCalculation("AdmCCWebsite");

			foreach (ApprovalProcessStep approvalProcessStep in approvalProcessStepCollection)
			{
				// Review users see cards without approve and reject actions.
				contentCardList.Add(ContentCardCollectionAdminApprovalQueueDataSource.GetContentCardForApprovalProcessStep(_page, approvalProcessStep, ref distinctThumbnailPathsFromDataset, Fields, approvalProcessSettings, docPropsSettings, businessHoursCalculation, _currentUser, _contentLocation, includeApproveRejectActions: false));
			}

			return contentCardList;
		}

		public override bool IsAnApprovalQueue => true;

	}
}
