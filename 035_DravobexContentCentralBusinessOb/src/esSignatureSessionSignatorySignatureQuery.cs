/*
 * Builds dynamic queries over the same table as the entity: Meta supplies the table metadata, and
 * each property yields a query item for one column with its system type. These items form
 * conditions such as query.Id == id in the entity's dynamic primary-key load.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esSignatureSessionSignatorySignatureQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get { return SignatureSessionSignatorySignatureMetadata.Meta(); }
		}	

		#region QueryItem Properties

		/// <summary>
		/// A new item is created on every access, each bound to this query; its column name and
		/// type have to match the metadata.
		/// </summary>
		public esQueryItem Id
		{
			get { return new esQueryItem(this, "Id", esSystemType.Guid); }
		} 
		
		public esQueryItem SignatureSessionSignatoryId
		{
			get { return new esQueryItem(this, "SignatureSessionSignatoryId", esSystemType.Guid); }
		} 
		
		public esQueryItem Value
		{
			get { return new esQueryItem(this, "Value", esSystemType.String); }
		} 
		
		public esQueryItem Page
		{
			get { return new esQueryItem(this, "Page", esSystemType.Int32); }
		} 
		
		public esQueryItem Left
		{
			get { return new esQueryItem(this, "Left", esSystemType.Int32); }
		} 
		
		public esQueryItem Top
		{
			get { return new esQueryItem(this, "Top", esSystemType.Int32); }
		} 
		
		public esQueryItem FontName
		{
			get { return new esQueryItem(this, "FontName", esSystemType.String); }
		} 
		
		public esQueryItem FontSize
		{
			get { return new esQueryItem(this, "FontSize", esSystemType.Int32); }
		} 
		
		/// <summary>
		/// Declared Boolean, matching the nullable bool LocationIsLocked property on the entity.
		/// </summary>
		public esQueryItem LocationIsLocked
		{
			get { return new esQueryItem(this, "LocationIsLocked", esSystemType.Boolean); }
		} 
		
		public esQueryItem SignatureType
		{
			get { return new esQueryItem(this, "SignatureType", esSystemType.Int32); }
		} 
		
		public esQueryItem Name
		{
			get { return new esQueryItem(this, "Name", esSystemType.String); }
		} 
		
		public esQueryItem DependsOnSignatureId
		{
			get { return new esQueryItem(this, "DependsOnSignatureId", esSystemType.Guid); }
		} 
		
		public esQueryItem SourceSignatureDefinitionSignatureId
		{
			get { return new esQueryItem(this, "SourceSignatureDefinitionSignatureId", esSystemType.Guid); }
		} 
		
		public esQueryItem DateFormat
		{
			get { return new esQueryItem(this, "DateFormat", esSystemType.String); }
		} 
		
		/// <summary>
		/// Typed Int32 like Page and the other numeric columns, so comparisons use integer values.
		/// </summary>
		public esQueryItem WorkflowOrder
		{
			get { return new esQueryItem(this, "WorkflowOrder", esSystemType.Int32); }
		} 
		
		#endregion
	
	}
}
