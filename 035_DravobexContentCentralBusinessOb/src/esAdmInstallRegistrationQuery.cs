/*
 * Typed query base for AdmInstallRegistration: each property returns a new esQueryItem bound to
 * this query and naming one column and its type, so an expression like query.Id == id becomes a
 * filter condition. Meta points at the shared metadata instance, which supplies the table and
 * column details when the query runs.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esAdmInstallRegistrationQuery : esDynamicQuery
	{
	
		override protected IMetadata Meta
		{
			get
			{
				return AdmInstallRegistrationMetadata.Meta();
			}
		}	
				
		public esQueryItem Id
		{
			get
			{
				// The type passed here, Int32, agrees with the Id column metadata; each column
				// item below likewise uses its column's type.
				return new esQueryItem(this, AdmInstallRegistrationMetadata.ColumnNames.Id, esSystemType.Int32);
			}
		} 
				
		public esQueryItem DeviceId
		{
			get
			{
				return new esQueryItem(this, AdmInstallRegistrationMetadata.ColumnNames.DeviceId, esSystemType.String);
			}
		} 
				
		public esQueryItem CompanyName
		{
			get
			{
				return new esQueryItem(this, AdmInstallRegistrationMetadata.ColumnNames.CompanyName, esSystemType.String);
			}
		} 
				
		public esQueryItem ContactEmail
		{
			get
			{
				return new esQueryItem(this, AdmInstallRegistrationMetadata.ColumnNames.ContactEmail, esSystemType.String);
			}
		} 
				
		public esQueryItem ContactPhone
		{
			get
			{
				return new esQueryItem(this, AdmInstallRegistrationMetadata.ColumnNames.ContactPhone, esSystemType.String);
			}
		} 
				
		public esQueryItem CapturedAtUtc
		{
			get
			{
				return new esQueryItem(this, AdmInstallRegistrationMetadata.ColumnNames.CapturedAtUtc, esSystemType.DateTime);
			}
		} 
				
		public esQueryItem SyncedToPhoneHomeUtc
		{
			get
			{
				return new esQueryItem(this, AdmInstallRegistrationMetadata.ColumnNames.SyncedToPhoneHomeUtc, esSystemType.DateTime);
			}
		} 
				
		public esQueryItem InstallId
		{
			get
			{
				return new esQueryItem(this, AdmInstallRegistrationMetadata.ColumnNames.InstallId, esSystemType.String);
			}
		} 
		
	}
}
