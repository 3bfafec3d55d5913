/*
 * Query base for the UserChallengeItem table. Meta points the dynamic query at the shared
 * UserChallengeItemMetadata, and each column property returns a new esQueryItem naming the column
 * and its type, used to build conditions such as query.Id == id.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{	
	[Serializable]
	abstract public class esUserChallengeItemQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get 
			{
				return UserChallengeItemMetadata.Meta();
				
			}
		}

		#region MyRegion

		public esQueryItem Id
		{
			get { return new esQueryItem(this, UserChallengeItemMetadata.ColumnNames.Id, esSystemType.Guid); }
		}

		public esQueryItem UserId
		{
			get { return new esQueryItem(this, UserChallengeItemMetadata.ColumnNames.UserId, esSystemType.Guid); }
		}

		public esQueryItem QuestionId
		{
			get { return new esQueryItem(this, UserChallengeItemMetadata.ColumnNames.QuestionId, esSystemType.Int32); }
		}

		public esQueryItem Answer
		{
			get { return new esQueryItem(this, UserChallengeItemMetadata.ColumnNames.Answer, esSystemType.String); }
		}

		#endregion
	}
}
