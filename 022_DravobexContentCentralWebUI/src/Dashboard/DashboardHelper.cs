/*
 * Reads dashboard-related values out of posted form data and loads the matching business objects.
 * The key constants name the form fields that the dashboard page and its widgets post. Each Get
 * method reads one of them, parses it as a Guid or int and, for entities, loads the row by primary
 * key. The entity getters share one pattern: a missing key, a value that is not a Guid, or an id
 * with no row all give null, so callers only need a null check.
 * GetQueryStringForUserDashboardItemId goes the other way, building a URL-encoded query string
 * that carries a dashboard item id.
 */
namespace Dravobex.ContentCentral.WebUI.Dashboard
{
	using Dravobex.ContentCentral.BusinessObjects;
	using Dravobex.ContentCentral.BusinessObjects.Web;
	using System;
	using System.Collections.Specialized;

	public static class DashboardHelper
	{
		/// <summary>
		/// Public so code outside this class can post under it; the dashboard's remove confirmation
		/// writes the item id under this key.
		/// </summary>
		public static readonly string keyUserDashboardItemId = "_userDashboardItemId";

		/// <summary>
		/// Column index and position within the column, posted with a move; these are read only
		/// through the two getters below.
		/// </summary>
		private static readonly string keyDashboardColumnIndex = "_dashboardColumnIndex";
		private static readonly string keyDashboardColumnItemIndex = "_dashboardColumnItemIndex";
		public static readonly string keyUpdateWidgetUserControlPath = "_updateWidgetUserControlPath";

        public static readonly string keyUserDocumentFavoriteId = "_userDocumentFavoriteId";
        public static readonly string keySignatureSessionSignatoryId = "_signatureSessionSignatoryId";
        public static readonly string keyApprovalProcessStepId = "_approvalProcessStepId";
        public static readonly string keyPostScanDocumentId = "_postScanDocumentId";
        public static readonly string keyWorkQueueDocumentId = "_workQueueDocumentId";
        public static readonly string keyDocumentCheckedOutId = "_documentCheckedOutId";

        /// <summary>
        /// Returns null when the key is missing or is not a Guid, and also when no item has that
        /// id. The Guid overload's throw is never reached from here, because a parsed value is
        /// always passed.
        /// </summary>
        public static UserDashboardItem GetUserDashboardItem(NameValueCollection formData)
		{
			string UserDashboardItemId = KeyValueUtility.GetStringFromCollectionByKey(formData, DashboardHelper.keyUserDashboardItemId);

			Guid result;
			if (Guid.TryParse(UserDashboardItemId, out result))
				return DashboardHelper.GetUserDashboardItem(result);
			else
				return null;
		}

		/// <summary>
		/// Throws when given null; otherwise returns the loaded item, or null if no row has that
		/// key.
		/// </summary>
		public static UserDashboardItem GetUserDashboardItem(Guid? UserDashboardItemId)
		{
			if (!UserDashboardItemId.HasValue)
				throw new Exception(Dravobex.ContentCentral.WebUI.Properties.Resources.exception_CannotDetermineUserDashboardItem);

			UserDashboardItem userDashboardItem = new UserDashboardItem();
			return (userDashboardItem.LoadByPrimaryKey(UserDashboardItemId.Value)) ? userDashboardItem : null;
		}

		/// <summary>
		/// Puts the item id under keyUserDashboardItemId and hands the collection to
		/// KeyValueUtility for URL encoding.
		/// </summary>
		public static string GetQueryStringForUserDashboardItemId(Guid itemId)
		{
			NameValueCollection keyValueCollection = new NameValueCollection();
			keyValueCollection.Add(keyUserDashboardItemId, itemId.ToString());
			return KeyValueUtility.GetUrlEncodedQueryString(keyValueCollection, true);
		}

		/// <summary>
		/// Returns whatever int? KeyValueUtility yields for the column key; the move handler saves
		/// nothing unless both indexes have values.
		/// </summary>
		public static int? GetDashboardColumnIndex(NameValueCollection formData) {
			return KeyValueUtility.GetIntFromCollectionByKey(formData, keyDashboardColumnIndex);
		}

		public static int? GetDashboardColumnItemIndex(NameValueCollection formData) {
			return KeyValueUtility.GetIntFromCollectionByKey(formData, keyDashboardColumnItemIndex);
		}

		/// <summary>
		/// Checks for the key before parsing, so a missing field returns null at once; the getters
		/// below repeat this pattern for their own keys and entity types.
		/// </summary>
		public static UserDocumentFavorite GetUserDocumentFavorite(NameValueCollection formData) {
			if (formData[keyUserDocumentFavoriteId] == null) return null;
			Guid userDocumentFavoriteId;
			if (Guid.TryParse(formData[keyUserDocumentFavoriteId], out userDocumentFavoriteId)) {
				UserDocumentFavorite userDocumentFavorite = new UserDocumentFavorite();
				if (userDocumentFavorite.LoadByPrimaryKey(userDocumentFavoriteId)) {
					return userDocumentFavorite;
				}
			}
			return null;
        }

        public static SignatureSessionSignatory GetSignatureSessionSignatory(NameValueCollection formData)
        {
            if (formData[keySignatureSessionSignatoryId] == null) return null;
            Guid signatureSessionSignatoryId;
            if (Guid.TryParse(formData[keySignatureSessionSignatoryId], out signatureSessionSignatoryId)) {
                SignatureSessionSignatory signatory = new SignatureSessionSignatory();
                if (signatory.LoadByPrimaryKey(signatureSessionSignatoryId)) {
                    return signatory;
                }
            }
            return null;
        }

        public static ApprovalProcessStep GetApprovalProcessStep(NameValueCollection formData) {
            if (formData[keyApprovalProcessStepId] == null) return null;
            Guid processStepId;
            if (Guid.TryParse(formData[keyApprovalProcessStepId], out processStepId)) {
                ApprovalProcessStep approvalProcessStep = new ApprovalProcessStep();
                if (approvalProcessStep.LoadByPrimaryKey(processStepId)) {
                    return approvalProcessStep;
                }
            }
            return null;
        }

        public static PostScanDocument GetPostScanDocument(NameValueCollection formData) {
            if (formData[keyPostScanDocumentId] == null) return null;
            Guid postScanDocumentId;
            if (Guid.TryParse(formData[keyPostScanDocumentId], out postScanDocumentId)) {
                PostScanDocument doc = new PostScanDocument();
                if (doc.LoadByPrimaryKey(postScanDocumentId)) {
                    return doc;
                }
            }
            return null;
        }

        public static WorkQueueDocument GetWorkQueueDocument(NameValueCollection formData) {
            if (formData[keyWorkQueueDocumentId] == null) return null;
            Guid workQueueDocumentId;
            if (Guid.TryParse(formData[keyWorkQueueDocumentId], out workQueueDocumentId)) {
                WorkQueueDocument doc = new WorkQueueDocument();
                if (doc.LoadByPrimaryKey(workQueueDocumentId)) {
                    return doc;
                }
            }
            return null;
        }

        public static DocumentCheckedOut GetDocumentCheckedOut(NameValueCollection formData) {
            if (formData[keyDocumentCheckedOutId] == null) return null;
            Guid documentCheckedOutId;
            if (Guid.TryParse(formData[keyDocumentCheckedOutId], out documentCheckedOutId)) {
                DocumentCheckedOut dco = new DocumentCheckedOut();
                if (dco.LoadByPrimaryKey(documentCheckedOutId)) {
                    return dco;
                }
            }
            return null;
        }

    }
}
