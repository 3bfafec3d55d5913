/*
 * Models the filters of a report template and turns each one into a localized, readable
 * description. A ReportFilter carries its filter type, the key or field it targets and lists of
 * FieldMatch entries for each type. Details walks the list for the filter's type, skips matches
 * flagged as deleted, and writes each remaining one as operator text plus its value or values,
 * joined by the MatchInputOr resource. DetailsShort cuts that text at the first join for compact
 * display. FieldMatch holds one comparison, with a separate operator field per data type and
 * Value2 for ranges, and both classes compare equal by Id alone.
 */
namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	using System;
	using System.Web.UI.WebControls;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Linq;
    using System.Data.SqlClient;
    using System.Security.Cryptography;
    using System.Data.SqlTypes;
    using System.Runtime.Serialization.Json;
    using System.Web.UI.HtmlControls;
    using Infragistics.WebUI.WebDataInput;
    using Infragistics.WebUI.Shared;
	using Dravobex.ASPNET.Controls;
	using Dravobex.ContentCentral.WebUI;
	using Dravobex.NetExt;
	using Dravobex.ContentCentral.BusinessObjects;
	using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
	using Dravobex.ContentCentral.WebUI.Controls;


	public partial class AdminReportTemplateDetails : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
	{
		#region class ReportFilter

		protected partial class ReportFilter : IEquatable<ReportFilter>
		{
			#region Properties

			/// <summary>
			/// The getter starts from the stored _Details text and, for the four match-based filter
			/// types, appends a space and then one clause per live match; the setter only replaces
			/// that stored prefix. For example, a numeric field with live matches Equals 5 and
			/// Range 5 to 10 yields the stored text, a space, the localized Equals text and " 5",
			/// then MatchInputOr, the localized Range text, " 5", SpaceAndSpace and "10".
			/// </summary>
			public string Details
			{
				get
				{
					// Counts only matches that are not deleted, so the join text goes before the
					// second live match and each later one, never before the first, even when
					// deleted entries come earlier in the list.
					int matches = 0;
                    string detailStr = _Details;
					switch (this.Type)
					{
						case ReportTemplate.ReportFilterType.DocTypeField:
							detailStr += " ";
							foreach (FieldMatch match in this.DocTypeFieldMatches)
							{
								if (!match.IsDeleted)
								{
									matches++;
									if (matches > 1)
									{
                                        detailStr += LocalizedResources.SR_ReportTemplate_MatchInputOr;
									}

									// Text, numeric and date fields each keep their operator in a
									// different FieldMatch property, so the field's data type
									// decides which one is read.
									switch (this.DocTypeFieldType)
									{
										case DocTypeFieldDataType.Text:
                                            detailStr += EnumExtensions.ToLocalizedString<ReportTemplate.ReportFilterTextMatchType>(match.TextMatchType);
                                            detailStr = detailStr + " " + match.Value;
											break;

										case DocTypeFieldDataType.Numeric:
                                            detailStr += EnumExtensions.ToLocalizedString<ReportTemplate.ReportFilterNumericMatchType>(match.NumericMatchType);
                                            detailStr = detailStr + " " + match.Value;
											// Value2 is written only for Range, so a numeric range
											// reads as Value, the SpaceAndSpace resource, then
											// Value2.
											if (match.NumericMatchType == ReportTemplate.ReportFilterNumericMatchType.Range)
											{
                                                detailStr = detailStr + LocalizedResources.SR_ReportTemplate_SpaceAndSpace + match.Value2;
											}
											break;

										case DocTypeFieldDataType.Date:
                                            detailStr += EnumExtensions.ToLocalizedString<ReportTemplate.ReportFilterDateMatchType>(match.DateMatchType);
                                            switch (match.DateMatchType)
											{
												case ReportTemplate.ReportFilterDateMatchType.Range:
                                                    detailStr = detailStr + " " + match.Value;
                                                    detailStr = detailStr + LocalizedResources.SR_ReportTemplate_SpaceAndSpace + match.Value2;
													break;

												case ReportTemplate.ReportFilterDateMatchType.Equals:
                                                    detailStr = detailStr + " " + match.Value;
													break;

												case ReportTemplate.ReportFilterDateMatchType.PrevDays:
												case ReportTemplate.ReportFilterDateMatchType.PrevWeeks:
												case ReportTemplate.ReportFilterDateMatchType.PrevMonths:
                                                    // Previous-N operators treat Value as a count and
                                                    // follow it with a second localized form of the same
                                                    // member, obtained by passing true; for PrevDays
                                                    // with Value 7 the clause is the operator text, " 7
                                                    // ", then that form. Date operators with no case
                                                    // here, such as Today or ThisMonth, add only their
                                                    // operator text, which fits AcceptsUserValue being
                                                    // false for them.
                                                    detailStr = detailStr + " " + match.Value + " " + EnumExtensions.ToLocalizedString<ReportTemplate.ReportFilterDateMatchType>(match.DateMatchType, true);
													break;
											}
											break;
									}
								}
							}
							break;

						// System fields render like doc type fields, but the data type comes from
						// SystemFieldType. That property is derived from SystemFieldKey, so the
						// key must be set and valid before Details is read.
						case ReportTemplate.ReportFilterType.SystemField:
							detailStr += " ";
							foreach (FieldMatch match in this.SystemFieldMatches)
							{
								if (!match.IsDeleted)
								{
									matches++;
									if (matches > 1)
									{
                                        detailStr += LocalizedResources.SR_ReportTemplate_MatchInputOr;
									}

									switch (this.SystemFieldType)
									{
										case SystemFieldDataType.Text:
                                            detailStr += EnumExtensions.ToLocalizedString<ReportTemplate.ReportFilterTextMatchType>(match.TextMatchType);
                                            detailStr = detailStr + " " + match.Value;
											break;

										case SystemFieldDataType.Numeric:
                                            detailStr += EnumExtensions.ToLocalizedString<ReportTemplate.ReportFilterNumericMatchType>(match.NumericMatchType);
                                            detailStr = detailStr + " " + match.Value;
											if (match.NumericMatchType == ReportTemplate.ReportFilterNumericMatchType.Range)
											{
                                                detailStr = detailStr + LocalizedResources.SR_ReportTemplate_SpaceAndSpace + match.Value2;
											}
											break;

										case SystemFieldDataType.Date:
                                            detailStr += EnumExtensions.ToLocalizedString<ReportTemplate.ReportFilterDateMatchType>(match.DateMatchType);
                                            switch (match.DateMatchType)
											{
												case ReportTemplate.ReportFilterDateMatchType.Range:
                                                    detailStr = detailStr + " " + match.Value;
                                                    detailStr = detailStr + LocalizedResources.SR_ReportTemplate_SpaceAndSpace + match.Value2;
													break;

												case ReportTemplate.ReportFilterDateMatchType.Equals:
                                                    detailStr = detailStr + " " + match.Value;
													break;

												case ReportTemplate.ReportFilterDateMatchType.PrevDays:
												case ReportTemplate.ReportFilterDateMatchType.PrevWeeks:
												case ReportTemplate.ReportFilterDateMatchType.PrevMonths:
                                                    detailStr = detailStr + " " + match.Value + " " + EnumExtensions.ToLocalizedString<ReportTemplate.ReportFilterDateMatchType>(match.DateMatchType, true);
													break;
											}
											break;
									}
								}
							}
							break;

						// Approval process timeframes are always rendered as date matches through
						// DateMatchType.
						case ReportTemplate.ReportFilterType.ApprovalProcessTimeframe:
							detailStr += " ";
							foreach (FieldMatch match in this.ApprovalProcessTimeframeMatches)
							{
								if (!match.IsDeleted)
								{
									matches++;
									if (matches > 1)
									{
                                        detailStr += LocalizedResources.SR_ReportTemplate_MatchInputOr;
									}

                                    detailStr += EnumExtensions.ToLocalizedString<ReportTemplate.ReportFilterDateMatchType>(match.DateMatchType);
									switch (match.DateMatchType)
									{
										case ReportTemplate.ReportFilterDateMatchType.Range:
                                            detailStr = detailStr + " " + match.Value;
                                            detailStr = detailStr + LocalizedResources.SR_ReportTemplate_SpaceAndSpace + match.Value2;
											break;

										case ReportTemplate.ReportFilterDateMatchType.Equals:
                                            detailStr = detailStr + " " + match.Value;
											break;

										case ReportTemplate.ReportFilterDateMatchType.PrevDays:
										case ReportTemplate.ReportFilterDateMatchType.PrevWeeks:
										case ReportTemplate.ReportFilterDateMatchType.PrevMonths:
                                            detailStr = detailStr + " " + match.Value + " " + EnumExtensions.ToLocalizedString<ReportTemplate.ReportFilterDateMatchType>(match.DateMatchType, true);
											break;
									}
								}
							}
							break;

						// Work queue arrivals use TimeMatchType: the three single-value operators
						// add Value, and Range adds Value, SpaceAndSpace and Value2.
						case ReportTemplate.ReportFilterType.WorkQueueArrival:
							detailStr += " ";
							foreach (FieldMatch match in this.WorkQueueArrivalMatches)
							{
								if (!match.IsDeleted)
								{
									matches++;
									if (matches > 1)
									{
                                        detailStr += LocalizedResources.SR_ReportTemplate_MatchInputOr;
									}

                                    detailStr += EnumExtensions.ToLocalizedString<ReportTemplate.ReportFilterTimeMatchType>(match.TimeMatchType);
									switch (match.TimeMatchType)
									{
										case ReportTemplate.ReportFilterTimeMatchType.LTE:
										case ReportTemplate.ReportFilterTimeMatchType.GTE:
										case ReportTemplate.ReportFilterTimeMatchType.Equals:
                                            detailStr = detailStr + " " + match.Value;
											break;

										case ReportTemplate.ReportFilterTimeMatchType.Range:
                                            detailStr = detailStr + " " + match.Value;
                                            detailStr = detailStr + LocalizedResources.SR_ReportTemplate_SpaceAndSpace + match.Value2;
											break;
									}
								}
							}
							break;

						// Any other filter type gets no trailing space or clauses and returns the
						// stored text unchanged.
						default:
                            detailStr = _Details;
                            break;
					}

					return detailStr;
				}

				set { _Details = value; }
			}


			/// <summary>
			/// For match-based types, DetailsShort returns the full Details when it contains no
			/// MatchInputOr text, as with zero or one live match. Otherwise it keeps only the text
			/// before the first MatchInputOr and appends a space and HoverForMore, so three live
			/// matches show the stored text and the first clause. Other types return the raw stored
			/// text.
			/// </summary>
			public string DetailsShort
			{
				get
				{
					if ((this.Type == ReportTemplate.ReportFilterType.DocTypeField)
						|| (this.Type == ReportTemplate.ReportFilterType.SystemField)
						|| (this.Type == ReportTemplate.ReportFilterType.ApprovalProcessTimeframe)
						|| (this.Type == ReportTemplate.ReportFilterType.WorkQueueArrival))
					{
						if (this.Details.Contains(LocalizedResources.SR_ReportTemplate_MatchInputOr))
						{
							return this.Details.Substring(0, this.Details.IndexOf(LocalizedResources.SR_ReportTemplate_MatchInputOr)) + " " + LocalizedResources.SR_ReportTemplate_HoverForMore;
						}
                        else
						{
							return this.Details;
						}
					}
                    else
					{
						return _Details;
					}
				}
			}


			public Guid CatalogId
			{
				get { return _CatalogId; }
				set { _CatalogId = value; }
			}

			public Guid DocTypeId
			{
				get { return _DocTypeId; }
				set { _DocTypeId = value; }
			}

			/// <summary>
			/// Reading this before a data type is assigned throws InvalidOperationException,
			/// because the backing nullable has no value.
			/// </summary>
			public DocTypeFieldDataType DocTypeFieldType
			{
				get { return _DocTypeFieldType.Value; }
				set { _DocTypeFieldType = value; }
			}

			/// <summary>
			/// DocTypeFieldType must be set before DocTypeFieldId. Otherwise this setter throws and
			/// the id stays unchanged.
			/// </summary>
			public Guid DocTypeFieldId
			{
				get { return _DocTypeFieldId; }
				set
				{
                    if (!_DocTypeFieldType.HasValue)
                    {
                        throw new Exception("ReportFilter.DocTypeFieldDataType must have a defined data type.");
                    }
					_DocTypeFieldId = value;
				}
			}

			/// <summary>
			/// Computed on each read from SystemFieldKeyEnum. With a null or empty SystemFieldKey
			/// the nullable has no value and the read throws InvalidOperationException.
			/// </summary>
			public SystemFieldDataType SystemFieldType
			{
				get { return ReportFilterSystemField.SystemFieldDataTypeByKey(this.SystemFieldKeyEnum.Value); }
			}

			public string SystemFieldKey
			{
				get { return _SystemFieldKey; }
				set { _SystemFieldKey = value; }
			}

			/// <summary>
			/// Parses SystemFieldKey by member name on each read. This Enum.Parse overload is
			/// case-sensitive, so a key naming no member throws ArgumentException, while a null or
			/// empty key yields null.
			/// </summary>
			public ReportTemplate.ReportFilterSystemFieldKeyType? SystemFieldKeyEnum
			{
				get
				{
					if (!string.IsNullOrEmpty(this.SystemFieldKey))
					{
						return (ReportTemplate.ReportFilterSystemFieldKeyType)Enum.Parse(typeof(ReportTemplate.ReportFilterSystemFieldKeyType), this.SystemFieldKey);
					}
                    else
					{
						return null;
					}
				}
			}

			public string ApprovalProcessTimeframeKey
			{
				get { return _ApprovalProcessTimeframeKey; }
				set { _ApprovalProcessTimeframeKey = value; }
			}

			/// <summary>
			/// Same parsing rule as SystemFieldKeyEnum, applied to ApprovalProcessTimeframeKey.
			/// </summary>
			public ReportTemplate.ReportFilterApprovalProcessTimeframeKeyType? ApprovalProcessTimeframeKeyEnum
			{
				get
				{
					if (!string.IsNullOrEmpty(this.ApprovalProcessTimeframeKey))
					{
						return (ReportTemplate.ReportFilterApprovalProcessTimeframeKeyType)Enum.Parse(typeof(ReportTemplate.ReportFilterApprovalProcessTimeframeKeyType), this.ApprovalProcessTimeframeKey);
					}
                    else
					{
						return null;
					}
				}
			}

			public String WorkQueueArrivalKey
			{
				get { return _WorkQueueArrivalKey; }
				set { _WorkQueueArrivalKey = value; }
			}

            /// <summary>
            /// Same parsing rule as SystemFieldKeyEnum, applied to WorkQueueArrivalKey.
            /// </summary>
            public ReportTemplate.ReportFilterWorkQueueArrivalKeyType? WorkQueueArrivalKeyEnum
			{
				get
				{
					if (!string.IsNullOrEmpty(this.WorkQueueArrivalKey))
					{
                        return (ReportTemplate.ReportFilterWorkQueueArrivalKeyType)Enum.Parse(typeof(ReportTemplate.ReportFilterWorkQueueArrivalKeyType), this.WorkQueueArrivalKey);
					}
                    else
					{
						return null;
					}
				}
			}

			public Guid ApprovalProcessId
			{
				get { return _ApprovalProcessId; }
				set { _ApprovalProcessId = value; }
			}

			#endregion


			#region IEquatable<ReportFilter> Members

			/// <summary>
			/// Equality is by Id alone, so List lookups such as Contains, IndexOf or Remove treat
			/// two filters with the same Id as one, whatever their type or matches.
			/// </summary>
			public bool Equals(ReportFilter other)
			{
				if (this.Id == other.Id)
				{
					return true;
				}
				else
				{
					return false;
				}
			}

			#endregion
		}

		#endregion

		#region class FieldMatch

        /// <summary>
        /// One comparison within a filter, marked Serializable so instances can be
        /// binary-serialized. Its Id is given at construction but can still be reassigned through
        /// the property.
        /// </summary>
        [Serializable]
		protected class FieldMatch : IEquatable<FieldMatch>
		{
			/// <summary>
			/// Soft-delete flag behind IsDeleted. Details and its match count skip entries with it
			/// set, so a removed match keeps its place and Id in the list.
			/// </summary>
			public bool _IsDeleted = false;

			public FieldMatch(Guid id)
			{
				this.Id = id;
			}


			#region Properties

			public Guid Id
			{
				get { return _Id; }
				set { _Id = value; }
			}

			public string Value
			{
				get { return _Value; }
				set { _Value = value; }
			}

			/// <summary>
			/// Second bound, read by Details only for Range operators.
			/// </summary>
			public string Value2
			{
				get { return _Value2; }
				set { _Value2 = value; }
			}

			/// <summary>
			/// Each operator field serves one kind of filter: TextMatchType and NumericMatchType
			/// for text and numeric fields, DateMatchType for date fields and approval timeframes,
			/// and TimeMatchType for work queue arrivals. Details ignores the rest.
			/// </summary>
			public ReportTemplate.ReportFilterTextMatchType TextMatchType
			{
				get { return _TextMatchType; }
				set { _TextMatchType = value; }
			}

			public ReportTemplate.ReportFilterNumericMatchType NumericMatchType
			{
				get { return _NumericMatchType; }
				set { _NumericMatchType = value; }
			}

			public ReportTemplate.ReportFilterDateMatchType DateMatchType
			{
				get { return _DateMatchType; }
				set { _DateMatchType = value; }
			}

            public ReportTemplate.ReportFilterTimeMatchType TimeMatchType
            {
                get { return _TimeMatchType; }
                set { _TimeMatchType = value; }
            }

			/// <summary>
			/// True for the previous-days, -weeks and -months operators, where Value is a count
			/// rather than a date; every other date operator, including the default, gives false.
			/// </summary>
			public bool DateTypeUsesNumericInput
			{
				get
				{
					bool uses = false;
					switch (this.DateMatchType)
					{
						case ReportTemplate.ReportFilterDateMatchType.PrevDays:
						case ReportTemplate.ReportFilterDateMatchType.PrevWeeks:
						case ReportTemplate.ReportFilterDateMatchType.PrevMonths:
							uses = true;
							break;
					}
					return uses;
				}
			}

			/// <summary>
			/// Fixed date ranges such as today or this month take no value from the user; every
			/// other date match type, including its default, accepts one.
			/// </summary>
			public bool AcceptsUserValue
			{
				get
				{
					bool doesAccept = true;

					switch (this.DateMatchType)
					{
						case ReportTemplate.ReportFilterDateMatchType.Today:
						case ReportTemplate.ReportFilterDateMatchType.LastMonth:
						case ReportTemplate.ReportFilterDateMatchType.Yesterday:
						case ReportTemplate.ReportFilterDateMatchType.ThisWeek:
						case ReportTemplate.ReportFilterDateMatchType.ThisQuarter:
						case ReportTemplate.ReportFilterDateMatchType.LastQuarter:
						case ReportTemplate.ReportFilterDateMatchType.LastWeek:
						case ReportTemplate.ReportFilterDateMatchType.LastYear:
						case ReportTemplate.ReportFilterDateMatchType.ThisMonth:
						case ReportTemplate.ReportFilterDateMatchType.ThisYear:
							doesAccept = false;
							break;
					}

					return doesAccept;
				}
			}
			
            public bool IsDeleted
			{
				get { return _IsDeleted; }
				set { _IsDeleted = value; }
			}

			#endregion


			private Guid _Id = Guid.Empty;
			private string _Value;
			private string _Value2;
            private ReportTemplate.ReportFilterTextMatchType _TextMatchType;
            private ReportTemplate.ReportFilterNumericMatchType _NumericMatchType;
            private ReportTemplate.ReportFilterDateMatchType _DateMatchType;
            private ReportTemplate.ReportFilterTimeMatchType _TimeMatchType;

			#region IEquatable<FieldMatch> Members

			/// <summary>
			/// Compares Id only, like ReportFilter.Equals, so changes to values or operators never
			/// affect equality.
			/// </summary>
			public bool Equals(FieldMatch other)
			{
				if (this.Id == other.Id)
				{
					return true;
				}
				else
				{
					return false;
				}
			}

			#endregion
		}

		#endregion
	}
}
