using System;
using System.Data;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ASPNET.Controls.MaterialDesign.DataAccess
{
	/// <summary>
	/// Combo box data source over the members of an enum, in declaration order. The value of an
	/// option is the member name; its text is the member's localized name (EnumLocalization), or
	/// with includeValueAsOptions the member name itself.
	/// </summary>
	public class OnDemandComboBoxEnumDataSource<T> : OnDemandComboBox2dDataTableDataSource where T : struct
	{
		public OnDemandComboBoxEnumDataSource(params T[] excludedValues)
			: base(CreateDataTable(false, excludedValues))
		{
		}

		public OnDemandComboBoxEnumDataSource(bool includeValueAsOptions, params T[] excludedValues)
			: base(CreateDataTable(includeValueAsOptions, excludedValues))
		{
		}

		private static DataTable CreateDataTable(bool includeValueAsOptions, T[] excludedValues)
		{
			if (!typeof(T).IsEnum)
			{
				throw new ArgumentException("Type T must be an enum.");
			}

			DataTable table = CreateNewNameValueDataTable();
			foreach (T value in Enum.GetValues(typeof(T)).Cast<T>())
			{
				if (excludedValues != null && excludedValues.Contains(value))
				{
					continue;
				}

				string name = value.ToString();
				string text = includeValueAsOptions ? name : ((Enum)(object)value).ToLocalizedString();
				table.Rows.Add(text, name);
			}

			return table;
		}
	}
}
