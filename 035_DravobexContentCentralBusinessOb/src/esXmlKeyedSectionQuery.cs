/*
 * Exposes Id and XmlKeyValuePairs as string query items, with metadata from
 * XmlKeyedSectionMetadata.Meta(). esXmlKeyedSection uses Id in its Where clause when loading by
 * key. Each getter returns a new item bound to this query.
 */
using System;
using System.Data.SqlClient;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esXmlKeyedSectionQuery : EntitySpaces.Interfaces.esDynamicQuery
	{
		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return XmlKeyedSectionMetadata.Meta(); }
		}
		
		public EntitySpaces.Interfaces.esQueryItem Id
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, XmlKeyedSectionMetadata.ColumnNames.Id, EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem XmlKeyValuePairs
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, XmlKeyedSectionMetadata.ColumnNames.XmlKeyValuePairs, EntitySpaces.Interfaces.esSystemType.String); }
		} 
		
	}
}
