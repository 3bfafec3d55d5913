/*
 * Offers typed query items for the five columns of the field-list table, so dynamic queries can
 * filter and sort on them by name and EntitySpaces type. The entity's LoadByPrimaryKey uses the Id
 * item to build its key filter. Metadata lookups go through
 * DocTypeFieldListQuickBooksOnlineMetadata.Meta().
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract typed query over the DocTypeFieldListQuickBooksOnline columns. Metadata comes from DocTypeFieldListQuickBooksOnlineMetadata, and the
	/// column names and types below have to match it.
	/// </summary>
	[Serializable]
	public abstract class esDocTypeFieldListQuickBooksOnlineQuery : EntitySpaces.Interfaces.esDynamicQuery
	{
		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return DocTypeFieldListQuickBooksOnlineMetadata.Meta(); }
		}
		
		/// <summary>
		/// Every access creates a new esQueryItem tied to this query instance.
		/// </summary>
		public EntitySpaces.Interfaces.esQueryItem Id
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "Id", EntitySpaces.Interfaces.esSystemType.Guid); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem IntegrationApplicationId
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "IntegrationApplicationId", EntitySpaces.Interfaces.esSystemType.Guid); }
		} 
		
		/// <summary>
		/// Both text columns are typed as String, unlike the Guid key columns above.
		/// </summary>
		public EntitySpaces.Interfaces.esQueryItem ResourceType
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "ResourceType", EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem ResourceField
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "ResourceField", EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem LastCacheRefreshUtc
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "LastCacheRefreshUtc", EntitySpaces.Interfaces.esSystemType.DateTime); }
		} 
		
		/// <summary>
		/// The constructor is protected, so only a concrete subclass can be created.
		/// </summary>
		protected esDocTypeFieldListQuickBooksOnlineQuery()
		{
		}
	}
}
