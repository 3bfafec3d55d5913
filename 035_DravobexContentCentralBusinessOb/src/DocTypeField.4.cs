/*
 * Resolves the choice list for a document-type field and returns it as one newline-separated
 * string. The list comes from one of three places: a live ODBC query against an external data
 * source; an integration application (Workday, QuickBooks Online or Desktop, Sage 50, Sage 50
 * Canada, Epicor) whose lists are cached; or choice text stored on the field, on its global field,
 * or on a selective-choice row matched by trigger values. GetLocalOrSharedFieldChoices picks the
 * source. LoadDocTypeFieldSelectiveFieldChoices finds the rows that depend on trigger values.
 * LoadFieldChoicesFromIntegration dispatches by application type to the per-vendor loaders. Stale
 * integration caches are refreshed in the background, and the two Start...IfNeeded methods share
 * one static lock object and one set of ids so that at most one refresh is handed off per list or
 * selective row.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;
using System.IO;
using System.Diagnostics;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization.Formatters;
using System.Data.Odbc;

using EntitySpaces.Core;
using System.Data.SqlClient;
using Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop;
using Dravobex.ContentCentral.BusinessObjects.Integration.Sage50;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.CustomReports;
using Dravobex.NetExt.Data.Odbc;
using Dravobex.ContentCentral.BusinessObjects.Integration;
using Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Base.Resource_Management.Interfaces;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Encapsulates the 'DocTypeField' table
	/// </summary>
	public partial class DocTypeField : esDocTypeField
	{
		/// <summary>
		/// Returns the choices with one choice per line. GetFieldChoiceListSource decides the path.
		/// The ExternalDataSource block always returns from inside itself, even after an error. The
		/// Integration block returns only when it obtains a usable result; otherwise control falls
		/// through to the stored choices at the end, which is also the only path for any other
		/// source type.
		/// </summary>
		public string GetLocalOrSharedFieldChoices(string parentTriggerValue = null, string triggerValue = null, string filterDisplay = null, bool forExternalSourcesBypassCacheAndForceRetrival = false, IDictionary<Guid, string> sourceFieldValues = null) {
            // These settings matter only to the integration loader below, which receives the page
            // size and the contains-filter style from them.
            DocPropsSettings props = new DocPropsSettings();

            FieldChoiceListSourceType fieldChoiceListSource = GetFieldChoiceListSource();

            // The ODBC path selects one column from one table, adds an optional WHERE from the
            // choice-list filters and an optional ORDER BY, and collects the rows as
            // newline-separated text. Any exception is logged and swallowed, so the caller gets
            // whatever rows were appended before the failure, trimmed, or an empty string.
            if (fieldChoiceListSource == FieldChoiceListSourceType.ExternalDataSource) {
			    StringBuilder stringBuilder = new StringBuilder();
			    try {
					Guid? externalDataSourceId;
					string externalDataTable;
					string externalDataColumn;
					ChoiceListDependencyModeType? choiceListDependencyMode = ChoiceListDependencyModeFromMyselfOrGlobal(this);
					// In ParentValue mode the table and column come from the selective-choice row
					// matched by the trigger values. In every other mode they come from this
					// field's own settings.
					if (choiceListDependencyMode == ChoiceListDependencyModeType.ParentValue)
					{
						var fieldChoices = LoadDocTypeFieldSelectiveFieldChoices(this.Id.Value, this.GlobalDocTypeFieldId, triggerValue, parentTriggerValue);
						// LoadDocTypeFieldSelectiveFieldChoices never returns null, so this check
						// of source, table and column is what decides whether there is anything to
						// query at all.
						if (!fieldChoices.ExternalDataSource.HasValue ||
							String.IsNullOrEmpty(fieldChoices.ExternalDataTable) ||
							String.IsNullOrEmpty(fieldChoices.ExternalDataColumn))
						{
							return "";
						}

						externalDataSourceId = fieldChoices.ExternalDataSource.Value;
						externalDataTable = fieldChoices.ExternalDataTable;
						externalDataColumn = fieldChoices.ExternalDataColumn;
					}
					else
					{
						// If the field has no external source set, this .Value throws
						// InvalidOperationException. The catch below logs it, and the method
						// returns an empty string.
						externalDataSourceId = this.ExternalDataSource.Value;
						externalDataTable = this.ExternalDataTable;
						externalDataColumn = this.ExternalDataColumn;
					}

					ExternalDataSource externalDataSource = new ExternalDataSource();
					// If the data source row is not found, an error is logged and nothing is
					// appended, so the method returns an empty string.
					if (externalDataSource.LoadByPrimaryKey(externalDataSourceId.Value)) {
						LogHelper.Log("ExternalDataSource dsn="+externalDataSource.OdbcDsn, TraceEventType.Verbose, "ODBC");

						OdbcDataSource odbc = new OdbcDataSource(externalDataSource.OdbcDsn, externalDataSource.OdbcUsername, externalDataSource.OdbcPassword, externalDataSource.UseBracketedConnectionString.Value);

						// Here odsCommand is used only to format identifiers in the source's own
						// style. The connection and the command both come from odbc.
						OdbcDataSourceCommand odsCommand = odbc.CreateOdbcDataSourceCommand();

						using (OdbcConnection connection = odbc.GetConnection()) {
							using (OdbcCommand command = connection.CreateCommand()) {
								// The column and table names pass through the data source's
								// formatting helpers before they go into the SQL. The table name
								// goes through FormattedTableIdentifier and then
								// FormatTableIdentifier.
								command.CommandText = String.Format("SELECT {0} FROM {1}", odsCommand.FormatColumnIdentifier(externalDataColumn), odsCommand.FormatTableIdentifier(odsCommand.FormattedTableIdentifier(externalDataTable)));
								// Criteria filters are applied only when the caller passes the
								// values of the other fields. Without them the whole column is
								// returned, unfiltered.
								if (choiceListDependencyMode == ChoiceListDependencyModeType.Criteria && sourceFieldValues != null) {
									// The filter rows belong to the global field when this field
									// is linked to one, and to this field otherwise.
									var globalOrLocalDocTypeFieldId = this.GlobalDocTypeFieldId.HasValue
										? this.GlobalDocTypeFieldId.Value
										: this.Id.Value;

									var filters = new DocTypeFieldChoiceListFilterCollection();
									if (filters.LoadByOwnerDocTypeField(globalOrLocalDocTypeFieldId)) {
										List<string> parameterValues = new List<string>();
										bool allRequiredFiltersAreEmpty;
										// BuildWhereClause fills parameterValues in the same order
										// as the placeholders in the returned clause. It also
										// reports whether every required filter had no value.
										var filterClause = filters.BuildWhereClause(odsCommand, globalOrLocalDocTypeFieldId, sourceFieldValues, parameterValues, out allRequiredFiltersAreEmpty);

										// When all the required filter inputs are empty, an empty
										// list is returned instead of running the query without
										// filters.
										if (allRequiredFiltersAreEmpty) {
											return string.Empty;
										}

										if (!string.IsNullOrEmpty(filterClause)) {
											command.CommandText += " WHERE " + filterClause;
											// ODBC parameters bind by position, so each "?" is
											// matched to the list order and the name given here is
											// not used. A null value is bound as an empty string.
											foreach (string parameterValue in parameterValues) {
												command.Parameters.AddWithValue("?", parameterValue ?? string.Empty);
											}
										}
									}
								}

								// A null setting is treated the same as false, so the results are
								// sorted only when the setting is explicitly true.
								if (this.KeepFieldChoicesSorted != null) {
									if (this.KeepFieldChoicesSorted.Value) {
										command.CommandText += " ORDER BY " + odsCommand.FormatColumnIdentifier(externalDataColumn);
									}
								}

								LogHelper.Log("Command="+command.CommandText, TraceEventType.Verbose, "ODBC");

								command.CommandTimeout = 120;
							
								// The connection is opened only after the command text and its
								// parameters are complete.
								connection.Open();
								LogHelper.Log("ConnectionState="+connection.State, TraceEventType.Verbose, "ODBC");

								// Only the first column of each row is read, and the runtime type
								// name of its value picks the conversion. Strings are trimmed and
								// dropped when blank. Int16, Int32 and Double values use ToString,
								// so they are formatted by the current culture. DBNull values are
								// skipped, and any other type is only logged. Example: the rows "
								// A ", 7 and DBNull produce "A\n7\n".
								using (OdbcDataReader dataReader = command.ExecuteReader(CommandBehavior.Default)) {
									int rows = 0;
									while (dataReader.Read()) {
										rows++;
										string type = dataReader[0].GetType().Name;
										if (type.Equals("String")) {
											string value = (string)dataReader[0];
											value = value.Trim();
											LogHelper.Log("String Value="+value, TraceEventType.Verbose, "ODBC");
											if (value.Length > 0) {
												stringBuilder.Append(value + "\n");
											}
										} else if (type.Equals("Int16")) {
											string value = ((Int16)dataReader[0]).ToString();
											LogHelper.Log("Int16 Value="+value, TraceEventType.Verbose, "ODBC");
											stringBuilder.Append(value + "\n");
										} else if (type.Equals("Int32")) {
											string value = ((Int32)dataReader[0]).ToString();
											LogHelper.Log("Int32 Value="+value, TraceEventType.Verbose, "ODBC");
											stringBuilder.Append(value + "\n");
										} else if (type.Equals("Double")) {
											string value = ((Double)dataReader[0]).ToString();
											LogHelper.Log("Double Value="+value, TraceEventType.Verbose, "ODBC");
											stringBuilder.Append(value + "\n");
										} else if (type.Equals("DBNull")) {	// Means 'empty', useful only with left outer joins
										} else {
											LogHelper.Log("GetType="+type, TraceEventType.Verbose, "ODBC");
										}
									}
									LogHelper.Log("Rows="+rows, TraceEventType.Verbose, "ODBC");

									dataReader.Close();
								}

								connection.Close();
							}
						}
						LogHelper.Log("Result="+stringBuilder.ToString().TrimEnd(), TraceEventType.Verbose, "ODBC");
					} else {
						LogHelper.Log("ExternalDataSource.LoadByPrimaryKey("+externalDataSourceId+")", TraceEventType.Error, "ODBC");
					}
				} catch (Exception e) {
					LogHelper.Log(e, TraceEventType.Error, "ODBC");
				}
				// TrimEnd removes the trailing newline, so "A\n7\n" is returned as "A\n7". An
				// empty builder gives "".
				return stringBuilder.ToString().TrimEnd();
            }

            // The Integration path comes first for a field that depends on a parent field. If the
            // selective-choice row for the trigger values is backed by an integration and has
            // filter parameters, it is served from that row, which carries its own cached choices
            // and its own refresh time.
            if (fieldChoiceListSource == FieldChoiceListSourceType.Integration) {
                string[] fieldChoices;
                Guid? integrationDataSourceId = null;
                int? applicationTypeChecked = null;
                IntegrationFilterParametersData filterParams = null;
                string parentFieldValue = null;

				bool isIntegrationTypeOfParentFieldSelected = false;
				if (this.FieldChoicesDependOnDocTypeFieldId.HasValue) {
					var parentFieldSelectiveFieldChoices = LoadDocTypeFieldSelectiveFieldChoices(this.Id.Value, this.GlobalDocTypeFieldId, triggerValue, parentTriggerValue);
					if (parentFieldSelectiveFieldChoices != null && parentFieldSelectiveFieldChoices.IsIntegrationBacked) {
					    integrationDataSourceId = parentFieldSelectiveFieldChoices.IntegrationApplicationId;
                        filterParams = parentFieldSelectiveFieldChoices.GetIntegrationFilterParameters();
                        parentFieldValue = parentTriggerValue;
					    if (filterParams != null) {
					        // The cache is fresh when its last refresh falls within
					        // IntegrationFieldCacheExpirationTime of now. A null refresh time
					        // counts as stale. Example: with a one-hour span, a refresh 40 minutes
					        // ago is fresh and one 70 minutes ago is stale.
					        bool isCacheFresh = filterParams.LastCacheRefreshUtc.HasValue &&
					                            filterParams.LastCacheRefreshUtc.Value >= DateTime.UtcNow.Add(-IntegrationFieldCacheExpirationTime);
                            // A fresh cache that has choices is returned unless the caller forces
                            // retrieval. A fresh cache with no choices returns "" whether or not
                            // the caller forces.
                            if (isCacheFresh && !String.IsNullOrEmpty(parentFieldSelectiveFieldChoices.FieldChoices) && !forExternalSourcesBypassCacheAndForceRetrival) {
                                return parentFieldSelectiveFieldChoices.FieldChoices;
					        }
                            else if (isCacheFresh && String.IsNullOrEmpty(parentFieldSelectiveFieldChoices.FieldChoices)) {
                                return "";
					        }

					        // The application type is needed only to name the integration type
					        // passed to the background refresh.
					        IntegrationApplication application = new IntegrationApplication();
					        if (application.LoadByPrimaryKey(integrationDataSourceId.Value)) {
					            applicationTypeChecked = (int) application.ApplicationEnum;
					        }

                            // When the cache is stale and retrieval is not forced, a background
                            // refresh is started and any stale choices are returned in the
                            // meantime.
                            if (!isCacheFresh && !forExternalSourcesBypassCacheAndForceRetrival) {
                                StartSelectiveIntegrationFieldChoicesCacheRefreshIfNeeded(this.Id.Value,
                                    parentFieldSelectiveFieldChoices.Id.Value,
                                    integrationDataSourceId.Value,
                                    (IntegrationApplication.ApplicationType) applicationTypeChecked.Value,
                                    filterParams, parentFieldValue);

					            if (!String.IsNullOrEmpty(parentFieldSelectiveFieldChoices.FieldChoices)) {
					                return parentFieldSelectiveFieldChoices.FieldChoices;
					            }
                            }

					        // This is reached when retrieval is forced, or when the cache is stale
					        // with nothing stored. It returns the stored choices or "", so forcing
					        // does not start a live fetch for a selective row.
					        return parentFieldSelectiveFieldChoices.FieldChoices ?? "";
					    }
					}
				}

				// integrationDataSourceId has a value here only when the parent row was
				// integration-backed but had no filter parameters, because the block above returns
				// in every other case. The same row is reloaded and flagged, so the integration
				// lookup below is skipped and the stored choices are used.
				if (this.FieldChoicesDependOnDocTypeFieldId.HasValue && integrationDataSourceId.HasValue) {
					var parentFieldSelectiveFieldChoices = LoadDocTypeFieldSelectiveFieldChoices(this.Id.Value, this.GlobalDocTypeFieldId, triggerValue, parentTriggerValue);
					if (parentFieldSelectiveFieldChoices != null && parentFieldSelectiveFieldChoices.IsIntegrationBacked) {
						isIntegrationTypeOfParentFieldSelected = true;
					}
				}

                if (!isIntegrationTypeOfParentFieldSelected) {
                    if (!integrationDataSourceId.HasValue) {
                        if (this.FromGlobalField) {
                            // The local Field must store the choicelist integration but the globalField is the one updated (because it is probably being called from an Integration Refresh update).
                            integrationDataSourceId = this.UpToDocTypeFieldByGlobalDocTypeFieldId.IntegrationDataSource;
                            applicationTypeChecked = this.UpToDocTypeFieldByGlobalDocTypeFieldId.IntegrationDataSourceType;
                        }
                        else {
                            integrationDataSourceId = this.IntegrationDataSource;
                            applicationTypeChecked = this.IntegrationDataSourceType;
                        }
                    }

                    // Both the id and the type are required. A false result from the loader,
                    // caused by a short filter, a refusal to use cached or stale data, or an
                    // incomplete list, falls through to the stored choices.
                    if (integrationDataSourceId.HasValue && applicationTypeChecked.HasValue) {
                        if (LoadFieldChoicesFromIntegration(this.Id.Value, integrationDataSourceId.Value, (IntegrationApplication.ApplicationType)applicationTypeChecked.Value, filterDisplay, out fieldChoices, props.DropDownChoiceItemsPerPage, forExternalSourcesBypassCacheAndForceRetrival, props.UseContainsFilterStyleInOnDemandComboBox)) {
                            if (fieldChoices == null) {
                                return "";
                            }
                            else {
                                // A successful load with a null list gives "". Otherwise the
                                // choices are joined with "\n", with no trailing newline.
                                return String.Join("\n", fieldChoices);
                            }
                        }
                    }
                }
            }

            // This is the fallback to stored choices: the selective row matched by the trigger
            // values for a dependent field, then the linked global field's choices, then the
            // field's own. When the trigger value is empty, the selective lookup returns an object
            // whose FieldChoices is the empty string.
            string choicesStorage;
			if (this.FieldChoicesDependOnDocTypeFieldId.HasValue) {
				var choices = LoadDocTypeFieldSelectiveFieldChoices(
					this.Id.Value,
					this.GlobalDocTypeFieldId,
					triggerValue,
					parentTriggerValue);

				choicesStorage = choices.FieldChoices;
			}
			else if (this.GlobalDocTypeFieldId.HasValue) {
				choicesStorage = this.UpToDocTypeFieldByGlobalDocTypeFieldId.DocTypeFieldFieldChoices.FieldChoices;
			}
			else {
				choicesStorage = this.DocTypeFieldFieldChoices.FieldChoices;
			}
            return choicesStorage;
        }

        /// <summary>
        /// Looks up the selective choices for a pair of trigger values. It always returns a new
        /// object whose FieldChoices starts as the empty string, so callers never get null. When
        /// triggerValue is null or empty, no query runs. The load result is not checked, so the
        /// returned object holds whatever the load left in it.
        /// </summary>
        private static DocTypeFieldSelectiveFieldChoices LoadDocTypeFieldSelectiveFieldChoices(Guid docTypeFieldId, Guid? globalDocTypeFieldId, string triggerValue, string parentTriggerValue) {
            DocTypeFieldSelectiveFieldChoices querier = new DocTypeFieldSelectiveFieldChoices() {
                FieldChoices = string.Empty
            };

            if (!string.IsNullOrEmpty(triggerValue)) {
                // A null parent trigger is replaced by the
                // ParentTriggerValue_ParentFieldHasSingleChoiceList constant before the lookup.
                if (parentTriggerValue == null) {
                    parentTriggerValue = DocTypeFieldSelectiveFieldChoices.ParentTriggerValue_ParentFieldHasSingleChoiceList;
                }

                bool queryOk = false;
                // Rows are keyed by the global field when one is linked, so local fields linked to
                // the same global field share its selective choices.
                if (globalDocTypeFieldId.HasValue) {
                    queryOk = querier.LoadByDocTypeFieldAndParentTriggerValueAndTriggerValue(globalDocTypeFieldId.Value, parentTriggerValue, triggerValue);
                }
                else {
                    queryOk = querier.LoadByDocTypeFieldAndParentTriggerValueAndTriggerValue(docTypeFieldId, parentTriggerValue, triggerValue);
                }
            }

            return querier;
        }

        /// <summary>
        /// Loads the choices for one integration field list, found by integrationDataSourceId in
        /// the table for the given application type. A true return tells the caller to use the
        /// result; false tells it to fall back. If the row is missing, or the type has no case, the
        /// method still returns true with null choices. Without forcing, a null filter or one
        /// shorter than 3 characters returns false. Example: "ab" returns false, while "abc"
        /// reaches the loader.
        /// </summary>
        private static bool LoadFieldChoicesFromIntegration(Guid docTypeFieldId, Guid integrationDataSourceId, IntegrationApplication.ApplicationType integrationDataSourceType, string filterDisplay, out string[] fieldChoicesFromIntegration, int maxToReturn, bool forExternalSourcesBypassCacheAndForceRetrival = false, bool? useContainsStyleMatching = null) {
            bool filterTooShort = false;
            if (!forExternalSourcesBypassCacheAndForceRetrival) {
                filterTooShort = (filterDisplay == null || filterDisplay.Length < 3);
            }

            if (filterDisplay == null) {
                filterDisplay = "";
            }

            string[] fieldChoices = null;
            IEnumerable<string> fieldChoices2 = null;
            switch (integrationDataSourceType) {
                case IntegrationApplication.ApplicationType.Workday: {
                        DocTypeFieldListWorkday dtflw = new DocTypeFieldListWorkday();
                        if (dtflw.LoadByPrimaryKey(integrationDataSourceId)) {

                            // The refresh check runs before the filter-length check, so even a
                            // short filter starts a refresh of a stale list. LastCacheRefreshUtc
                            // must have a value here, because .Value is read unconditionally.
                            if (!forExternalSourcesBypassCacheAndForceRetrival) {
                                StartIntegrationApplicationFieldChoicesCacheRefreshIfNeeded(integrationDataSourceId,
                                    integrationDataSourceType, docTypeFieldId, dtflw.Id.Value,
                                    dtflw.LastCacheRefreshUtc.Value);
                            }

                            if (filterTooShort) {
                                fieldChoicesFromIntegration = null;
                                return false;
                            }

                            if (!LoadFieldChoicesFromIntegration_Workday(filterDisplay, dtflw, forExternalSourcesBypassCacheAndForceRetrival, out fieldChoices2)) {
                                fieldChoicesFromIntegration = null;
                                return false;
                            }

                            // Unless contains-style matching is requested, Workday results are cut
                            // down to entries that start with the filter (case-insensitive,
                            // invariant culture) and then sorted. Example: the filter "acm" keeps
                            // "Acme Corp" and drops "The Acme".
                            if (fieldChoices2 != null && !(useContainsStyleMatching.GetValueOrDefault())) {
                                fieldChoices2 = fieldChoices2.Where(x => { return x != null && x.StartsWith(filterDisplay, StringComparison.InvariantCultureIgnoreCase); }).OrderBy(x => { return x; });
                            }
                        }
                        break;
                    }
                case IntegrationApplication.ApplicationType.QuickBooksOnline: {
                        DocTypeFieldListQuickBooksOnline dtflqbo = new DocTypeFieldListQuickBooksOnline();
                        if (dtflqbo.LoadByPrimaryKey(integrationDataSourceId)) {

                            if (!forExternalSourcesBypassCacheAndForceRetrival) {
                                StartIntegrationApplicationFieldChoicesCacheRefreshIfNeeded(integrationDataSourceId,
                                    integrationDataSourceType, docTypeFieldId, dtflqbo.Id.Value,
                                    dtflqbo.LastCacheRefreshUtc.Value);
                            }

                            if (filterTooShort) {
                                fieldChoicesFromIntegration = null;
                                return false;
                            }

                            // Unlike the other loaders, the QuickBooks Online loader is given no
                            // page size and no matching style.
                            if (!LoadFieldChoicesFromIntegration_QuickBooksOnline(filterDisplay, dtflqbo, out fieldChoices2)) {
                                fieldChoicesFromIntegration = null;
                                return false;
                            }
                        }
                        break;
                    }
                case IntegrationApplication.ApplicationType.QuickBooksDesktop: {
                        DocTypeFieldListQuickBooksDesktop dtflqbd = new DocTypeFieldListQuickBooksDesktop();
                        if (dtflqbd.LoadByPrimaryKey(integrationDataSourceId)) {

                            if (!forExternalSourcesBypassCacheAndForceRetrival) {
                                StartIntegrationApplicationFieldChoicesCacheRefreshIfNeeded(integrationDataSourceId,
                                    integrationDataSourceType, docTypeFieldId, dtflqbd.Id.Value,
                                    dtflqbd.LastCacheRefreshUtc.Value);
                            }

                            if (filterTooShort) {
                                fieldChoicesFromIntegration = null;
                                return false;
                            }

                            // For QuickBooks Desktop, false means the proxy reported the list as
                            // incomplete, so the caller falls back to the stored choices.
                            if (!LoadFieldChoicesFromIntegration_QuickBooksDesktop(filterDisplay, dtflqbd, out fieldChoices2, maxToReturn, useContainsStyleMatching)) {
                                fieldChoicesFromIntegration = null;
                                return false;
                            }
                        }

                        break;
                    }
                case IntegrationApplication.ApplicationType.Sage50: {
                        DocTypeFieldListSage50 dtfls50 = new DocTypeFieldListSage50();
                        if (dtfls50.LoadByPrimaryKey(integrationDataSourceId)) {

                            if (!forExternalSourcesBypassCacheAndForceRetrival) {
                                StartIntegrationApplicationFieldChoicesCacheRefreshIfNeeded(integrationDataSourceId,
                                    integrationDataSourceType, docTypeFieldId, dtfls50.Id.Value,
                                    dtfls50.LastCacheRefreshUtc.Value);
                            }

                            if (filterTooShort) {
                                fieldChoicesFromIntegration = null;
                                return false;
                            }

                            if (!LoadFieldChoicesFromIntegration_Sage50(filterDisplay, dtfls50, out fieldChoices2, maxToReturn, useContainsStyleMatching)) {
                                fieldChoicesFromIntegration = null;
                                return false;
                            }
                        }

                        break;
                    }
                case IntegrationApplication.ApplicationType.Sage50Canada: {
                        DocTypeFieldListSage50Canada dtfls50Canada = new DocTypeFieldListSage50Canada();
                        if (dtfls50Canada.LoadByPrimaryKey(integrationDataSourceId)) {

                            if (!forExternalSourcesBypassCacheAndForceRetrival) {
                                StartIntegrationApplicationFieldChoicesCacheRefreshIfNeeded(integrationDataSourceId,
                                    integrationDataSourceType, docTypeFieldId, dtfls50Canada.Id.Value,
                                    dtfls50Canada.LastCacheRefreshUtc.Value);
                            }

                            if (filterTooShort) {
                                fieldChoicesFromIntegration = null;
                                return false;
                            }

                            if (!LoadFieldChoicesFromIntegration_Sage50Canada(filterDisplay, dtfls50Canada, out fieldChoices2, maxToReturn)) {
                                fieldChoicesFromIntegration = null;
                                return false;
                            }
                        }

                        break;
                    }
                case IntegrationApplication.ApplicationType.Epicor: {
                        DocTypeFieldListEpicor dtflEpicor = new DocTypeFieldListEpicor();
                        if (dtflEpicor.LoadByPrimaryKey(integrationDataSourceId)) {

                            if (!forExternalSourcesBypassCacheAndForceRetrival) {
                                StartIntegrationApplicationFieldChoicesCacheRefreshIfNeeded(integrationDataSourceId,
                                    integrationDataSourceType, docTypeFieldId, dtflEpicor.Id.Value,
                                    dtflEpicor.LastCacheRefreshUtc.Value);
                            }

                            if (filterTooShort) {
                                fieldChoicesFromIntegration = null;
                                return false;
                            }

                            if (!LoadFieldChoicesFromIntegration_Epicor(filterDisplay, dtflEpicor, out fieldChoices2, maxToReturn)) {
                                fieldChoicesFromIntegration = null;
                                return false;
                            }
                        }

                        break;
                    }
            }

            // ToArray materializes the sequence here, so any deferred Where or OrderBy from the
            // Workday case runs at this point.
            if (fieldChoices2 != null) {
                fieldChoices = fieldChoices2.ToArray();
            }
            fieldChoicesFromIntegration = fieldChoices;
            return true;
        }

        /// <summary>
        /// Callers should check entire method return, then the fieldChoices collection for the values.
        /// </summary>
        public static bool LoadFieldChoicesFromIntegration_Workday(string filterDisplay, DocTypeFieldListWorkday dtflw, bool forExternalSourcesBypassCacheAndForceRetrival, out IEnumerable<string> fieldChoices) {
            IEnumerable<string> fieldChoices2 = null;

            var serviceType = (IntegrationApplication.Workday.ServiceType)dtflw.ServiceType;
            switch (serviceType) {
                case IntegrationApplication.Workday.ServiceType.Service: {
                        Enum serviceOperation;
                        ServiceClientBase serviceClient;

                        Integration.Workday.API.Util.GetWorkdaysServiceFromAttributes(dtflw.IntegrationApplicationId.Value, (IntegrationApplication.Workday.ServiceType)dtflw.ServiceType, dtflw.Service, dtflw.ServiceOperation, out serviceOperation, out serviceClient);

                        // Only Resource_ManagementOperation values are handled. An operation of
                        // any other enum type ends with true and null choices.
                        if (serviceOperation is IntegrationApplication.Workday.Services.Resource_ManagementOperation) {
                            switch ((IntegrationApplication.Workday.Services.Resource_ManagementOperation)serviceOperation) {
                                case IntegrationApplication.Workday.Services.Resource_ManagementOperation.Get_Purchase_Orders: {
                                        if (!forExternalSourcesBypassCacheAndForceRetrival) {
                                            fieldChoices = null;
                                            return false;
                                        }

                                        IResource_Management svr = (IResource_Management)serviceClient;
                                        fieldChoices2 = svr.GetPurchaseOrders(dtflw.ServiceField);
                                        break;
                                    }

                                case IntegrationApplication.Workday.Services.Resource_ManagementOperation.Get_Supplier_Connections: {
                                        if (!forExternalSourcesBypassCacheAndForceRetrival) {
                                            fieldChoices = null;
                                            return false;
                                        }

                                        IResource_Management svr = (IResource_Management)serviceClient;
                                        fieldChoices2 = svr.GetSupplierConnectionIds();
                                        break;
                                    }

                                case IntegrationApplication.Workday.Services.Resource_ManagementOperation.Get_Supplier_Contracts: {
                                        if (!forExternalSourcesBypassCacheAndForceRetrival) {
                                            fieldChoices = null;
                                            return false;
                                        }

                                        IResource_Management svr = (IResource_Management)serviceClient;
                                        fieldChoices2 = svr.GetSupplierContracts(dtflw.ServiceField);
                                        break;
                                    }

                                case IntegrationApplication.Workday.Services.Resource_ManagementOperation.Get_Suppliers: {
                                        if (!forExternalSourcesBypassCacheAndForceRetrival) {
                                            fieldChoices = null;
                                            return false;
                                        }

                                        IResource_Management svr = (IResource_Management)serviceClient;
                                        fieldChoices2 = svr.GetSuppliers(dtflw.ServiceField);
                                        break;
                                    }
                            }
                        }
                        break;
                    }
                case IntegrationApplication.Workday.ServiceType.Report: {
                        // For reports, dtflw.Service holds the custom report id as Guid text.
                        // Guid.Parse throws on any other text.
                        Guid customReportId = Guid.Parse(dtflw.Service);
                        Report customReport = Dravobex.ContentCentral.BusinessObjects.Integration.Workday.Workday.GetReportFromDatabaseById(dtflw.IntegrationApplicationId.Value, customReportId);

                        bool usedCachedInsteadOfLive;
                        fieldChoices2 = ReportRest.ExecuteReportSingleReturnField(dtflw.IntegrationApplicationId.Value, customReport, dtflw.ServiceField, ServiceOperationFieldValue.FromRawValue(filterDisplay), forExternalSourcesBypassCacheAndForceRetrival, out usedCachedInsteadOfLive);

                        // When retrieval is not forced and the report was served from cache
                        // instead of live, the method returns false so the caller falls back.
                        if (!forExternalSourcesBypassCacheAndForceRetrival && usedCachedInsteadOfLive) {
                            fieldChoices = null;
                            return false;
                        }

                        break;
                    }
            }

            fieldChoices = fieldChoices2;
            return true;
        }

        /// <summary>
        /// Callers should check entire method return, then the fieldChoices collection for the values.
        /// </summary>
        public static bool LoadFieldChoicesFromIntegration_QuickBooksOnline(string filterDisplay, DocTypeFieldListQuickBooksOnline dtflqbo, out IEnumerable<string> fieldChoices) {
            // Queries one property of a resource type and always returns true, whatever list comes
            // back, including null.
            QuickBooksOnline qboi = new QuickBooksOnline(dtflqbo.IntegrationApplicationId.Value);
            fieldChoices = qboi.QueryResourceProperty(dtflqbo.ResourceType, dtflqbo.ResourceField);
            return true;
        }

        /// <summary>
        /// Callers should check entire method return, then the fieldChoices collection for the values.
        /// </summary>
        public static bool LoadFieldChoicesFromIntegration_QuickBooksDesktop(string filterDisplay, DocTypeFieldListQuickBooksDesktop dtflqbd, out IEnumerable<string> fieldChoices, int maxToReturn, bool? useContainsStyleMatching = null) {
            // The return value is the proxy's completeness flag. The choices may still be set when
            // it is false, but the dispatcher discards them in that case.
            QuickBooksDesktopProxy qbdi = new QuickBooksDesktopProxy(dtflqbd.IntegrationApplicationId.Value);
            bool isCompleteList;
            fieldChoices = qbdi.GetListData(dtflqbd.ResourceType, dtflqbd.ResourceField, maxToReturn, out isCompleteList, filterDisplay, useContainsStyleMatching);
            return isCompleteList;
        }

        /// <summary>
        /// Callers should check entire method return, then the fieldChoices collection for the values.
        /// </summary>
        public static bool LoadFieldChoicesFromIntegration_Sage50(string filterDisplay, DocTypeFieldListSage50 dtfls50, out IEnumerable<string> fieldChoices, int maxToReturn, bool? useContainsStyleMatching = null) {
            // Always returns true, and forwards the caller's matching style to the proxy.
            Sage50Proxy s50i = new Sage50Proxy(dtfls50.IntegrationApplicationId.Value);
            fieldChoices = s50i.GetListData(dtfls50.ResourceType, dtfls50.ResourceField, maxToReturn, filterDisplay, useContainsStyleMatching);
            return true;
        }

        /// <summary>
        /// Callers should check entire method return, then the fieldChoices collection for the values.
        /// </summary>
        public static bool LoadFieldChoicesFromIntegration_Sage50Canada(string filterDisplay, DocTypeFieldListSage50Canada dtfls50Canada, out IEnumerable<string> fieldChoices, int maxToReturn) {
            // Works like the Sage 50 loader, but the matching style is always passed as null.
            Sage50CanadaProxy s50ci = new Sage50CanadaProxy(dtfls50Canada.IntegrationApplicationId.Value);
            fieldChoices = s50ci.GetListData(dtfls50Canada.ResourceType, dtfls50Canada.ResourceField, maxToReturn, filterDisplay, null);
            return true;
        }

        /// <summary>
        /// Builds a REST client from the read-only Epicor settings. The load counts as successful
        /// only when a non-null list comes back.
        /// </summary>
        public static bool LoadFieldChoicesFromIntegration_Epicor(string filterDisplay, DocTypeFieldListEpicor dtflEpicor, out IEnumerable<string> fieldChoices, int maxToReturn) {
            IntegrationApplication.Epicor.SettingsReadOnly epcr = new IntegrationApplication.Epicor.SettingsReadOnly(dtflEpicor.IntegrationApplicationId.Value);
            var epcr_api = RestClient.Create(epcr);
            fieldChoices = epcr_api.GetListData(dtflEpicor.ResourceType, dtflEpicor.ResourceField, maxToReturn, filterDisplay);
            return fieldChoices != null;
        }

        /// <summary>
        /// Starts a background refresh of one integration field list when its last refresh is older
        /// than IntegrationFieldCacheExpirationTime. The list id is added to the shared set under
        /// the lock; if it is already there, the method returns at once. After a successful
        /// hand-off, lockAdded is cleared so the finally block leaves the id in the set. If
        /// anything throws before that, including the NotSupportedException for an unknown type,
        /// the finally block removes the id so a later call can try again.
        /// </summary>
        private static void StartIntegrationApplicationFieldChoicesCacheRefreshIfNeeded(Guid integrationDataSourceId,
            IntegrationApplication.ApplicationType integrationDataSourceType, Guid docTypeFieldId, Guid integrationDocTypeFieldListId,
            DateTime integrationDocTypeFieldListLastCacheRefreshUtc) {
            bool isCacheFresh = integrationDocTypeFieldListLastCacheRefreshUtc >= DateTime.UtcNow.Add(-IntegrationFieldCacheExpirationTime);

            if (isCacheFresh) {
                return;
            }

            bool lockAdded = false;
            try {
                lock (_refreshIntegrationFieldListLockObject) {
                    lockAdded = _refreshIntegrationFieldListLocks.Add(integrationDocTypeFieldListId);
                    if (!lockAdded) {
                        return;
                    }
                }

                Action<Guid, Guid, Guid, bool?> cacheRefreshFunction;
                switch (integrationDataSourceType) {
                    case IntegrationApplication.ApplicationType.Workday:
                        cacheRefreshFunction = RefreshWorkdayCacheForFieldList;
                        break;
                    case IntegrationApplication.ApplicationType.QuickBooksOnline:
                        cacheRefreshFunction = RefreshQuickBooksOnlineCacheForFieldList;
                        break;
                    case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                        cacheRefreshFunction = RefreshQuickBooksDesktopCacheForFieldList;
                        break;
                    case IntegrationApplication.ApplicationType.Sage50:
                        cacheRefreshFunction = RefreshSage50CacheForFieldList;
                        break;
                    case IntegrationApplication.ApplicationType.Sage50Canada:
                        cacheRefreshFunction = RefreshSage50CanadaCacheForFieldList;
                        break;
                    case IntegrationApplication.ApplicationType.Epicor:
                        cacheRefreshFunction = RefreshEpicorCacheForFieldList;
                        break;
                    default:
                        throw new NotSupportedException();
                }

                // Delegate.BeginInvoke runs the refresh asynchronously and is supported only on
                // .NET Framework. The arguments are the source id, the field id and the list id,
                // followed by null for the bool?, the callback and the state.
                cacheRefreshFunction.BeginInvoke(integrationDataSourceId, docTypeFieldId, integrationDocTypeFieldListId, null, null, null);
                lockAdded = false;
            }
            finally {
                if (lockAdded) {
                    lock (_refreshIntegrationFieldListLockObject) {
                        _refreshIntegrationFieldListLocks.Remove(integrationDocTypeFieldListId);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same once-at-a-time pattern to one selective-choice row, keyed by
        /// selectiveFieldChoicesId in the same set that holds the field-list ids. The work is
        /// queued with ThreadPool.QueueUserWorkItem together with the filter parameters and the
        /// parent field value.
        /// </summary>
        private static void StartSelectiveIntegrationFieldChoicesCacheRefreshIfNeeded(Guid docTypeFieldId,
            Guid selectiveFieldChoicesId, Guid integrationApplicationId, IntegrationApplication.ApplicationType integrationType, IntegrationFilterParametersData filterParams,
            string parentFieldValue) {
            // A null LastCacheRefreshUtc counts as never refreshed, so in that case a refresh is
            // always attempted.
            if (filterParams.LastCacheRefreshUtc.HasValue) {
                bool isCacheFresh = filterParams.LastCacheRefreshUtc.Value >= DateTime.UtcNow.Add(-IntegrationFieldCacheExpirationTime);

                if (isCacheFresh) {
                    return;
                }
            }

            bool lockAdded = false;
            try {
                lock (_refreshIntegrationFieldListLockObject) {
                    lockAdded = _refreshIntegrationFieldListLocks.Add(selectiveFieldChoicesId);
                    if (!lockAdded) {
                        return;
                    }
                }

                ThreadPool.QueueUserWorkItem(_ => RefreshSelectiveIntegrationFieldChoicesCache(
                    docTypeFieldId, selectiveFieldChoicesId, integrationApplicationId, integrationType, filterParams,
                    parentFieldValue));

                lockAdded = false;
            }
            finally {
                if (lockAdded) {
                    lock (_refreshIntegrationFieldListLockObject) {
                        _refreshIntegrationFieldListLocks.Remove(selectiveFieldChoicesId);
                    }
                }
            }
        }
	}
}
