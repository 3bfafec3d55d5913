/*
 * Runs a page's content list: on construction it loads the signed-in user and sends a guest away
 * from a page that doesn't allow guests. It then picks the content view mode and restores a saved
 * page number and scroll position from session. Card lists are built through
 * GetContentCardCollection, which wraps them in a table control when both the data source and the
 * grid settings allow it. Building a list also creates or reuses a navigation key. Once cards
 * render, their content item and document ids are appended to the session navigation context under
 * that key, so detail views can step through them later.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.Properties;
using System;
using System.Collections.Specialized;
using System.Web.UI.HtmlControls;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Base
{
	public class LocalMaterialDesignPresenter : MaterialDesignPresenter
	{
		/// <summary>
		/// Session keys for restoring the list's position; the constructor removes all three
		/// together once it has looked at them.
		/// </summary>
		public static readonly string _sessionContentListScrollY = "_sessionContentListScrollY";
		public static readonly string _sessionContentListPageNumber = "_sessionContentListPageNumber";
		public static readonly string _sessionContentListPageNumberContentLocation = "_sessionContentListPageNumberContentLocation";

		/// <summary>
		/// Loaded from the view's authenticated user id during construction; null when no user
		/// record loads for that id.
		/// </summary>
		public User _currentUser { get; private set; }
		/// <summary>
		/// Set only when the session holds a page number saved for the same content location as the
		/// view.
		/// </summary>
		public int? _initialPageNumber { get; set; }

		private GridSettings _gridSettings;

		/// <summary>
		/// Set once per presenter by EnsureNavKey, either from submitted form data or as a new
		/// session key.
		/// </summary>
		private string _navKey;
		/// <summary>
		/// Keeps the hidden-input script from being added more than once.
		/// </summary>
		private bool _navKeyInjected;

		public LocalMaterialDesignPresenter(Dravobex.ContentCentral.WebUI.Base.IViewBase view, System.Collections.Specialized.NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
		{
			// Form data passed in, as on Ajax calls, replaces the view's own so later reads see
			// the submitted values.
			if (view != null && formData != null) view._formData = formData;

			if (view != null)
			{
				SetCurrentUser();
			}

			_gridSettings = new GridSettings();
			if (!isAjax && view != null)
			{
				// A redirected guest returns here, so mode selection and the session restore below
				// are skipped.
				if (EvaluateIfGuestUserAndRestrictPermissions(view)) return;

				UserOptions options = new UserOptions();
				if (view.AuthenticatedUser_Id.HasValue)
				{
					if (options.LoadByPrimaryKey(view.AuthenticatedUser_Id.Value))
					{
						// Precedence is forced mode, then the table-view grid setting, then the
						// user's saved mode, then the view's default. If the user's options don't
						// load, the mode is left unchanged.
						if (view.ContentContainer_ForcedContentMode != null)
						{
							view.ContentContainer_ContentMode = view.ContentContainer_ForcedContentMode.Value;
						}
						else if (_gridSettings.UseTableViewInsteadOfCardView)
						{
							view.ContentContainer_ContentMode = ContentContainer.ContentModeType.table;
							// Table mode is imposed by the grid settings here, so switching views
							// is turned off.
							view.Infobar_EnableChangeView = false;
						}
						else if (!string.IsNullOrEmpty(options.ContentMode))
						{
							string modeText = options.ContentMode;
							// Map legacy/list values to the new unified view mode.
							if (string.Equals(modeText, "grid", StringComparison.OrdinalIgnoreCase))
							{
								modeText = "cards";
							}
							else if (string.Equals(modeText, "thumbnail", StringComparison.OrdinalIgnoreCase))
							{
								modeText = "cards";
							}
							ContentContainer.ContentModeType modeEnum;
							// Parsing ignores case. A value that still doesn't parse falls back to
							// the view's default when it has one; otherwise the mode stays as it
							// was.
							if (Enum.TryParse<ContentContainer.ContentModeType>(modeText, true, out modeEnum))
							{
								view.ContentContainer_ContentMode = modeEnum;
							}
							else if (view.ContentContainer_DefaultContentMode != null)
							{
								view.ContentContainer_ContentMode = view.ContentContainer_DefaultContentMode.Value;
							}
						}
						else if (view.ContentContainer_DefaultContentMode != null)
						{
							view.ContentContainer_ContentMode = view.ContentContainer_DefaultContentMode.Value;
						}
					}
				}
			}

			// Restoring runs on Ajax and non-Ajax requests alike, but only when both the page
			// number and its location were stored.
			var session = view.GetSessionState();
			if (session[_sessionContentListPageNumber] != null &&
				session[_sessionContentListPageNumberContentLocation] != null)
			{
				if (view.ContentLocation.HasValue)
				{
					try
					{
						// The casts throw if the session holds other types. The catch returns
						// quietly, and the finally still clears all three keys, so a stored
						// position is used at most once whether or not it applied.
						if (view.ContentLocation.Value == (GridColumn.TypeOfGrid)session[_sessionContentListPageNumberContentLocation])
						{
							_initialPageNumber = (int)session[_sessionContentListPageNumber];
							view.SetInitialContentPageNumber(_initialPageNumber.Value);

							if (session[_sessionContentListScrollY] != null)
							{
								int y = (int)session[_sessionContentListScrollY];
								// The script scrolls back to the stored vertical offset.
								view.AddPostScript(String.Format("window.scrollTo(0, {0})", y));
							}
						}
					}
					catch { return; }
					finally
					{
						// if the validation fails then...that's fine. We just don't want the possibility of setting a paging event that doesn't work out and sets us on a page that doesn't exist
						session.Remove(_sessionContentListPageNumber);
						session.Remove(_sessionContentListPageNumberContentLocation);
						session.Remove(_sessionContentListScrollY);
					}
				}
			}
		}

		/// <summary>
		/// Search is turned off for any guest. Returns true only when a guest is on a page not
		/// marked IAllowGuestUserAccess, after redirecting to the guest login address.
		/// </summary>
		private bool EvaluateIfGuestUserAndRestrictPermissions(IViewBase view)
		{
			if (_currentUser != null && _currentUser.IsGuest)
			{
				view.Toolbar_EnableSearch = false;
				if (!(view.GetPage() is IAllowGuestUserAccess))
				{
					view.GetPage().Response.Redirect(Security.Authentication.GetGuestUserLoginRedirectUrl(), true);
					return true;
				}
			}
			return false;
		}

		private void SetCurrentUser()
		{
			if (_view != null)
			{
				User u = new User();
				if (u.LoadByPrimaryKey((_view as Dravobex.ContentCentral.WebUI.Base.IViewBase).AuthenticatedUser_Id.Value))
				{
					this._currentUser = u;
				}
				else
				{
					this._currentUser = null;
				}
			}
		}

		/// <summary>
		/// A table is used only when the source is a LocalContentCardCollectionDataSource with
		/// TableViewAllowed and the grid settings ask for table view; otherwise a plain card
		/// collection is returned.
		/// </summary>
		protected IContentCardCollection GetContentCardCollection(ContentCardCollectionDataSource dataSource, int? thruAndIncludingPageNumber = null)
		{
			LocalContentCardCollectionDataSource localDataSource = dataSource as LocalContentCardCollectionDataSource;
			if (localDataSource != null && localDataSource.TableViewAllowed && _gridSettings.UseTableViewInsteadOfCardView)
			{
				return GetContentCardTable(localDataSource, thruAndIncludingPageNumber);
			}
			else
			{
				return GetContentCardCollectionInternal(dataSource, thruAndIncludingPageNumber);
			}
		}

		/// <summary>
		/// The table control is loaded through the view and given column width, metadata and
		/// columns. Its Data comes from the same internal path as plain cards, so navigation
		/// recording also happens in table view.
		/// </summary>
		private ContentCardTable GetContentCardTable(LocalContentCardCollectionDataSource dataSource, int? thruAndIncludingPageNumber = null)
		{
			ContentCardTable cct = (ContentCardTable)((System.Web.UI.TemplateControl)_view).LoadControl(typeof(Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.ContentCardTable), null);
			cct.DefaultColumnWidth = _gridSettings.TableViewColumnWidth;
			cct.ColumnMetaData = dataSource.GetColumnMetaData();
			cct.Columns = dataSource.GetColumns();
			cct.Data = GetContentCardCollectionInternal(dataSource, thruAndIncludingPageNumber);

			return cct;
		}

		/// <summary>
		/// Does nothing once a key exists or when there is no view or session. On non-Ajax requests
		/// the new key is written into a hidden input named __navKey on the first form, which is
		/// how it returns in later form data.
		/// </summary>
		private void EnsureNavKey()
		{
			if (_navKey != null) return;

			IViewBase baseView = _view as IViewBase;
			if (baseView == null) return;

			var session = baseView.GetSessionState();
			if (session == null) return;

			// On AJAX calls, read the navKey submitted with the form rather than creating one.
			if (_formData != null && _formData["__navKey"] != null)
			{
				_navKey = _formData["__navKey"];
				return;
			}

			_navKey = SessionNavigationContext.Create(session);

			// Inject a hidden input into the page so it roundtrips on form submissions.
			if (!_isAjax && !_navKeyInjected)
			{
				_navKeyInjected = true;
				baseView.AddPostScript(String.Format(
					"(function(){{var i=document.createElement('input');i.type='hidden';i.id='{0}';i.value='{1}';document.forms[0].appendChild(i);}})();",
					"__navKey", _navKey));
			}
		}

		private ContentCardCollection GetContentCardCollectionInternal(ContentCardCollectionDataSource dataSource, int? thruAndIncludingPageNumber = null)
		{
			// The count is 48 plus 48 per page given, e.g. thruAndIncludingPageNumber 2 gives 48 +
			// 96 = 144.
			int cardTotal = 48;
			if (thruAndIncludingPageNumber.HasValue)
			{
				cardTotal += (48 * thruAndIncludingPageNumber.Value);
			}

			ContentCardCollection ccc = new ContentCardCollection(cardTotal);
			ccc.DataSource = dataSource;

			EnsureNavKey();
			if (!String.IsNullOrEmpty(_navKey))
			{
				var session = (_view as IViewBase)?.GetSessionState();
				if (session != null)
				{
					// Only cards whose ObjectKey is the content item prefix followed by a Guid,
					// and whose ObjectValue parses as a Guid, are recorded; other cards are
					// skipped.
					ccc.OnContentCardsRendered = (cards) =>
					{
						var items = new System.Collections.Generic.List<SessionNavigationContext.NavigationItem>();
						foreach (var card in cards)
						{
							Guid contentItemId, documentId;
							if (!String.IsNullOrEmpty(card.ObjectKey) && card.ObjectValue != null &&
								card.ObjectKey.StartsWith(ContentItemHelper._objectKeyPrefix) &&
								Guid.TryParse(card.ObjectKey.Substring(ContentItemHelper._objectKeyPrefix.Length), out contentItemId) &&
								Guid.TryParse(card.ObjectValue.ToString(), out documentId))
							{
								items.Add(new SessionNavigationContext.NavigationItem
								{
									ContentItemId = contentItemId,
									DocumentId = documentId
								});
							}
						}
						SessionNavigationContext.AppendItems(session, _navKey, items);
					};
				}
			}

			// Binding happens after the callback is attached, so the cards rendered by this bind
			// are reported.
			ccc.DataBind();
			return ccc;
		}

		/// <summary>
		/// The login check is delegated to the view.
		/// </summary>
		protected override bool VerifyLogin()
		{
			return (_view as Dravobex.ContentCentral.WebUI.Base.IViewBase).VerifyLogin();
		}

		/// <summary>
		/// Presenters with no Ajax content or paging of their own answer with nothing.
		/// </summary>
		public override string Ajax_GetContent(string targetTypeOptional)
		{
			return null;
		}

		public override string Ajax_GetNextPage()
		{
			return null;
		}
	}
}
