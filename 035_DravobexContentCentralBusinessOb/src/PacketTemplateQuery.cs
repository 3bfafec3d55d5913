/*
 * Extends the packet template query with a chain of inner joins from a template through its
 * document types to documents, their key field values, the current document version, and that
 * version's major release file and folder. Each QueryX property first calls its JoinX method and
 * then lazily creates an aliased subquery. Each JoinX adds its join once, guarded by a private
 * flag, and reaches earlier links through their properties. Touching a deep property such as
 * QueryDocumentFolder therefore pulls in every join it depends on, and the flags keep joins from
 * being added twice on one instance.
 */
using System;
using System.Data;
using System.Data.Common;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects {
	[Serializable]
	public partial class PacketTemplateQuery : esPacketTemplateQuery {
		public const string colReportType_PacketTemplateKeyFieldName = "rptPacketTemplateKeyFieldName";
		public const string colReportType_PacketTemplateKeyFieldValue = "rptPacketTemplateKeyFieldValue";
		public const string colReportType_PacketTemplateName = "rptPacketTemplateName";
		public const string colReportType_DocTypeId = "rptDocTypeId";
		public const string colReportType_DocumentId = "rptDocumentId";

		#region Private Memebers

		#region Private Property Members

		/// <summary>
		/// Cached alias queries, created on the first read of the matching property. Both document
		/// version fields use DocumentVersionQuery under different aliases, so the current version
		/// and its file version join as separate tables.
		/// </summary>
		private PacketTemplateDocTypeQuery _QueryPacketTemplateDocType;
		private DocumentQuery _QueryDocument;
		private DocTypeFieldQuery _QueryDocTypeField_GlobalKeyDocTypeField;
		private DocTypeFieldQuery _QueryDocTypeField_KeyDocTypeField;
		private DocumentFieldQuery _QueryDocumentField;
		private DocTypeQuery _QueryDocType;
		private CatalogQuery _QueryCatalog;
		private DocumentVersionQuery _QueryDocumentVersion;
		private DocumentVersionQuery _QueryDocumentVersionForFile;
		private DocumentVersionFileQuery _QueryDocumentVersionFile;
		private DocumentFolderQuery _QueryDocumentFolder;

		#endregion

		#endregion
		
		#region Public Query Properties
		public PacketTemplateDocTypeQuery QueryPacketTemplateDocType {
			get {
				// The join runs before the alias query exists: JoinPacketTemplateDocType sets its
				// flag and then reads this property again, which re-enters, finds the flag set,
				// creates the alias and returns it to InnerJoin.
				JoinPacketTemplateDocType();
				if(_QueryPacketTemplateDocType==null){
					_QueryPacketTemplateDocType = new PacketTemplateDocTypeQuery("PacketTemplateDocType");
				}
				return _QueryPacketTemplateDocType;
			}
			set{
				_QueryPacketTemplateDocType = value;
			}
		}
		public DocumentQuery QueryDocument {
			get {
				JoinDocument();
				if(_QueryDocument==null){
					_QueryDocument = new DocumentQuery("Document");
				}
				return _QueryDocument;
			}
			set{
				_QueryDocument = value;
			}
		}
		public DocTypeFieldQuery QueryDocTypeField_GlobalKeyDocTypeField {
			get {
				JoinDocTypeField_GlobalKeyDocTypeField();
				if(_QueryDocTypeField_GlobalKeyDocTypeField==null){
					_QueryDocTypeField_GlobalKeyDocTypeField = new DocTypeFieldQuery("GlobalKeyDocTypeField");
				}
				return _QueryDocTypeField_GlobalKeyDocTypeField;
			}
			set{
				_QueryDocTypeField_GlobalKeyDocTypeField = value;
			}
		}
		public DocTypeFieldQuery QueryDocTypeField_KeyDocTypeField {
			get {
				JoinDocTypeField_KeyDocTypeField();
				if(_QueryDocTypeField_KeyDocTypeField==null){
					_QueryDocTypeField_KeyDocTypeField = new DocTypeFieldQuery("KeyDocTypeField");
				}
				return _QueryDocTypeField_KeyDocTypeField;
			}
			set{
				_QueryDocTypeField_KeyDocTypeField = value;
			}
		}
		public DocumentFieldQuery QueryDocumentField {
			get {
				JoinDocumentField();
				if(_QueryDocumentField==null){
					// This alias is KeyDocumentField, not the type name.
					_QueryDocumentField = new DocumentFieldQuery("KeyDocumentField");
				}
				return _QueryDocumentField;
			}
			set{
				_QueryDocumentField = value;
			}
		}
		public DocTypeQuery QueryDocType {
			get {
				JoinDocType();
				if(_QueryDocType==null){
					_QueryDocType = new DocTypeQuery("DocType");
				}
				return _QueryDocType;
			}
			set{
				_QueryDocType = value;
			}
		}
		public CatalogQuery QueryCatalog {
			get {
				JoinCatalog();
				if(_QueryCatalog==null){
					_QueryCatalog = new CatalogQuery("Catalog");
				}
				return _QueryCatalog;
			}
			set{
				_QueryCatalog = value;
			}
		}
		public DocumentVersionQuery QueryDocumentVersion {
			get {
				JoinDocumentVersion();
				if(_QueryDocumentVersion==null){
					_QueryDocumentVersion = new DocumentVersionQuery("documentversion");
				}
				return _QueryDocumentVersion;
			}
			set{
				_QueryDocumentVersion = value;
			}
		}
		public DocumentVersionQuery QueryDocumentVersionForFile {
			get {
				JoinDocumentVersionForFile();
				if(_QueryDocumentVersionForFile==null){
					_QueryDocumentVersionForFile = new DocumentVersionQuery("documentversionforfile");
				}
				return _QueryDocumentVersionForFile;
			}
			set{
				_QueryDocumentVersionForFile = value;
			}
		}
		public DocumentVersionFileQuery QueryDocumentVersionFile {
			get {
				JoinDocumentVersionFile();
				if(_QueryDocumentVersionFile==null){
					_QueryDocumentVersionFile = new DocumentVersionFileQuery("documentversionfile");
				}
				return _QueryDocumentVersionFile;
			}
			set{
				_QueryDocumentVersionFile = value;
			}
		}
		public DocumentFolderQuery QueryDocumentFolder {
			get {
				JoinDocumentFolder();
				if(_QueryDocumentFolder==null){
					_QueryDocumentFolder = new DocumentFolderQuery("documentfolder");
				}
				return _QueryDocumentFolder;
			}
			set{
				_QueryDocumentFolder = value;
			}
		}
		#endregion
		#region JoinPacketTemplateDocType Methods
		private bool HasPacketTemplateDocType {
			get;
			set;
		}

		public void JoinPacketTemplateDocType() {
			if(!HasPacketTemplateDocType) {
				// The flag is set before InnerJoin because InnerJoin reads
				// QueryPacketTemplateDocType, whose getter calls this method again; if the flag
				// were set later, the recursion would not stop.
				HasPacketTemplateDocType = true;
				InnerJoin(QueryPacketTemplateDocType).On(Id == QueryPacketTemplateDocType.PacketTemplateId);
			}
		}
		#endregion
		#region JoinDocument Methods
		private bool HasDocument {
			get;
			set;
		}

		public void JoinDocument() {
			if(!HasDocument) {
				HasDocument = true;
				// Reading QueryPacketTemplateDocType here also adds the template-to-doc-type join,
				// so documents are matched to templates through their document type.
				InnerJoin(QueryDocument).On(QueryPacketTemplateDocType.DocTypeId == QueryDocument.DocTypeId);
			}
		}
		#endregion
		#region JoinDocTypeField Methods
		private bool HasDocTypeField_GlobalKeyDocTypeField {
			get;
			set;
		}

		public void JoinDocTypeField_GlobalKeyDocTypeField() {
			if(!HasDocTypeField_GlobalKeyDocTypeField) {
				HasDocTypeField_GlobalKeyDocTypeField = true;
				// Starts from the template's own KeyDocTypeFieldId to find the global key field.
				InnerJoin(QueryDocTypeField_GlobalKeyDocTypeField).On(KeyDocTypeFieldId == QueryDocTypeField_GlobalKeyDocTypeField.Id);
			}
		}
		#endregion
		#region JoinDocTypeField_KeyDocTypeField Methods
		private bool HasDocTypeField_KeyDocTypeField {
			get;
			set;
		}

		public void JoinDocTypeField_KeyDocTypeField() {
			if(!HasDocTypeField_KeyDocTypeField) {
				HasDocTypeField_KeyDocTypeField = true;
				// Picks the doc type fields whose GlobalDocTypeFieldId points at that global key
				// field, which pulls in the global-key join first.
				InnerJoin(QueryDocTypeField_KeyDocTypeField).On(QueryDocTypeField_GlobalKeyDocTypeField.Id == QueryDocTypeField_KeyDocTypeField.GlobalDocTypeFieldId);
			}
		}
		#endregion
		#region JoinDocumentField Methods
		private bool HasDocumentField {
			get;
			set;
		}

		public void JoinDocumentField() {
			if(!HasDocumentField) {
				HasDocumentField = true;
				// A field value row must belong both to one of those key fields and to the joined
				// document, so each document yields its value for the template's key field; the
				// single & builds the combined condition.
				InnerJoin(QueryDocumentField).On(QueryDocTypeField_KeyDocTypeField.Id == QueryDocumentField.DocTypeFieldId
				                                 & QueryDocument.Id == QueryDocumentField.DocumentId);
			}
		}
		#endregion
		#region JoinDocType Methods
		private bool HasDocType {
			get;
			set;
		}

		public void JoinDocType() {
			if(!HasDocType) {
				HasDocType = true;
				InnerJoin(QueryDocType).On(QueryPacketTemplateDocType.DocTypeId == QueryDocType.Id);
			}
		}
		#endregion
		#region JoinCatalog Methods
		private bool HasCatalog {
			get;
			set;
		}

		public void JoinCatalog() {
			if(!HasCatalog) {
				HasCatalog = true;
				// Reads QueryDocType, so the doc type join, and through it the link-row join, is
				// added first.
				InnerJoin(QueryCatalog).On(QueryDocType.CatalogId == QueryCatalog.Id);
			}
		}
		#endregion
		#region JoinDocumentVersion Methods
		private bool HasDocumentVersionJoin {
			get;
			set;
		}

		public void JoinDocumentVersion() {
			if(!HasDocumentVersionJoin) {
				// JoinDocument is called before the flag is set so the document join exists before
				// the version join refers to it.
				this.JoinDocument();
				HasDocumentVersionJoin = true;
				// A correlated subquery selects the latest CreatedUtc among versions of the same
				// document; CreatedUtc.In of it keeps only the newest version, or every version
				// sharing that newest timestamp.
				DocumentVersionQuery docVerCurr = new DocumentVersionQuery("documentversioncurrent");
				docVerCurr.Select(docVerCurr.CreatedUtc.Max());
				docVerCurr.Where(docVerCurr.DocumentId == QueryDocumentVersion.DocumentId);
				InnerJoin(QueryDocumentVersion).On(QueryDocument.Id == QueryDocumentVersion.DocumentId
				                                   & QueryDocumentVersion.CreatedUtc.In(docVerCurr));
			}
		}
		#endregion
		#region JoinDocumentVersionForFile Methods
		private bool HasDocumentVersionForFileJoin {
			get;
			set;
		}

		public void JoinDocumentVersionForFile() {
			if(!HasDocumentVersionForFileJoin) {
				this.JoinDocumentVersion();
				HasDocumentVersionForFileJoin = true;
				// Matches the version of the same document with the same VersionMajor and
				// VersionMinor 0. If the current version is 3.2, this joins version 3.0, and a
				// document with no x.0 row for that major drops out of the inner join.
				InnerJoin(QueryDocumentVersionForFile).On(QueryDocumentVersion.DocumentId == QueryDocumentVersionForFile.DocumentId
				                                          & QueryDocumentVersion.VersionMajor == QueryDocumentVersionForFile.VersionMajor
				                                          & QueryDocumentVersionForFile.VersionMinor == 0);
			}
		}
		#endregion
		#region JoinDocumentVersionFile Methods
		private bool HasDocumentVersionFileJoin {
			get;
			set;
		}

		public void JoinDocumentVersionFile() {
			if(!HasDocumentVersionFileJoin) {
				this.JoinDocumentVersionForFile();
				HasDocumentVersionFileJoin = true;
				// Joins the file rows of that x.0 version, not of the current version.
				InnerJoin(QueryDocumentVersionFile).On(QueryDocumentVersionForFile.Id == QueryDocumentVersionFile.DocumentVersionId);
			}
		}
		#endregion
		#region JoinDocumentFolder Methods
		private bool HasDocumentFolderJoin {
			get;
			set;
		}

		public void JoinDocumentFolder() {
			if(!HasDocumentFolderJoin) {
				this.JoinDocumentVersionFile();
				HasDocumentFolderJoin = true;
				// Joins the folder each of those files refers to, so a file without a matching
				// folder row is excluded.
				InnerJoin(QueryDocumentFolder).On(QueryDocumentVersionFile.DocumentFolderId == QueryDocumentFolder.Id);
			}
		}
		#endregion
		public PacketTemplateQuery() {
		}
		
		/// <summary>
		/// Constructor with an alias, used when this query is itself joined, as in
		/// PacketTemplateDocType's lookup by primary doc type.
		/// </summary>
		public PacketTemplateQuery(string joinAlias) {
			this.es.JoinAlias = joinAlias;
		}
	}
}
