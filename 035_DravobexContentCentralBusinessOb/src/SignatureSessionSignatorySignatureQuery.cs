/*
 * Typed EntitySpaces query for signatory signature rows, built either plain or with a join alias.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class SignatureSessionSignatorySignatureQuery : esSignatureSessionSignatorySignatureQuery
	{
        #region Constructors
        public SignatureSessionSignatorySignatureQuery()
        {
        }

        /// <summary>
        /// The alias names this query's table when it is joined into another query.
        /// </summary>
        public SignatureSessionSignatorySignatureQuery(string joinAlias)
        {
            this.es.JoinAlias = joinAlias;
        }
        #endregion
    }
}
