using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	public partial class DocTypeFieldChoiceListFilter : esDocTypeFieldChoiceListFilter
	{
		private DocTypeFieldChoiceListFilterQuery		query;

		/// <summary>
		/// Create default values for new row.
		/// </summary>
		public override void AddNew()
		{
			base.AddNew();
			
			this.OwnerDocTypeFieldId = System.Guid.Empty;
			// New rows default to a Field lookup in root group 0 with order 0. The owner is
			// Guid.Empty until a real field is assigned.
			this.Type = DocTypeFieldChoiceListFilter.LookupType.Field.ToString();
			this.Group = 0;
			this.ItemOrder = 0;
		}
		
		public DocTypeFieldChoiceListFilter.LookupType TypeEnum 
		{
			get
			{
				// Parsing ignores case, so stored values like "field" or "FIELD" still map to
				// LookupType.Field.
				return (DocTypeFieldChoiceListFilter.LookupType) Enum.Parse(typeof(DocTypeFieldChoiceListFilter.LookupType), this.Type, true);
			}
			set
			{
				this.Type = value.ToString();
			}
		}
		
		public DocTypeFieldChoiceListFilter.BooleanType? BooleanEnum 
		{
			get
			{
				if (string.IsNullOrEmpty(this.Boolean))
				{
					return null;
				}
				else
				{
					return (DocTypeFieldChoiceListFilter.BooleanType) Enum.Parse(typeof(DocTypeFieldChoiceListFilter.BooleanType), this.Boolean, true);
				}
			}
			set
			{
				// A null assignment stores "", because a null nullable's ToString() returns "".
				// The getter then reads "" back as null.
				this.Boolean = value.ToString();
			}
		}
		
		public DocTypeFieldChoiceListFilter.OperatorType? OperatorEnum 
		{
			get
			{
				if (string.IsNullOrEmpty(this.Operator))
				{
					return null;
				}
				else
				{
					return (DocTypeFieldChoiceListFilter.OperatorType) Enum.Parse(typeof(DocTypeFieldChoiceListFilter.OperatorType), this.Operator, true);
				}
			}
			set
			{
				this.Operator = value.ToString();
			}
		}
		
		public string BooleanForQuery
		{
			get
			{
				// NOT is emitted as "AND NOT", so a NOT row always narrows the preceding
				// condition; for example, "a AND NOT b". On the first row of a group the connector
				// is not written, so there NOT has no effect.
				if (this.BooleanEnum == BooleanType.NOT)
					return "AND NOT";
				else
					return this.Boolean;
			}
		}
		
		public string GetOperatorForQuery(Dravobex.NetExt.Data.Odbc.OdbcDataSourceCommand odsc)
		{
			// An unset or unknown operator yields "". The single-value path would then emit "col
			// ?".
			string sRet = "";
			if (this.OperatorEnum != null)
			{
				switch (this.OperatorEnum)
				{
					case DocTypeFieldChoiceListFilter.OperatorType.EQ:
						sRet = "=";
						break;

					case DocTypeFieldChoiceListFilter.OperatorType.NOTEQ:
						// Only the Excel command gets "<>". Every other ODBC source gets "!=".
						if (odsc is Dravobex.NetExt.Data.Odbc.ExcelOdbcDataSourceCommand)
						{
							sRet = "<>";
						}
						else
						{
							sRet = "!=";
						}
						break;

					case DocTypeFieldChoiceListFilter.OperatorType.LIKE:
						sRet = "LIKE";
						break;

					case DocTypeFieldChoiceListFilter.OperatorType.GT:
						sRet = ">";
						break;

					case DocTypeFieldChoiceListFilter.OperatorType.GTE:
						sRet = ">=";
						break;

					case DocTypeFieldChoiceListFilter.OperatorType.LT:
						sRet = "<";
						break;

					case DocTypeFieldChoiceListFilter.OperatorType.LTE:
						sRet = "<=";
						break;
				}
			}
			return sRet;
		}
		
		#region UpTo DocTypeField By OwnerDocTypeFieldId - FK_DocTypeFieldChoiceListFilter_DocTypeField

		[System.Xml.Serialization.XmlIgnore]
		public DocTypeField UpToDocTypeFieldByOwnerDocTypeFieldId	
		{
			get
			{
				// The owner field loads lazily on first access and then stays cached, even if
				// OwnerDocTypeFieldId changes later.
				if(this._UpToDocTypeFieldByOwnerDocTypeFieldId == null && OwnerDocTypeFieldId != null)
				{
					this._UpToDocTypeFieldByOwnerDocTypeFieldId = new DocTypeField();
					// The related entity uses the same named connection, so the lazy load hits the
					// same database as this row.
					this._UpToDocTypeFieldByOwnerDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldByOwnerDocTypeFieldId", this._UpToDocTypeFieldByOwnerDocTypeFieldId);
					this._UpToDocTypeFieldByOwnerDocTypeFieldId.Query.Where(this._UpToDocTypeFieldByOwnerDocTypeFieldId.Query.Id == this.OwnerDocTypeFieldId);
					this._UpToDocTypeFieldByOwnerDocTypeFieldId.Query.Load();
				}

				return this._UpToDocTypeFieldByOwnerDocTypeFieldId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldByOwnerDocTypeFieldId");
				

				// This compares references. Assigning a different instance with the same Id still
				// counts as a change.
				bool changed = this._UpToDocTypeFieldByOwnerDocTypeFieldId != value;

				if(value == null)
				{
					this.OwnerDocTypeFieldId = null;
					this._UpToDocTypeFieldByOwnerDocTypeFieldId = null;
				}
				else
				{
					this.OwnerDocTypeFieldId = value.Id;
					this._UpToDocTypeFieldByOwnerDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldByOwnerDocTypeFieldId", this._UpToDocTypeFieldByOwnerDocTypeFieldId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToDocTypeFieldByOwnerDocTypeFieldId");
				}
			}
		}
		#endregion
		

		#region UpTo DocTypeField By SourceDocTypeFieldId - FK_DocTypeFieldChoiceListFilter_SourceDocTypeField

		[System.Xml.Serialization.XmlIgnore]
		public DocTypeField UpToDocTypeFieldBySourceDocTypeFieldId	
		{
			get
			{
				if(this._UpToDocTypeFieldBySourceDocTypeFieldId == null && SourceDocTypeFieldId != null)
				{
					this._UpToDocTypeFieldBySourceDocTypeFieldId = new DocTypeField();
					this._UpToDocTypeFieldBySourceDocTypeFieldId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToDocTypeFieldBySourceDocTypeFieldId", this._UpToDocTypeFieldBySourceDocTypeFieldId);
					this._UpToDocTypeFieldBySourceDocTypeFieldId.Query.Where(this._UpToDocTypeFieldBySourceDocTypeFieldId.Query.Id == this.SourceDocTypeFieldId);
					this._UpToDocTypeFieldBySourceDocTypeFieldId.Query.Load();
				}

				return this._UpToDocTypeFieldBySourceDocTypeFieldId;
			}
			
			set
			{
				this.RemovePreSave("UpToDocTypeFieldBySourceDocTypeFieldId");
				

				bool changed = this._UpToDocTypeFieldBySourceDocTypeFieldId != value;

				if(value == null)
				{
					this.SourceDocTypeFieldId = null;
					this._UpToDocTypeFieldBySourceDocTypeFieldId = null;
				}
				else
				{
					this.SourceDocTypeFieldId = value.Id;
					this._UpToDocTypeFieldBySourceDocTypeFieldId = value;
					this.SetPreSave("UpToDocTypeFieldBySourceDocTypeFieldId", this._UpToDocTypeFieldBySourceDocTypeFieldId);
				}
				
				if (changed)
				{
					this.OnPropertyChanged("UpToDocTypeFieldBySourceDocTypeFieldId");
				}
			}
		}
		#endregion
		
		
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();

			return props;
		}
		
		protected override void ApplyPreSaveKeys()
		{
			// Before a save, the foreign keys are re-copied from the attached entities. This picks
			// up Ids assigned to those entities after they were attached.
			if(!this.es.IsDeleted && this._UpToDocTypeFieldByOwnerDocTypeFieldId != null)
			{
				this.OwnerDocTypeFieldId = this._UpToDocTypeFieldByOwnerDocTypeFieldId.Id;
			}
			if(!this.es.IsDeleted && this._UpToDocTypeFieldBySourceDocTypeFieldId != null)
			{
				this.SourceDocTypeFieldId = this._UpToDocTypeFieldBySourceDocTypeFieldId.Id;
			}
		}

		public DocTypeFieldChoiceListFilter()
		{
		}
	
		public DocTypeFieldChoiceListFilter(DataRow row) : base(row)
		{
		}
	
		override protected IMetadata Meta
		{
			get
			{
				return DocTypeFieldChoiceListFilterMetadata.Meta();
			}
		}


		override protected esDocTypeFieldChoiceListFilterQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new DocTypeFieldChoiceListFilterQuery();
				this.InitQuery(query);
			}

			return this.query;
		}
		/// <summary>
		/// Returns the dynamic query associated with the Entity for doing advanced querying.
		/// </summary>
		/// <remarks>
		/// This property is really only designed to be used with DynamicQuery enabled.
		/// This property basically allows you to get direct access to the query.
		/// Once you are done making your advanced query customizations, you just
		/// 'load' the entity from the query using the the 'LoadByQuery()' method.
		/// </remarks>
		[Browsable(false)]
		public DocTypeFieldChoiceListFilterQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new DocTypeFieldChoiceListFilterQuery();
					this.InitQuery(query);
				}
				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(DocTypeFieldChoiceListFilterQuery query)
		{
			this.query = query;
			this.InitQuery(query);
			return this.Query.Load();
		}
		
		#region Serialization
		
		override protected void ApplyPostSaveKeys() { }
		
		override protected void ApplyPostOneSaveKeys() { }
		#endregion
		
		#region Auto-generated stuff
		
		#region Enums
		public enum BooleanType
		{
			AND,
			OR,
			NOT
		}

		public enum LookupType
		{
			Field,
			Static,
			Group
		}

		public enum OperatorType
		{
			EQ,
			NOTEQ,
			LIKE,
			GT,
			GTE,
			LT,
			LTE
		}
		#endregion
		#endregion
	}
	
	[Serializable]
	[System.Xml.Serialization.XmlType("DocTypeFieldChoiceListFilterCollection")]
	public class DocTypeFieldChoiceListFilterCollection : esDocTypeFieldChoiceListFilterCollection, IEnumerable<DocTypeFieldChoiceListFilter>
	{
		private DocTypeFieldChoiceListFilterQuery		query;

		/// <summary>
		/// Returns all filter rows for the given owner DocTypeField and
		/// filter group, ordered by ItemOrder ascending.
		/// </summary>
		public bool LoadByOwnerDocTypeFieldAndGroup(Guid ownerDocTypeFieldId, int group)
		{
			// Query keeps its conditions between calls, so calling a Load method twice on the same
			// collection may stack Where clauses. QueryReset clears them.
			this.Query.Where(this.Query.And(this.Query.OwnerDocTypeFieldId.Equal(ownerDocTypeFieldId),
			                                this.Query.Group.Equal(group)));
			this.Query.OrderBy(this.Query.ItemOrder.Ascending);

			return this.Query.Load();
		}
		
		/// <summary>
		/// Returns all filter rows for the given owner DocTypeField
		/// (all groups), ordered by Group then ItemOrder.
		/// </summary>
		public bool LoadByOwnerDocTypeField(Guid ownerDocTypeFieldId)
		{
			this.Query.Where(this.Query.OwnerDocTypeFieldId.Equal(ownerDocTypeFieldId));
			this.Query.OrderBy(this.Query.Group.Ascending,
			                   this.Query.ItemOrder.Ascending);

			return this.Query.Load();
		}
		
		/// <summary>
		/// Copy all filter-editor field-filter rows from one OwnerDocTypeField
		/// to another, re-stamping each source reference using the supplied
		/// old-DocTypeFieldId -> new-DocTypeFieldId map.
		/// Pass null for the map when copying within the same DocType
		/// (no re-stamping needed).
		/// </summary>
		/// <param name="sourceOwnerDocTypeFieldId">The OwnerDocTypeFieldId whose filters are being copied from.</param>
		/// <param name="targetOwnerDocTypeFieldId">The OwnerDocTypeFieldId to copy the filters to.</param>
		/// <param name="sourceFieldIdMap">
		/// Maps old SourceDocTypeFieldId values to new ones.
		/// Pass <c>null</c> when copying within the same DocType (references are left as-is).
		/// </param>
		public static void CopyForOwner(Guid sourceOwnerDocTypeFieldId,
			Guid targetOwnerDocTypeFieldId,
			IDictionary<Guid, Guid> sourceFieldIdMap)
		{
			DocTypeFieldChoiceListFilterCollection source = new DocTypeFieldChoiceListFilterCollection();
			// A load failure and an empty result both return without writing anything.
			if (!source.LoadByOwnerDocTypeField(sourceOwnerDocTypeFieldId) || source.Count == 0)
			{
				return;
			}

			DocTypeFieldChoiceListFilterCollection dest = new DocTypeFieldChoiceListFilterCollection();
			foreach (DocTypeFieldChoiceListFilter src in source)
			{
				DocTypeFieldChoiceListFilter copy = dest.AddNew();
				// Every copy gets a fresh Id. A row with no SourceDocTypeFieldId keeps it null on
				// the copy.
				copy.Id = Guid.NewGuid();
				copy.OwnerDocTypeFieldId = targetOwnerDocTypeFieldId;
				copy.Boolean = src.Boolean;
				copy.Type = src.Type;
				copy.Operator = src.Operator;
				copy.ExternalColumn = src.ExternalColumn;
				copy.StaticValue = src.StaticValue;
				copy.IgnoreEmptyFields = src.IgnoreEmptyFields;
				copy.Group = src.Group;
				copy.NewGroup = src.NewGroup;
				copy.ItemOrder = src.ItemOrder;

				if (src.SourceDocTypeFieldId.HasValue)
				{
					if (sourceFieldIdMap != null)
					{
						Guid mappedId;
						if (sourceFieldIdMap.TryGetValue(src.SourceDocTypeFieldId.Value, out mappedId))
						{
							copy.SourceDocTypeFieldId = mappedId;
						}
						else
						{
							// Source was not part of the copy - leave the
							// reference intact so the filter author sees the
							// ORIGINAL DocType's field Id and can fix it up.
							copy.SourceDocTypeFieldId = src.SourceDocTypeFieldId.Value;
						}
					}
					else
					{
						// No map supplied (same-DocType copy) - reference unchanged.
						copy.SourceDocTypeFieldId = src.SourceDocTypeFieldId.Value;
					}
				}
			}

			// The whole batch is saved at once, so either all copies are written or the save
			// throws.
			if (dest.Count > 0)
			{
				dest.Save();
			}
		}

		/// <summary>
		/// Returns the distinct OwnerDocTypeFieldId values for all filter rows
		/// that reference the given DocTypeField as a SourceDocTypeFieldId.
		/// Only rows with Type = "Field" (field-based lookups) are included.
		/// </summary>
		public static HashSet<Guid> LoadOwnerIdsBySourceDocTypeField(Guid sourceDocTypeFieldId)
		{
			HashSet<Guid> result = new HashSet<Guid>();
			DocTypeFieldChoiceListFilterCollection coll = new DocTypeFieldChoiceListFilterCollection();
			coll.Query
				.Where(coll.Query.And(
					coll.Query.SourceDocTypeFieldId.Equal(sourceDocTypeFieldId),
					coll.Query.Type.Equal("Field")));

			if (coll.Query.Load())
			{
				foreach (DocTypeFieldChoiceListFilter f in coll)
				{
					if (f.OwnerDocTypeFieldId.HasValue)
						result.Add(f.OwnerDocTypeFieldId.Value);
				}
			}
			return result;
		}

		/// <summary>
		/// Deletes every filter row that references the given DocTypeField as a
		/// SourceDocTypeFieldId, across all owners and all DocTypes.
		/// Intended to be called just before a source DocTypeField is permanently
		/// deleted so that no orphan filter rows remain behind.
		/// </summary>
		public static void DeleteBySourceDocTypeField(Guid sourceDocTypeFieldId)
		{
			DocTypeFieldChoiceListFilterCollection coll = new DocTypeFieldChoiceListFilterCollection();
			coll.Query.Where(coll.Query.SourceDocTypeFieldId.Equal(sourceDocTypeFieldId));
			// This is a single batch delete across every owner that references the source field.
			if (coll.Query.Load() && coll.Count > 0)
			{
				coll.MarkAllAsDeleted();
				coll.Save();
			}
		}
		
		/// <summary>
		/// Loads all filter rows relevant to the given DocType based on context:
		/// (1) rows where OwnerDocTypeField belongs to the DocType, OR
		/// (2) rows where OwnerDocTypeField is a GlobalDocTypeField with a local
		///     DocTypeFieldRef in this DocType.
		/// Results are ordered by Group → ItemOrder.
		/// </summary>
		/// <param name="docTypeId">The DocType context.</param>
		public bool LoadByDocTypeId(Guid docTypeId)
		{
			DocTypeFieldChoiceListFilterQuery filterQuery = this.Query;
			DocTypeFieldQuery ownerDocTypeFieldQuery = new DocTypeFieldQuery("owner");
			DocTypeFieldQuery localRefDocTypeFieldQuery = new DocTypeFieldQuery("localRef");
			filterQuery.InnerJoin(ownerDocTypeFieldQuery).On(ownerDocTypeFieldQuery.Id == filterQuery.OwnerDocTypeFieldId);
			// Here the Guid is embedded as a quoted string literal, unlike the Equal(docTypeId)
			// comparison in the WHERE clause.
			string docTypeIdString = "'" + docTypeId.ToString() + "'";
			filterQuery.LeftJoin(localRefDocTypeFieldQuery).On(localRefDocTypeFieldQuery.GlobalDocTypeFieldId == ownerDocTypeFieldQuery.Id
					& localRefDocTypeFieldQuery.DocTypeId == docTypeIdString);
			filterQuery.Where(filterQuery.Or(
				ownerDocTypeFieldQuery.DocTypeId.Equal(docTypeId),
				localRefDocTypeFieldQuery.Id.IsNotNull()));

			filterQuery.OrderBy(filterQuery.Group.Ascending,
			                   filterQuery.ItemOrder.Ascending);
			// DISTINCT is set alongside the joins so that a filter row matched through more than
			// one joined field row is returned once.
			filterQuery.es.Distinct = true;

			return filterQuery.Load();
		}
		
		/// <summary>
		/// Returns the distinct OwnerDocTypeFieldId values for all filter rows
		/// relevant to the given DocType (including via GlobalDocTypeField refs).
		/// </summary>
		public static HashSet<Guid> LoadOwnerIdsByDocTypeId(Guid docTypeId)
		{
			HashSet<Guid> result = new HashSet<Guid>();
			DocTypeFieldChoiceListFilterCollection coll = new DocTypeFieldChoiceListFilterCollection();
			if (!coll.LoadByDocTypeId(docTypeId))
				return result;

			foreach (DocTypeFieldChoiceListFilter f in coll)
			{
				if (f.OwnerDocTypeFieldId.HasValue)
					result.Add(f.OwnerDocTypeFieldId.Value);
			}
			return result;
		}
		
		/// <summary>
		/// Builds the WHERE-clause tail for an ODBC choice-list query for a given
		/// owner field, resolving static and field-based filters as parameters.
		///
		/// Groups are processed in numeric order; each group's filters are
		/// combined with their <see cref="DocTypeFieldChoiceListFilter.BooleanForQuery"/>
		/// connector.  Groups 1+ are nested inside parentheses.
		///
		/// Field-based source values are resolved from the caller-supplied
		/// <paramref name="sourceFieldValues"/> dictionary so that the helper
		/// itself has no dependency on the UI state store.
		/// </summary>
		/// <param name="odsCmd">Dravobex-wrapped ODBC data-source command; used
		/// for column formatting and operator selection.</param>
		/// <param name="ownerDocTypeFieldId">The DocTypeField whose filters should be applied.</param>
		/// <param name="sourceFieldValues">
		/// Already-resolved UI state values keyed by source DocTypeField Id.
		/// </param>
		/// <param name="parameterValues">
		/// List that this method appends bound-parameter values to, in the order
		/// they should be set on the command (OdbcParameter collection).
		/// Pass a fresh list per query execution.
		/// </param>
		/// <param name="invalidConfiguration">
		/// Set to <c>true</c> (and processing stops) when a configuration error
		/// is detected, such as a filter row on a multi-select source field whose
		/// operator is not =, &lt;&gt; or LIKE.
		/// </param>
		/// <returns>The WHERE-clause tail string (no leading "WHERE"), or an empty
		/// string when no active filters exist for the field.</returns>
		public string BuildWhereClause(
			Dravobex.NetExt.Data.Odbc.OdbcDataSourceCommand odsCmd,
			Guid ownerDocTypeFieldId,
			IDictionary<Guid, string> sourceFieldValues,
			List<string> parameterValues,
			out bool invalidConfiguration)
		{
			// Only group 0 is the root. Rows in other groups appear in the clause only when a
			// Group row in an emitted group points at them through NewGroup.
			invalidConfiguration = false;
			System.Text.StringBuilder sbWhere = new System.Text.StringBuilder();
			this.BuildClauseForGroup(0, ownerDocTypeFieldId, odsCmd,
				sourceFieldValues, parameterValues, sbWhere,
				ref invalidConfiguration);
			return sbWhere.ToString();
		}

		/// <summary>
		/// Recursively appends clause fragments for a single filter group to
		/// <paramref name="sb"/>.  Nested groups are wrapped in parens and
		/// appended with their own boolean connector.  Stops as soon as an
		/// invalid configuration is detected.
		/// </summary>
		private void BuildClauseForGroup(
			int group,
			Guid ownerDocTypeFieldId,
			Dravobex.NetExt.Data.Odbc.OdbcDataSourceCommand odsCmd,
			IDictionary<Guid, string> sourceFieldValues,
			List<string> parameterValues,
			System.Text.StringBuilder sb,
			ref bool invalidConfiguration)
		{
			// The invalid flag is shared through every level of recursion. Once it is set, all
			// outer levels stop appending too, so the partial sb must not be used.
			if (invalidConfiguration)
				return;

			List<DocTypeFieldChoiceListFilter> groupRows = new List<DocTypeFieldChoiceListFilter>();
			foreach (DocTypeFieldChoiceListFilter f in this)
			{
				if (f.OwnerDocTypeFieldId == ownerDocTypeFieldId
					&& f.Group.HasValue
					&& f.Group.Value == group)
				{
					groupRows.Add(f);
				}
			}
			// Rows are sorted by ItemOrder within the group, treating a null ItemOrder as 0.
			// List.Sort is not stable, so rows with equal ItemOrder may come out in any order.
			groupRows.Sort((a, b) => (a.ItemOrder.GetValueOrDefault()).CompareTo(b.ItemOrder.GetValueOrDefault()));

			int rowsAppended = 0;

			foreach (DocTypeFieldChoiceListFilter filter in groupRows)
			{
				// A Type string that no enum member matches makes Enum.Parse throw here. A null
				// Type makes it throw ArgumentNullException.
				switch (filter.TypeEnum)
				{
					case DocTypeFieldChoiceListFilter.LookupType.Field:
					case DocTypeFieldChoiceListFilter.LookupType.Static:
					{
						string value = null;
						if (filter.TypeEnum == DocTypeFieldChoiceListFilter.LookupType.Field)
						{
							if (filter.SourceDocTypeFieldId.HasValue
							    && sourceFieldValues != null
							    && sourceFieldValues.TryGetValue(filter.SourceDocTypeFieldId.Value, out string fieldValue))
							{
								value = fieldValue;
							}
						}
						else
						{
							value = filter.StaticValue;
						}

						// A null or empty value either drops the row (IgnoreEmptyFields) or
						// compares against "". For a Field row whose source id is missing from
						// sourceFieldValues, this is the same as an empty value.
						if (string.IsNullOrEmpty(value))
						{
							// The row is skipped before rowsAppended changes, so a skipped first
							// row leaves the next emitted row without a connector.
							if (filter.IgnoreEmptyFields.GetValueOrDefault(false))
								continue; // skip this filter row entirely
							// Otherwise compare against an empty value
							value = string.Empty;
						}

						// Detect multi-select sources: when the source DocTypeField has
						// AllowMultiSelect=true, its UI state holds a comma-separated VALUE
						// string.  Expand that into an IN / NOT IN / LIKE-OR clause.
						bool sourceIsMultiSelect = false;
						if (filter.TypeEnum == DocTypeFieldChoiceListFilter.LookupType.Field
						    && filter.SourceDocTypeFieldId.HasValue)
						{
							// This makes one database load per Field row on each build, including
							// rows inside nested groups.
							DocTypeField sourceField = new DocTypeField();
							if (sourceField.LoadByPrimaryKey(filter.SourceDocTypeFieldId.Value)
							    && sourceField.AllowMultiSelect.GetValueOrDefault(false))
							{
								sourceIsMultiSelect = true;
							}
						}

						string formattedColumn = odsCmd.FormatColumnIdentifier(filter.ExternalColumn);
						string operatorForQuery = filter.GetOperatorForQuery(odsCmd);

						if (sourceIsMultiSelect)
						{
							// Multi-select sources only support =, <>, and LIKE.
							DocTypeFieldChoiceListFilter.OperatorType? svOpEnum = filter.OperatorEnum;
							bool svOperatorValid =
								   svOpEnum == DocTypeFieldChoiceListFilter.OperatorType.EQ
								|| svOpEnum == DocTypeFieldChoiceListFilter.OperatorType.NOTEQ
								|| svOpEnum == DocTypeFieldChoiceListFilter.OperatorType.LIKE;
							if (!svOperatorValid)
							{
								string reason = $"DocTypeFieldChoiceListFilter row has operator '{filter.Operator}' on a multi-select source field " +
									$"(SourceDocTypeFieldId={filter.SourceDocTypeFieldId}, OwnerDocTypeFieldId={ownerDocTypeFieldId}).  " +
									"Choice list will be empty until the operator is changed to '=' / '<>' / LIKE or the source field is changed to single-select.";
								LogHelper.Log(reason, System.Diagnostics.TraceEventType.Error, "ODBC");
								// The caller should treat the result as unusable when this flag is
								// set. The message says the choice list stays empty until the
								// operator or the source field is changed.
								invalidConfiguration = true;
								return;
							}

							// The value is split on every comma without unescaping, so an option
							// whose own text contains a comma becomes separate tokens.
							string[] splitValues = value.Split(',');
							string multiValueFragment = BuildMultiValueFragment(
								formattedColumn,
								svOpEnum.Value,
								splitValues,
								parameterValues);

							// The fragment is empty when every token is blank, e.g. the value ","
							// or ",,". In that case the row is skipped and rowsAppended does not
							// change, so the next row becomes the first and gets no connector.
							if (string.IsNullOrEmpty(multiValueFragment))
								continue;

							// Only the first emitted fragment in a group omits its connector. That
							// row's Boolean is ignored, so "a AND b" comes from rows [a, AND b]
							// whatever a's Boolean holds.
							if (rowsAppended == 0)
								sb.Append(multiValueFragment);
							else
								sb.AppendFormat(" {0} {1}", filter.BooleanForQuery, multiValueFragment);
						}
						else
						{
							if (filter.OperatorEnum == DocTypeFieldChoiceListFilter.OperatorType.LIKE)
							{
								// LIKE always becomes a contains-match. For example, "abc" is
								// bound as "%abc%". Wildcards typed into the value are passed
								// through as they are.
								value = "%" + value + "%";
							}

							// Each "?" is positional, so parameterValues must be appended in the
							// same order the placeholders are written into sb. Nested groups share
							// the same list so that the order carries across recursion.
							parameterValues.Add(value);

							if (rowsAppended == 0)
								sb.AppendFormat("{0} {1} ?", formattedColumn, operatorForQuery);
							else
								sb.AppendFormat(" {0} {1} {2} ?", filter.BooleanForQuery, formattedColumn, operatorForQuery);
						}

						rowsAppended++;
						break;
					}

					case DocTypeFieldChoiceListFilter.LookupType.Group:
					{
						// A Group row with a null NewGroup contributes nothing. A NewGroup equal
						// to the current group, or any cycle between groups, recurses without end.
						if (filter.NewGroup.HasValue)
						{
							System.Text.StringBuilder nestedSb = new System.Text.StringBuilder();
							this.BuildClauseForGroup(filter.NewGroup.Value, ownerDocTypeFieldId,
								odsCmd, sourceFieldValues, parameterValues, nestedSb,
								ref invalidConfiguration);
							if (invalidConfiguration)
								return;

							string nested = nestedSb.ToString();
							// An empty nested group adds nothing, which keeps "()" and a dangling
							// connector out of the clause.
							if (!string.IsNullOrEmpty(nested))
							{
								if (rowsAppended > 0)
									sb.Append(" " + filter.BooleanForQuery + " (");
								else
									sb.Append("(");

								sb.Append(nested);
								sb.Append(")");
								rowsAppended++;
							}
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// Builds a multi-value fragment for a multi-select source filter.
		///
		///   =     → col IN (?, ?, ?)
		///   &lt;&gt;    → col NOT IN (?, ?, ?)
		///   LIKE  → (col LIKE ? OR col LIKE ?)
		///
		/// Parameter values are appended to <paramref name="parameterValues"/>
		/// in left-to-right order so the caller can add them to the OdbcCommand.
		/// </summary>
		private static string BuildMultiValueFragment(
			string formattedColumn,
			DocTypeFieldChoiceListFilter.OperatorType opEnum,
			string[] values,
			List<string> parameterValues)
		{
			// Strip blank entries that result from trailing commas or empty tokens.
			List<string> cleaned = new List<string>();
			foreach (string v in values)
			{
				// Tokens are not trimmed. "a, b" binds "a" and " b", keeping the leading space.
				if (!string.IsNullOrEmpty(v))
					cleaned.Add(v);
			}

			if (cleaned.Count == 0)
				return string.Empty;

			switch (opEnum)
			{
				case DocTypeFieldChoiceListFilter.OperatorType.EQ:
				case DocTypeFieldChoiceListFilter.OperatorType.NOTEQ:
				{
					string[] placeholders = new string[cleaned.Count];
					for (int i = 0; i < cleaned.Count; i++)
					{
						placeholders[i] = "?";
						parameterValues.Add(cleaned[i]);
					}
					string keyword = (opEnum == DocTypeFieldChoiceListFilter.OperatorType.EQ)
						? "IN" : "NOT IN";
					// For example, with values [x, y], "=" gives "col IN (?, ?)" and "<>" gives
					// "col NOT IN (?, ?)". x and y are appended in that order.
					return string.Format("{0} {1} ({2})", formattedColumn, keyword, string.Join(", ", placeholders));
				}

				case DocTypeFieldChoiceListFilter.OperatorType.LIKE:
				{
					string[] clauses = new string[cleaned.Count];
					for (int i = 0; i < cleaned.Count; i++)
					{
						clauses[i] = string.Format("{0} LIKE ?", formattedColumn);
						parameterValues.Add("%" + cleaned[i] + "%");
					}
					// For example, with values [x, y], this gives "(col LIKE ? OR col LIKE ?)"
					// bound to "%x%" and "%y%". The parentheses keep the ORs together when the
					// fragment is joined with AND.
					return "(" + string.Join(" OR ", clauses) + ")";
				}

				default:
					// Operators other than =, <>, LIKE are nonsensical for a
					// multi-select field; return empty so the caller skips the row.
					return string.Empty;
			}
		}
		
		public DocTypeFieldChoiceListFilterCollection()
		{
		}

		public static implicit operator List<DocTypeFieldChoiceListFilter>(DocTypeFieldChoiceListFilterCollection coll)
		{
			List<DocTypeFieldChoiceListFilter> list = new List<DocTypeFieldChoiceListFilter>();
			
			foreach (DocTypeFieldChoiceListFilter emp in coll)
			{
				list.Add(emp);
			}
			
			return list;
		}
		
		#region Housekeeping methods

		override protected IMetadata Meta
		{
			get
			{
				return DocTypeFieldChoiceListFilterMetadata.Meta();
			}
		}

		override protected esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new DocTypeFieldChoiceListFilterQuery();
				this.InitQuery(query);
			}

			return this.query;
		}
		
		// Return a new rowset for this collection
		override protected esEntity CreateEntityForCollection(DataRow row)
		{
			return new DocTypeFieldChoiceListFilter(row);
		}

		// Return a new rowset for this collection
		override protected esEntity CreateEntity()
		{
			return new DocTypeFieldChoiceListFilter();
		}

		/// <summary>
		/// Returns the dynamic query associated with the Entity for doing advanced querying.
		/// </summary>
		/// <remarks>
		/// This property is really only designed to be used with DynamicQuery enabled.
		/// This property basically allows you to get direct access to the query.
		/// Once you are done making your advanced query customizations, you just
		/// 'load' the entity from the query using the the 'LoadByQuery()' method.
		/// </remarks>
		[Browsable(false)]
		public DocTypeFieldChoiceListFilterQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new DocTypeFieldChoiceListFilterQuery();
					this.InitQuery(query);
				}
				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		public bool Load(DocTypeFieldChoiceListFilterQuery query)
		{
			this.query = query;
			this.InitQuery(query);
			return this.Query.Load();
		}
		
		#endregion

		#region Auto-generated stuff
		
		public DocTypeFieldChoiceListFilter AddNew()
		{
			DocTypeFieldChoiceListFilter entity = base.AddNewEntity() as DocTypeFieldChoiceListFilter;
			
			return entity;
		}

		public DocTypeFieldChoiceListFilter FindByPrimaryKey(Guid id)
		{
			return base.FindByPrimaryKey(id) as DocTypeFieldChoiceListFilter;
		}
		
		IEnumerator<DocTypeFieldChoiceListFilter> IEnumerable<DocTypeFieldChoiceListFilter>.GetEnumerator()
		{
			System.Collections.IEnumerable enuml = this;
			System.Collections.IEnumerator iterator = enuml.GetEnumerator();

			while (iterator.MoveNext())
				yield return iterator.Current as DocTypeFieldChoiceListFilter;
		}
		
		#endregion
	}
	
	[Serializable]
	public class DocTypeFieldChoiceListFilterQuery : esDocTypeFieldChoiceListFilterQuery
	{
		public DocTypeFieldChoiceListFilterQuery()
		{
			
		}

		public DocTypeFieldChoiceListFilterQuery(string joinAlias)
		{
			// The alias lets the same table be joined more than once, as with "owner" and
			// "localRef" in LoadByDocTypeId.
			this.es.JoinAlias = joinAlias;
		}
	}
}
