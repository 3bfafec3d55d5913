/*
 * Decides whether documents may be moved or copied into one destination catalog, picks the
 * destination document type, pairs fields by name, and predicts what happens to each stored value.
 * Callers first resolve a type through ResolveType, CheckMoveBeforePermissions or ResolveCopyType,
 * then call a check method. Outside preview, that method rereads and locks type and field rows
 * inside the caller's write transaction before it judges any values. Per-instance caches of
 * same-name types, field lists, plans, settings and the fallback type are shared by these steps
 * and are cleared when a write check refreshes them. Preview instances take no locks and can
 * answer checkout and approval questions from ids batched ahead through PrimeMoveState.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects {
	/// <summary>
	/// Deterministic authority for moving and copying documents between catalogs.
	/// </summary>
	public sealed class CrossCatalogTransfer {
		/// <summary>
		/// Longest value, in characters, that a single-line destination field accepts; a longer
		/// projected value makes its field CannotBeSaved, and the copy refusal message quotes this
		/// number.
		/// </summary>
		public const int SingleLineTextMaxLength = 560;
		/// <summary>
		/// These code values are returned in Refusal.Code so callers can branch on the reason
		/// without parsing the message text.
		/// </summary>
		public const string CodeDocTypeChangesDisabled = "DOCTYPE_CHANGES_DISABLED";
		public const string CodeCatalogChangesDisabled = "CATALOG_CHANGES_DISABLED";
		public const string CodeNoMatchingType = "CROSS_CATALOG_NO_MATCHING_TYPE";
		public const string CodeNoDestinationType = "NO_DESTINATION_TYPE";
		public const string CodeCheckedOut = "CHECKOUT_BLOCKED";
		public const string CodeInApproval = "IN_APPROVAL";
		public const string CodeValuesWouldBeLost = "CROSS_CATALOG_VALUES_WOULD_BE_LOST";
		public const string CodeValuesCannotBeSaved = "CROSS_CATALOG_VALUES_CANNOT_BE_SAVED";
		public const string CodeDestinationValidation = "CROSS_CATALOG_FIELD_VALIDATION";
		public const string CodeConfigurationChanged = "CROSS_CATALOG_CONFIGURATION_CHANGED";
		const string DocTypeChangesDisabledMessage = "Changing a document type after the document has been filed is turned off for this system. An administrator can turn it on in System Settings.";
		const string CatalogChangesDisabledMessage = "Moving a document to a different catalog after it has been filed is turned off for this system. An administrator can turn it on in System Settings.";
		/// <summary>
		/// Chunk size for the IN lists built by DocumentIdsIn; 2,500 ids become three queries of
		/// 1,000, 1,000 and 500 parameters.
		/// </summary>
		const int IdsPerQuery = 1000;

		readonly Guid userId;
		/// <summary>
		/// Fixed at construction and true only through ForPreview; it turns off row locks and the
		/// write-transaction requirement, and lets primed state replace live lookups.
		/// </summary>
		readonly bool preview;
		readonly Guid destinationCatalogId;
		/// <summary>
		/// Loaded lazily by DestinationCatalog and reset to null by RefreshPlanForWrite, so a write
		/// check reads the catalog again.
		/// </summary>
		Catalog destinationCatalog;
		XmlKeyedSection.DocPropsSettings settings;
		/// <summary>
		/// Set once the fallback has been looked up, so a None result is cached too and is not
		/// queried again for every document.
		/// </summary>
		bool fallbackResolved;
		ResolvedType fallback;
		/// <summary>
		/// Keyed by source type name with ordinal, case-sensitive comparison; a null value records
		/// that the destination has no type of that name.
		/// </summary>
		readonly Dictionary<string, DocType> sameNameTypes = new Dictionary<string, DocType>(StringComparer.Ordinal);
		/// <summary>
		/// Field collections per document type; PlanFields filters these shared objects while
		/// matching, so the filter must be reset before it returns.
		/// </summary>
		readonly Dictionary<Guid, DocTypeFieldCollection> fieldsByType = new Dictionary<Guid, DocTypeFieldCollection>();
		/// <summary>
		/// Plans keyed by the pair of source type id and destination type id.
		/// </summary>
		readonly Dictionary<Tuple<Guid, Guid>, FieldPlan> plans = new Dictionary<Tuple<Guid, Guid>, FieldPlan>();
		/// <summary>
		/// Ids already handed to PrimeMoveState; only these are answered from checkedOutIds and
		/// inApprovalIds in preview.
		/// </summary>
		readonly HashSet<Guid> primedIds = new HashSet<Guid>();
		readonly HashSet<Guid> checkedOutIds = new HashSet<Guid>();
		readonly HashSet<Guid> inApprovalIds = new HashSet<Guid>();

		public CrossCatalogTransfer(Guid userId, Guid destinationCatalogId) : this(userId, destinationCatalogId, false) { }

		private CrossCatalogTransfer(Guid userId, Guid destinationCatalogId, bool preview) {
			this.userId = userId;
			this.destinationCatalogId = destinationCatalogId;
			this.preview = preview;
		}

		/// <summary>
		/// Preview instances may run without a write transaction and never take locks;
		/// LockSameCatalogCopyReview refuses them and the uniqueness preview methods require them.
		/// </summary>
		public static CrossCatalogTransfer ForPreview(Guid userId, Guid destinationCatalogId) {
			return new CrossCatalogTransfer(userId, destinationCatalogId, true);
		}

		public string DestinationCatalogName { get { return this.DestinationCatalog.Name; } }

		/// <summary>
		/// Loaded on first access, so constructing a transfer does not query the database.
		/// </summary>
		private Catalog DestinationCatalog {
			get {
				if (this.destinationCatalog == null) {
					this.destinationCatalog = new Catalog();
					this.destinationCatalog.LoadByPrimaryKey(this.destinationCatalogId);
				}

				return this.destinationCatalog;
			}
		}

		private XmlKeyedSection.DocPropsSettings Settings {
			get { return this.settings ?? (this.settings = new XmlKeyedSection.DocPropsSettings()); }
		}

		/// <summary>
		/// Returns a same-named type from the destination catalog when one exists. Otherwise it
		/// returns the fallback when allowed, or a None result with a null DocType. Moves call this
		/// without fallback and copies with it.
		/// </summary>
		public ResolvedType ResolveType(DocType source, bool allowFallback) {
			DocType sameName;
			if (!this.sameNameTypes.TryGetValue(source.Name, out sameName)) {
				DocType candidate = new DocType();
				// Misses are stored as null too, so each name is queried at most once until
				// RefreshPlanForWrite clears the cache.
				sameName = candidate.LoadByCatalogAndName(this.destinationCatalogId, source.Name) ? candidate : null;
				this.sameNameTypes[source.Name] = sameName;
			}

			if (sameName != null) return new ResolvedType(sameName, TypeMatch.SameName);

			return allowFallback ? this.Fallback() : new ResolvedType(null, TypeMatch.None);
		}

		/// <summary>
		/// Tries the user's default type for the destination catalog first, then the catalog's own
		/// default. Each is accepted only if it loads and belongs to the destination catalog. The
		/// first result, even None, is kept until the next refresh.
		/// </summary>
		private ResolvedType Fallback() {
			if (this.fallbackResolved) return this.fallback;
			this.fallbackResolved = true;
			this.fallback = new ResolvedType(null, TypeMatch.None);

			UserDefaultDocType preference = new UserDefaultDocType();
			if (preference.LoadByCatalog(this.userId, this.destinationCatalogId) && preference.DocTypeId.HasValue) {
				DocType personal = new DocType();
				if (personal.LoadByPrimaryKey(preference.DocTypeId.Value) && personal.CatalogId == this.destinationCatalogId)
					return this.fallback = new ResolvedType(personal, TypeMatch.PersonalDefault);
			}

			if (this.DestinationCatalog.DefaultDocTypeId.HasValue) {
				DocType catalogDefault = new DocType();
				if (catalogDefault.LoadByPrimaryKey(this.DestinationCatalog.DefaultDocTypeId.Value) &&
					 catalogDefault.CatalogId == this.destinationCatalogId)
					this.fallback = new ResolvedType(catalogDefault, TypeMatch.CatalogDefault);
			}

			return this.fallback;
		}

		/// <summary>
		/// Pairs each source search field with the first destination field left after
		/// FilterToLikeNamed; source fields with nothing left go to Unmatched. Results are cached
		/// per type pair, so repeated calls return the same FieldPlan object.
		/// </summary>
		public FieldPlan PlanFields(Guid sourceDocTypeId, Guid destinationDocTypeId) {
			Tuple<Guid, Guid> key = Tuple.Create(sourceDocTypeId, destinationDocTypeId);
			FieldPlan existing;
			if (this.plans.TryGetValue(key, out existing)) return existing;

			DocTypeFieldCollection source = this.Fields(sourceDocTypeId);
			// When source and destination are the same type, a separate collection is loaded so
			// that filtering the destination does not also filter the source collection being
			// enumerated.
			DocTypeFieldCollection destination = sourceDocTypeId == destinationDocTypeId
				? LoadFields(destinationDocTypeId) : this.Fields(destinationDocTypeId);
			List<DocTypeField> unmatched = new List<DocTypeField>();
			List<KeyValuePair<DocTypeField, DocTypeField>> matched = new List<KeyValuePair<DocTypeField, DocTypeField>>();
			foreach (DocTypeField sourceField in source) {
				destination.FilterToLikeNamed(sourceField);
				if (destination.Count > 0) matched.Add(new KeyValuePair<DocTypeField, DocTypeField>(sourceField, destination[0]));
				else unmatched.Add(sourceField);
			}
			// Clears the filter so the cached destination collection lists all its fields again
			// for later callers.
			destination.Filter = "";

			FieldPlan plan = new FieldPlan(unmatched, matched);
			this.plans[key] = plan;
			return plan;
		}

		private DocTypeFieldCollection Fields(Guid docTypeId) {
			DocTypeFieldCollection fields;
			// Caches the loaded collection; RefreshPlanForWrite clears this cache to force a
			// reread under lock.
			if (!this.fieldsByType.TryGetValue(docTypeId, out fields)) this.fieldsByType[docTypeId] = fields = LoadFields(docTypeId);
			return fields;
		}

		private static DocTypeFieldCollection LoadFields(Guid docTypeId) {
			DocTypeFieldCollection fields = new DocTypeFieldCollection();
			// Only search fields are loaded, covering both line-item and non-line-item kinds.
			fields.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.Both);
			return fields;
		}

		/// <summary>
		/// Groups field names by risk. Unmatched fields that hold a value are not carried, and
		/// matched ones are classed by ProjectValue's fate. Fields without a value are never
		/// reported, so a document with no values yields a FieldRisk whose Any is false.
		/// </summary>
		public FieldRisk AssessFields(FieldPlan plan, Document document) {
			List<string> notCarried = new List<string>(), notStoredAsIs = new List<string>(), cannotBeSaved = new List<string>();
			foreach (DocTypeField unmatched in plan.Unmatched)
				if (HasValue(document, unmatched)) notCarried.Add(unmatched.Name);

			foreach (KeyValuePair<DocTypeField, DocTypeField> pair in plan.Matched) {
				if (!HasValue(document, pair.Key)) continue;
				ValueFate fate = ProjectValue(document, pair.Key, pair.Value).Fate;
				if (fate == ValueFate.Changed) notStoredAsIs.Add(pair.Key.Name);
				else if (fate == ValueFate.CannotBeSaved) cannotBeSaved.Add(pair.Key.Name);
			}

			return new FieldRisk(notCarried, notStoredAsIs, cannotBeSaved);
		}

		/// <summary>
		/// Blank raw data means no value. A non-line-item field with any non-blank text counts. A
		/// line-item field counts only if its XML parses into rows and at least one row has index
		/// or memo text.
		/// </summary>
		private static bool HasValue(Document document, DocTypeField field) {
			string raw = document.GetFieldData(field, null);
			if (String.IsNullOrWhiteSpace(raw)) return false;
			if (!field.IsLineItem.Value) return true;
			DocumentField.DocumentFieldLineItems rows = DocumentField.DocumentFieldLineItems.FromXml(raw);
			return rows != null && rows.Any(row =>
				!String.IsNullOrWhiteSpace(row.IndexFieldText) || !String.IsNullOrWhiteSpace(row.MemoFieldText));
		}

		/// <summary>
		/// Works out the text that would be stored in the destination field and whether it stays as
		/// is, changes, or cannot be saved. Selections, line items and scalar values are handled in
		/// that order, and only the scalar path reaches the length, number and date checks.
		/// </summary>
		internal static ProjectedValue ProjectValue(Document document, DocTypeField source, DocTypeField destination) {
			string scalar = document.GetFieldData(source, null) ?? String.Empty;
			ProjectedValue result = new ProjectedValue { Scalar = scalar, Fate = ValueFate.AsIs };
			FieldSelectionValue selections = document.GetFieldSelectionValue(source.Id.Value);
			// Saved selections keep their own representation. They are carried unchanged only into
			// a single-line, non-line-item entry-list field that allows multi-select; any other
			// destination cannot hold them.
			if (selections.Representation == FieldSelectionRepresentation.SelectionsV1)
			{
				bool directEntryList = destination.AllowMultiSelect == true && destination.UseEntryList == true &&
					destination.IsLineItem != true && destination.MultiLineText != true;
				result.Selections = selections;
				result.Fate = directEntryList ? ValueFate.AsIs : ValueFate.CannotBeSaved;
				return result;
			}
			if (source.IsLineItem.Value)
			{
				// A line-item value stays as is when cell kind and data type agree and, for dates,
				// the format strings match exactly.
				bool sameCell = source.MultiLineText == destination.MultiLineText && source.DataTypeEnum == destination.DataTypeEnum &&
					(source.DataTypeEnum != DocTypeFieldDataType.Date ||
					 String.Equals(source.Format, destination.Format, StringComparison.Ordinal));
				result.Fate = sameCell ? ValueFate.AsIs : ValueFate.Changed;
				// Numeric rows are reformatted to the destination format and parsed back. For
				// example, if that format keeps one decimal place, 12.34 becomes 12.3, which is
				// not equal to 12.34, so the fate becomes Changed.
				if (source.DataTypeEnum == DocTypeFieldDataType.Numeric && destination.DataTypeEnum == DocTypeFieldDataType.Numeric)
				{
					DocumentField.DocumentFieldLineItems rows = DocumentField.DocumentFieldLineItems.FromXml(scalar);
					foreach (DocumentField.DocumentFieldLineItem row in rows)
					{
						// Empty cells are left alone; a cell with text but no stored number cannot
						// be reformatted and is reported as Changed.
						if (String.IsNullOrWhiteSpace(row.IndexFieldText))
							continue;
						if (!row.IndexFieldNumeric.HasValue)
						{
							result.Fate = ValueFate.Changed;
							continue;
						}
						decimal number = row.IndexFieldNumeric.Value;
						string formatted = number.ToString(Document.GetNumericFieldFormat(destination));
						decimal restored;
						if (!TryParseNumber(formatted, out restored) || restored != number)
							result.Fate = ValueFate.Changed;
						// Writes the reformatted text back into the row, so the rows serialized
						// below carry the destination's formatting.
						DocumentPropertiesCommon.SetIndexFieldData(row, destination, formatted,
							false, false, true, null);
					}
					result.Scalar = rows.ToXml();
				}
				return result;
			}
			// A numeric value moving into a numeric field is reformatted with the destination
			// format. It is kept as is only if parsing the result gives back exactly the stored
			// number.
			if (source.DataTypeEnum == DocTypeFieldDataType.Numeric && destination.DataTypeEnum == DocTypeFieldDataType.Numeric && !String.IsNullOrWhiteSpace(scalar))
			{
				decimal originalNumber;
				try { originalNumber = document.GetNumericFieldData(source.Id.Value); }
				catch (InvalidOperationException)
				{
					// When the stored number cannot be read, the original text is kept and the
					// value is marked Changed without further checks.
					result.Fate = ValueFate.Changed;
					return result;
				}

				result.Scalar = originalNumber.ToString(Document.GetNumericFieldFormat(destination));
				decimal restored;
				result.Fate = TryParseNumber(result.Scalar, out restored) && restored == originalNumber
					? ValueFate.AsIs : ValueFate.Changed;
			}

			// Multi-line fields take the text without the single-line checks, and blank values
			// need none.
			if (destination.MultiLineText.Value || String.IsNullOrWhiteSpace(scalar)) return result;

			// The limit is checked on the possibly reformatted text, so it applies to what would
			// actually be stored.
			if (result.Scalar.Length > SingleLineTextMaxLength) {
				result.Fate = ValueFate.CannotBeSaved;
				return result;
			}

			switch (destination.DataTypeEnum) {
				case DocTypeFieldDataType.Numeric:
					decimal number;
					// Text that does not parse as a number in the current culture would not be
					// stored as entered.
					if (!TryParseNumber(result.Scalar, out number)) result.Fate = ValueFate.Changed;
					break;
				case DocTypeFieldDataType.Date:
					DateTime parsed;
					// Parses the value the way the destination field would, using the
					// destination's date format.
					bool natural = DocumentPropertiesCommon.TryParseDateFieldValue(scalar, destination.Format, out parsed);
					// From a non-date source only parseability matters. From a date source, the
					// stored date, or failing that the text parsed with the source format, must
					// equal the destination's reading. If neither gives an original date, the fate
					// is left as it was.
					if (source.DataTypeEnum != DocTypeFieldDataType.Date) {
						result.Fate = natural ? ValueFate.AsIs : ValueFate.Changed;
					}
					else {
						DocumentField sourceField = document.GetDocumentField(source.Id.Value);
						DateTime original = sourceField != null && sourceField.IndexFieldDate.HasValue
							? sourceField.IndexFieldDate.Value : default(DateTime);
						bool parsedOriginal = sourceField != null && sourceField.IndexFieldDate.HasValue;
						if (!parsedOriginal)
							parsedOriginal = DocumentPropertiesCommon.TryParseDateFieldValue(scalar, source.Format, out original);
						if (parsedOriginal) {
							if (!natural || parsed != original) result.Fate = ValueFate.Changed;
						}
					}
					// SQL Server's datetime type cannot hold dates before 1753, so such a date
					// cannot be saved even when it parses.
					if (natural && parsed.Year < 1753) result.Fate = ValueFate.CannotBeSaved;
					break;
			}
			return result;
		}

		/// <summary>
		/// Uses the current culture, the same culture the ToString calls above format numbers in,
		/// so a formatted value reads back with the same separators.
		/// </summary>
		private static bool TryParseNumber(string value, out decimal number) {
			return Decimal.TryParse(value, NumberStyles.Number, CultureInfo.CurrentCulture, out number);
		}

		/// <summary>
		/// Batch-loads checkout and approval membership for preview. primedIds.Add returns false
		/// for ids seen before, so repeated or duplicate ids are queried only once; ToList runs
		/// that filter exactly once.
		/// </summary>
		public void PrimeMoveState(IEnumerable<Guid> documentIds) {
			List<Guid> batch = documentIds.Where(id => this.primedIds.Add(id)).ToList();
			if (batch.Count == 0) return;
			checkedOutIds.UnionWith(DocumentIdsIn(new DocumentCheckedOut().es.Source, "DocumentId", batch));
			inApprovalIds.UnionWith(DocumentIdsIn(new ApprovalProcessStep().es.Source, "DocumentId", batch));
		}

		/// <summary>
		/// Returns the ids from the list that appear in the column, one parameterized query per
		/// chunk of IdsPerQuery ids. Table and column names go into the SQL text in brackets, and
		/// only the ids are parameters.
		/// </summary>
		static IEnumerable<Guid> DocumentIdsIn(string table, string column, List<Guid> ids) {
			List<Guid> found = new List<Guid>();
			for (int offset = 0; offset < ids.Count; offset += IdsPerQuery) {
				StringBuilder sql = new StringBuilder();
				sql.AppendFormat("SELECT DISTINCT [{0}] FROM [{1}] WHERE [{0}] IN (", column, table);
				esParameters parameters = new esParameters();
				int n = Math.Min(IdsPerQuery, ids.Count - offset);
				for (int i = 0; i < n; i++) {
					if (i > 0) sql.Append(",");
					sql.AppendFormat("@p{0}", i);
					parameters.Add("p" + i, ids[offset + i]);
				}
				sql.Append(")");

				esUtility u = new esUtility();
				using (IDataReader reader = u.ExecuteReader(esQueryType.Text, sql.ToString(), parameters)) {
					while (reader.Read()) found.Add(reader.GetGuid(0));
				}
			}
			return found;
		}

		/// <summary>
		/// A preview answers from the primed sets when the document was primed. Every other case
		/// queries the table directly, with locks unless previewing.
		/// </summary>
		bool IsCheckedOut(Document document) {
			return this.preview && this.primedIds.Contains(document.Id.Value)
				? this.checkedOutIds.Contains(document.Id.Value)
				: HasLiveState(new DocumentCheckedOut().es.Source, document.Id.Value);
		}

		bool IsInApproval(Guid documentId) {
			return this.preview && this.primedIds.Contains(documentId)
				? this.inApprovalIds.Contains(documentId)
				: HasLiveState(new ApprovalProcessStep().es.Source, documentId);
		}

		/// <summary>
		/// Accepts only an ambient EntitySpaces scope that requires a transaction, because the lock
		/// hints used by the write checks are held only for the life of a transaction.
		/// </summary>
		static void RequireWriteTransaction() {
			esTransactionScopeOption scope = esTransactionScope.GetCurrentTransactionScopeOption();
			if (scope != esTransactionScopeOption.Required && scope != esTransactionScopeOption.RequiresNew)
				throw new InvalidOperationException("Transfer validation requires an existing write transaction.");
		}
		/// <summary>
		/// Outside preview the row is read with UPDLOCK and HOLDLOCK, so no new checkout or
		/// approval row for the document can be added until the caller's transaction ends.
		/// </summary>
		bool HasLiveState(string table, Guid documentId) {
			if (!this.preview) RequireWriteTransaction();
			esParameters parameters = new esParameters();
			parameters.Add("documentId", documentId);
			using (IDataReader reader = new esUtility().ExecuteReader(esQueryType.Text,
				String.Format("SELECT [DocumentId] FROM [{0}]{1} WHERE [DocumentId]=@documentId", table,
							  this.preview ? String.Empty : " WITH (UPDLOCK, HOLDLOCK)"), parameters)) return reader.Read();
		}

		/// <summary>
		/// Runs only for real transfers. It locks the source type and every type in the destination
		/// catalog, confirms the document still has the source type, and resolves the destination
		/// again. It then locks both types' field rows and global field rows and rebuilds the
		/// caches, returning a configuration refusal if anything moved and null otherwise.
		/// </summary>
		Refusal RefreshPlanForWrite(Document document, DocType sourceType, ResolvedType destination, bool copying) {
			if (this.preview) return null;
			RequireWriteTransaction();
			// Lock the source document type and the destination catalog's document types in a deterministic order.
			esParameters typeParameters = new esParameters();
			typeParameters.Add("sourceId", sourceType.Id.Value); typeParameters.Add("catalogId", this.destinationCatalogId);
			// Reading every row to the end makes the server take and hold the update locks on all
			// of them.
			using (IDataReader reader = new esUtility().ExecuteReader(esQueryType.Text,
				String.Format("SELECT [Id] FROM [{0}] WITH (UPDLOCK, HOLDLOCK) WHERE [Id]=@sourceId OR [CatalogId]=@catalogId ORDER BY [Id]", new DocType().es.Source), typeParameters))
				while (reader.Read()) { }
			DocType currentSource = new DocType();
			if (document.DocTypeId != sourceType.Id ||
				!currentSource.LoadByPrimaryKey(sourceType.Id.Value))
				return ConfigurationChanged();
			// Resolve the destination again from fresh data and compare it with the earlier resolution.
			this.sameNameTypes.Clear();
			this.fallbackResolved = false;
			this.destinationCatalog = null;
			this.settings = null;
			// The caches were just cleared, so this resolution uses only data read after the
			// locks. Copies may fall back to defaults and moves may not, as in the first
			// resolution.
			ResolvedType checkedDestination = this.ResolveType(currentSource, copying);
			if (checkedDestination.DocTypeId != destination.DocTypeId ||
				checkedDestination.DocType == null || checkedDestination.DocType.CatalogId != this.destinationCatalogId)
				return ConfigurationChanged();
			// Lock the fields of both document types in a deterministic order.
			typeParameters = new esParameters();
			typeParameters.Add("sourceId", sourceType.Id.Value);
			typeParameters.Add("destinationId", destination.DocTypeId.Value);
			using (IDataReader reader = new esUtility().ExecuteReader(esQueryType.Text,
				String.Format("SELECT [Id] FROM [{0}] WITH (UPDLOCK, HOLDLOCK) WHERE [DocTypeId]=@sourceId OR [DocTypeId]=@destinationId ORDER BY [Id]", new DocTypeField().es.Source), typeParameters))
				while (reader.Read()) { }
			// Field collections and plans built before the locks are dropped, so later steps use
			// the locked definitions.
			this.fieldsByType.Clear();
			this.plans.Clear();
			// Global field ids from both types are locked once each in ascending order; any id
			// that LoadForChoiceUpdate cannot load refuses the transfer.
			var geometry = this.Fields(sourceType.Id.Value).Cast<DocTypeField>()
				.Concat(this.Fields(destination.DocTypeId.Value).Cast<DocTypeField>())
				.Where(field => field.GlobalDocTypeFieldId.HasValue)
				.Select(field => field.GlobalDocTypeFieldId.Value).Distinct().OrderBy(id => id);
			foreach (Guid globalId in geometry)
				if (!new DocTypeField().LoadForChoiceUpdate(globalId)) return ConfigurationChanged();

			return null;
		}

		private static Refusal ConfigurationChanged() {
			return new Refusal(
				CodeConfigurationChanged,
				"The document type configuration changed during the transfer. Reload the documents and try again.");
		}

		/// <summary>
		/// Builds a value for every destination field: empty text by default, replaced by the
		/// projected text of each matched source field. Selections are returned separately, keyed
		/// by destination field id, only for fields whose projection carried them.
		/// </summary>
		Dictionary<Guid, string> ProjectDestinationValues(Document document, DocType sourceType, ResolvedType destination, out Dictionary<Guid, FieldSelectionValue> selections) {
			DocTypeFieldCollection fields = this.Fields(destination.DocTypeId.Value);
			Dictionary<Guid, string> values = fields.Cast<DocTypeField>().ToDictionary(field => field.Id.Value, field => String.Empty);
			selections = new Dictionary<Guid, FieldSelectionValue>();
			foreach (KeyValuePair<DocTypeField, DocTypeField> mapping in this.PlanFields(sourceType.Id.Value, destination.DocTypeId.Value).Matched) {
				ProjectedValue projected = ProjectValue(document, mapping.Key, mapping.Value);
				values[mapping.Value.Id.Value] = projected.Scalar;
				if (projected.Selections != null) selections[mapping.Value.Id.Value] = projected.Selections;
			}

			return values;
		}

		/// <summary>
		/// Requires the caller's write transaction and reloads the destination type, throwing if it
		/// is gone. The current name is kept when file building is off for that type or the type
		/// lets users bypass it; otherwise the name is built from the normalized projected values.
		/// </summary>
		public string BuildMoveFileName(Document document, DocType sourceType, ResolvedType destination, string currentFileName) {
			RequireWriteTransaction();
			DocType destinationType = new DocType();
			if (!destinationType.LoadByPrimaryKey(destination.DocTypeId.Value))
				throw new InvalidOperationException("The destination document type no longer exists.");
			if (destinationType.FileBuildingEnabled != true || destinationType.AllowUserToBypassFolderFileBuildingForClipboardCut == true)
				return currentFileName;

			Dictionary<Guid, FieldSelectionValue> selections;
			Dictionary<Guid, string> values = this.ProjectDestinationValues(document, sourceType, destination, out selections);
			return DocTypeFileBuildItemCollection.BuildFileName(destinationType.Id.Value,
				this.Fields(destinationType.Id.Value).NormalizeEntryListSourceFieldValues(values, null),
				currentFileName, null);
		}

		/// <summary>
		/// Returns the first problem found, checked in this order: required line-item cells,
		/// required single values, unique values, entry-list values, then saved selections. Null
		/// means the projected values pass.
		/// </summary>
		Refusal ValidateDestinationFields(Document document, DocType sourceType, ResolvedType destination) {
			Dictionary<Guid, FieldSelectionValue> selections;
			DocTypeFieldCollection fields = this.Fields(destination.DocTypeId.Value);
			Dictionary<Guid, string> values = this.ProjectDestinationValues(document, sourceType, destination, out selections);
			Dictionary<Guid, string> normalized = fields.NormalizeEntryListSourceFieldValues(values, null);
			foreach (DocTypeField field in fields) {
				string value = values[field.Id.Value];
				if (field.IsLineItem == true) {
					DocumentField.DocumentFieldLineItems rows = DocumentField.DocumentFieldLineItems.FromXml(value);
					// A required line-item field fails with no rows, or with any row whose
					// relevant cell (memo for multi-line, index text otherwise) is blank.
					if (DocumentPropertiesCommon.IsFieldRequired(field, normalized) &&
						(rows.Count == 0 || rows.Any(row => String.IsNullOrWhiteSpace(field.MultiLineText == true ? row.MemoFieldText : row.IndexFieldText))))
						return InvalidDestinationField(field, "Every required line-item cell needs a value.");
					continue;
				}
				if (DocumentPropertiesCommon.IsFieldRequired(field, normalized) && String.IsNullOrWhiteSpace(value))
					return InvalidDestinationField(field, "This required field needs a value.");
				if (field.RequireUniqueValue == true && !String.IsNullOrEmpty(value)) {
					// Reading the count under UPDLOCK and HOLDLOCK locks this field's stored
					// values, so another transaction cannot add a matching value before the caller
					// commits.
					if (!this.preview) {
						esParameters lockParameters = new esParameters();
						lockParameters.Add("fieldId", field.Id.Value);
						using (IDataReader lockReader = new esUtility().ExecuteReader(esQueryType.Text,
							String.Format("SELECT COUNT(*) FROM [{0}] WITH (UPDLOCK, HOLDLOCK) WHERE [DocTypeFieldId]=@fieldId",
								new DocumentField().es.Source), lockParameters))
							while (lockReader.Read()) { }
					}
					string dependentValue = null;
					if (field.DuplicateValueDependsOnDocTypeFieldId.HasValue)
						normalized.TryGetValue(field.DuplicateValueDependsOnDocTypeFieldId.Value, out dependentValue);
					// The document being moved or copied is excluded, so its own existing value
					// does not count as a duplicate.
					if (DocumentFieldCollection.GetExistingValueCount(
						 field, value, dependentValue, new List<Guid> { document.Id.Value }) > 0)
						return InvalidDestinationField(field, "A document with this value already exists; this field does not allow duplicate values.");
				}
			}

			// Fields carrying saved selections are left out of the entry-list text validation and
			// are checked through their selection snapshots below.
			Dictionary<Guid, string> values2 = values.Where(pair => !selections.ContainsKey(pair.Key))
				.ToDictionary(pair => pair.Key, pair => pair.Value);
			List<EntryListFieldValidationError> entryListErrors = fields.ValidateEntryListValues(values2, values);
			if (entryListErrors.Count > 0)
				return new Refusal(CodeDestinationValidation, entryListErrors[0].FieldName + ": " + entryListErrors[0].Message + ".");
			foreach (KeyValuePair<Guid, FieldSelectionValue> selection in selections)
			{
				DocTypeField selectionField = fields.Cast<DocTypeField>().Single(field => field.Id == selection.Key);
				// Fields that accept new entries take any selection, so only the others are
				// validated against the destination's choices; a rejection surfaces as
				// InvalidOperationException.
				if (selectionField.AllowNewEntry != true)
				{
					try
					{
						fields.ValidateImportedFieldSelectionSnapshots(
							new Dictionary<Guid, FieldSelectionValue> { { selection.Key, selection.Value } },
							values, true);
					}
					catch (InvalidOperationException)
					{
						return InvalidDestinationField(selectionField,
							"Review the saved selections and choose values allowed by the destination field.");
					}
				}
			}
			return null;
		}

		private static Refusal InvalidDestinationField(DocTypeField field, string reason) {
			return new Refusal(
				CodeDestinationValidation,
				(String.IsNullOrWhiteSpace(field.DisplayName) ? field.Name : field.DisplayName) + ": " + reason);
		}

		/// <summary>
		/// First-stage move check that needs no document. Both system settings must allow the
		/// change, and the destination must have a type with the same name, because moves never
		/// fall back to a default type. On success, destination holds that type.
		/// </summary>
		public Refusal CheckMoveBeforePermissions(DocType sourceType, out ResolvedType destination) {
			destination = null;
			if (!this.Settings.AllowDocTypeChangeAfterCapture)
				return new Refusal(CodeDocTypeChangesDisabled, DocTypeChangesDisabledMessage);
			if (!this.Settings.AllowCatalogChangeAfterCapture)
				return new Refusal(CodeCatalogChangesDisabled, CatalogChangesDisabledMessage);

			destination = this.ResolveType(sourceType, false);
			if (destination.DocType == null)
				return new Refusal(
					CodeNoMatchingType,
					String.Format("{0} has no document type named \"{1}\", so this document cannot keep its type there.",
						this.DestinationCatalogName, sourceType.Name),
					sourceType.Name,
					this.DestinationCatalogName,
					null);
			return null;
		}

		/// <summary>
		/// Second-stage move check, run inside the caller's write transaction unless previewing;
		/// returns the first refusal found, or null.
		/// </summary>
		public Refusal CheckMoveAfterPermissions(Document document, DocType sourceType, ResolvedType destination) {
			// Runs first so everything below is judged from data reread under lock; the cached
			// settings were cleared there and are read again here.
			Refusal configurationRefusal = this.RefreshPlanForWrite(document, sourceType, destination, false);
			if (configurationRefusal != null) return configurationRefusal;
			if (!this.Settings.AllowDocTypeChangeAfterCapture)
				return new Refusal(CodeDocTypeChangesDisabled, DocTypeChangesDisabledMessage);
			if (!this.Settings.AllowCatalogChangeAfterCapture)
				return new Refusal(CodeCatalogChangesDisabled, CatalogChangesDisabledMessage);
			if (!this.Settings.AllowUpdateDuringCheckOut && this.IsCheckedOut(document))
				return new Refusal(CodeCheckedOut, "This document is checked out and cannot be moved to another catalog.");
			if (this.IsInApproval(document.Id.Value))
				return new Refusal(CodeInApproval, "This document is waiting in an approval process. Finish the approval or remove the document from it before moving it to another catalog.");

			FieldRisk risk = this.AssessFields(this.PlanFields(sourceType.Id.Value, destination.DocTypeId.Value), document);
			// A move refuses on any risk, including values that would only change. Each field name
			// appears in the message in risk order and once in Fields.
			if (risk.Any)
				return new Refusal(
					CodeValuesWouldBeLost,
					String.Format("\"{0}\" in {1} cannot keep the values of these fields as they are: {2}. Give that document type matching fields (same name, kind, date format and decimal places), or clear these values, then try again.",
						destination.Name, this.DestinationCatalogName,
						String.Join(", ", risk.NotCarried.Concat(risk.NotStoredAsIs).Concat(risk.CannotBeSaved))),
					destination.Name,
					this.DestinationCatalogName,
					risk.NotCarried.Concat(risk.NotStoredAsIs).Concat(risk.CannotBeSaved).Distinct().ToList());

			return ValidateDestinationFields(document, sourceType, destination);
		}

		/// <summary>
		/// Copy counterpart of the move check. Only values that cannot be saved refuse the copy;
		/// lost or changed values are passed back through risk for the caller to report.
		/// Destination field validation still applies.
		/// </summary>
		public Refusal CheckCopyAfterPermissions(Document document, DocType sourceType, ResolvedType destination, out FieldRisk risk) {
			risk = null;
			Refusal configurationRefusal = this.RefreshPlanForWrite(document, sourceType, destination, true);
			if (configurationRefusal != null) return configurationRefusal;
			risk = this.AssessFields(this.PlanFields(sourceType.Id.Value, destination.DocTypeId.Value), document);
			if (risk.CannotBeSaved.Count == 0)
				return ValidateDestinationFields(document, sourceType, destination);

			return new Refusal(
				CodeValuesCannotBeSaved,
				String.Format("\"{0}\" in {1} cannot save the values of these fields, so the document cannot be copied there: {2}. Text longer than {3} characters needs a multi-line field, and several choices need a field that allows several.",
					destination.Name, this.DestinationCatalogName, String.Join(", ", risk.CannotBeSaved), SingleLineTextMaxLength),
				destination.Name,
				this.DestinationCatalogName,
				risk.CannotBeSaved);
		}

		/// <summary>
		/// Takes the write locks and reloads definitions for a copy within the same catalog, where
		/// the document keeps its own type.
		/// </summary>
		public Refusal LockSameCatalogCopyReview(Document document, DocType source) {
			if (this.preview) throw new InvalidOperationException("A copy review write lock cannot be taken by a preview.");
			return this.RefreshPlanForWrite(
				document, source, new ResolvedType(source, TypeMatch.SameName), true);
		}

		/// <summary>
		/// Produces a lowercase hex SHA-256 of everything a copy review depends on: document and
		/// revision ids, both types, match kind, target folder, field definitions, stored values
		/// and selections, and, across catalogs, the projected values. Two calls give the same
		/// 64-character token only when all of these bytes match.
		/// </summary>
		public string CopyReviewToken(
			Document document, DocType source, ResolvedType destination, string targetFolderPath) {
			if (document.CurrentVersionMajor == null || document.CurrentVersionMajor.Id == null)
				throw new InvalidOperationException("The current document revision is required for a copy preview.");
			if (destination == null) destination = new ResolvedType(source, TypeMatch.SameName);
			using (MemoryStream stream = new MemoryStream()) {
				// BinaryWriter writes each string with a length prefix, so adjacent values cannot
				// run together into identical bytes; leaveOpen lets the stream be read after the
				// writer is disposed.
				using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true)) {
					writer.Write("copy-review-v1");
					writer.Write(document.Id.Value.ToString("N"));
					writer.Write(document.CurrentVersionMajor.Id.Value.ToString("N"));
					writer.Write(source.Id.Value.ToString("N"));
					writer.Write(source.Name ?? String.Empty);
					writer.Write(destination.DocTypeId.Value.ToString("N"));
					writer.Write(destination.Name ?? String.Empty);
					writer.Write((int)destination.Match);
					writer.Write(targetFolderPath ?? String.Empty);
					// Distinct makes a same-type copy write its definition once. Fields are
					// written in id order so the token does not depend on load order.
					foreach (Guid geometryId in new[] { source.Id.Value, destination.DocTypeId.Value }.Distinct()) {
						writer.Write(geometryId.ToString("N"));
						foreach (DocTypeField field in this.Fields(geometryId).Cast<DocTypeField>().OrderBy(field => field.Id)) {
							writer.Write(field.Id.Value.ToString("N")); writer.Write(field.Name ?? String.Empty);
							writer.Write(field.DisplayName ?? String.Empty); writer.Write(field.DataTypeEnum.ToString());
							writer.Write(field.MultiLineText == true); writer.Write(field.IsLineItem == true);
							writer.Write(field.UseEntryList == true); writer.Write(field.AllowMultiSelect == true);
							writer.Write(field.AllowNewEntry == true); writer.Write(field.Format ?? String.Empty);
							writer.Write(field.RequiredEntry == true); writer.Write(field.RequireUniqueValue == true);
							writer.Write(field.DuplicateValueDependsOnDocTypeFieldId.HasValue
								? field.DuplicateValueDependsOnDocTypeFieldId.GetValueOrDefault().ToString("N") : String.Empty);
						}
						writer.Write("end-definition");
					}
					foreach (DocumentField field in document.DocumentFieldCollectionByDocumentId.Cast<DocumentField>()
						 .OrderBy(field => field.DocTypeFieldId)) {
						writer.Write(field.DocTypeFieldId.Value.ToString("N"));
						writer.Write(field.IndexFieldText ?? String.Empty);
						writer.Write(field.MemoFieldText ?? String.Empty);
						// Numbers and dates are written in the invariant culture and the
						// round-trip date format, so the token does not vary with the current
						// culture.
						writer.Write(field.IndexFieldNumeric.HasValue ? field.IndexFieldNumeric.Value.ToString(
							CultureInfo.InvariantCulture) : String.Empty);
						writer.Write(field.IndexFieldDate.HasValue ? field.IndexFieldDate.Value.ToString(
							"O", CultureInfo.InvariantCulture) : String.Empty);
						writer.Write(field.LineItems ?? String.Empty);
						FieldSelectionValue selection = field.GetFieldSelectionValue();
						writer.Write((int)selection.Representation);
						writer.Write(selection.Revision.HasValue
							? selection.Revision.GetValueOrDefault().ToString("N") : String.Empty);
						writer.Write(Convert.ToBase64String(selection.Digest));
					}
					writer.Write("end-source");
					// Projected values matter only when the document changes catalog; a
					// same-catalog copy keeps its values.
					if (source.CatalogId != this.destinationCatalogId) {
						Dictionary<Guid, FieldSelectionValue> projectedSelections;
						Dictionary<Guid, string> projected = this.ProjectDestinationValues(
							document, source, destination, out projectedSelections);
						foreach (KeyValuePair<Guid, string> value in projected.OrderBy(value => value.Key)) {
							writer.Write(value.Key.ToString("N"));
							writer.Write(value.Value ?? String.Empty);
							FieldSelectionValue projectedSelection;
							writer.Write(projectedSelections.TryGetValue(value.Key, out projectedSelection)
								? Convert.ToBase64String(projectedSelection.Digest) : String.Empty);
						}
					}
				}

				// The writer's using block has ended here, so its buffered bytes are in the stream
				// before hashing.
				using (SHA256 sha = SHA256.Create())
					return BitConverter.ToString(sha.ComputeHash(stream.ToArray())).Replace("-", String.Empty).ToLowerInvariant();
			}
		}

		/// <summary>
		/// One candidate for the incoming uniqueness check; MultiLine picks the column compared,
		/// and a non-empty DependentValue makes the dependent condition apply.
		/// </summary>
		public sealed class PreviewUniqueValue {
			public Guid DocumentId { get; internal set; }
			public Guid FieldId { get; internal set; }
			public string FieldName { get; internal set; }
			public string DocTypeName { get; internal set; }
			public bool MultiLine { get; internal set; }
			public string Value { get; internal set; }
			public string DependentValue { get; internal set; }
			public string StoredDependentValue { get; internal set; }
		}

		/// <summary>
		/// Preview only. Lists the non-empty projected values of the destination's unique
		/// single-value fields, with the dependent field's normalized value. When a dependent field
		/// of the same single-line or multi-line kind is found by id or global id, its projected
		/// value is added too.
		/// </summary>
		public IList<PreviewUniqueValue> PreviewUniqueValues(
			Document document, DocType sourceType, ResolvedType destination) {
			if (!this.preview) throw new InvalidOperationException("Incoming uniqueness is a read-preview operation.");
			Dictionary<Guid, FieldSelectionValue> selections;
			Dictionary<Guid, string> projected = this.ProjectDestinationValues(document, sourceType, destination, out selections);
			DocTypeFieldCollection fields = this.Fields(destination.DocTypeId.Value);
			Dictionary<Guid, string> normalized = fields.NormalizeEntryListSourceFieldValues(projected, null);
			List<PreviewUniqueValue> values = new List<PreviewUniqueValue>();
			foreach (DocTypeField field in fields) {
				if (field.IsLineItem == true || field.RequireUniqueValue != true || !projected.ContainsKey(field.Id.Value))
					continue;
				string value = projected[field.Id.Value];
				if (String.IsNullOrEmpty(value)) continue;
				string dependent = null;
				string storedDependent = null;
				if (field.DuplicateValueDependsOnDocTypeFieldId.HasValue) {
					normalized.TryGetValue(field.DuplicateValueDependsOnDocTypeFieldId.Value, out dependent);
					DocTypeField dependentField = fields.Cast<DocTypeField>().FirstOrDefault(candidate =>
						candidate.Id == field.DuplicateValueDependsOnDocTypeFieldId ||
						candidate.GlobalDocTypeFieldId == field.DuplicateValueDependsOnDocTypeFieldId);
					if (dependentField != null &&
						dependentField.MultiLineText.GetValueOrDefault() == field.MultiLineText.GetValueOrDefault())
						projected.TryGetValue(dependentField.Id.Value, out storedDependent);
				}
				values.Add(new PreviewUniqueValue {
					DocumentId = document.Id.Value,
					FieldId = field.Id.Value,
					FieldName = String.IsNullOrWhiteSpace(field.DisplayName) ? field.Name : field.DisplayName,
					DocTypeName = destination.Name,
					MultiLine = field.MultiLineText.GetValueOrDefault(),
					Value = value,
					DependentValue = dependent,
					StoredDependentValue = storedDependent
				});
			}
			return values;
		}

		/// <summary>
		/// Preview only. Finds candidates that would share a value in the same unique field,
		/// comparing with the database column's collation. Returns at most one refusal per document
		/// id; an empty result means no clash among the candidates.
		/// </summary>
		public IDictionary<Guid, Refusal> CheckIncomingUniqueValues(IList<PreviewUniqueValue> candidates) {
			if (!this.preview) throw new InvalidOperationException("Incoming uniqueness is a read-preview operation.");
			Dictionary<Guid, Refusal> conflicts=new Dictionary<Guid,Refusal>();
			// Single-line and multi-line values live in different columns, so each kind is
			// compared separately; a kind with fewer than two candidates cannot clash.
			foreach (bool multiLine in new[] { false, true }) {
				List<PreviewUniqueValue> batch=candidates.Where(value=>value.MultiLine==multiLine).ToList();
				if (batch.Count<2) continue;
				string column=multiLine?"MemoFieldText":"IndexFieldText";
				esParameters collationParameters=new esParameters();
				collationParameters.Add("tableName",new DocumentField().es.Source);
				collationParameters.Add("columnName",column);
				string collation=Convert.ToString(new esUtility().ExecuteScalar(esQueryType.Text,
					"SELECT collation_name FROM sys.columns WHERE object_id=OBJECT_ID(@tableName) AND name=@columnName",collationParameters));
				// The collation name is placed into the SQL text, so it must be a plain
				// identifier; an empty or other name stops the check.
				if (String.IsNullOrEmpty(collation) || !Regex.IsMatch(collation,"^[A-Za-z0-9_]+$"))
					throw new InvalidOperationException("The destination field comparison could not be determined.");
				StringBuilder xml=new StringBuilder();
				using (StringWriter text=new StringWriter(xml,CultureInfo.InvariantCulture)) using (XmlWriter writer=XmlWriter.Create(text,new XmlWriterSettings{OmitXmlDeclaration=true})) {
					writer.WriteStartElement("values");
					// Attribute n is the candidate's position in batch, so returned rows map
					// straight back to batch entries.
					for(int n=0;n<batch.Count;n++) {
						PreviewUniqueValue item=batch[n]; writer.WriteStartElement("v"); writer.WriteAttributeString("n",n.ToString(CultureInfo.InvariantCulture));
						writer.WriteAttributeString("field",item.FieldId.ToString()); writer.WriteAttributeString("usesDependent",String.IsNullOrEmpty(item.DependentValue)?"0":"1");
						writer.WriteElementString("value",item.Value); writer.WriteElementString("dependent",item.DependentValue);
						if(item.StoredDependentValue!=null) writer.WriteElementString("storedDependent",item.StoredDependentValue); writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				esParameters parameters=new esParameters();parameters.Add("valuesXml",xml.ToString());
				// For two candidates of one field with equal values, the later one by n clashes
				// when it uses no dependent value or its dependent equals the earlier one's stored
				// dependent; a null stored dependent never matches. Both members of a pair are
				// returned, so three equal values with no dependents return n 0, 1 and 2.
				string c=" COLLATE "+collation;string sql="DECLARE @values xml=CONVERT(xml,@valuesXml);\r\nDECLARE @candidates TABLE (\r\n n int NOT NULL,fieldId uniqueidentifier NOT NULL,usesDependent bit NOT NULL,\r\n value nvarchar(max),dependent nvarchar(max),storedDependent nvarchar(max),\r\n PRIMARY KEY(fieldId,n));\r\nINSERT @candidates(n,fieldId,usesDependent,value,dependent,storedDependent)\r\n SELECT r.value('@n','int'),r.value('@field','uniqueidentifier'),\r\n r.value('@usesDependent','bit'),r.value('(value/text())[1]','nvarchar(max)'),\r\n r.value('(dependent/text())[1]','nvarchar(max)'),\r\n CASE WHEN r.exist('storedDependent')=1 THEN r.value('(storedDependent/text())[1]','nvarchar(max)') ELSE NULL END\r\n FROM @values.nodes('/values/v') AS items(r);\r\nSELECT currentValue.n FROM @candidates currentValue WHERE EXISTS (\r\n SELECT 1 FROM @candidates otherValue WHERE currentValue.fieldId=otherValue.fieldId\r\n AND currentValue.value"+c+"=otherValue.value"+c+"\r\n AND ((otherValue.n<currentValue.n AND (currentValue.usesDependent=0 OR currentValue.dependent"+c+"=otherValue.storedDependent"+c+"))\r\n OR (currentValue.n<otherValue.n AND (otherValue.usesDependent=0 OR otherValue.dependent"+c+"=currentValue.storedDependent"+c+"))))";
				using (IDataReader reader=new esUtility().ExecuteReader(esQueryType.Text,sql,parameters)) while(reader.Read()){
					PreviewUniqueValue item=batch[reader.GetInt32(0)]; Refusal refusal=new Refusal(CodeDestinationValidation,item.FieldName+": Several selected documents would have the same value in this unique destination field. Select one of them and try again.",item.DocTypeName,this.DestinationCatalogName,new[]{item.FieldName});
					// A document can clash in several fields; only the first refusal read for it
					// is kept.
					if(!conflicts.ContainsKey(item.DocumentId)) conflicts.Add(item.DocumentId,refusal);
				}
			}
			return conflicts;
		}

		/// <summary>
		/// Copy counterpart of type resolution; it allows the personal or catalog default when no
		/// same-named type exists and refuses only when none is found.
		/// </summary>
		public Refusal ResolveCopyType(DocType sourceType, out ResolvedType destination) {
			destination = this.ResolveType(sourceType, true);
			return destination.DocType == null
				? new Refusal(CodeNoDestinationType, String.Format("{0} has no document type named \"{1}\" and no default document type.", this.DestinationCatalogName, sourceType.Name))
				: null;
		}

		public enum TypeMatch { None, SameName, PersonalDefault, CatalogDefault }

		/// <summary>
		/// Result of type resolution. DocType is null only with TypeMatch.None, and DocTypeId and
		/// Name then return null.
		/// </summary>
		public sealed class ResolvedType {
			internal ResolvedType(DocType docType, TypeMatch match) {
				this.DocType = docType;
				this.Match = match;
			}

			public DocType DocType { get; private set; }
			public TypeMatch Match { get; private set; }
			public Guid? DocTypeId { get { return this.DocType == null ? (Guid?)null : this.DocType.Id; } }
			public string Name { get { return this.DocType == null ? null : this.DocType.Name; } }
		}

		/// <summary>
		/// Read-only result of PlanFields; each Matched pair holds the source field as Key and its
		/// destination field as Value.
		/// </summary>
		public sealed class FieldPlan {
			internal FieldPlan(List<DocTypeField> unmatched, List<KeyValuePair<DocTypeField, DocTypeField>> matched) {
				this.Unmatched = unmatched.AsReadOnly();
				this.Matched = matched.AsReadOnly();
			}

			public IList<DocTypeField> Unmatched { get; private set; }
			public IList<KeyValuePair<DocTypeField, DocTypeField>> Matched { get; private set; }
		}

		/// <summary>
		/// Field names grouped by what would happen to their values; Any is true when at least one
		/// group is non-empty.
		/// </summary>
		public sealed class FieldRisk {
			internal FieldRisk(List<string> notCarried, List<string> notStoredAsIs, List<string> cannotBeSaved) {
				this.NotCarried = notCarried.AsReadOnly();
				this.NotStoredAsIs = notStoredAsIs.AsReadOnly();
				this.CannotBeSaved = cannotBeSaved.AsReadOnly();
			}

			public IList<string> NotCarried { get; private set; }
			public IList<string> NotStoredAsIs { get; private set; }
			public IList<string> CannotBeSaved { get; private set; }
			public bool Any { get { return this.NotCarried.Count > 0 || this.NotStoredAsIs.Count > 0 || this.CannotBeSaved.Count > 0; } }
		}

		/// <summary>
		/// AsIs means stored unchanged, Changed means stored but not as entered, and CannotBeSaved
		/// means the destination cannot hold the value.
		/// </summary>
		internal enum ValueFate { AsIs, Changed, CannotBeSaved }
		internal sealed class ProjectedValue { internal string Scalar; internal FieldSelectionValue Selections; internal ValueFate Fate; }

		/// <summary>
		/// Reason a transfer is refused; the longer constructor also names the destination type,
		/// catalog and affected fields for display.
		/// </summary>
		public sealed class Refusal {
			public Refusal(string code, string message) {
				this.Code = code;
				this.Message = message;
			}

			internal Refusal(string code, string message, string docTypeName, string catalogName, IList<string> fields)
				: this(code, message) {
				this.DocTypeName = docTypeName;
				this.CatalogName = catalogName;
				this.Fields = fields;
			}

			public string Code { get; private set; }
			public string Message { get; private set; }
			public string DocTypeName { get; private set; }
			public string CatalogName { get; private set; }
			public IList<string> Fields { get; private set; }
		}
	}
}
