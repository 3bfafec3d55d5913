/*
 * Builds typed column references for dynamic queries against the adm_LOAValidation table. Each
 * property returns a new esQueryItem that pairs a column name from
 * AdmLOAValidationMetadata.ColumnNames with its esSystemType. Callers combine these into filters,
 * as LoadByPrimaryKeyDynamic does with query.Where(query.Id == id). The Meta override ties the
 * query to the same metadata the entity reads. The class declares no fields of its own, so all
 * query state lives in esDynamicQuery.
 */
using System;
using System.Data.Common;
using System.Web.UI;
using System.Web.UI.WebControls;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esAdmLOAValidationQuery : esDynamicQuery
	{		
		/// <summary>
		/// The column metadata returned here must describe the same table that the column names
		/// below come from.
		/// </summary>
		override protected IMetadata Meta 
		{
			get { return AdmLOAValidationMetadata.Meta(); }
		}	
		
		
		
		/// <summary>
		/// Each access builds a fresh item bound to this query, so no item is cached or shared
		/// between queries. The Int32 type matches the entity's nullable Int32 Id, so a comparison
		/// with an int key passes a correctly typed value.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, AdmLOAValidationMetadata.ColumnNames.Id, esSystemType.Int32); }
		} 
		
		public esQueryItem Version
		{
			get { return new esQueryItem(this, AdmLOAValidationMetadata.ColumnNames.Version, esSystemType.Int32); }
		} 
		
		public esQueryItem UserLicenseKey
		{
			get { return new esQueryItem(this, AdmLOAValidationMetadata.ColumnNames.UserLicenseKey, esSystemType.String); }
		} 
		
		public esQueryItem DeviceId
		{
			get { return new esQueryItem(this, AdmLOAValidationMetadata.ColumnNames.DeviceId, esSystemType.String); }
		} 
		
		public esQueryItem LicenseId
		{
			get { return new esQueryItem(this, AdmLOAValidationMetadata.ColumnNames.LicenseId, esSystemType.String); }
		} 
		
		public esQueryItem ProductId
		{
			get { return new esQueryItem(this, AdmLOAValidationMetadata.ColumnNames.ProductId, esSystemType.String); }
		} 
		
		public esQueryItem LicenseStatus
		{
			get { return new esQueryItem(this, AdmLOAValidationMetadata.ColumnNames.LicenseStatus, esSystemType.String); }
		} 
		
		public esQueryItem MaintenanceEnd
		{
			get { return new esQueryItem(this, AdmLOAValidationMetadata.ColumnNames.MaintenanceEnd, esSystemType.DateTime); }
		} 
		
		public esQueryItem MaintenanceOk
		{
			get { return new esQueryItem(this, AdmLOAValidationMetadata.ColumnNames.MaintenanceOk, esSystemType.Boolean); }
		} 
		
		public esQueryItem FeaturesJson
		{
			get { return new esQueryItem(this, AdmLOAValidationMetadata.ColumnNames.FeaturesJson, esSystemType.String); }
		} 
		
		public esQueryItem LastPhoneHomeSuccessUtc
		{
			get { return new esQueryItem(this, AdmLOAValidationMetadata.ColumnNames.LastPhoneHomeSuccessUtc, esSystemType.DateTime); }
		} 
		
		public esQueryItem LastPhoneHomeFailureUtc
		{
			get { return new esQueryItem(this, AdmLOAValidationMetadata.ColumnNames.LastPhoneHomeFailureUtc, esSystemType.DateTime); }
		} 
		
		public esQueryItem LastPhoneHomeFailureCode
		{
			get { return new esQueryItem(this, AdmLOAValidationMetadata.ColumnNames.LastPhoneHomeFailureCode, esSystemType.String); }
		} 
		
		public esQueryItem RevId
		{
			get { return new esQueryItem(this, AdmLOAValidationMetadata.ColumnNames.RevId, esSystemType.Int32); }
		} 
		
		/// <summary>
		/// ByteArray matches the entity's Byte[] EntitlementHash property. Keep it in step if that
		/// column's type changes.
		/// </summary>
		public esQueryItem EntitlementHash
		{
			get { return new esQueryItem(this, AdmLOAValidationMetadata.ColumnNames.EntitlementHash, esSystemType.ByteArray); }
		} 
		
		public esQueryItem LastEntitlementUpdatedUtc
		{
			get { return new esQueryItem(this, AdmLOAValidationMetadata.ColumnNames.LastEntitlementUpdatedUtc, esSystemType.DateTime); }
		} 
		
		public esQueryItem TrialStartedUtc
		{
			get { return new esQueryItem(this, AdmLOAValidationMetadata.ColumnNames.TrialStartedUtc, esSystemType.DateTime); }
		} 
		
		public esQueryItem LicenseStateSchemaVersion
		{
			get { return new esQueryItem(this, AdmLOAValidationMetadata.ColumnNames.LicenseStateSchemaVersion, esSystemType.Int32); }
		} 
		
		public esQueryItem EnforceMaintenance
		{
			get { return new esQueryItem(this, AdmLOAValidationMetadata.ColumnNames.EnforceMaintenance, esSystemType.Boolean); }
		} 
		
	}
}
