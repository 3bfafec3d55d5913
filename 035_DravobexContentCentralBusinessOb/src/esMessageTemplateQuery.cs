/*
 * Base dynamic query for the MessageTemplate table. Meta supplies the shared
 * MessageTemplateMetadata singleton. Each of the 22 column properties returns a new esQueryItem
 * tied to this query, named by ColumnNames and given the esSystemType that the metadata gives that
 * column. The items are used in conditions such as query.Where(query.Enabled == true).
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esMessageTemplateQuery : esDynamicQuery
	{	
		protected override IMetadata Meta
		{
			get{ return MessageTemplateMetadata.Meta(); }	
		}
		
		/// <summary>
		/// A fresh item is built on every access. Its type matches the metadata: Guid here, since
		/// Id maps to uniqueidentifier and System.Guid.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, MessageTemplateMetadata.ColumnNames.Id, esSystemType.Guid); }
		} 
		
		public esQueryItem Enabled
		{
			get { return new esQueryItem(this, MessageTemplateMetadata.ColumnNames.Enabled, esSystemType.Boolean); }
		} 
		
		public esQueryItem Type
		{
			get { return new esQueryItem(this, MessageTemplateMetadata.ColumnNames.Type, esSystemType.String); }
		} 
		
		public esQueryItem DisableUIEdit
		{
			get { return new esQueryItem(this, MessageTemplateMetadata.ColumnNames.DisableUIEdit, esSystemType.Boolean); }
		} 
		
		public esQueryItem Visibility
		{
			get { return new esQueryItem(this, MessageTemplateMetadata.ColumnNames.Visibility, esSystemType.String); }
		} 
		
		public esQueryItem Scope
		{
			get { return new esQueryItem(this, MessageTemplateMetadata.ColumnNames.Scope, esSystemType.String); }
		} 
		
		public esQueryItem Name
		{
			get { return new esQueryItem(this, MessageTemplateMetadata.ColumnNames.Name, esSystemType.String); }
		} 
		
		public esQueryItem Description
		{
			get { return new esQueryItem(this, MessageTemplateMetadata.ColumnNames.Description, esSystemType.String); }
		} 
		
		/// <summary>
		/// DocTypeId is nullable in the metadata, but its item type is still Guid.
		/// </summary>
		public esQueryItem DocTypeId
		{
			get { return new esQueryItem(this, MessageTemplateMetadata.ColumnNames.DocTypeId, esSystemType.Guid); }
		} 
		
		public esQueryItem Sender
		{
			get { return new esQueryItem(this, MessageTemplateMetadata.ColumnNames.Sender, esSystemType.String); }
		} 
		
		public esQueryItem RecipientList
		{
			get { return new esQueryItem(this, MessageTemplateMetadata.ColumnNames.RecipientList, esSystemType.String); }
		} 
		
		public esQueryItem CopyRecipientList
		{
			get { return new esQueryItem(this, MessageTemplateMetadata.ColumnNames.CopyRecipientList, esSystemType.String); }
		} 
		
		public esQueryItem FaxTo
		{
			get { return new esQueryItem(this, MessageTemplateMetadata.ColumnNames.FaxTo, esSystemType.String); }
		} 
		
		public esQueryItem FaxCompany
		{
			get { return new esQueryItem(this, MessageTemplateMetadata.ColumnNames.FaxCompany, esSystemType.String); }
		} 
		
		public esQueryItem Subject
		{
			get { return new esQueryItem(this, MessageTemplateMetadata.ColumnNames.Subject, esSystemType.String); }
		} 
		
		public esQueryItem Body
		{
			get { return new esQueryItem(this, MessageTemplateMetadata.ColumnNames.Body, esSystemType.String); }
		} 
		
		public esQueryItem AllowCustomization
		{
			get { return new esQueryItem(this, MessageTemplateMetadata.ColumnNames.AllowCustomization, esSystemType.Boolean); }
		} 
		
		public esQueryItem SendToDocTypeAdmins
		{
			get { return new esQueryItem(this, MessageTemplateMetadata.ColumnNames.SendToDocTypeAdmins, esSystemType.Boolean); }
		} 
		
		public esQueryItem SendToAllAdmins
		{
			get { return new esQueryItem(this, MessageTemplateMetadata.ColumnNames.SendToAllAdmins, esSystemType.Boolean); }
		} 
		
		public esQueryItem SendToApprovalProcessAdmins
		{
			get { return new esQueryItem(this, MessageTemplateMetadata.ColumnNames.SendToApprovalProcessAdmins, esSystemType.Boolean); }
		} 
		
		public esQueryItem SendToSystemAdmins
		{
			get { return new esQueryItem(this, MessageTemplateMetadata.ColumnNames.SendToSystemAdmins, esSystemType.Boolean); }
		} 
		
		/// <summary>
		/// Last of the column items. A column added to MessageTemplateMetadata has no query item
		/// until one with the same name and type is added here.
		/// </summary>
		public esQueryItem SendToDocumentCreatedByUser
		{
			get { return new esQueryItem(this, MessageTemplateMetadata.ColumnNames.SendToDocumentCreatedByUser, esSystemType.Boolean); }
		} 
		
	}
}
