/*
 * Abstract dynamic query over WorkflowTriggerGroup that takes its column metadata from
 * WorkflowTriggerGroupMetadata.Meta(). It exposes the Guid columns Id, WorkflowTriggerId and
 * GroupId as query items, and each getter builds a fresh item bound to this query.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esWorkflowTriggerGroupQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return WorkflowTriggerGroupMetadata.Meta(); }
		}		
		
		#region QueryItem Properties
		
		public esQueryItem Id
		{
			get { return new esQueryItem(this, "Id", esSystemType.Guid); }
		}

		public esQueryItem WorkflowTriggerId
		{
			get { return new esQueryItem(this, "WorkflowTriggerId", esSystemType.Guid); }
		}

		public esQueryItem GroupId
		{
			get { return new esQueryItem(this, "GroupId", esSystemType.Guid); }
		}

		#endregion
		
	}
}
