/*
 * Gives dynamic queries over the DocTypePermission table one typed handle per column. Each handle
 * is built from the column name constants and system types declared in DocTypePermissionMetadata.
 * The class is abstract, so queries are built through a concrete subclass. Meta hands the base
 * esDynamicQuery the shared metadata instance, and every property getter returns a new esQueryItem
 * tied to this query that names its column and type.
 */
using System;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esDocTypePermissionQuery : esDynamicQuery
	{
		/// <summary>
		/// Returns the singleton from DocTypePermissionMetadata.Meta(), so every query shares the
		/// same column and provider metadata rather than building its own.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return DocTypePermissionMetadata.Meta();
			}
		}
	
		/// <summary>
		/// Each getter builds a fresh esQueryItem on every access, passing this query, the column
		/// name constant and the esSystemType. The type matches the one declared for the column in
		/// DocTypePermissionMetadata, here Guid for the primary key.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		}
		
		/// <summary>
		/// Properties follow a different order from the column ordinals in the metadata. The order
		/// has no effect, since each getter names its column explicitly.
		/// </summary>
		public esQueryItem AllowDocAdd
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.AllowDocAdd, esSystemType.Boolean);
			}
		}
		
		public esQueryItem AllowDocBrowse
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.AllowDocBrowse, esSystemType.Boolean);
			}
		}
		
		public esQueryItem AllowDocDelete
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.AllowDocDelete, esSystemType.Boolean);
			}
		}
		
		public esQueryItem AllowDocEdit
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.AllowDocEdit, esSystemType.Boolean);
			}
		}
		
		public esQueryItem AllowDocMetaEdit
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.AllowDocMetaEdit, esSystemType.Boolean);
			}
		}
		
		public esQueryItem AllowDocSearch
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.AllowDocSearch, esSystemType.Boolean);
			}
		}
		
		public esQueryItem AllowDocView
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.AllowDocView, esSystemType.Boolean);
			}
		}
		
		/// <summary>
		/// GroupId and UserId are declared nullable in the metadata, so a row may hold a value in
		/// either, in both or in neither.
		/// </summary>
		public esQueryItem GroupId
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.GroupId, esSystemType.Guid);
			}
		}
		
		public esQueryItem UserId
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.UserId, esSystemType.Guid);
			}
		}
		
		/// <summary>
		/// DocTypeId is a Guid declared neither nullable nor defaulted in the metadata.
		/// </summary>
		public esQueryItem DocTypeId
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.DocTypeId, esSystemType.Guid);
			}
		}
		
		public esQueryItem AllowWorkQueueAdmin
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.AllowWorkQueueAdmin, esSystemType.Boolean);
			}
		}
		
		public esQueryItem AllowApprovalProcessAdmin
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.AllowApprovalProcessAdmin, esSystemType.Boolean);
			}
		}
		
		public esQueryItem AllowDocTypeAdmin
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.AllowDocTypeAdmin, esSystemType.Boolean);
			}
		}
		
		public esQueryItem AllowRetentionOverride
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.AllowRetentionOverride, esSystemType.Boolean);
			}
		}
		
		public esQueryItem AllowWorkQueueAssign
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.AllowWorkQueueAssign, esSystemType.Boolean);
			}
		}
		
		public esQueryItem AllowApprovalProcessAssign
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.AllowApprovalProcessAssign, esSystemType.Boolean);
			}
		}
		
		/// <summary>
		/// Type is the only column queried as esSystemType.String; the metadata caps it at 50
		/// characters.
		/// </summary>
		public esQueryItem Type
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.Type, esSystemType.String);
			}
		}
		
		public esQueryItem AllowDocShare
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.AllowDocShare, esSystemType.Boolean);
			}
		}
		
		/// <summary>
		/// The one boolean column declared nullable in the metadata, so a row may hold null here as
		/// well as true or false.
		/// </summary>
		public esQueryItem AllowDocViewInApprovalQueue
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.AllowDocViewInApprovalQueue, esSystemType.Boolean);
			}
		}
		
		public esQueryItem AllowAnnotationWrite
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.AllowAnnotationWrite, esSystemType.Boolean);
			}
		}
		
		public esQueryItem AllowAnnotationPrint
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.AllowAnnotationPrint, esSystemType.Boolean);
			}
		}
		
		public esQueryItem AllowDocDownload
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.AllowDocDownload, esSystemType.Boolean);
			}
		}
		
		public esQueryItem AllowApprovalProcessReview
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.AllowApprovalProcessReview, esSystemType.Boolean);
			}
		}
		
		public esQueryItem AllowDocEditInApprovalQueue
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.AllowDocEditInApprovalQueue, esSystemType.Boolean);
			}
		}
		
		public esQueryItem AllowFieldEditInApprovalQueue
		{
			get
			{
				return new esQueryItem(this, DocTypePermissionMetadata.ColumnNames.AllowFieldEditInApprovalQueue, esSystemType.Boolean);
			}
		}
	}
}
