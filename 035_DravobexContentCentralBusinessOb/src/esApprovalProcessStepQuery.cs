/*
 * Builds queries over the approval-process-step columns, as the entity's dynamic load does with
 * query.Where(query.Id == id). Column metadata comes from ApprovalProcessStepMetadata.Meta(). Each
 * column property returns a new esQueryItem bound to this query and tagged with the column name
 * and its system type, matching the nullable type of the same property on esApprovalProcessStep.
 */
using System;
using System.Data.Common;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects 
{
	[Serializable]
	abstract public class esApprovalProcessStepQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return ApprovalProcessStepMetadata.Meta();
			}
		}

		public esQueryItem Id
		{
			get
			{
				// A fresh item is created on every read, so two reads of Id give separate objects
				// that both refer to this query and the "Id" column.
				return new esQueryItem(this, "Id", esSystemType.Guid);
			}
		}
		
		public esQueryItem DocumentId
		{
			get
			{
				return new esQueryItem(this, "DocumentId", esSystemType.Guid);
			}
		}
		
		public esQueryItem ApprovalProcessId
		{
			get
			{
				return new esQueryItem(this, "ApprovalProcessId", esSystemType.Guid);
			}
		}
		
		public esQueryItem ApprovalProcessMemberId
		{
			get
			{
				return new esQueryItem(this, "ApprovalProcessMemberId", esSystemType.Guid);
			}
		}
		
		public esQueryItem Note
		{
			get
			{
				// Typed as String, like the entity's Note property; the Guid, DateTime and Int32
				// items in this class likewise mirror the entity's property types.
				return new esQueryItem(this, "Note", esSystemType.String);
			}
		}
		
		public esQueryItem CurrentNote
		{
			get
			{
				return new esQueryItem(this, "CurrentNote", esSystemType.String);
			}
		}
		
		public esQueryItem CreatedUtc
		{
			get
			{
				// Typed as DateTime, matching the entity's nullable DateTime CreatedUtc.
				return new esQueryItem(this, "CreatedUtc", esSystemType.DateTime);
			}
		}
		
		public esQueryItem Priority
		{
			get
			{
				// Typed as Int32, matching the entity's nullable Int32 Priority.
				return new esQueryItem(this, "Priority", esSystemType.Int32);
			}
		}
		
		public esQueryItem UserId
		{
			get
			{
				return new esQueryItem(this, "UserId", esSystemType.Guid);
			}
		}
		
		public esQueryItem PacketTemplateId
		{
			get
			{
				return new esQueryItem(this, "PacketTemplateId", esSystemType.Guid);
			}
		}
		
		public esQueryItem PacketTemplateKeyFieldValue
		{
			get
			{
				return new esQueryItem(this, "PacketTemplateKeyFieldValue", esSystemType.String);
			}
		}
		
		public esQueryItem AssigningUserId
		{
			get
			{
				return new esQueryItem(this, "AssigningUserId", esSystemType.Guid);
			}
		}
		
		public esQueryItem ApprovalSignatureTargetDocumentId
		{
			get
			{
				return new esQueryItem(this, "ApprovalSignatureTargetDocumentId", esSystemType.Guid);
			}
		}
		
		public esQueryItem AssigningUserName
		{
			get
			{
				return new esQueryItem(this, "AssigningUserName", esSystemType.String);
			}
		}
		
		public esQueryItem ActingUserName
		{
			get
			{
				return new esQueryItem(this, "ActingUserName", esSystemType.String);
			}
		}
		
		public esQueryItem Direction
		{
			get
			{
				return new esQueryItem(this, "Direction", esSystemType.String);
			}
		}

	}
}
