/*
 * Dynamic query over FolderPropertiesSession rows: Meta supplies its metadata, and each property
 * yields a new typed column reference for Where and similar expressions.
 */
using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Data.SqlClient;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	abstract public class esFolderPropertiesSessionQuery : esDynamicQuery
	{
		override protected IMetadata Meta
		{
			get
			{
				return FolderPropertiesSessionMetadata.Meta();
			}
		}
		
		public esQueryItem Id
		{
			get { return new esQueryItem(this, "Id", esSystemType.Guid); }
		}

		public esQueryItem FolderInfoEncrypted
		{
			get { return new esQueryItem(this, "FolderInfoEncrypted", esSystemType.String); }
		}

		/// <summary>
		/// Typed as DateTime so comparisons are made on date values rather than text.
		/// </summary>
		public esQueryItem CreatedUtc
		{
			get { return new esQueryItem(this, "CreatedUtc", esSystemType.DateTime); }
		}
		
	}
	
}
