/*
 * Concrete query the recognition zone condition collection creates and loads through; the string
 * constructor sets es.JoinAlias for use in a join.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeFieldRecognitionZoneConditionQuery : esDocTypeFieldRecognitionZoneConditionQuery
	{
		public DocTypeFieldRecognitionZoneConditionQuery()
		{

		}

		public DocTypeFieldRecognitionZoneConditionQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
