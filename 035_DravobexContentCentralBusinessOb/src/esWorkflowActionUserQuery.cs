/*
 * Exposes the three Guid columns of WorkflowActionUser as query items for dynamic filters such as
 * query.Where(query.UserId == id); each getter returns a new item bound to this query.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esWorkflowActionUserQuery : esDynamicQuery
	{		
		override protected IMetadata Meta
		{
			get
			{
				return WorkflowActionUserMetadata.Meta();
			}
		}	

		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, WorkflowActionUserMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		}

		public esQueryItem WorkflowActionId
		{
			get
			{
				return new esQueryItem(this, WorkflowActionUserMetadata.ColumnNames.WorkflowActionId, esSystemType.Guid);
			}
		}

		public esQueryItem UserId
		{
			get
			{
				return new esQueryItem(this, WorkflowActionUserMetadata.ColumnNames.UserId, esSystemType.Guid);
			}
		}
	}
}
