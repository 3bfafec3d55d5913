/*
 * Builds typed filter expressions over the CaptureFormSession table by handing out one query item
 * per column, each tagged with its column name and EntitySpaces system type. Comparisons written
 * against these items therefore carry the column's type, for example Id is compared as a Guid and
 * QCardId as an Int32.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract typed query over the CaptureFormSession columns. Metadata comes from CaptureFormSessionMetadata, and the
	/// column names and types below have to match it.
	/// </summary>
	[Serializable]
	public abstract class esCaptureFormSessionQuery : EntitySpaces.Interfaces.esDynamicQuery
	{
		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get { return CaptureFormSessionMetadata.Meta(); }
		}
		
		/// <summary>
		/// Each getter creates a new esQueryItem bound to this query on every read, and nothing is
		/// cached between reads.
		/// </summary>
		public EntitySpaces.Interfaces.esQueryItem Id
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "Id", EntitySpaces.Interfaces.esSystemType.Guid); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem DocTypeCaptureFormId
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "DocTypeCaptureFormId", EntitySpaces.Interfaces.esSystemType.Guid); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem QCardId
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "QCardId", EntitySpaces.Interfaces.esSystemType.Int32); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem ExpirationUtc
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "ExpirationUtc", EntitySpaces.Interfaces.esSystemType.DateTime); }
		} 
		
		public EntitySpaces.Interfaces.esQueryItem CreatedUtc
		{
			get { return new EntitySpaces.Interfaces.esQueryItem(this, "CreatedUtc", EntitySpaces.Interfaces.esSystemType.DateTime); }
		} 
		
		/// <summary>
		/// The constructor is protected, so instances come only through a concrete subclass.
		/// </summary>
		protected esCaptureFormSessionQuery()
		{
		}
	}
}
