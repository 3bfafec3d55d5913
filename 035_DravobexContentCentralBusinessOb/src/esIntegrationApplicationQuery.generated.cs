/*
 * Abstract dynamic query for the IntegrationApplication table. It exposes Id and Application as
 * esQueryItems, built fresh on each read from the metadata's column names and types, and Meta
 * supplies the base query with the shared metadata.
 */
using System;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esIntegrationApplicationQuery : esDynamicQuery
	{
		protected override IMetadata Meta
		{
			get
			{
				return IntegrationApplicationMetadata.Meta();
			}
		}	
		
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, IntegrationApplicationMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 
		
		public esQueryItem Application
		{
			get
			{
				return new esQueryItem(this, IntegrationApplicationMetadata.ColumnNames.Application, esSystemType.String);
			}
		} 		
		
		protected esIntegrationApplicationQuery()
		{
		}
	}
}
