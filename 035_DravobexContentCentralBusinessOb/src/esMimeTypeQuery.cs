/*
 * Column accessors for building dynamic queries over MimeType. Each property returns a new
 * esQueryItem bound to this query and one column name, for use in filters such as query.Extension
 * == extension. Meta points the query at the MimeTypeMetadata singleton.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esMimeTypeQuery : esDynamicQuery
	{
        override protected IMetadata Meta
        {
           get { return MimeTypeMetadata.Meta(); }
        }
		
		public esQueryItem Extension
		{
			get { return new esQueryItem(this, MimeTypeMetadata.ColumnNames.Extension, esSystemType.String); }
		}
        
		public esQueryItem Type
		{
			get { return new esQueryItem(this, MimeTypeMetadata.ColumnNames.Type, esSystemType.String); }
		}
        
		public esQueryItem SubType
		{
			get { return new esQueryItem(this, MimeTypeMetadata.ColumnNames.SubType, esSystemType.String); }
		}
        
		public esQueryItem Description
		{
			get { return new esQueryItem(this, MimeTypeMetadata.ColumnNames.Description, esSystemType.String); }
		}
        
		public esQueryItem UseOctetStreamInstead
		{
			// The flag is queried as Boolean, while the other four columns are String, matching
			// the column metadata.
			get { return new esQueryItem(this, MimeTypeMetadata.ColumnNames.UseOctetStreamInstead, esSystemType.Boolean); }
		}
        
	}
}
