/*
 * Typed query surface for the ProductVersion table. Each property hands out an esQueryItem bound
 * to this query, naming one column from ProductVersionMetadata.ColumnNames with its system type,
 * for use in conditions such as query.Id == id in esProductVersion. Meta returns the one shared
 * metadata instance, so every query describes the table the same way.
 */
using System;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;


namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esProductVersionQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			// Reads the single instance created when ProductVersionMetadata was initialized.
			get { return ProductVersionMetadata.Meta(); }
		}

		public esQueryItem Id
		{
			// A new item is created on every access, and it records its owning query, column name
			// and type.
			get { return new esQueryItem(this, ProductVersionMetadata.ColumnNames.Id, esSystemType.Int32); }
		}

		public esQueryItem Product
		{
			get { return new esQueryItem(this, ProductVersionMetadata.ColumnNames.Product, esSystemType.String); }
		}

		public esQueryItem LatestMajor
		{
			get { return new esQueryItem(this, ProductVersionMetadata.ColumnNames.LatestMajor, esSystemType.Int32); }
		}

		public esQueryItem LatestMinor
		{
			get { return new esQueryItem(this, ProductVersionMetadata.ColumnNames.LatestMinor, esSystemType.Int32); }
		}

		public esQueryItem LatestBuild
		{
			get { return new esQueryItem(this, ProductVersionMetadata.ColumnNames.LatestBuild, esSystemType.Int32); }
		}

		public esQueryItem LatestRevision
		{
			get { return new esQueryItem(this, ProductVersionMetadata.ColumnNames.LatestRevision, esSystemType.Int32); }
		}

		public esQueryItem MinimumMajor
		{
			get { return new esQueryItem(this, ProductVersionMetadata.ColumnNames.MinimumMajor, esSystemType.Int32); }
		}

		public esQueryItem MinimumMinor
		{
			get { return new esQueryItem(this, ProductVersionMetadata.ColumnNames.MinimumMinor, esSystemType.Int32); }
		}

		public esQueryItem MinimumBuild
		{
			get { return new esQueryItem(this, ProductVersionMetadata.ColumnNames.MinimumBuild, esSystemType.Int32); }
		}

		public esQueryItem MinimumRevision
		{
			get { return new esQueryItem(this, ProductVersionMetadata.ColumnNames.MinimumRevision, esSystemType.Int32); }
		}

	}
}
