/*
 * Offers a typed query over the DocTypePermission_S metadata. Meta returns the shared
 * DocTypePermissionSMetadata instance. Each property yields a new esQueryItem that names one
 * column with its esSystemType, so callers can build conditions and selections column by column.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypePermissionSQuery : esDynamicQuery
	{
		/// <summary>
		/// Ties the query to the singleton metadata, which holds the table's column list and its
		/// esDefault provider map.
		/// </summary>
		override protected IMetadata Meta
		{
			get { return DocTypePermissionSMetadata.Meta(); }
		}	
		
		/// <summary>
		/// Every access builds a new esQueryItem bound to this query; the column string and type
		/// must match the column entry of the same name in DocTypePermissionSMetadata.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, "Id", esSystemType.Guid); }
		} 
		
		public esQueryItem DocTypeId
		{
			get { return new esQueryItem(this, "DocTypeId", esSystemType.Guid); }
		} 
		
		/// <summary>
		/// GroupId is nullable in the metadata, so rows can hold null in this column.
		/// </summary>
		public esQueryItem GroupId
		{
			get { return new esQueryItem(this, "GroupId", esSystemType.Guid); }
		} 
		
		/// <summary>
		/// UserId is also nullable in the metadata.
		/// </summary>
		public esQueryItem UserId
		{
			get { return new esQueryItem(this, "UserId", esSystemType.Guid); }
		} 
		
		/// <summary>
		/// Type is the only string item, matching the 50-character nvarchar column.
		/// </summary>
		public esQueryItem Type
		{
			get { return new esQueryItem(this, "Type", esSystemType.String); }
		} 
		
		/// <summary>
		/// Each Allow item from here on is Boolean, matching a bit column.
		/// </summary>
		public esQueryItem AllowDocView
		{
			get { return new esQueryItem(this, "AllowDocView", esSystemType.Boolean); }
		} 
		
		public esQueryItem AllowDocSearch
		{
			get { return new esQueryItem(this, "AllowDocSearch", esSystemType.Boolean); }
		} 
		
		public esQueryItem AllowDocBrowse
		{
			get { return new esQueryItem(this, "AllowDocBrowse", esSystemType.Boolean); }
		} 
		
		public esQueryItem AllowDocAdd
		{
			get { return new esQueryItem(this, "AllowDocAdd", esSystemType.Boolean); }
		} 
		
		public esQueryItem AllowDocEdit
		{
			get { return new esQueryItem(this, "AllowDocEdit", esSystemType.Boolean); }
		} 
		
		public esQueryItem AllowDocMetaEdit
		{
			get { return new esQueryItem(this, "AllowDocMetaEdit", esSystemType.Boolean); }
		} 
		
		public esQueryItem AllowDocDelete
		{
			get { return new esQueryItem(this, "AllowDocDelete", esSystemType.Boolean); }
		} 
		
		public esQueryItem AllowApprovalProcessAssign
		{
			get { return new esQueryItem(this, "AllowApprovalProcessAssign", esSystemType.Boolean); }
		} 
		
		public esQueryItem AllowWorkQueueAssign
		{
			get { return new esQueryItem(this, "AllowWorkQueueAssign", esSystemType.Boolean); }
		} 
		
		public esQueryItem AllowRetentionOverride
		{
			get { return new esQueryItem(this, "AllowRetentionOverride", esSystemType.Boolean); }
		} 
		
		public esQueryItem AllowDocTypeAdmin
		{
			get { return new esQueryItem(this, "AllowDocTypeAdmin", esSystemType.Boolean); }
		} 
		
		public esQueryItem AllowApprovalProcessAdmin
		{
			get { return new esQueryItem(this, "AllowApprovalProcessAdmin", esSystemType.Boolean); }
		} 
		
		public esQueryItem AllowWorkQueueAdmin
		{
			get { return new esQueryItem(this, "AllowWorkQueueAdmin", esSystemType.Boolean); }
		} 
		
		public esQueryItem AllowDocShare
		{
			get { return new esQueryItem(this, "AllowDocShare", esSystemType.Boolean); }
		} 
		
		/// <summary>
		/// The only Allow column that the metadata marks nullable.
		/// </summary>
		public esQueryItem AllowDocViewInApprovalQueue
		{
			get { return new esQueryItem(this, "AllowDocViewInApprovalQueue", esSystemType.Boolean); }
		} 
		
		public esQueryItem AllowAnnotationWrite
		{
			get { return new esQueryItem(this, "AllowAnnotationWrite", esSystemType.Boolean); }
		} 
		
		public esQueryItem AllowAnnotationPrint
		{
			get { return new esQueryItem(this, "AllowAnnotationPrint", esSystemType.Boolean); }
		} 
		
		public esQueryItem AllowDocDownload
		{
			get { return new esQueryItem(this, "AllowDocDownload", esSystemType.Boolean); }
		} 
		
		public esQueryItem AllowApprovalProcessReview
		{
			get { return new esQueryItem(this, "AllowApprovalProcessReview", esSystemType.Boolean); }
		} 
		
		public esQueryItem AllowDocEditInApprovalQueue
		{
			get { return new esQueryItem(this, "AllowDocEditInApprovalQueue", esSystemType.Boolean); }
		} 
		
		public esQueryItem AllowFieldEditInApprovalQueue
		{
			get { return new esQueryItem(this, "AllowFieldEditInApprovalQueue", esSystemType.Boolean); }
		} 
		
	}
}
