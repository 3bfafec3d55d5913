/*
 * Builds EntitySpaces query columns for the DocTypeCaptureForm table. The abstract
 * esDocTypeCaptureFormQuery gives its base the table's metadata through Meta, which returns the
 * shared DocTypeCaptureFormMetadata instance, and offers one esQueryItem property per column. Each
 * property creates a new esQueryItem bound to this query, with the column name from
 * DocTypeCaptureFormMetadata.ColumnNames and the esSystemType that the metadata constructor
 * assigns to that column. A column added to the metadata needs a matching property here before
 * queries built this way can use it.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;


namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Abstract; DocTypeCaptureFormQuery is the concrete subclass and adds the constructors.
	/// </summary>
	[Serializable]
	abstract public class esDocTypeCaptureFormQuery : esDynamicQuery
	{
		/// <summary>
		/// Gives the esDynamicQuery base the column and provider metadata for this table; every
		/// call returns the same instance.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return DocTypeCaptureFormMetadata.Meta();
			}
		}
		
		#region QueryItem

		/// <summary>
		/// Each access creates a new item, so two reads of Id give distinct objects that both refer
		/// to the Id column of this query.
		/// </summary>
		public esQueryItem Id
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.Id, esSystemType.Guid);
			}
		} 

		public esQueryItem DocTypeId
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.DocTypeId, esSystemType.Guid);
			}
		} 

		public esQueryItem Name
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.Name, esSystemType.String);
			}
		} 

		public esQueryItem Description
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.Description, esSystemType.String);
			}
		} 

		public esQueryItem FormType
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.FormType, esSystemType.String);
			}
		} 

		public esQueryItem SubmitButtonName
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.SubmitButtonName, esSystemType.String);
			}
		} 

		public esQueryItem SubmitButtonVisibility
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.SubmitButtonVisibility, esSystemType.String);
			}
		} 

		public esQueryItem Enabled
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.Enabled, esSystemType.Boolean);
			}
		} 

		public esQueryItem AllowSubmitRevisions
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.AllowSubmitRevisions, esSystemType.Boolean);
			}
		} 

		public esQueryItem AllowFieldUpdatesFromDocuments
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.AllowFieldUpdatesFromDocuments, esSystemType.Boolean);
			}
		} 

		public esQueryItem IsDynamicSubmitOnlyForm
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.IsDynamicSubmitOnlyForm, esSystemType.Boolean);
			}
		} 

		public esQueryItem SupportAnnotationField
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.SupportAnnotationField, esSystemType.Boolean);
			}
		} 

		public esQueryItem SupportSignatureField
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.SupportSignatureField, esSystemType.Boolean);
			}
		} 

		public esQueryItem IgnoreSignatureFieldOnCreate
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.IgnoreSignatureFieldOnCreate, esSystemType.Boolean);
			}
		} 

		/// <summary>
		/// The esSystemType here matches the metadata: SubmitLeft and the three other position and
		/// size columns are Decimal.
		/// </summary>
		public esQueryItem SubmitLeft
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.SubmitLeft, esSystemType.Decimal);
			}
		} 

		public esQueryItem SubmitTop
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.SubmitTop, esSystemType.Decimal);
			}
		} 

		public esQueryItem SubmitWidth
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.SubmitWidth, esSystemType.Decimal);
			}
		} 

		public esQueryItem SubmitHeight
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.SubmitHeight, esSystemType.Decimal);
			}
		} 

		public esQueryItem ExpirationMultiplier
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.ExpirationMultiplier, esSystemType.Int32);
			}
		} 

		/// <summary>
		/// ExpirationInterval is a String item and ExpirationMultiplier is an Int32 item, following
		/// the metadata types.
		/// </summary>
		public esQueryItem ExpirationInterval
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.ExpirationInterval, esSystemType.String);
			}
		} 

		public esQueryItem AllowRevisionsByAnnotationsOnly
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.AllowRevisionsByAnnotationsOnly, esSystemType.Boolean);
			}
		} 

		public esQueryItem MinimumAnnotations
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.MinimumAnnotations, esSystemType.Int32);
			}
		} 

		public esQueryItem DisableDelete
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.DisableDelete, esSystemType.Boolean);
			}
		} 

		public esQueryItem AllowSubmissionByEmailRecipients
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.AllowSubmissionByEmailRecipients, esSystemType.Boolean);
			}
		} 

		public esQueryItem IsLegacy
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.IsLegacy, esSystemType.Boolean);
			}
		} 

		/// <summary>
		/// UserJavascript is the one nullable column in the metadata, so rows may hold null here.
		/// </summary>
		public esQueryItem UserJavascript
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.UserJavascript, esSystemType.String);
			}
		} 

		public esQueryItem FlattenPDFAfterFirstSubmission
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.FlattenPDFAfterFirstSubmission, esSystemType.Boolean);
			}
		} 

		/// <summary>
		/// The last item, matching the last metadata column at ordinal 27.
		/// </summary>
		public esQueryItem RegenerateFromTemplateMode
		{
			get
			{
				return new esQueryItem(this, DocTypeCaptureFormMetadata.ColumnNames.RegenerateFromTemplateMode, esSystemType.Int32);
			}
		} 

		#endregion
		
	}
}
