/*
 * Adds WCF transfer shapes for catalog admin permission rows: an empty partial collection class, a
 * packet wrapping such a collection, and a flat packet of one Guid key plus twenty-one Boolean
 * flags. CreateCatalogAdminPermissionWCFPacket copies each entity value into that packet and turns
 * null flags into false. The instance method GetCatalogAdminPermissionWCFPacket hands itself to
 * that factory.
 */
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
	/// Carries a whole collection as one object; it holds the entity collection itself, not packets
	/// built from its members.
	/// </summary>
	public class CatalogAdminPermissionCollectionWCFPacket
	{
        public CatalogAdminPermissionCollection Collection;
	}
	#endregion

	#region CatalogAdminPermission
	public partial class CatalogAdminPermission : esCatalogAdminPermission
	{

		/// <summary>
		/// Lets a caller holding an entity get its packet without naming the static factory.
		/// </summary>
		public CatalogAdminPermissionWCFPacket GetCatalogAdminPermissionWCFPacket()
		{
			return CatalogAdminPermission.CreateCatalogAdminPermissionWCFPacket(this);
		}
		
		/// <summary>
		/// Needs a non-null entity whose Id is set: Id is read through Value, which throws
		/// InvalidOperationException on an empty nullable, while every flag falls back to its
		/// default instead.
		/// </summary>
		static public CatalogAdminPermissionWCFPacket CreateCatalogAdminPermissionWCFPacket(CatalogAdminPermission entity)
		{
		    CatalogAdminPermissionWCFPacket packet = new CatalogAdminPermissionWCFPacket();
			packet.Id = entity.Id.Value;
            // GetValueOrDefault turns a null flag into false, so the packet cannot tell an unset
            // permission from a denied one; an entity with AllowDocView null arrives as
            // AllowDocView = false.
            packet.AllowDocView = entity.AllowDocView.GetValueOrDefault();
            packet.AllowDocSearch = entity.AllowDocSearch.GetValueOrDefault();
            packet.AllowDocBrowse = entity.AllowDocBrowse.GetValueOrDefault();
            packet.AllowDocAdd = entity.AllowDocAdd.GetValueOrDefault();
            packet.AllowDocEdit = entity.AllowDocEdit.GetValueOrDefault();
            packet.AllowDocMetaEdit = entity.AllowDocMetaEdit.GetValueOrDefault();
            packet.AllowDocDelete = entity.AllowDocDelete.GetValueOrDefault();
            packet.AllowApprovalProcessAssign = entity.AllowApprovalProcessAssign.GetValueOrDefault();
            packet.AllowWorkQueueAssign = entity.AllowWorkQueueAssign.GetValueOrDefault();
            packet.AllowRetentionOverride = entity.AllowRetentionOverride.GetValueOrDefault();
            packet.AllowDocTypeAdmin = entity.AllowDocTypeAdmin.GetValueOrDefault();
            packet.AllowApprovalProcessAdmin = entity.AllowApprovalProcessAdmin.GetValueOrDefault();
            packet.AllowWorkQueueAdmin = entity.AllowWorkQueueAdmin.GetValueOrDefault();
            packet.AllowDocShare = entity.AllowDocShare.GetValueOrDefault();
            packet.AllowDocViewInApprovalQueue = entity.AllowDocViewInApprovalQueue.GetValueOrDefault();
            packet.AllowAnnotationWrite = entity.AllowAnnotationWrite.GetValueOrDefault();
            packet.AllowAnnotationPrint = entity.AllowAnnotationPrint.GetValueOrDefault();
            packet.AllowDocDownload = entity.AllowDocDownload.GetValueOrDefault();
            packet.AllowApprovalProcessReview = entity.AllowApprovalProcessReview.GetValueOrDefault();
            packet.AllowDocEditInApprovalQueue = entity.AllowDocEditInApprovalQueue.GetValueOrDefault();
            packet.AllowFieldEditInApprovalQueue = entity.AllowFieldEditInApprovalQueue.GetValueOrDefault();
			return packet;
		}

	}
	#endregion

 	#region CatalogAdminPermissionWCFPacket
	/// <summary>
	/// Plain public fields with no nullability, so a receiver always sees a Guid and twenty-one
	/// definite true or false values; the factory above sets every field, and a new field needs a
	/// matching line there.
	/// </summary>
	public class CatalogAdminPermissionWCFPacket
	{
		/// <summary>
		/// Primary key copied from the entity; the factory never leaves it empty, since it reads
		/// the entity's Id through Value.
		/// </summary>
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
