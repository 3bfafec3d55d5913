/*
 * Abstract EntitySpaces dynamic query over the DocTypeFieldRecognitionZone table. Meta supplies
 * the shared metadata instance. Each column property builds an esQueryItem bound to this query,
 * names its column through DocTypeFieldRecognitionZoneMetadata.ColumnNames, and tags it with the
 * same esSystemType the metadata constructor assigns. Nothing is cached, so every property read
 * creates a new item.
 */
using Dravobex.ContentCentral.BusinessObjects;
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esDocTypeFieldRecognitionZoneQuery : esDynamicQuery
	{
		/// <summary>
		/// Returns the shared instance rather than creating one. The first access runs the metadata
		/// type's static initialization, which also registers and builds its esDefault provider
		/// map.
		/// </summary>
		override protected IMetadata Meta {
			get 
			{
				return DocTypeFieldRecognitionZoneMetadata.Meta();
			}
		}

		/// <summary>
		/// Each property passes a column name constant and a type that must agree with the metadata
		/// column. Id, for instance, is Guid in both places.
		/// </summary>
		public esQueryItem Id { 
			get 
			{ 
				return new esQueryItem (this, DocTypeFieldRecognitionZoneMetadata.ColumnNames.Id, esSystemType.Guid); 
			} 
		} 
		public esQueryItem Enabled { 
			get 
			{ 
				return new esQueryItem (this, DocTypeFieldRecognitionZoneMetadata.ColumnNames.Enabled, esSystemType.Boolean); 
			} 
		} 
		/// <summary>
		/// The four position columns and the two tolerances use Decimal, matching their precision
		/// 7, scale 2 columns in the metadata.
		/// </summary>
		public esQueryItem LeftPosition { 
			get 
			{ 
				return new esQueryItem (this, DocTypeFieldRecognitionZoneMetadata.ColumnNames.LeftPosition, esSystemType.Decimal); 
			} 
		} 
		public esQueryItem TopPosition { 
			get 
			{ 
				return new esQueryItem (this, DocTypeFieldRecognitionZoneMetadata.ColumnNames.TopPosition, esSystemType.Decimal); 
			} 
		} 
		public esQueryItem Width { 
			get 
			{ 
				return new esQueryItem (this, DocTypeFieldRecognitionZoneMetadata.ColumnNames.Width, esSystemType.Decimal); 
			} 
		} 
		public esQueryItem Height { 
			get 
			{ 
				return new esQueryItem (this, DocTypeFieldRecognitionZoneMetadata.ColumnNames.Height, esSystemType.Decimal); 
			} 
		} 
		/// <summary>
		/// PageNumber and ItemOrder are Int32, like the two barcode length columns below.
		/// </summary>
		public esQueryItem PageNumber { 
			get 
			{ 
				return new esQueryItem (this, DocTypeFieldRecognitionZoneMetadata.ColumnNames.PageNumber, esSystemType.Int32); 
			} 
		} 
		public esQueryItem ItemOrder { 
			get 
			{ 
				return new esQueryItem (this, DocTypeFieldRecognitionZoneMetadata.ColumnNames.ItemOrder, esSystemType.Int32); 
			} 
		} 
		public esQueryItem DocTypeId { 
			get 
			{ 
				return new esQueryItem (this, DocTypeFieldRecognitionZoneMetadata.ColumnNames.DocTypeId, esSystemType.Guid); 
			} 
		} 
		public esQueryItem DocTypeFieldId { 
			get 
			{ 
				return new esQueryItem (this, DocTypeFieldRecognitionZoneMetadata.ColumnNames.DocTypeFieldId, esSystemType.Guid); 
			} 
		} 
		/// <summary>
		/// String items. The metadata limits RecognitionType and CustomBarcodeType to 50 characters
		/// and RegularExpression to 1500.
		/// </summary>
		public esQueryItem RecognitionType { 
			get 
			{ 
				return new esQueryItem (this, DocTypeFieldRecognitionZoneMetadata.ColumnNames.RecognitionType, esSystemType.String); 
			} 
		} 
		public esQueryItem DocBreakOnZonal { 
			get 
			{ 
				return new esQueryItem (this, DocTypeFieldRecognitionZoneMetadata.ColumnNames.DocBreakOnZonal, esSystemType.Boolean); 
			} 
		} 
		public esQueryItem DocBreakOnZonalNewValue { 
			get 
			{ 
				return new esQueryItem (this, DocTypeFieldRecognitionZoneMetadata.ColumnNames.DocBreakOnZonalNewValue, esSystemType.Boolean); 
			} 
		} 
		public esQueryItem CustomBarcodeType { 
			get 
			{ 
				return new esQueryItem (this, DocTypeFieldRecognitionZoneMetadata.ColumnNames.CustomBarcodeType, esSystemType.String); 
			} 
		} 
		public esQueryItem CustomBarcodeMinLength { 
			get 
			{ 
				return new esQueryItem (this, DocTypeFieldRecognitionZoneMetadata.ColumnNames.CustomBarcodeMinLength, esSystemType.Int32); 
			} 
		} 
		public esQueryItem CustomBarcodeMaxLength { 
			get 
			{ 
				return new esQueryItem (this, DocTypeFieldRecognitionZoneMetadata.ColumnNames.CustomBarcodeMaxLength, esSystemType.Int32); 
			} 
		} 
		public esQueryItem ZonalRemovePage { 
			get 
			{ 
				return new esQueryItem (this, DocTypeFieldRecognitionZoneMetadata.ColumnNames.ZonalRemovePage, esSystemType.Boolean); 
			} 
		} 
		/// <summary>
		/// UseRegularExpression and RegularExpression are the columns the metadata marks nullable,
		/// so rows may hold null in them.
		/// </summary>
		public esQueryItem UseRegularExpression { 
			get 
			{ 
				return new esQueryItem (this, DocTypeFieldRecognitionZoneMetadata.ColumnNames.UseRegularExpression, esSystemType.Boolean); 
			} 
		} 
		public esQueryItem RegularExpression { 
			get 
			{ 
				return new esQueryItem (this, DocTypeFieldRecognitionZoneMetadata.ColumnNames.RegularExpression, esSystemType.String); 
			} 
		} 
		public esQueryItem HorizontalTolerance { 
			get 
			{ 
				return new esQueryItem (this, DocTypeFieldRecognitionZoneMetadata.ColumnNames.HorizontalTolerance, esSystemType.Decimal); 
			} 
		} 
		public esQueryItem VerticalTolerance { 
			get 
			{ 
				return new esQueryItem (this, DocTypeFieldRecognitionZoneMetadata.ColumnNames.VerticalTolerance, esSystemType.Decimal); 
			} 
		} 
		/// <summary>
		/// RemoveSpaces is ordinal 21, the last column in the metadata and the last item this query
		/// exposes.
		/// </summary>
		public esQueryItem RemoveSpaces { 
			get 
			{ 
				return new esQueryItem (this, DocTypeFieldRecognitionZoneMetadata.ColumnNames.RemoveSpaces, esSystemType.Boolean); 
			} 
		} 
	}
}
