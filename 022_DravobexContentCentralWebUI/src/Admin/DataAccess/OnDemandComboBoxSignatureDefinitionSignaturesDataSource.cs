using System;
using System.Data;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ASPNET.Controls.MaterialDesign.DataAccess
{
	/// <summary>
	/// The signature slots of a signature definition whose type is one of the given types, by
	/// name; the value is the slot id. With includeEmptyItem the list starts with an empty-valued
	/// entry for "no slot".
	/// </summary>
	public static class OnDemandComboBoxSignatureDefinitionSignaturesDataSource
	{
		public static DataTable GetSignatureDefinitionSignaturesNameValueDataTable(Guid signatureDefinitionId, SignatureSessionSignatorySignature.SignatureTypeType[] signatureTypes, bool includeEmptyItem)
		{
			DataTable table = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();
			if (includeEmptyItem)
			{
				table.Rows.Add(string.Empty, string.Empty);
			}

			SignatureDefinitionSignatureCollection slots = new SignatureDefinitionSignatureCollection();
			if (slots.LoadBySignatureDefinitionId(signatureDefinitionId))
			{
				foreach (SignatureDefinitionSignature slot in slots)
				{
					// A slot without a type is left out, as it matches none of the given types.
					if (slot.SignatureType.HasValue && signatureTypes.Contains((SignatureSessionSignatorySignature.SignatureTypeType)slot.SignatureType.Value))
					{
						table.Rows.Add(slot.Name, slot.Id.Value.ToString());
					}
				}
			}

			return table;
		}
	}
}
