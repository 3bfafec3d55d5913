/*
 * Defines the typed column handles used to build EntitySpaces dynamic queries against capture job
 * records. Each public property returns a fresh esQueryItem that pairs this query instance with a
 * column name string and an esSystemType. Callers combine these items into select, where and
 * order-by expressions on the query. Column metadata comes from CaptureJobMetadata through the
 * overridden Meta property. The class is abstract, so queries are built through a concrete
 * subclass that inherits all of these properties.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Marked serializable so a query object, together with its esDynamicQuery base state, can be
	/// serialized.
	/// </summary>
	[Serializable]
	public abstract class esCaptureJobQuery : esDynamicQuery
	{
		/// <summary>
		/// Supplies the metadata object the esDynamicQuery base uses for this query. Each read
		/// calls CaptureJobMetadata.Meta() rather than keeping a copy in this class.
		/// </summary>
		override protected IMetadata Meta
		{
			get
			{
				return CaptureJobMetadata.Meta();
			}
		}
		
        /// <summary>
        /// Every getter in this class builds a new esQueryItem on each access, so two reads of Id
        /// give two distinct objects bound to the same query, and nothing is cached between calls.
        /// The string literal names the column the item refers to, so it has to agree with the
        /// column name in the metadata Meta returns.
        /// </summary>
        public esQueryItem Id
        {
            get
            {
                // Typed as Guid, so values compared against this item should be Guid values rather
                // than strings.
                return new esQueryItem(this, "Id", esSystemType.Guid);
            }
        } 
        
        public esQueryItem Name
        {
            get
            {
                return new esQueryItem(this, "Name", esSystemType.String);
            }
        } 
        
        public esQueryItem InputSource
        {
            get
            {
                return new esQueryItem(this, "InputSource", esSystemType.String);
            }
        } 
        
        public esQueryItem DescriptorType
        {
            get
            {
                return new esQueryItem(this, "DescriptorType", esSystemType.String);
            }
        } 
        
        public esQueryItem ProcessingType
        {
            get
            {
                return new esQueryItem(this, "ProcessingType", esSystemType.String);
            }
        } 
        
        public esQueryItem Folder
        {
            get
            {
                return new esQueryItem(this, "Folder", esSystemType.String);
            }
        } 
        
        /// <summary>
        /// This is the only DateTime item. The name says UTC, but the item records only the column
        /// name and type and applies no time zone conversion of its own.
        /// </summary>
        public esQueryItem LastImportTimeUtc
        {
            get
            {
                return new esQueryItem(this, "LastImportTimeUtc", esSystemType.DateTime);
            }
        } 
        
        public esQueryItem Description
        {
            get
            {
                return new esQueryItem(this, "Description", esSystemType.String);
            }
        } 
        
        /// <summary>
        /// Boolean columns like this one use the same esQueryItem type as every other column. Only
        /// the esSystemType argument tells them apart.
        /// </summary>
        public esQueryItem NoDescriptorSkipCodingQueue
        {
            get
            {
                return new esQueryItem(this, "NoDescriptorSkipCodingQueue", esSystemType.Boolean);
            }
        } 
        
        public esQueryItem DocTypeId
        {
            get
            {
                return new esQueryItem(this, "DocTypeId", esSystemType.Guid);
            }
        } 
        
        public esQueryItem Enabled
        {
            get
            {
                return new esQueryItem(this, "Enabled", esSystemType.Boolean);
            }
        } 
        
        public esQueryItem ProcessSubfolders
        {
            get
            {
                return new esQueryItem(this, "ProcessSubfolders", esSystemType.Boolean);
            }
        } 
        
        public esQueryItem EmailServerType
        {
            get
            {
                return new esQueryItem(this, "EmailServerType", esSystemType.String);
            }
        } 
        
        public esQueryItem EmailServerHostName
        {
            get
            {
                return new esQueryItem(this, "EmailServerHostName", esSystemType.String);
            }
        } 
        
        public esQueryItem EmailServerUsername
        {
            get
            {
                return new esQueryItem(this, "EmailServerUsername", esSystemType.String);
            }
        } 
        
        public esQueryItem EmailServerPassword
        {
            get
            {
                return new esQueryItem(this, "EmailServerPassword", esSystemType.String);
            }
        } 
        
        /// <summary>
        /// One of three Int32 items, with Priority and EmailCheckIntervalSeconds. The remaining
        /// items are Guid, String, DateTime or Boolean.
        /// </summary>
        public esQueryItem EmailServerPort
        {
            get
            {
                return new esQueryItem(this, "EmailServerPort", esSystemType.Int32);
            }
        } 
        
        public esQueryItem EmailServerPop3UseSpa
        {
            get
            {
                return new esQueryItem(this, "EmailServerPop3UseSpa", esSystemType.Boolean);
            }
        } 
        
        public esQueryItem EmailServerEncryption
        {
            get
            {
                return new esQueryItem(this, "EmailServerEncryption", esSystemType.String);
            }
        } 
        
        /// <summary>
        /// Most of the Email...DocTypeFieldId items from here on are Guid typed, like Id and
        /// DocTypeId. EmailBodyPreferredFormat sits among them but is a String item.
        /// </summary>
        public esQueryItem EmailFromDocTypeFieldId
        {
            get
            {
                return new esQueryItem(this, "EmailFromDocTypeFieldId", esSystemType.Guid);
            }
        } 
        
        public esQueryItem EmailFromAddressDocTypeFieldId
        {
            get
            {
                return new esQueryItem(this, "EmailFromAddressDocTypeFieldId", esSystemType.Guid);
            }
        } 
        
        public esQueryItem EmailFromNameDocTypeFieldId
        {
            get
            {
                return new esQueryItem(this, "EmailFromNameDocTypeFieldId", esSystemType.Guid);
            }
        } 
        
        public esQueryItem EmailToDocTypeFieldId
        {
            get
            {
                return new esQueryItem(this, "EmailToDocTypeFieldId", esSystemType.Guid);
            }
        } 
        
        public esQueryItem EmailToAddressDocTypeFieldId
        {
            get
            {
                return new esQueryItem(this, "EmailToAddressDocTypeFieldId", esSystemType.Guid);
            }
        } 
        
        public esQueryItem EmailToNameDocTypeFieldId
        {
            get
            {
                return new esQueryItem(this, "EmailToNameDocTypeFieldId", esSystemType.Guid);
            }
        } 
        
        public esQueryItem EmailCcDocTypeFieldId
        {
            get
            {
                return new esQueryItem(this, "EmailCcDocTypeFieldId", esSystemType.Guid);
            }
        } 
        
        public esQueryItem EmailCcAddressDocTypeFieldId
        {
            get
            {
                return new esQueryItem(this, "EmailCcAddressDocTypeFieldId", esSystemType.Guid);
            }
        } 
        
        public esQueryItem EmailCcNameDocTypeFieldId
        {
            get
            {
                return new esQueryItem(this, "EmailCcNameDocTypeFieldId", esSystemType.Guid);
            }
        } 
        
        public esQueryItem EmailSubjectDocTypeFieldId
        {
            get
            {
                return new esQueryItem(this, "EmailSubjectDocTypeFieldId", esSystemType.Guid);
            }
        } 
        
        public esQueryItem EmailDateTimeDocTypeFieldId
        {
            get
            {
                return new esQueryItem(this, "EmailDateTimeDocTypeFieldId", esSystemType.Guid);
            }
        } 
        
        public esQueryItem EmailBodyDocTypeFieldId
        {
            get
            {
                return new esQueryItem(this, "EmailBodyDocTypeFieldId", esSystemType.Guid);
            }
        } 
        
        /// <summary>
        /// Unlike its Guid neighbours, this is a String item, so comparisons against it take text
        /// values.
        /// </summary>
        public esQueryItem EmailBodyPreferredFormat
        {
            get
            {
                return new esQueryItem(this, "EmailBodyPreferredFormat", esSystemType.String);
            }
        } 
        
        public esQueryItem EmailUniqueIdDocTypeFieldId
        {
            get
            {
                return new esQueryItem(this, "EmailUniqueIdDocTypeFieldId", esSystemType.Guid);
            }
        } 
        
        public esQueryItem EmailContentTypeDocTypeFieldId
        {
            get
            {
                return new esQueryItem(this, "EmailContentTypeDocTypeFieldId", esSystemType.Guid);
            }
        } 
        
        /// <summary>
        /// EmailCaptureMessage and EmailCaptureMessageAndAttachments are separate Boolean items, so
        /// a filter on one places no condition on the other, and each has to be tested on its own.
        /// </summary>
        public esQueryItem EmailCaptureMessage
        {
            get
            {
                return new esQueryItem(this, "EmailCaptureMessage", esSystemType.Boolean);
            }
        } 
        
        public esQueryItem EmailCaptureMessageAndAttachments
        {
            get
            {
                return new esQueryItem(this, "EmailCaptureMessageAndAttachments", esSystemType.Boolean);
            }
        } 
        
        public esQueryItem Priority
        {
            get
            {
                return new esQueryItem(this, "Priority", esSystemType.Int32);
            }
        } 
        
        public esQueryItem DisableXmlOdbcLookup
        {
            get
            {
                return new esQueryItem(this, "DisableXmlOdbcLookup", esSystemType.Boolean);
            }
        } 
        
        public esQueryItem DisableXmlWorkflowProcessing
        {
            get
            {
                return new esQueryItem(this, "DisableXmlWorkflowProcessing", esSystemType.Boolean);
            }
        } 
        
        public esQueryItem RejectXmlCatalogOrDocTypeMismatch
        {
            get
            {
                return new esQueryItem(this, "RejectXmlCatalogOrDocTypeMismatch", esSystemType.Boolean);
            }
        } 
        
        /// <summary>
        /// EmailAdvancedFieldMapping and OAuth2Settings are plain String items. The item knows only
        /// the String type, so any structure inside the stored text is not visible to query
        /// expressions and can only be matched as whole text.
        /// </summary>
        public esQueryItem EmailAdvancedFieldMapping
        {
            get
            {
                return new esQueryItem(this, "EmailAdvancedFieldMapping", esSystemType.String);
            }
        } 
        
        public esQueryItem OAuth2Settings
        {
            get
            {
                return new esQueryItem(this, "OAuth2Settings", esSystemType.String);
            }
        } 
        
        /// <summary>
        /// This is the last item. A new column is added with another property in this same pattern,
        /// using a column name and esSystemType that match how the column is described in the
        /// metadata Meta returns.
        /// </summary>
        public esQueryItem EmailCheckIntervalSeconds
        {
            get
            {
                return new esQueryItem(this, "EmailCheckIntervalSeconds", esSystemType.Int32);
            }
        } 
        
	}
}
