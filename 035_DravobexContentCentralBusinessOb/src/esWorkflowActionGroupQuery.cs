/*
 * Exposes the three Guid columns of WorkflowActionGroup as query items for dynamic filters such as
 * query.Where(query.Id == id); each getter returns a new item bound to this query.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esWorkflowActionGroupQuery : esDynamicQuery
	{		
		override protected IMetadata Meta
		{
			get
			{
				return WorkflowActionGroupMetadata.Meta();
			}
		}	

		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, WorkflowActionGroupMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		}

		public esQueryItem WorkflowActionId
		{
			get
			{
				return new esQueryItem(this, WorkflowActionGroupMetadata.ColumnNames.WorkflowActionId, esSystemType.Guid);
			}
		}

		public esQueryItem GroupId
		{
			get
			{
				return new esQueryItem(this, WorkflowActionGroupMetadata.ColumnNames.GroupId, esSystemType.Guid);
			}
		}
	}
}
