/*
 * Abstract dynamic query for the IntegrationApplicationKeyValuePair table, with one esQueryItem
 * per column for building conditions and selections. Each property returns a new item bound to
 * this query, using the column name from the metadata's ColumnNames and the matching esSystemType.
 * Meta gives the base query the shared metadata instance. The entity's dynamic primary-key load
 * combines the IntegrationApplicationId and Key items.
 */
using System;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esIntegrationApplicationKeyValuePairQuery : esDynamicQuery
	{
		protected override IMetadata Meta
		{
			get
			{
				return IntegrationApplicationKeyValuePairMetadata.Meta();
			}
		}	
		
		/// <summary>
		/// A fresh item is built on every read, so two uses of the same property share no state.
		/// </summary>
		public esQueryItem IntegrationApplicationId
		{
			get
			{
				return new esQueryItem(this, IntegrationApplicationKeyValuePairMetadata.ColumnNames.IntegrationApplicationId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem Key
		{
			get
			{
				return new esQueryItem(this, IntegrationApplicationKeyValuePairMetadata.ColumnNames.Key, esSystemType.String);
			}
		} 
		
		public esQueryItem Locked
		{
			get
			{
				return new esQueryItem(this, IntegrationApplicationKeyValuePairMetadata.ColumnNames.Locked, esSystemType.Boolean);
			}
		} 
		
		public esQueryItem LockedUtc
		{
			get
			{
				return new esQueryItem(this, IntegrationApplicationKeyValuePairMetadata.ColumnNames.LockedUtc, esSystemType.DateTime);
			}
		} 
		
		public esQueryItem ValueBool
		{
			get
			{
				return new esQueryItem(this, IntegrationApplicationKeyValuePairMetadata.ColumnNames.ValueBool, esSystemType.Boolean);
			}
		} 
		
		public esQueryItem ValueInt
		{
			get
			{
				return new esQueryItem(this, IntegrationApplicationKeyValuePairMetadata.ColumnNames.ValueInt, esSystemType.Int32);
			}
		} 
		
		public esQueryItem ValueDateTime
		{
			get
			{
				return new esQueryItem(this, IntegrationApplicationKeyValuePairMetadata.ColumnNames.ValueDateTime, esSystemType.DateTime);
			}
		} 
		
		public esQueryItem ValueString
		{
			get
			{
				return new esQueryItem(this, IntegrationApplicationKeyValuePairMetadata.ColumnNames.ValueString, esSystemType.String);
			}
		} 		
		
		/// <summary>
		/// Protected, so only derived concrete query types can be created.
		/// </summary>
		protected esIntegrationApplicationKeyValuePairQuery()
		{
		}
	}
}
