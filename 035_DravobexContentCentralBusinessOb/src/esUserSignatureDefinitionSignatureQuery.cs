/*
 * Typed query over the UserSignatureDefinitionSignature table. Each property builds a new
 * esQueryItem tied to this query, names its column through
 * UserSignatureDefinitionSignatureMetadata.ColumnNames and tags it Guid, Int32 or String so
 * conditions are built for that type. Meta links the query to the table's shared metadata. The
 * entity and collection classes bind such queries to their connection and load handler through
 * InitQuery.
 */
using System;
using System.Runtime.CompilerServices;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public abstract class esUserSignatureDefinitionSignatureQuery : esDynamicQuery
	{
		/// <summary>
		/// Gives the query the table's columns and provider maps through the shared metadata
		/// instance.
		/// </summary>
		override protected IMetadata Meta
		{
			get { return UserSignatureDefinitionSignatureMetadata.Meta();	}
		}

		/// <summary>
		/// The column LoadByPrimaryKeyDynamic in the entity class filters on.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, UserSignatureDefinitionSignatureMetadata.ColumnNames.Id, esSystemType.Guid); }
		}

		/// <summary>
		/// The parent key column; changing it on an entity clears that entity's cached parent
		/// UserSignatureDefinition.
		/// </summary>
		public esQueryItem UserSignatureDefinitionId
		{
			get { return new esQueryItem(this, UserSignatureDefinitionSignatureMetadata.ColumnNames.UserSignatureDefinitionId, esSystemType.Guid); }
		}	

		/// <summary>
		/// Page, Left, Top, FontSize, SignatureType and WorkflowOrder are tagged Int32, so
		/// conditions on them take integer values.
		/// </summary>
		public esQueryItem Page
		{
			get { return new esQueryItem(this, UserSignatureDefinitionSignatureMetadata.ColumnNames.Page, esSystemType.Int32); }
		}

		public esQueryItem Left
		{
			get { return new esQueryItem(this, UserSignatureDefinitionSignatureMetadata.ColumnNames.Left, esSystemType.Int32); }
		}

		public esQueryItem Top
		{
			get { return new esQueryItem(this, UserSignatureDefinitionSignatureMetadata.ColumnNames.Top, esSystemType.Int32); }
		}

		public esQueryItem FontName
		{
			get { return new esQueryItem(this, UserSignatureDefinitionSignatureMetadata.ColumnNames.FontName, esSystemType.String); }
		}	

		public esQueryItem FontSize
		{
			get { return new esQueryItem(this, UserSignatureDefinitionSignatureMetadata.ColumnNames.FontSize, esSystemType.Int32); }
		}

		public esQueryItem SignatureType
		{
			get { return new esQueryItem(this, UserSignatureDefinitionSignatureMetadata.ColumnNames.SignatureType, esSystemType.Int32); }
		}

		public esQueryItem Name
		{
			get { return new esQueryItem(this, UserSignatureDefinitionSignatureMetadata.ColumnNames.Name, esSystemType.String); }
		}	

		public esQueryItem DependsOnSignatureId
		{
			get { return new esQueryItem(this, UserSignatureDefinitionSignatureMetadata.ColumnNames.DependsOnSignatureId, esSystemType.Guid); }
		}

		public esQueryItem DefaultValue
		{
			get { return new esQueryItem(this, UserSignatureDefinitionSignatureMetadata.ColumnNames.DefaultValue, esSystemType.String); }
		}	

		public esQueryItem DateFormat
		{
			get { return new esQueryItem(this, UserSignatureDefinitionSignatureMetadata.ColumnNames.DateFormat, esSystemType.String); }
		}	

		public esQueryItem WorkflowOrder
		{
			get { return new esQueryItem(this, UserSignatureDefinitionSignatureMetadata.ColumnNames.WorkflowOrder, esSystemType.Int32); }
		}

	}
}
