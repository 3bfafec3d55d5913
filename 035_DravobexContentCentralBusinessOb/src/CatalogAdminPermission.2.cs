using System;
using System.Data.Common;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	#region CatalogAdminPermissionCollection
	public partial class CatalogAdminPermissionCollection : esCatalogAdminPermissionCollection
	{
	}
	#endregion

	#region CatalogAdminPermissionCollectionWCFPacket
	/// <summary>
	/// Wraps the collection for transport. The collection object is passed by reference, not
	/// copied.
	/// </summary>
	public class CatalogAdminPermissionCollectionWCFPacket
	{
        public CatalogAdminPermissionCollection Collection;
	}
	#endregion

	#region CatalogAdminPermission
	public partial class CatalogAdminPermission : esCatalogAdminPermission
	{

		public CatalogAdminPermissionWCFPacket GetCatalogAdminPermissionWCFPacket()
		{
			return CatalogAdminPermission.CreateCatalogAdminPermissionWCFPacket(this);
		}
		
		/// <summary>
		/// Copies the key and all 21 flags by value into a new packet. Later changes to the entity
		/// are not reflected in the packet. A column added to the table must also be added here and
		/// to CatalogAdminPermissionWCFPacket.
		/// </summary>
		static public CatalogAdminPermissionWCFPacket CreateCatalogAdminPermissionWCFPacket(CatalogAdminPermission entity)
		{
		    CatalogAdminPermissionWCFPacket packet = new CatalogAdminPermissionWCFPacket();
			packet.Id = entity.Id;
            packet.AllowDocView = entity.AllowDocView;
            packet.AllowDocSearch = entity.AllowDocSearch;
            packet.AllowDocBrowse = entity.AllowDocBrowse;
            packet.AllowDocAdd = entity.AllowDocAdd;
            packet.AllowDocEdit = entity.AllowDocEdit;
            packet.AllowDocMetaEdit = entity.AllowDocMetaEdit;
            packet.AllowDocDelete = entity.AllowDocDelete;
            packet.AllowApprovalProcessAssign = entity.AllowApprovalProcessAssign;
            packet.AllowWorkQueueAssign = entity.AllowWorkQueueAssign;
            packet.AllowRetentionOverride = entity.AllowRetentionOverride;
            packet.AllowDocTypeAdmin = entity.AllowDocTypeAdmin;
            packet.AllowApprovalProcessAdmin = entity.AllowApprovalProcessAdmin;
            packet.AllowWorkQueueAdmin = entity.AllowWorkQueueAdmin;
            packet.AllowDocShare = entity.AllowDocShare;
            packet.AllowDocViewInApprovalQueue = entity.AllowDocViewInApprovalQueue;
            packet.AllowAnnotationWrite = entity.AllowAnnotationWrite;
            packet.AllowAnnotationPrint = entity.AllowAnnotationPrint;
            packet.AllowDocDownload = entity.AllowDocDownload;
            packet.AllowApprovalProcessReview = entity.AllowApprovalProcessReview;
            packet.AllowDocEditInApprovalQueue = entity.AllowDocEditInApprovalQueue;
            packet.AllowFieldEditInApprovalQueue = entity.AllowFieldEditInApprovalQueue;
			return packet;
		}

	}
	#endregion

 	#region CatalogAdminPermissionWCFPacket
	/// <summary>
	/// Plain transport shape for one CatalogAdminPermission row. It has one field per column, with
	/// the same names as PropertyNames.
	/// </summary>
	public class CatalogAdminPermissionWCFPacket
	{
		public Guid Id;
        public Boolean AllowDocView;
        public Boolean AllowDocSearch;
        public Boolean AllowDocBrowse;
        public Boolean AllowDocAdd;
        public Boolean AllowDocEdit;
        public Boolean AllowDocMetaEdit;
        public Boolean AllowDocDelete;
        public Boolean AllowApprovalProcessAssign;
        public Boolean AllowWorkQueueAssign;
        public Boolean AllowRetentionOverride;
        public Boolean AllowDocTypeAdmin;
        public Boolean AllowApprovalProcessAdmin;
        public Boolean AllowWorkQueueAdmin;
        public Boolean AllowDocShare;
        public Boolean AllowDocViewInApprovalQueue;
        public Boolean AllowAnnotationWrite;
        public Boolean AllowAnnotationPrint;
        public Boolean AllowDocDownload;
        public Boolean AllowApprovalProcessReview;
        public Boolean AllowDocEditInApprovalQueue;
        public Boolean AllowFieldEditInApprovalQueue;
    }
	#endregion
}
