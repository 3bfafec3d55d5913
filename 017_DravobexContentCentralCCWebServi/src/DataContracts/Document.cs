using System;
using System.Runtime.Serialization;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts
{
    #region Document

    /// <summary>
    /// The Name and Namespace set here fix the element name and XML namespace clients see on the
    /// wire, so changing either, or renaming a property, breaks existing clients of this dated
    /// contract. No member sets Order, so the DataContractSerializer writes members in alphabetical
    /// order by name, which the regions here already follow. No member sets IsRequired, so a member
    /// missing from an incoming message leaves its property at the type's default, for example
    /// false for CheckedOut and zero for Length and the version numbers. The class holds no logic,
    /// and nothing here keeps CheckedOut and CheckedOutUserId in step.
    /// </summary>
    [DataContract(Name = "Document", Namespace = "http://www.vendor.example/services/ContentCentral/DataContracts/2010/01/01/")]
    public class Document
    {
        #region CatalogId

        /// <summary>
        /// Specifies the catalog this document belongs to.
        /// </summary>
        [DataMember]
        public Guid CatalogId { get; set; }

        #endregion

        #region CatalogName

        /// <summary>
        /// Specifies the name of the catalog this document belongs to.
        /// </summary>
        [DataMember]
        public string CatalogName { get; set; }
        
        #endregion

        #region CheckedOut

        /// <summary>
        /// This flag indicates if the document version is in the process of being updated.
        /// If this flag is set to true, the doc version is locked and checked out.
        /// Only one user may check out a document version at a time.
        /// </summary>
        [DataMember]
        public bool CheckedOut { get; set; }

        #endregion

        #region CheckedOutUserId

        /// <summary>
        /// Specifies the user who checked out this document version.
        /// Only one user may check out a document version at a time.
        /// </summary>
        [DataMember]
        public Guid CheckedOutUserId { get; set; }

        #endregion

        #region DocTypeId

        /// <summary>
        /// Specifies the type of this document.
        /// </summary>
        [DataMember]
        public Guid DocTypeId { get; set; }
        
        #endregion

        #region DocTypeName

        /// <summary>
        /// Specifies the name of the type of this document.
        /// </summary>
        [DataMember]
        public string DocTypeName { get; set; }
        
        #endregion

        #region Id

        /// <summary>
        /// This is the document record's id
        /// </summary>
        [DataMember]
        public Guid Id { get; set; }
        
        #endregion

        #region Length

        /// <summary>
        /// Specifies the size of the document file in bytes.
        /// </summary>
        [DataMember]
        public long Length { get; set; }

        #endregion

        #region MajorVersionId

        /// <summary>
        /// Specifies the ID of the current Major Version for this document.
        /// </summary>
        [DataMember]
        public Guid MajorVersionId { get; set; }

        #endregion

        #region MajorVersionNumber

        /// <summary>
        /// The current Major Version number
        /// </summary>
        [DataMember]
        public Int32 MajorVersionNumber { get; set; }

        #endregion

        #region MinorVersionId

        /// <summary>
        /// Specifies the ID of the current Minor Version for this document.
        /// </summary>
        [DataMember]
        public Guid MinorVersionId { get; set; }

        #endregion
        
        #region MinorVersionNumber

        /// <summary>
        /// The current Minor Version number
        /// </summary>
        [DataMember]
        public Int32 MinorVersionNumber { get; set; }
        
        #endregion

        #region Name

        /// <summary>
        /// This is the name of the document.  This name stays the same during
        /// major or minor version updates (unless the name of the version is changed).
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        #endregion
    }

    #endregion
}
