/*
 * Typed query for capture-form sessions; the string constructor sets es.JoinAlias for use in
 * joins.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class CaptureFormSessionQuery : esCaptureFormSessionQuery
	{
		public CaptureFormSessionQuery() { }

		public CaptureFormSessionQuery(string joinAlias) {
		    this.es.JoinAlias = joinAlias; 
		}
    }
}
