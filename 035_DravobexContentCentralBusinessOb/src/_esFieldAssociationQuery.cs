/*
 * Typed query over the FieldAssociation table. esFieldAssociationQuery binds to the shared
 * FieldAssociationMetadata instance and exposes one query item per column, while
 * FieldAssociationQuery is the concrete class callers create, optionally with a join alias.
 */
using System;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esFieldAssociationQuery : esDynamicQuery
	{
		/// <summary>
		/// Points at the shared metadata, so the column names and types used here match those
		/// registered for the table.
		/// </summary>
		protected override IMetadata Meta { get { return FieldAssociationMetadata.Meta(); } }

		#region Columns Collection

		/// <summary>
		/// Each getter returns a new esQueryItem bound to this query, with the column name from
		/// ColumnNames and the matching system type; reading the same property twice gives two
		/// separate items.
		/// </summary>
		public esQueryItem Id { get { return new esQueryItem(this, FieldAssociationMetadata.ColumnNames.Id, esSystemType.Guid); } }
		public esQueryItem CatalogId { get { return new esQueryItem(this, FieldAssociationMetadata.ColumnNames.CatalogId, esSystemType.Guid); } }
		public esQueryItem DocTypeId { get { return new esQueryItem(this, FieldAssociationMetadata.ColumnNames.DocTypeId, esSystemType.Guid); } }
		public esQueryItem ContextHash { get { return new esQueryItem(this, FieldAssociationMetadata.ColumnNames.ContextHash, esSystemType.String); } }
		public esQueryItem ContextFields { get { return new esQueryItem(this, FieldAssociationMetadata.ColumnNames.ContextFields, esSystemType.String); } }
		public esQueryItem ContextSpecificity { get { return new esQueryItem(this, FieldAssociationMetadata.ColumnNames.ContextSpecificity, esSystemType.Int32); } }
		public esQueryItem TargetFieldName { get { return new esQueryItem(this, FieldAssociationMetadata.ColumnNames.TargetFieldName, esSystemType.String); } }
		public esQueryItem TargetFieldValue { get { return new esQueryItem(this, FieldAssociationMetadata.ColumnNames.TargetFieldValue, esSystemType.String); } }
		public esQueryItem HitCount { get { return new esQueryItem(this, FieldAssociationMetadata.ColumnNames.HitCount, esSystemType.Int32); } }
		public esQueryItem OverrideCount { get { return new esQueryItem(this, FieldAssociationMetadata.ColumnNames.OverrideCount, esSystemType.Int32); } }
		public esQueryItem LastConfirmedUtc { get { return new esQueryItem(this, FieldAssociationMetadata.ColumnNames.LastConfirmedUtc, esSystemType.DateTime); } }
		public esQueryItem LastOverriddenUtc { get { return new esQueryItem(this, FieldAssociationMetadata.ColumnNames.LastOverriddenUtc, esSystemType.DateTime); } }
		public esQueryItem CreatedByUserId { get { return new esQueryItem(this, FieldAssociationMetadata.ColumnNames.CreatedByUserId, esSystemType.Guid); } }
		public esQueryItem LastConfirmedByUserId { get { return new esQueryItem(this, FieldAssociationMetadata.ColumnNames.LastConfirmedByUserId, esSystemType.Guid); } }

		#endregion
	}
	
	
	[Serializable]
	public class FieldAssociationQuery : esFieldAssociationQuery
	{
		public FieldAssociationQuery()
		{

		}
	
		/// <summary>
		/// The alias tells this query's columns apart when it is joined with another query, for
		/// example two FieldAssociationQuery instances over the same table.
		/// </summary>
		public FieldAssociationQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
