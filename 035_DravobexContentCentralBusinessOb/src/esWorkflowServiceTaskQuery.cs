/*
 * Column handles for building dynamic queries on WorkflowServiceTask. Meta returns the shared
 * metadata instance, and calling it runs that type's static registration if it has not run yet.
 * Each property returns a new esQueryItem bound to this query, with the column's name and system
 * type, for use in Where and OrderBy.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esWorkflowServiceTaskQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return WorkflowServiceTaskMetadata.Meta();
			}
		}
	
		public esQueryItem Id
		{
			get
			{
				// A new item is created on every access; for example query.Id == id builds a
				// condition on the Id column.
				return new esQueryItem(this, WorkflowServiceTaskMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		}
		
		public esQueryItem CreatedUtc
		{
			get
			{
				return new esQueryItem(this, WorkflowServiceTaskMetadata.ColumnNames.CreatedUtc, esSystemType.DateTime);
			}
		}
		
		public esQueryItem Task
		{
			get
			{
				return new esQueryItem(this, WorkflowServiceTaskMetadata.ColumnNames.Task, esSystemType.String);
			}
		}
		
		public esQueryItem TaskComplete
		{
			get
			{
				return new esQueryItem(this, WorkflowServiceTaskMetadata.ColumnNames.TaskComplete, esSystemType.Boolean);
			}
		}
		
		public esQueryItem TaskRequest
		{
			get
			{
				return new esQueryItem(this, WorkflowServiceTaskMetadata.ColumnNames.TaskRequest, esSystemType.String);
			}
		}
		
		public esQueryItem TaskResult
		{
			get
			{
				return new esQueryItem(this, WorkflowServiceTaskMetadata.ColumnNames.TaskResult, esSystemType.String);
			}
		}
		
	}
}
