/*
 * Models the report filters on an admin report template page and the match conditions attached to
 * each filter. ReportFilter builds readable text in Details. It starts from the stored _Details,
 * picks a match list according to its Type, and appends every non-deleted FieldMatch, joined by a
 * localized "or" separator. DetailsShort cuts that text at the first separator for compact
 * display. FieldMatch holds one condition: up to two values, one match-type enum per kind of
 * comparison, and a soft-delete flag. Both types compare equal by Id alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Anthem;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

using System.Linq.Expressions;
using Dravobex.ASPNET.Controls;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminReportTemplateDetails : AdminBasePage
    {
        protected partial class ReportFilter : IEquatable<ReportFilter>
        {
            /// <summary>
            /// Only Id is compared, so two filters with the same Id but different content count as
            /// equal in List.Contains, IndexOf and Remove. other must not be null, because its Id
            /// is read directly.
            /// </summary>
            public bool Equals(ReportFilter other)
            {
                if (Id == other.Id)
                    return true;
                return false;
            }
            /// <summary>
            /// The getter rebuilds the text on every read; the setter stores only the base label in
            /// _Details. Example with label "Amount" and numeric matches [GTE 5 (deleted), Range
            /// 1..10, Equals 3]: the result is "Amount ", then the Range label, " 1", SpaceAndSpace
            /// and "10", then MatchInputOr, then the Equals label and " 3".
            /// </summary>
            public string Details 
            { 
                get 
                {
                    string details = _Details;
                    // Only non-deleted matches increase this counter, so the separator falls
                    // between live matches and never before the first one, even when deleted
                    // entries come first.
                    int FieldMatchCounter = 0;
                    switch (Type)
                    {
                        case ReportTemplate.ReportFilterType.DocTypeField:
                            details += " ";
                            // The list is cast to List<FieldMatch> and walked in stored order.
                            // That order is the order the conditions appear in the text.
                            foreach (FieldMatch fm in (List<FieldMatch>)DocTypeFieldMatches)
                            {
                                if (!fm.IsDeleted)
                                {
                                    FieldMatchCounter++;
                                    if (FieldMatchCounter > 1)
                                        details += LocalizedResources.SR_ReportTemplate_MatchInputOr;
                                    // The field's data type decides which of the match's enums is
                                    // rendered. A match carries all four, but only one is read
                                    // here. For a data type other than Text, Numeric or Date, a
                                    // live match contributes only the separator.
                                    switch (DocTypeFieldType)
                                    {
                                        case DocTypeFieldDataType.Text:
                                            details += fm.TextMatchType.ToLocalizedString();
                                            details += " " + fm.Value;
                                            break;
                                        case DocTypeFieldDataType.Numeric:
                                            details += fm.NumericMatchType.ToLocalizedString();
                                            details += " " + fm.Value;
                                            // Only a numeric Range shows a second value, for
                                            // example " 1" followed by SpaceAndSpace and "10".
                                            if (fm.NumericMatchType == ReportTemplate.ReportFilterNumericMatchType.Range)
                                                details += LocalizedResources.SR_ReportTemplate_SpaceAndSpace + fm.Value2;
                                            break;
                                        case DocTypeFieldDataType.Date:
                                            details += fm.DateMatchType.ToLocalizedString();
                                            // Range shows two values, Equals shows one, and the
                                            // previous-N types show a count. The other date types
                                            // add only their label, since they take no user value
                                            // (see AcceptsUserValue).
                                            switch (fm.DateMatchType)
                                            {
                                                case ReportTemplate.ReportFilterDateMatchType.Range:
                                                    details += " " + fm.Value;
                                                    details += LocalizedResources.SR_ReportTemplate_SpaceAndSpace + fm.Value2;
                                                    break;

                                                case ReportTemplate.ReportFilterDateMatchType.Equals:
                                                    details += " " + fm.Value;
                                                    break;

                                                case ReportTemplate.ReportFilterDateMatchType.PrevDays:
                                                case ReportTemplate.ReportFilterDateMatchType.PrevMonths:
                                                case ReportTemplate.ReportFilterDateMatchType.PrevWeeks:
                                                    // For PrevDays with Value "3" this appends the
                                                    // label, " 3 ", and then the label's other localized
                                                    // form, requested with true.
                                                    details += " " + fm.Value + " " + fm.DateMatchType.ToLocalizedString(true);
                                                    break;
                                            }
                                            break;
                                    }
                                }
                            }
                            break;

                        // System-field filters follow the DocTypeField pattern. Here the data type
                        // comes from SystemFieldType, which is derived from SystemFieldKey.
                        case ReportTemplate.ReportFilterType.SystemField:
                            details += " ";
                            foreach (FieldMatch fm in (List<FieldMatch>)SystemFieldMatches)
                            {
                                if (!fm.IsDeleted)
                                {
                                    FieldMatchCounter++;
                                    if (FieldMatchCounter > 1)
                                        details += LocalizedResources.SR_ReportTemplate_MatchInputOr;
                                    // Reading SystemFieldType throws when SystemFieldKey is empty,
                                    // so a SystemField filter with live matches needs a key before
                                    // Details is read.
                                    switch (this.SystemFieldType)
                                    {
                                        case SystemFieldDataType.Text:
                                            details += fm.TextMatchType.ToLocalizedString();
                                            details += " " + fm.Value;
                                            break;
                                        case SystemFieldDataType.Numeric:
                                            details += fm.NumericMatchType.ToLocalizedString();
                                            details += " " + fm.Value;
                                            if (fm.NumericMatchType == ReportTemplate.ReportFilterNumericMatchType.Range)
                                                details += LocalizedResources.SR_ReportTemplate_SpaceAndSpace + fm.Value2;
                                            break;
                                        case SystemFieldDataType.Date:
                                            details += fm.DateMatchType.ToLocalizedString();
                                            switch (fm.DateMatchType)
                                            {
                                                case ReportTemplate.ReportFilterDateMatchType.Range:
                                                    details += " " + fm.Value;
                                                    details += LocalizedResources.SR_ReportTemplate_SpaceAndSpace + fm.Value2;
                                                    break;

                                                case ReportTemplate.ReportFilterDateMatchType.Equals:
                                                    details += " " + fm.Value;
                                                    break;

                                                case ReportTemplate.ReportFilterDateMatchType.PrevDays:
                                                case ReportTemplate.ReportFilterDateMatchType.PrevMonths:
                                                case ReportTemplate.ReportFilterDateMatchType.PrevWeeks:
                                                    details += " " + fm.Value + " " + fm.DateMatchType.ToLocalizedString(true);
                                                    break;
                                            }
                                            break;
                                    }
                                }
                            }
                             break;

                           // Approval timeframe matches are always rendered as dates, so there is
                           // no data-type switch. The date cases mirror the ones above.
                           case ReportTemplate.ReportFilterType.ApprovalProcessTimeframe:
                             details += " ";
                             foreach (FieldMatch fm in (List<FieldMatch>)ApprovalProcessTimeframeMatches)
                             {
                               if (!fm.IsDeleted)
                               {
                                 FieldMatchCounter++;
                                 if (FieldMatchCounter > 1)
                                   details += LocalizedResources.SR_ReportTemplate_MatchInputOr;
                                 details += fm.DateMatchType.ToLocalizedString();
                                 switch (fm.DateMatchType)
                                 {
                                   case ReportTemplate.ReportFilterDateMatchType.Range:
                                     details += " " + fm.Value;
                                     details += LocalizedResources.SR_ReportTemplate_SpaceAndSpace + fm.Value2;
                                     break;

                                   case ReportTemplate.ReportFilterDateMatchType.Equals:
                                     details += " " + fm.Value;
                                     break;

                                   case ReportTemplate.ReportFilterDateMatchType.PrevDays:
                                   case ReportTemplate.ReportFilterDateMatchType.PrevMonths:
                                   case ReportTemplate.ReportFilterDateMatchType.PrevWeeks:
                                     details += " " + fm.Value + " " + fm.DateMatchType.ToLocalizedString(true);
                                     break;
                                 }
                               }
                             }
                             break;

                           // Work queue arrival matches use TimeMatchType. Equals, GTE and LTE
                           // show one value, and Range shows two joined by SpaceAndSpace.
                           case ReportTemplate.ReportFilterType.WorkQueueArrival:
                             details += " ";
                             foreach (FieldMatch fm in (List<FieldMatch>)WorkQueueArrivalMatches)
                             {
                               if (!fm.IsDeleted)
                               {
                                 FieldMatchCounter++;
                                 if (FieldMatchCounter > 1)
                                   details += LocalizedResources.SR_ReportTemplate_MatchInputOr;
                                 // Any other time match type adds only its label.
                                 details += fm.TimeMatchType.ToLocalizedString();
                                 switch (fm.TimeMatchType)
                                 {
                                   case ReportTemplate.ReportFilterTimeMatchType.Equals: 
                                   case ReportTemplate.ReportFilterTimeMatchType.GTE:
                                   case ReportTemplate.ReportFilterTimeMatchType.LTE:
                                     details += " " + fm.Value;
                                     break;

                                   case ReportTemplate.ReportFilterTimeMatchType.Range:
                                     details += " " + fm.Value;
                                     details += LocalizedResources.SR_ReportTemplate_SpaceAndSpace + fm.Value2;
                                     break;
                                 }
                               }
                             }
                             break;

                        // Other filter types return the stored label unchanged, with no trailing
                        // space appended.
                        default:
                            details = _Details;
                            break;
                    }
                    return details;
                }
                set { _Details = value; }
            }
            /// <summary>
            /// For the four composite types, the text is cut at the first MatchInputOr, and a space
            /// plus HoverForMore is appended. Example: label, first condition, separator, second
            /// condition becomes label, first condition, " ", HoverForMore. A single live match
            /// returns Details whole. Details is rebuilt on each of its reads here.
            /// </summary>
            public string DetailsShort
            {
                get
                {
                    switch (Type)
                    {
                        case ReportTemplate.ReportFilterType.DocTypeField:
                        case ReportTemplate.ReportFilterType.SystemField:
                        case ReportTemplate.ReportFilterType.ApprovalProcessTimeframe:
                        case ReportTemplate.ReportFilterType.WorkQueueArrival:
                            if (Details.Contains(LocalizedResources.SR_ReportTemplate_MatchInputOr))
                                return Details.Substring(0, Details.IndexOf(LocalizedResources.SR_ReportTemplate_MatchInputOr)) + 
                                  " " + LocalizedResources.SR_ReportTemplate_HoverForMore;
                            return Details;

                        // For these types Details would also return _Details, so reading the field
                        // directly gives the same text.
                        default:
                            return _Details;
                    }
                }
            }
            public Guid CatalogId { get { return _CatalogId; } set { _CatalogId = value; } }
            public Guid DocTypeId { get { return _DocTypeId; } set { _DocTypeId = value; } }
            /// <summary>
            /// The stored value can be null (the DocTypeFieldId setter checks for it). Reading this
            /// property before a type is assigned throws, because null cannot be cast to the
            /// non-nullable enum.
            /// </summary>
            public DocTypeFieldDataType DocTypeFieldType 
            {
                get { return (DocTypeFieldDataType)_DocTypeFieldType; } 
                set { _DocTypeFieldType = value; }
            }
            public Guid DocTypeFieldId 
            { 
                get { return _DocTypeFieldId; } 
                // Ordering rule: DocTypeFieldType must be assigned before DocTypeFieldId,
                // otherwise a plain Exception is thrown and the id is not stored.
                set 
                {
                    if (_DocTypeFieldType == null)
                        throw new Exception("ReportFilter.DocTypeFieldDataType must have a defined data type.");
                    _DocTypeFieldId = value; 
                } 
            }
            /// <summary>
            /// Computed on every read from SystemFieldKeyEnum.Value. When the key is null or empty,
            /// the nullable is null and .Value throws InvalidOperationException.
            /// </summary>
            public SystemFieldDataType SystemFieldType { get { return ReportFilterSystemField.SystemFieldDataTypeByKey(SystemFieldKeyEnum.Value); } }
            public string SystemFieldKey { get { return _SystemFieldKey; } set { _SystemFieldKey = value; } }
            /// <summary>
            /// The key string is parsed by enum name with Enum.Parse. That parse is case-sensitive,
            /// also accepts numeric strings, and throws ArgumentException for an unknown name. A
            /// null or empty key yields null instead of throwing.
            /// </summary>
            public ReportTemplate.ReportFilterSystemFieldKeyType? SystemFieldKeyEnum { 
              get 
              {
                if (!string.IsNullOrEmpty(SystemFieldKey))
                  return (ReportTemplate.ReportFilterSystemFieldKeyType)Enum.Parse(typeof(ReportTemplate.ReportFilterSystemFieldKeyType), SystemFieldKey);
                return null;
              }
            }
            public string ApprovalProcessTimeframeKey { get { return _ApprovalProcessTimeframeKey; } set { _ApprovalProcessTimeframeKey = value; } }
            /// <summary>
            /// Same parsing rule as SystemFieldKeyEnum: null for an empty key, and an exception for
            /// a name the enum does not define.
            /// </summary>
            public ReportTemplate.ReportFilterApprovalProcessTimeframeKeyType? ApprovalProcessTimeframeKeyEnum
            {
              get
              {
                if (!string.IsNullOrEmpty(ApprovalProcessTimeframeKey))
                  return (ReportTemplate.ReportFilterApprovalProcessTimeframeKeyType)Enum.Parse(typeof(ReportTemplate.ReportFilterApprovalProcessTimeframeKeyType), ApprovalProcessTimeframeKey);
                return null;
              }
            }
            public string WorkQueueArrivalKey { get { return _WorkQueueArrivalKey; } set { _WorkQueueArrivalKey = value; } }
            /// <summary>
            /// Same parsing rule again, applied to the work queue arrival key.
            /// </summary>
            public ReportTemplate.ReportFilterWorkQueueArrivalKeyType? WorkQueueArrivalKeyEnum
            {
              get
              {
                if (!string.IsNullOrEmpty(WorkQueueArrivalKey))
                  return (ReportTemplate.ReportFilterWorkQueueArrivalKeyType)Enum.Parse(typeof(ReportTemplate.ReportFilterWorkQueueArrivalKeyType), WorkQueueArrivalKey);
                return null;
              }
            }
            public Guid ApprovalProcessId { get { return _ApprovalProcessId; } set { _ApprovalProcessId = value; } }
            public Guid PacketTemplateId { get { return _PacketTemplateId; } set { _PacketTemplateId = value; } }
        }
        /// <summary>
        /// One match condition within a filter. It is marked Serializable so serializers that
        /// require the attribute accept it. Only the fields relevant to the owning filter's kind
        /// are read by Details.
        /// </summary>
        [Serializable]
        protected class FieldMatch : IEquatable<FieldMatch>
        {
            /// <summary>
            /// The constructor always overwrites this, so the Empty default is not seen after
            /// construction.
            /// </summary>
            private Guid _Id = Guid.Empty;
            private string _Value;
            /// <summary>
            /// Second bound, read only for Range match types. For other types it is ignored even
            /// when set.
            /// </summary>
            private string _Value2;
            private ReportTemplate.ReportFilterTextMatchType _TextMatchType;
            private ReportTemplate.ReportFilterNumericMatchType _NumericMatchType;
            private ReportTemplate.ReportFilterDateMatchType _DateMatchType;
            private ReportTemplate.ReportFilterTimeMatchType _TimeMatchType;
            /// <summary>
            /// Soft-delete flag. Deleted matches stay in the lists but are skipped by Details and
            /// do not count toward the separator. It is also reachable through IsDeleted.
            /// </summary>
            public bool _IsDeleted;

            /// <summary>
            /// The caller supplies the id. Equality, and therefore list lookup and removal, depends
            /// only on it.
            /// </summary>
            public FieldMatch(Guid id)
            {
                this.Id = id;
            }

            public Guid Id { get { return _Id; } set { _Id = value; } }
            public string Value { get { return _Value; } set { _Value = value; } }
            public string Value2 { get { return _Value2; } set { _Value2 = value; } }
            public ReportTemplate.ReportFilterTextMatchType TextMatchType { get { return _TextMatchType; } set { _TextMatchType = value; } }
            public ReportTemplate.ReportFilterNumericMatchType NumericMatchType { get { return _NumericMatchType; } set { _NumericMatchType = value; } }
            public ReportTemplate.ReportFilterDateMatchType DateMatchType { get { return _DateMatchType; } set { _DateMatchType = value; } }
            public ReportTemplate.ReportFilterTimeMatchType TimeMatchType { get { return _TimeMatchType; } set { _TimeMatchType = value; } }
            /// <summary>
            /// True only for PrevDays, PrevWeeks and PrevMonths, where Value is a count of periods
            /// rather than a date. Every other date match type yields false.
            /// </summary>
            public bool DateTypeUsesNumericInput
            {
                get 
                {
                    bool rval = false;
                    switch (DateMatchType)
                    {
                        case  ReportTemplate.ReportFilterDateMatchType.PrevDays:
                        case ReportTemplate.ReportFilterDateMatchType.PrevMonths:
                        case ReportTemplate.ReportFilterDateMatchType.PrevWeeks:
                            rval = true;
                            break;
                    }
                    return rval;
                }
            }
            /// <summary>
            /// False for the ten fixed-period types (Yesterday through LastYear), whose period
            /// needs no input. True for every other value, including Range, Equals and the
            /// previous-N types. Only DateMatchType is examined, so text, numeric and time matches
            /// report according to whatever DateMatchType holds.
            /// </summary>
            public bool AcceptsUserValue
            {
                get
                {
                    bool rval = true;
                    switch (DateMatchType)
                    {
                        case ReportTemplate.ReportFilterDateMatchType.Yesterday:
                        case ReportTemplate.ReportFilterDateMatchType.Today:
                        case ReportTemplate.ReportFilterDateMatchType.ThisWeek:
                        case ReportTemplate.ReportFilterDateMatchType.LastWeek:
                        case ReportTemplate.ReportFilterDateMatchType.ThisMonth:
                        case ReportTemplate.ReportFilterDateMatchType.LastMonth:
                        case ReportTemplate.ReportFilterDateMatchType.ThisQuarter:
                        case ReportTemplate.ReportFilterDateMatchType.LastQuarter:
                        case ReportTemplate.ReportFilterDateMatchType.ThisYear:
                        case ReportTemplate.ReportFilterDateMatchType.LastYear:
                            rval = false;
                            break;
                    }
                    return rval;
                }
            }
            public bool IsDeleted { get { return _IsDeleted; } set { _IsDeleted = value; } }

            /// <summary>
            /// Equality ignores values, match types and the deleted flag. other must not be null.
            /// </summary>
            public bool Equals(FieldMatch other)
            {
                if (Id == other.Id)
                    return true;
                return false;
            }
        }
    }
}
