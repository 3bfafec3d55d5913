/*
 * Dynamic query base for the ReportColumn table. Meta points the query at the shared
 * ReportColumnMetadata instance, and each accessor yields a column reference for building
 * conditions such as query.Id == id in esReportColumn. Each accessor carries the column name from
 * ColumnNames and a system type matching the one declared in the metadata constructor.
 */
using System;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esReportColumnQuery : esDynamicQuery
	{
		protected esReportColumnQuery()
		{
		}

		#region Overrides

		/// <summary>
		/// Every query uses the same metadata, since Meta() returns one static object.
		/// </summary>
		protected override IMetadata Meta
		{
			get { return ReportColumnMetadata.Meta(); }
		}

		#endregion

		#region Convenience Accessors

		/// <summary>
		/// A new esQueryItem is created on every access; nothing is cached on the query.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, ReportColumnMetadata.ColumnNames.Id, esSystemType.Guid); }
		}

		public esQueryItem ReportTemplateId
		{
			get { return new esQueryItem(this, ReportColumnMetadata.ColumnNames.ReportTemplateId, esSystemType.Guid); }
		}

		public esQueryItem ItemOrder
		{
			get { return new esQueryItem(this, ReportColumnMetadata.ColumnNames.ItemOrder, esSystemType.Int32); }
		}

		public esQueryItem Type
		{
			get { return new esQueryItem(this, ReportColumnMetadata.ColumnNames.Type, esSystemType.String); }
		}

		public esQueryItem HeaderText
		{
			get { return new esQueryItem(this, ReportColumnMetadata.ColumnNames.HeaderText, esSystemType.String); }
		}

		public esQueryItem DocTypeFieldId
		{
			get { return new esQueryItem(this, ReportColumnMetadata.ColumnNames.DocTypeFieldId, esSystemType.Guid); }
		}

		public esQueryItem DocTypeFieldName
		{
			get { return new esQueryItem(this, ReportColumnMetadata.ColumnNames.DocTypeFieldName, esSystemType.String); }
		}

		public esQueryItem SystemFieldTypeKey
		{
			get { return new esQueryItem(this, ReportColumnMetadata.ColumnNames.SystemFieldTypeKey, esSystemType.String); }
		}

		public esQueryItem SegmentTypeKey
		{
			get { return new esQueryItem(this, ReportColumnMetadata.ColumnNames.SegmentTypeKey, esSystemType.String); }
		}

		public esQueryItem ReportTypeKey
		{
			get { return new esQueryItem(this, ReportColumnMetadata.ColumnNames.ReportTypeKey, esSystemType.String); }
		}

		public esQueryItem ApprovalProcessStage
		{
			get { return new esQueryItem(this, ReportColumnMetadata.ColumnNames.ApprovalProcessStage, esSystemType.Int32); }
		}

		#endregion
	}
}
