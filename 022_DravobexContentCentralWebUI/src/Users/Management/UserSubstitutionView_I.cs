using System;
using System.Collections.Generic;
using System.Linq;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Users.Management
{
	/// <summary>
	/// Control for choosing substitute users and the date range they apply.
	/// </summary>
	public interface UserSubstitutionView_I : IUserControlViewBase
	{
		#region Public Properties
		UserOptions UserToEditOptions { set; get; }
		bool IsEnableUserSubstitutionChecked { set; get; }
		/// <summary>
		/// Returns a bool indicating if the user substitution view is in a valid state. 
		/// If it is not, userSubstitutionError will have a value = to the error message.
		/// </summary>
		/// <param name="userSubstitutionError">will have a value if IsValid returns False</param>
		bool IsValid(out string userSubstitutionError);

		/// <summary>
		/// Returns the changed substitute rows; other entities that must be saved with them come
		/// back through the out list.
		/// </summary>
		UserSubstituteCollection GetUserSubstituteChanges(out List<esEntity> additionalEntitiesToSave);
		#endregion

		#region UI
		bool SubstitutionIsVisible { get; }

		/// <summary>
		/// Members marked Internal are for the control's own callbacks and postback state, not for
		/// the presenter.
		/// </summary>
		Guid Internal_SubstituteUserListSelectionDataSourceCallbackId { set; }
		//	save "userId to exclude from search". This is the user selected that may wish to be a substitute.
		Nullable<Guid> Internal_ListSelectionUserIdToExclude { set; get; }
		bool Internal_InitialStateEnabled { set; get; }
		string Internal_SelectedSubstituteUserNames { set; }
		/// <summary>
		/// Selected substitute IDs and dates are kept as strings; Internal_DateMask gives the
		/// expected date format.
		/// </summary>
		string Internal_SelectedSubstituteUserIds { set; get; }
		string Internal_FromDate { set; get; }
		string Internal_ToDate { set; get; }
		void Internal_SetSubstitutionIsVisible(bool value);
		string Internal_DateMask { set; }
		#endregion
	}
}
