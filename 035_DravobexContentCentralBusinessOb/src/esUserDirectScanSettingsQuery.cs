/*
 * Typed dynamic query for the UserDirectScanSettings table. Meta points the framework at the
 * shared metadata, and each property builds a column reference carrying its name and framework
 * type. These references are used in expressions such as query.UserId == userId in the entity's
 * primary-key load.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esUserDirectScanSettingsQuery : esDynamicQuery
	{
		/// <summary>
		/// Returns the metadata singleton, so every query of this type shares one column
		/// description.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return UserDirectScanSettingsMetadata.Meta();
			}
		}
		

		/// <summary>
		/// Each access returns a new esQueryItem bound to this query. The esSystemType given is
		/// Guid, matching the entity's Guid? property, and the items below pair String or Boolean
		/// the same way.
		/// </summary>
		public esQueryItem UserId
		{
			get
			{
				return new esQueryItem(this, UserDirectScanSettingsMetadata.ColumnNames.UserId, esSystemType.Guid);
			}
		} 
		
		public esQueryItem DeviceSourceName
		{
			get
			{
				return new esQueryItem(this, UserDirectScanSettingsMetadata.ColumnNames.DeviceSourceName, esSystemType.String);
			}
		} 
		
		public esQueryItem UseDeviceSoftware
		{
			get
			{
				return new esQueryItem(this, UserDirectScanSettingsMetadata.ColumnNames.UseDeviceSoftware, esSystemType.Boolean);
			}
		} 
		
		public esQueryItem DeviceResolution
		{
			get
			{
				return new esQueryItem(this, UserDirectScanSettingsMetadata.ColumnNames.DeviceResolution, esSystemType.String);
			}
		} 
		
		public esQueryItem DeviceSize
		{
			get
			{
				return new esQueryItem(this, UserDirectScanSettingsMetadata.ColumnNames.DeviceSize, esSystemType.String);
			}
		} 
		
		public esQueryItem DevicePixelType
		{
			get
			{
				return new esQueryItem(this, UserDirectScanSettingsMetadata.ColumnNames.DevicePixelType, esSystemType.String);
			}
		} 
		
		public esQueryItem DeviceInputSource
		{
			get
			{
				return new esQueryItem(this, UserDirectScanSettingsMetadata.ColumnNames.DeviceInputSource, esSystemType.String);
			}
		} 
		
		public esQueryItem DeviceDuplexType
		{
			get
			{
				return new esQueryItem(this, UserDirectScanSettingsMetadata.ColumnNames.DeviceDuplexType, esSystemType.String);
			}
		} 
		
	}



}
