using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ASPNET.Controls.MaterialDesign.DataAccess
{
	/// <summary>
	/// The users by domain user name, without the excluded ones (and without disabled users when
	/// asked); the value is the user id.
	/// </summary>
	public class OnDemandComboBoxUserDataSource : OnDemandComboBox2dDataTableDataSource
	{
		public OnDemandComboBoxUserDataSource(Guid[] userIdsToExclude, bool excludeDisabledUsers)
			: base(CreateDataTable(userIdsToExclude, excludeDisabledUsers))
		{
		}

		/// <summary>
		/// The same users as the list: user id (as text) to name.
		/// </summary>
		public static Dictionary<string, string> GetUserValueNameDictionary(Guid[] userIdsToExclude, bool excludeDisabledUsers)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			UserCollection users = new UserCollection();
			if (!users.LoadAll())
			{
				return result;
			}

			foreach (User user in users)
			{
				if (!user.Id.HasValue
					|| (userIdsToExclude != null && userIdsToExclude.Contains(user.Id.Value))
					|| (excludeDisabledUsers && user.Disabled == true))
				{
					continue;
				}

				result[user.Id.Value.ToString()] = user.DomainUserName;
			}

			return result;
		}

		private static DataTable CreateDataTable(Guid[] userIdsToExclude, bool excludeDisabledUsers)
		{
			DataTable table = CreateNewNameValueDataTable();
			foreach (KeyValuePair<string, string> user in GetUserValueNameDictionary(userIdsToExclude, excludeDisabledUsers))
			{
				table.Rows.Add(user.Value, user.Key);
			}

			return table;
		}
	}
}
