/*
 * Typed query over esDocTypeFieldRecognitionZoneQuery; the string constructor sets es.JoinAlias so
 * the instance can be addressed by that alias in a join.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public class DocTypeFieldRecognitionZoneQuery : esDocTypeFieldRecognitionZoneQuery
	{
		public DocTypeFieldRecognitionZoneQuery()
		{

		}

		public DocTypeFieldRecognitionZoneQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
