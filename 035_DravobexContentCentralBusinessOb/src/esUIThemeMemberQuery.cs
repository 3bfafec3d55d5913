/*
 * Dynamic query over UIThemeMember. Meta points the query at the shared UIThemeMemberMetadata
 * singleton, and each property returns a new Guid-typed esQueryItem for its column, for use in
 * filters such as query.UserId == userId.
 */
using System;
using EntitySpaces.Interfaces;
using System.Data.SqlClient;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUIThemeMemberQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return UIThemeMemberMetadata.Meta(); }
		}

		#region QueryItem Properties

		public esQueryItem UserId
		{
			get { return new esQueryItem(this, UIThemeMemberMetadata.ColumnNames.UserId, esSystemType.Guid); }
		}
		public esQueryItem UIThemeId
		{
			get { return new esQueryItem(this, UIThemeMemberMetadata.ColumnNames.UIThemeId, esSystemType.Guid); }
		}
		#endregion

	}
}
