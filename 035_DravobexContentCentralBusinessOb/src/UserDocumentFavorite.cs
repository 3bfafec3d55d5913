/*
 * Loads the favorite row matching both a user ID and a document ID, combining the two conditions
 * with AND on the entity's shared Query.
 */
using System;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects {

	[Serializable]
	public partial class UserDocumentFavorite : esUserDocumentFavorite
	{	
		public bool LoadByUserAndDocument(Guid userId, Guid documentId)
		{
			this.Query.Where(this.Query.And(
				this.Query.UserId.Equal(userId),
				this.Query.DocumentId.Equal(documentId)
			));
			return this.Query.Load();
		}
	}
}
