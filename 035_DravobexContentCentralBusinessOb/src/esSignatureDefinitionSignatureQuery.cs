using System;
#if NETCOREAPP
using System.Data.Common;
#endif
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

		
namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esSignatureDefinitionSignatureQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return SignatureDefinitionSignatureMetadata.Meta(); }
		}
		
		
		
		public esQueryItem Id
		{
			get { return new esQueryItem(this, SignatureDefinitionSignatureMetadata.ColumnNames.Id, esSystemType.Guid); }
		} 
		
		public esQueryItem SignatureDefinitionId
		{
			get { return new esQueryItem(this, SignatureDefinitionSignatureMetadata.ColumnNames.SignatureDefinitionId, esSystemType.Guid); }
		} 
		
		public esQueryItem Page
		{
			get { return new esQueryItem(this, SignatureDefinitionSignatureMetadata.ColumnNames.Page, esSystemType.Int32); }
		} 
		
		public esQueryItem Left
		{
			get { return new esQueryItem(this, SignatureDefinitionSignatureMetadata.ColumnNames.Left, esSystemType.Int32); }
		} 
		
		public esQueryItem Top
		{
			get { return new esQueryItem(this, SignatureDefinitionSignatureMetadata.ColumnNames.Top, esSystemType.Int32); }
		} 
		
		public esQueryItem FontName
		{
			get { return new esQueryItem(this, SignatureDefinitionSignatureMetadata.ColumnNames.FontName, esSystemType.String); }
		} 
		
		public esQueryItem FontSize
		{
			get { return new esQueryItem(this, SignatureDefinitionSignatureMetadata.ColumnNames.FontSize, esSystemType.Int32); }
		} 
		
		public esQueryItem SignatureType
		{
			get { return new esQueryItem(this, SignatureDefinitionSignatureMetadata.ColumnNames.SignatureType, esSystemType.Int32); }
		} 
		
		public esQueryItem Name
		{
			get { return new esQueryItem(this, SignatureDefinitionSignatureMetadata.ColumnNames.Name, esSystemType.String); }
		} 
		
		public esQueryItem DependsOnSignatureId
		{
			get { return new esQueryItem(this, SignatureDefinitionSignatureMetadata.ColumnNames.DependsOnSignatureId, esSystemType.Guid); }
		} 
		
		public esQueryItem DefaultValue
		{
			get { return new esQueryItem(this, SignatureDefinitionSignatureMetadata.ColumnNames.DefaultValue, esSystemType.String); }
		} 
		
		public esQueryItem DateFormat
		{
			get { return new esQueryItem(this, SignatureDefinitionSignatureMetadata.ColumnNames.DateFormat, esSystemType.String); }
		} 
		
		public esQueryItem WorkflowOrder
		{
			get { return new esQueryItem(this, SignatureDefinitionSignatureMetadata.ColumnNames.WorkflowOrder, esSystemType.Int32); }
		} 
		
	}

}
