using System;
using System.Linq;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Represents the dynamic query that will be used to return data from the SignatureSessionSignatory collection.
	/// </summary>
	[Serializable]
	public class SignatureSessionSignatoryQuery : esSignatureSessionSignatoryQuery
	{
		public SignatureSessionSignatoryQuery()
		{
		}

		public SignatureSessionSignatoryQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
