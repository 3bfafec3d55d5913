/*
 * Supplies the column handles used to build dynamic queries against DocumentVersionForm. Meta
 * points the query at the DocumentVersionFormMetadata singleton. Each property returns a new
 * esQueryItem bound to this query, carrying the column name from ColumnNames and the same
 * esSystemType that the metadata constructor gives that column. The class is abstract and adds no
 * loading logic; derived queries use these items in clauses such as Where, as
 * esDocumentVersionFullText does with its own query type.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esDocumentVersionFormQuery : esDynamicQuery
	{
		/// <summary>
		/// Resolved through Meta(), which forces DocumentVersionFormMetadata's static
		/// initialization, so the provider map exists before the query runs.
		/// </summary>
		protected override IMetadata Meta
		{
			get { return DocumentVersionFormMetadata.Meta(); }
		}
		
		#region QueryItem
		
		/// <summary>
		/// Each read builds a new item tied to this query instance. The esSystemType given here
		/// must match the column's type in the metadata constructor, which is Guid for the key.
		/// </summary>
		public esQueryItem DocumentVersionId
		{
			get { return new esQueryItem(this, DocumentVersionFormMetadata.ColumnNames.DocumentVersionId, esSystemType.Guid); }
		}
		
		public esQueryItem FormType
		{
			get { return new esQueryItem(this, DocumentVersionFormMetadata.ColumnNames.FormType, esSystemType.String); }
		}
		
		public esQueryItem SubmitButtonName
		{
			get { return new esQueryItem(this, DocumentVersionFormMetadata.ColumnNames.SubmitButtonName, esSystemType.String); }
		}
		
		public esQueryItem SubmitButtonVisibility
		{
			get { return new esQueryItem(this, DocumentVersionFormMetadata.ColumnNames.SubmitButtonVisibility, esSystemType.String); }
		}
		
		public esQueryItem FormFieldsXml
		{
			get { return new esQueryItem(this, DocumentVersionFormMetadata.ColumnNames.FormFieldsXml, esSystemType.String); }
		}
		
		/// <summary>
		/// The Boolean items cover the bit columns, whose database default is 0.
		/// </summary>
		public esQueryItem AllowSubmitRevisions
		{
			get { return new esQueryItem(this, DocumentVersionFormMetadata.ColumnNames.AllowSubmitRevisions, esSystemType.Boolean); }
		}
		
		public esQueryItem AllowFieldUpdatesFromDocuments
		{
			get { return new esQueryItem(this, DocumentVersionFormMetadata.ColumnNames.AllowFieldUpdatesFromDocuments, esSystemType.Boolean); }
		}
		
		public esQueryItem IsDynamicSubmitOnlyForm
		{
			get { return new esQueryItem(this, DocumentVersionFormMetadata.ColumnNames.IsDynamicSubmitOnlyForm, esSystemType.Boolean); }
		}
		
		public esQueryItem SupportAnnotationField
		{
			get { return new esQueryItem(this, DocumentVersionFormMetadata.ColumnNames.SupportAnnotationField, esSystemType.Boolean); }
		}
		
		public esQueryItem SupportSignatureField
		{
			get { return new esQueryItem(this, DocumentVersionFormMetadata.ColumnNames.SupportSignatureField, esSystemType.Boolean); }
		}
		
		public esQueryItem SignatureCount
		{
			get { return new esQueryItem(this, DocumentVersionFormMetadata.ColumnNames.SignatureCount, esSystemType.Int32); }
		}
		
		/// <summary>
		/// SubmitLeft through SubmitHeight are Decimal items, matching the precision-7, scale-2
		/// columns.
		/// </summary>
		public esQueryItem SubmitLeft
		{
			get { return new esQueryItem(this, DocumentVersionFormMetadata.ColumnNames.SubmitLeft, esSystemType.Decimal); }
		}
		
		public esQueryItem SubmitTop
		{
			get { return new esQueryItem(this, DocumentVersionFormMetadata.ColumnNames.SubmitTop, esSystemType.Decimal); }
		}
		
		public esQueryItem SubmitWidth
		{
			get { return new esQueryItem(this, DocumentVersionFormMetadata.ColumnNames.SubmitWidth, esSystemType.Decimal); }
		}
		
		public esQueryItem SubmitHeight
		{
			get { return new esQueryItem(this, DocumentVersionFormMetadata.ColumnNames.SubmitHeight, esSystemType.Decimal); }
		}
		
		/// <summary>
		/// ExpirationMultiplier is an Int32 item, while ExpirationInterval is a String item; their
		/// types must stay aligned with the metadata.
		/// </summary>
		public esQueryItem ExpirationMultiplier
		{
			get { return new esQueryItem(this, DocumentVersionFormMetadata.ColumnNames.ExpirationMultiplier, esSystemType.Int32); }
		}
		
		public esQueryItem ExpirationInterval
		{
			get { return new esQueryItem(this, DocumentVersionFormMetadata.ColumnNames.ExpirationInterval, esSystemType.String); }
		}
		
		public esQueryItem AllowRevisionsByAnnotationsOnly
		{
			get { return new esQueryItem(this, DocumentVersionFormMetadata.ColumnNames.AllowRevisionsByAnnotationsOnly, esSystemType.Boolean); }
		}
		
		public esQueryItem MinimumAnnotations
		{
			get { return new esQueryItem(this, DocumentVersionFormMetadata.ColumnNames.MinimumAnnotations, esSystemType.Int32); }
		}
		
		public esQueryItem AllowSubmissionByEmailRecipients
		{
			get { return new esQueryItem(this, DocumentVersionFormMetadata.ColumnNames.AllowSubmissionByEmailRecipients, esSystemType.Boolean); }
		}
		
		#endregion
		
	}
}
