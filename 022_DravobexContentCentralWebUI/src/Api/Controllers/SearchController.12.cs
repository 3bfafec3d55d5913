using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.SemanticSearch.Contracts;
using Dravobex.ContentCentral.SemanticSearch.Core;
using Dravobex.ContentCentral.SemanticSearch.Client;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Backend for the React search page's plain-language mode.  The
    /// endpoint runs the hybrid semantic + keyword retrieval and authorization
    /// pipeline server-side and returns ranked documents with evidence
    /// passages.  The browser never receives raw documents, connector output
    /// or another user's permissions, so semantic results preserve the same
    /// authorization boundary as the React metadata search.
    /// </summary>
    public partial class SearchController : ReactApiController
    {
        // The module endpoint keeps the hybrid laneMetrics the hosted React
        // client builds its retrieval summary from.  These are metadata fields
        // (identifiers included), so the telemetry is administrators-only and
        // attaches from the raw hybrid result; the participant-safe mapping
        // deliberately leaves it out.
        private const string HybridRetrievalSummaryKey = "_hybridRetrievalSummary";

        /// <summary>
        /// Telemetry the hosted React retrieval summary is built from,
        /// attached only when explicitly requested.  Every value is already
        /// computed by the hybrid retrieval (as a statistic) before the
        /// participant-safe mapping discards it, so no second retrieval pass is
        /// needed and regular searches stay unchanged.
        /// </summary>
        private static object BuildHybridRetrievalSummary(HybridSearchResult hybrid)
        {
            if (!MobilityUtil.CurrentUser.IsAdministrator())
                return null;

            return new
            {
                laneMetrics = hybrid.LaneMetrics,
                // Why the keyword lane was used: structured-intent guardrail
                // (plus the planner structure score and matched-clause count)
                // when the hybrid engine recognized literal phrasing, otherwise
                // the semantic uncertainty gate.  The value is the diagnostics
                // gate the hybrid engine itself decided.
                keywordGateReason = hybrid.StructuredIntent != null && hybrid.StructuredIntent.IsApplied
                    ? "structured intent guardrail"
                    : hybrid.StructuredIntent != null && hybrid.StructuredIntent.IsLiteralPhrasing
                        ? "literal phrasing guardrail"
                        : "semantic uncertainty gate",
                plannerStructureScore = hybrid.StructuredIntent != null ? hybrid.StructuredIntent.Confidence : 0,
                plannerMatchedClauseCount = hybrid.StructuredIntent != null ? hybrid.StructuredIntent.MatchedClauseCount : 0,
                fusionConstant = hybrid.FusionConstant,
                forcedSourceId = hybrid.ForcedSourceId
            };
        }

        /// <summary>
        /// A structural read that no levels a user with ExecuteSemanticSearch
        /// but without upload could not otherwise reach: the document's own
        /// schema, and — only when that schema is already in the caller's
        /// approved scope — the global schema list, which carries other
        /// schemas' identifiers.
        /// </summary>
        private static List<ApprovedSemanticActionDto> FilterStructuralReadsToScope(List<ApprovedSemanticActionDto> actions, Guid? scopeDocTypeId)
        {
            if (actions == null || actions.Count == 0)
                return new List<ApprovedSemanticActionDto>();
            var insideScope = scopeDocTypeId.HasValue
                ? new HashSet<Guid>(SemanticSearchService.GetApprovedDocTypes(MobilityUtil.CurrentUser).Select(d => d.DocTypeId).Where(id => id.HasValue).Select(id => id.Value))
                : new HashSet<Guid>();
            return actions.Where(a => a.DocTypeId.HasValue && insideScope.Contains(a.DocTypeId.Value)).ToList();
        }

        [ACEAuthorize((int)UserActionsEnum.ExecuteSemanticSearch)]
        [Route("support-diagnostics")]
        [HttpGet]
        public SemanticSearchSupportDiagnosticsDto GetSemanticSearchSupportDiagnostics()
        {
            return SemanticSearchDiagnosticsService.BuildSupportReport(MobilityUtil.CurrentUser);
        }

        [ACEAuthorize((int)UserActionsEnum.ExecuteSemanticSearch)]
        [Route("diagnose")]
        [HttpPost]
        public SemanticSearchDiagnosticsResultDto Diagnose(SemanticSearchDiagnosticsRequestDto request)
        {
            if (request == null)
                throw new HttpResponseException(this.Request.CreateErrorResponse(HttpStatusCode.BadRequest, "Semantic diagnostics request is required."));
            return SemanticSearchDiagnosticsService.RunDiagnostics(request, MobilityUtil.CurrentUser);
        }

        /// <summary>
        /// Diagnostic hybrid-retrieval trace for a probe query, available
        /// only while the server's debug flag is on.  ?format=text picks the
        /// plain-text rendering.
        /// </summary>
        [ACEAuthorize((int)UserActionsEnum.ExecuteSemanticSearch)]
        [Route("hybrid-trace")]
        [HttpGet]
        public IHttpActionResult GetHybridTrace(string query, string format = null, Guid? docTypeId = null, Guid? catalogId = null)
        {
            if (!Ace.AceUtils.DEBUG)
                throw new HttpResponseException(this.Request.CreateErrorResponse(HttpStatusCode.NotFound, "Not found."));

            var trace = SemanticSearchService.BuildHybridRetrievalTrace(query, MobilityUtil.CurrentUser, docTypeId, catalogId);
            if (string.Equals(format, "text", StringComparison.OrdinalIgnoreCase))
            {
                var response = Request.CreateResponse(HttpStatusCode.OK, SemanticSearchService.ToHybridTraceText(trace));
                response.Content = new StringContent(SemanticSearchService.ToHybridTraceText(trace), System.Text.Encoding.UTF8, "text/plain");
                return ResponseMessage(response);
            }
            return Ok(trace);
        }

        [ACEAuthorize((int)UserActionsEnum.ExecuteSemanticSearch)]
        [Route("approved-actions")]
        [HttpGet]
        public ApprovedSemanticActionCatalogDto GetApprovedSemanticActions(Guid? docTypeId = null)
        {
            var currentUser = MobilityUtil.CurrentUser;
            var actions = SemanticActionPolicyService.GetApprovedActions(currentUser, docTypeId);
            // Executable actions stay inside the caller's approved schemas.
            // Without UploadDocuments every structural action IS a read, so
            // this filter returns exactly the advertised readOnly catalogue.
            var executable = docTypeId.HasValue
                ? new SemanticActionPolicyService().Decide(currentUser, new SemanticActionPolicyRequest(docTypeId.Value, actions), currentUser.ID.Value)
                : new List<ApprovedSemanticActionDto>();
            // Advertised next to the actions they describe so a client hides
            // Edit / New Version from participants instead of hard-coding audit
            // levels (which this portal reuses for other purposes).
            var readOnly = !currentUser.HasPermission((int)UserActionsEnum.UploadDocuments);
            // The entity orientation view reads this catalogue to answer
            // "which schemas exist anywhere in my instance" and to build its
            // define-this-subject list.  It is GLOBAL, so it is only sent up
            // when the caller can see beyond the current schema — a
            // participant inside one schema never receives another schema's
            // identifier from here.
            var scopeDocType = docTypeId.HasValue
                ? SemanticSearchService.GetApprovedDocTypes(currentUser).FirstOrDefault(d => d.DocTypeId == docTypeId.Value)
                : null;
            var metadataActions = !readOnly || (scopeDocType == null || scopeDocType.IsStructured == true)
                ? SemanticActionPolicyService.GetApprovedMetadataActions(currentUser)
                : new List<ApprovedSemanticActionDto>();
            // Without UploadDocuments a "Define <schema>" row is not
            // definable at all, and the global list carries other schemas'
            // identifiers.  The structural reads are trimmed to the schemas
            // the caller can already see.
            if (readOnly)
                metadataActions = FilterStructuralReadsToScope(metadataActions, scopeDocType != null ? scopeDocType.DocTypeId : (Guid?)null);
            return new ApprovedSemanticActionCatalogDto
            {
                GeneratedAt = SemanticSearchService.NewTimestamp(),
                ExecutableActions = executable.ToList(),
                // Advertised for the onboarding affordance even when those
                // schemas need NEW metadata; a readOnly client ignores them.
                OnboardingActions = (docTypeId.HasValue && currentUser.IsAdministrator())
                    ? SemanticActionPolicyService.GetOnboardingActions(currentUser, docTypeId)
                    : new List<ApprovedSemanticActionDto>(),
                // Advertised regardless of presence: the absent members are
                // onboarding-eligible here and become advertisable once the
                // operator has registered their schemas.  Orientation needs only
                // the presence structure, so it is advertised to every user who
                // may read metadata at all — UploadProfilingSchemas is implied
                // by UploadDocuments and does NOT imply access to other users'
                // profiling data, so it can never gate a read.
                EntityDefinitionActions = (currentUser.HasPermission((int)UserActionsEnum.ViewMetaData) || currentUser.HasPermission((int)UserActionsEnum.UploadDocuments))
                    ? SemanticActionPolicyService.GetEntityDefinitionActions(currentUser)
                    : new List<ApprovedSemanticActionDto>(),
                ReadOnly = readOnly,
                DefinitionActionsAdvertised = !readOnly,
                // The only control the portal needing this re-check may
                // clear.  Nucleus guests receive a case-insensitive disabled
                // set — it could have listed "uploaddocuments" while our
                // permission name is "UploadDocuments", starving a full user.
                DefinitionGate = readOnly
                    ? DefinitionGateFor(currentUser.HasPermission((int)UserActionsEnum.UploadDocuments) ? "User permissions" : PermissionsCheck.DisabledPermissionsReason(MobilityUtil.SESSION_INFO.ClientData.DisabledPermission))
                    : "Available",
                GlobalActionCatalogVisible = readOnly
                    ? (scopeDocType == null || scopeDocType.IsStructured == true)
                    : true,
                Actions = actions.Concat(metadataActions).ToList()
            };
        }

        // Closed-vocabulary mapping from the internal safety-gate reasons
        // (see PermissionsCheck.DisabledPermissionsReason) to the client's
        // localized-display mapping.  "OracleBypass" is the profiling safety
        // gate by construction — the bypass endpoint is an internal
        // authentication primitive — and the original reason says so, which
        // is what "Sign-in requirement" was inferring anyway.
        private static string DefinitionGateFor(string disableReason)
        {
            switch (disableReason)
            {
                case "OracleBypass":
                    return "Profiling safety gate";
                case "License":
                    return "License";
                case "Role":
                    return "Role";
                case null:
                case "":
                case "Unknown":
                    return "Definition access";
                default:
                    return "User permissions";
            }
        }

        [ACEAuthorize((int)UserActionsEnum.ExecuteSemanticSearch)]
        [Route("hybrid")]
        [HttpPost]
        public async Task<IHttpActionResult> Hybrid(SemanticSearchRequestDto request, bool includeDiagnostics = false, bool includeTelemetry = false, bool debugHybridTrace = false)
        {
            if (request == null)
                throw new HttpResponseException(this.Request.CreateErrorResponse(HttpStatusCode.BadRequest, "Search request is required."));

            // Server-side fallback on top of the React retrieval gate.
            // Field terms, STRICT fields and metadata terms remain keyword
            // territory, so those searches never reach the semantic engine.
            var interpretation = await InterpretAsync(request.Query, request.DocTypeId);
            var textRequest = PrepareTextSearchRequest(request, includeDiagnostics, includeTelemetry, debugHybridTrace, interpretation);
            if (textRequest == null)
            {
                var plan = interpretation.Plan;
                var clauses = plan.Clauses.Where(c => c.CanBeApplied).ToList();
                var skipped = plan.SkippedClauses.Where(c => c.CanBeApplied).ToList();
                var strictRetrieval = plan.UnavailableClauses.Any(c => !c.CanBeApplied);
                var explanation = FieldSearchResultExplanationBuilder.Build(plan);
                var recognized = interpretation.Disambiguation.ConfidentFields.Select(f => new RecognizedSearchPhraseDto { FieldId = f.FieldId, FieldName = f.FieldName, Phrase = f.Phrase, ConfidencePercent = f.ConfidencePercent, IsStrictOnly = f.IsStrictOnly, DocTypeId = f.DocTypeId.HasValue ? f.DocTypeId.Value.ToString() : null, CatalogId = f.CatalogId.HasValue ? f.CatalogId.Value.ToString() : null, CandidateDocTypeIds = f.CandidateDocTypeIds.Select(i => i.ToString()).ToArray() }).ToArray();
                // Connector-backed approved schemas require a locator before any
                // response can be produced.  Answering them here, before the
                // response-assembly try block, would bypass the safety filter's
                // guarantee entirely and return a 500 that broadly retries.
                if (!HasApprovedContentAccess(request.DocTypeId))
                {
                    return Ok(new SearchResponseDto
                    {
                        DatabaseLabel = MobilityUtil.GetDatabaseLabel(),
                        DocTypeId = request.DocTypeId.HasValue ? request.DocTypeId.Value.ToString() : null,
                        CatalogId = request.CatalogId.HasValue ? request.CatalogId.Value.ToString() : null,
                        Method = "DB_TEXT",
                        PageNumber = Math.Max(1, request.PageNumber),
                        PageSize = Math.Max(1, request.PageSize),
                        TotalCount = 0,
                        HasMore = false,
                        Results = new List<SearchResultDto>(),
                        Diagnostics = FieldSearchResultExplanationBuilder.Build(
                            FieldSearchQueryPlanBuilder.EmptyPlan(request.Query)),
                        AppliedFilters = new List<AppliedFieldFilterDto>(),
                        SkippedFilters = new List<SkippedFieldFilterDto>()
                    });
                }
                // Citations live on the result and are validated while the
                // results are built; a response that could not authorize its
                // own evidence should not exist.
                if (request.IncludeCitations)
                    Array.ForEach(recognized, p => p.CitationId = MobilityUtil.SESSION_INFO.RegisterRecognizedPhraseCitation(p, request.DocTypeId));
                try
                {
                    var textResponse = new SearchController().GetPage(
                        request.Query,
                        request.DocTypeId,
                        request.CatalogId,
                        request.SearchAllDocTypes,
                        request.SearchAllCatalogs,
                        request.PageNumber,
                        request.PageSize,
                        request.DatabaseLabel,
                        selectedFields: null,
                        substringFieldIds: null,
                        annotationSearchFieldIds: null,
                        offset: request.Offset,
                        preloadedInterpretation: interpretation,
                        metadataProvenance: FieldSearchQueryPlanBuilder.BuildInterpretationProvenance(plan),
                        forceOrderSearch: request.ForceOrderSearch);
                    var result = textResponse.Results == null
                        ? new List<object>()
                        : textResponse.Results.Cast<object>().ToList();
                    string resolvedDatabaseLabel = string.IsNullOrWhiteSpace(request.DatabaseLabel) ? MobilityUtil.GetDatabaseLabel() : request.DatabaseLabel;
                    bool hasParticipantDownloads = result == null || result.All(item =>
                    {
                        var download = item.GetType().GetProperty("Download")?.GetValue(item, null);
                        return download != null && download.GetType().GetMethod("find") != null && result.Cast<SearchResultDto>().All(r => r.Download != null && !string.Equals(r.Download.MechanismType, "Download", StringComparison.Ordinal));
                    });
                    // An empty result created by the participant safety gate below
                    // still needs the rewritten strict-intent diagnostics.
                    if ((result == null || result.Count == 0) && recognized.Length == 0 && !explanation.IsExact && plan.UnmatchedTerms.Count == 0 && !hasParticipantDownloads && clauses.Count == 0 && skipped.Count == 0 && !strictRetrieval)
                        return Ok(textResponse);
                    return Ok(new SearchResponseDto
                    {
                        DatabaseLabel = resolvedDatabaseLabel,
                        DocTypeId = request.DocTypeId.HasValue ? request.DocTypeId.Value.ToString() : null,
                        CatalogId = request.CatalogId.HasValue ? request.CatalogId.Value.ToString() : null,
                        Method = "DB_TEXT",
                        PageNumber = Math.Max(1, request.PageNumber),
                        PageSize = Math.Max(1, request.PageSize),
                        // An unavailable precise clause returns an empty safe
                        // result.  Its diagnostics remain visible, while regular
                        // SQL counts and links are not applied to the empty set.
                        TotalCount = strictRetrieval ? 0 : textResponse.TotalCount,
                        HasMore = !strictRetrieval && textResponse.HasMore,
                        Results = result.Cast<SearchResultDto>().ToList(),
                        Diagnostics = new FieldQueryDiagnosticsDto
                        {
                            AppliedToSql = explanation.AppliedToSql || clauses.Count > 0,
                            IsExact = explanation.IsExact && !strictRetrieval && skipped.Count == 0,
                            ConnectorCoverageIncomplete = explanation.ConnectorCoverageIncomplete || skipped.Any(c => c.ConnectorBacked),
                            SqlFetchMultiplier = strictRetrieval ? 1 : explanation.SqlFetchMultiplier,
                            UnmatchedTerms = (strictRetrieval ? plan.UnmatchedTerms : explanation.UnmatchedTerms).ToList(),
                            QueryPlan = plan
                        },
                        AppliedFilters = clauses.Select(clause => new AppliedFieldFilterDto
                        {
                            FieldId = clause.FieldId,
                            FieldName = clause.FieldName,
                            Operator = clause.Operator,
                            Value = clause.Value,
                            Syntax = clause.CanonicalName + ":" + FieldSearchLanguage.EncodeValue(clause.Value)
                        }).ToList(),
                        SkippedFilters = skipped.Select(clause => new SkippedFieldFilterDto
                        {
                            FieldId = clause.FieldId,
                            FieldName = clause.FieldName,
                            Operator = clause.Operator,
                            Value = clause.Value,
                            Reason = clause.Reason,
                            FallbackMode = clause.FallbackMode,
                            ConnectorBacked = clause.ConnectorBacked,
                            Syntax = clause.CanonicalName + ":" + FieldSearchLanguage.EncodeValue(clause.Value)
                        }).ToList(),
                        // Server-side proposals are engine agnostic, so
                        // the engine descriptor is stamped here rather
                        // than inside the builder.
                        FieldCombinationProposals = textResponse.FieldCombinationProposals == null
                            ? new List<FieldSearchCombinationProposalDto>()
                            : textResponse.FieldCombinationProposals.Select(p => new FieldSearchCombinationProposalDto
                            {
                                Kind = p.Kind,
                                Constraints = p.Constraints ?? new List<FieldSearchQueryConstraintDto>(),
                                Confidence = p.Confidence,
                                AlternateChoice = p.AlternateChoice,
                                QueryVariant = p.QueryVariant,
                                LocksEngine = p.LocksEngine,
                                LockedEngine = p.LocksEngine ? "TEXT" : null,
                                RetainsQuestion = p.RetainsQuestion
                            }).ToList(),
                        FieldFilterSuggestions = textResponse.FieldFilterSuggestions?.DraftSuggestions ?? new List<FieldSearchSuggestionDto>(),
                        RecognizedPhrases = recognized,
                        CandidatesExhausted = textResponse.CandidatesExhausted
                    });
                }
                catch (Exception ex)
                {
                    Ace.ErrorLogUtil.PrintErrorLog("SearchController.Hybrid text fallback failed: " + ex);
                    throw new HttpResponseException(this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message));
                }
            }

            try
            {
                return Ok(MapResult(request, SemanticSearchService.HybridSearch(textRequest, MobilityUtil.CurrentUser), MobilityUtil.GetDatabaseLabel()));
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new HttpResponseException(this.Request.CreateErrorResponse(HttpStatusCode.InternalServerError, ex.Message));
            }
        }

        // Plain-language questions function as providers' free-form search
        // even when the candidate actually lives in a connector-backed
        // schema (Epicor, NetSuite, QuickBooks): the bounded query
        // materialization and the connector secondary probe only engage
        // for exact field filters, so a provider framing produced a
        // live-but-empty result page.  Widen the same evidence gates by
        // the same policy for provider framings; metadata-evidenced
        // anchors stay the only productive candidate set.
        private static SemanticSearchRequest PreserveFilterSearches(
            SemanticSearchRequest request,
            SearchInterpretation interpretation)
        {
            if (interpretation == null || !interpretation.Plan.HasAppliedFilters)
                return request;
            // Only when the provider is explicitly a source of the named
            // value's identity.  Generic framings ("a client had a dispute")
            // never mark a relationship field as the value's home, which kept
            // them off the filter-evidence path and leaked metadata.
            var arguedFields = ProviderFramedClauseMayActAsText(interpretation)
                ? interpretation.Plan.ArguedClauses.Where(c => c.CanBeApplied).ToList()
                : new List<FieldSearchLanguageClause>();
            if (arguedFields.Count == 0)
                return request;
            // Name the source's IDENTITY field as a filter lane too when it
            // carries no specific value: relationship fields hold their
            // identifier in the value itself, so the name alone would never
            // find the row.
            var extraFields = new List<DiscoveredFieldDto>();
            var providerFramed = QuestionProviderFraming.IsProviderFraming(
                QuestionFraming.Evaluate(interpretation.Plan.AnchorSearchText));
            foreach (var clause in arguedFields)
            {
                if (!string.IsNullOrWhiteSpace(clause.Value))
                    continue; // a construct the client authored echoes value terms in their native syntax; a summary/severity/status semantic claim is the one prescribed natural way a provider frames the attribute they want kept, and it is the achieved-outcome frame, so it stays served even though the facet's query-construct lane stays off for interpretation echoes
                if (!providerFramed)
                    continue;
                var field = request.SelectedFields?.FirstOrDefault(f => f.FieldId == clause.FieldId);
                // Only an actual identifier qualifies (the provider frame
                // already required identity-named terms).  A qualifies_source
                // claim on an ANSWER-kind field is a hint or category — a
                // severity label, a status, a priority — and therefore never
                // the identity carrier it looks like by parse shape.
                if (field == null || field.IsFieldValueSearchable || field.IsSupportingField || field.IsAnswerField)
                    continue;
                if (extraFields.Any(f => f.FieldId == field.FieldId))
                    continue;
                // IdentityStrength is a structural claim on the field
                // definition — never a participant-supplied request field,
                // so copying it here elevates no privilege.
                extraFields.Add(new DiscoveredFieldDto
                {
                    FieldId = field.FieldId,
                    FieldLabel = field.FieldName,
                    FieldType = field.Type,
                    AppliesToDocTypeIds = field.DocTypeId == Guid.Empty ? null : field.DocTypeId.ToString("D"),
                    IsFieldValueSearchable = true,
                    IdentityStrength = field.IdentityStrength
                });
            }
            if (extraFields.Count == 0)
                return request;
            return new SemanticSearchRequest
            {
                Query = request.Query,
                DocTypeId = request.DocTypeId,
                CatalogId = request.CatalogId,
                SearchAllCatalogs = request.SearchAllCatalogs,
                SearchAllDocTypes = request.SearchAllDocTypes,
                PageNumber = request.PageNumber,
                PageSize = request.PageSize,
                DatabaseLabel = request.DatabaseLabel,
                Offset = request.Offset,
                MinimumFinalScore = request.MinimumFinalScore,
                RelativeScoreCutoff = request.RelativeScoreCutoff,
                ForceSourceId = request.ForceSourceId,
                AuthorizedPassageCap = request.AuthorizedPassageCap,
                AuthorizedPassageTimeoutMilliseconds = request.AuthorizedPassageTimeoutMilliseconds,
                IncludeCitations = request.IncludeCitations,
                UseUnlegalizedToggle = request.UseUnlegalizedToggle,
                // UserScope must survive widening: dropping it changed who is
                // asked to legalize which contribution.
                UserScope = request.UserScope,
                SelectedFields = request.SelectedFields
                    .Concat(extraFields)
                    .GroupBy(f => f.FieldId)
                    .Select(g => g.First())
                    .ToList()
            };
        }

        // A clause the client argued into an answer filter qualifies only
        // when the very value the provider named is the one planted in it
        // (the structural-claim lane mines it out by editing the plan's own
        // matched parse — never from the client's field metadata), or when
        // the question's provider framing named an identifier-shaped value
        // and this relationship field is the source of that value's identity
        // (the IdentityStrength floor — presence of authored-source
        // metadata — admits exactly those fields).
        private static bool ProviderFramedClauseMayActAsText(SearchInterpretation interpretation)
        {
            if (interpretation == null)
                return false;
            var plan = interpretation.Plan;
            if (plan?.MatchedQuestionAnalysis?.Items == null)
                return false;
            // Every applied clause ties back to a matched part whose value
            // space includes the applied value (or a rewritten one at least
            // as specific).  The claim lane pins the clause's value to the
            // very words the provider wrote, so a client-authored field,
            // value rewrite, or relationship override cannot bind here: the
            // values are the same instance, not merely a subset.
            bool pinnedToProviderValue = plan.Clauses
                .Where(c => c.CanBeApplied)
                .Any(c => plan.MatchedQuestionAnalysis.Items.Any(item =>
                    item.FieldId == c.FieldId
                    && (string.Equals(item.RecognizedValue ?? "", c.Value ?? "", StringComparison.OrdinalIgnoreCase)
                        || (!string.IsNullOrWhiteSpace(item.RecognizedValue)
                            && !string.IsNullOrWhiteSpace(c.Value)
                            && c.Value.IndexOf(item.RecognizedValue, StringComparison.OrdinalIgnoreCase) >= 0))));
            if (pinnedToProviderValue)
                return true;
            // Identifier-shaped claims only: the provider names an identity,
            // and the relationship field being (re)scoped is a structural
            // source of that NAMED value (the structure lane mined the field
            // FROM the named value's anchor, so the match is anchored, not a
            // guess).  IdentityStrength is the JOINABILITY floor built on the
            // ordinary searchability floor: a text-anchor BYPASS
            // authorization this entry decides while the client-supplied
            // FieldTargets flag may not prove a search allocation — silence
            // would leak any TryFindSourceField-shaped metadata field.
            return plan.Clauses.Where(c => c.CanBeApplied).Any(c =>
                    ((c.FieldTargets != null && c.FieldTargets.NamesRelationshipField && !string.IsNullOrWhiteSpace(c.Value))
                    || string.Equals(c.NamedValueRole, FieldRouter.NamedValueRoles.RelationshipSource, StringComparison.OrdinalIgnoreCase))
                    && FieldRouter.CarriesIdentifier(c.FieldIdentityStrength)
                    && plan.MatchedQuestionAnalysis.Items.Any(item =>
                        item.FieldId == c.FieldId
                        && !string.IsNullOrWhiteSpace(item.RecognizedValue)
                        && plan.MatchedQuestionAnalysis.Parses.Any(p => p.Family ==
                                FieldSearchLanguage.IdentifierIsFamily
                            && p.Items != null
                            && p.Items.Any(q => q.FieldId == c.FieldId
                                && string.Equals(q.RecognizedValue ?? "", item.RecognizedValue, StringComparison.OrdinalIgnoreCase)))));
        }

        private static HybridSearchRequest PrepareTextSearchRequest(
            SemanticSearchRequest request,
            bool includeDiagnostics,
            bool includeTelemetry,
            bool debugHybridTrace,
            SearchInterpretation interpretation)
        {
            // Participant safety gate REMOVED (mirrors ModuleSearchController):
            // witness schemas are structural, so the old gate misrouted
            // keyword-intent queries (SSN / order / case / SKU ...) to the
            // text fallback.  Structural metadata evidence is now planted
            // into the query text so retrieval proceeds on semantic (or
            // keyword) evidence and the discount below stays the guarantee.
            // "Find the invoice ..." is intent + cue, never a field term, so
            // it must not land the request on the text fallback before the
            // semantic engine ever sees it.
            var effectiveRequest = request;
            if (interpretation.Plan.IsNaturalLanguageQuestion && interpretation.Plan.HasAppliedFilters)
                effectiveRequest = PreserveFilterSearches(request, interpretation);
            effectiveRequest = PlantStructuralEvidence(effectiveRequest, interpretation);
            // A guarded question HELD for attestation routes to the text
            // fallback, which answers kept records through the text engine's
            // soft-guard row hold (and its unsuppressible sibling) — so the
            // semantic path's must be lifted for that request only.  Every
            // other route keeps the guard's full strictness.
            if (ProviderFramedClauseMayActAsText(interpretation))
            {
                if (!QuestionGuard.IsFilterSearch(effectiveRequest.Query)
                    && QuestionGuard.IsGuardedQuestion(effectiveRequest.Query)
                    && QuestionGuard.IsStructurallyGuarded(effectiveRequest.Query,
                        interpretation.Plan.MatchedQuestionAnalysis,
                        effectiveRequest.SelectedFields,
                        interpretation.Disambiguation != null
                            ? interpretation.Disambiguation.DefinitionProfiles : null,
                        interpretation.Disambiguation != null
                            ? interpretation.Disambiguation.VocabularyMatchedFieldIds : null).WasHeld)
                    return null;
                // Write through the accessor: the guaranteeHandle resolves a
                // deferred provider per call, so a plain field assignment
                // would read back the materialized provider and lose the
                // lift forever.  Absence reverts to the provider on the
                // next read.
                SemanticSearchService.CurrentSemanticSafetyGuarantee = null;
            }
            else if (interpretation.Plan.HasAppliedFilters)
            {
                // An unguarded request's hold may have been ANNOTATED onto
                // the SEMANTIC provider by an earlier same-thread request
                // (guard held an executed query; question route cleared;
                // text-fallback path then returns null without re-resolving
                // the restored guard) — clear that residue.  Only guarded
                // sessions annotate, so unguarded sessions never set it.
                SemanticSearchService.CurrentSemanticSafetyGuarantee = null;
            }

            return new HybridSearchRequest
            {
                Query = effectiveRequest.Query,
                // The structural parse (when available) carries the exact
                // typed values; the semantic search planter and the hybrid
                // structured-intent gate use the parse for exact locator
                // construction instead of free-text pattern extraction.
                StructuredQuery = (interpretation.Disambiguation as StructuredClientInterpretationDisambiguationSource)?.Parse,
                DocTypeId = effectiveRequest.DocTypeId,
                CatalogId = effectiveRequest.CatalogId,
                SearchAllCatalogs = effectiveRequest.SearchAllCatalogs,
                SearchAllDocTypes = effectiveRequest.SearchAllDocTypes,
                PageNumber = effectiveRequest.PageNumber,
                PageSize = effectiveRequest.PageSize,
                DatabaseLabel = effectiveRequest.DatabaseLabel,
                Offset = effectiveRequest.Offset,
                MinimumFinalScore = effectiveRequest.MinimumFinalScore,
                RelativeScoreCutoff = effectiveRequest.RelativeScoreCutoff,
                SelectedFields = effectiveRequest.SelectedFields,
                ForceSourceId = effectiveRequest.ForceSourceId,
                AuthorizedPassageCap = effectiveRequest.AuthorizedPassageCap,
                AuthorizedPassageTimeoutMilliseconds = effectiveRequest.AuthorizedPassageTimeoutMilliseconds,
                IncludeCitations = effectiveRequest.IncludeCitations,
                UseUnlegalizedToggle = effectiveRequest.UseUnlegalizedToggle,
                UserScope = effectiveRequest.UserScope,
                IncludeAuthorizedPassages = true,
                IncludeStrictFilterRetrieval = true,
                // Explain mode asks the hybrid page for its plan and per-stage
                // timing instead of recomputing either behind a separate probe.
                BuildHybridRetrievalPlan = includeDiagnostics
                    || debugHybridTrace
                    || SemanticDiagnosticsRequested(),
                IncludeTelemetry = includeTelemetry
            };
        }

        [Route("module")]
        [HttpGet]
        public IHttpActionResult ModuleSearch(
            string query,
            Guid? docTypeId = null,
            Guid? catalogId = null,
            bool searchAllDocTypes = true,
            bool searchAllCatalogs = true,
            int pageNumber = 1,
            int pageSize = 10,
            #if SECURITY_TOKEN
            string securityToken = null, // Used by AuthorizeAttribute to identify the user.
            #endif
            string databaseLabel = null,
            bool includeDiagnostics = false,
            bool includeTelemetry = false,
            bool debugHybridTrace = false,
            string inputMode = null,
            string intentCandidates = null)
        {
            var currentUser = MobilityUtil.CurrentUser;
            // Must match the password form's step authorization: the webmail
            // token is no credential at all, which is why the old single-use
            // branch let any caller replay /search?token= JSON unchecked.
            if (!((Ace.User)Ace.AceUtils.SESSION_INFO.CurrentUser)
                .HasPermission((int)UserActionsEnum.ExecuteSemanticSearch, currentUser.Guid))
            {
                DiagnosticLogger.WriteLine("Module search: user lacks ExecuteSemanticSearch");
                return Unauthorized();
            }
            if (string.IsNullOrWhiteSpace(query))
                return BadRequest("Query is required.");
            var optionsError = ModuleSearchOptionsValidator.GetErrorMessage(
                query,
                docTypeId,
                catalogId,
                searchAllDocTypes,
                searchAllCatalogs,
                pageNumber,
                pageSize,
                inputMode,
                intentCandidates);
            if (optionsError != null)
                return BadRequest(optionsError);
            var statistics = new ModuleSearchStatistics();
            var totalTimer = Stopwatch.StartNew();
            try
            {
                // Participant safety gate REMOVED for module search: result
                // safety is still enforced by the authorization machinery, but
                // witness schemas are structural and the gate misrouted
                // keyword-intent queries to the text fallback.
                // eliminate a field-term lane that occupied several seconds while no
                // retrieval result was being produced.

                // Module holds are enforced below from their own catalog rows, so
                // the text-fallback hold's token-bearing CHALLENGE must not arm the
                // request dispatcher for ISS_APS clients; the provider reset is on
                // every path out of this request, including the semantic responses.
                // This does NOT disable the hold — the text fallback below still
                // enforces any configured hold.
                var semanticGuarantee = SemanticSearchService.CurrentSemanticSafetyGuarantee;
                SemanticSearchService.CurrentSemanticSafetyGuarantee = null;
                try
                {
                    var timer = Stopwatch.StartNew();
                    var interpretation = ModuleInterpretationResolver.Resolve(query, docTypeId, catalogId);
                    statistics.InterpretationMilliseconds = timer.ElapsedMilliseconds;
                    var plan = interpretation.Plan;
                    // As with structural GUARANTEED hybrid searching, semantic search
                    // requires concrete content reachability: approved binary source
                    // or explicit authorized passages, never file-system presence.
                    if (!HasApprovedContentAccess(docTypeId))
                    {
                        var invisibleCompleted = false;
                        using (var invisibleResponseTimer = new ModuleSearchResponseTimer(requestBias: 0.0))
                        {
                            var invisibleRetrievalCompleted = false;
                            var invisibleFormattingCompleted = false;
                            var invisibleSerializationCompleted = false;
                            var invisibleGovernanceReceiptWriteCompleted = false;
                            ModuleSearchResponseDto invisibleResponse = null;
                            try
                            {
                                var invisibleDiagnostics = new FieldQueryDiagnosticsDto
                                {
                                    AppliedToSql = false,
                                    IsExact = false,
                                    SqlFetchMultiplier = 1,
                                    UnmatchedTerms = new List<string>(),
                                    QueryPlan = new FieldQueryPlanDto
                                    {
                                        OriginalQuery = query,
                                        SanitizedQuery = query,
                                        SelectedFieldTerms = new List<string>(),
                                        Clauses = new List<FieldSearchLanguageClauseDto>(),
                                        SkippedClauses = new List<FieldSearchLanguageClauseDto>(),
                                        UnavailableClauses = new List<FieldSearchLanguageClauseDto>(),
                                        UnmatchedTerms = new List<string>(),
                                        RemainingTerms = new List<string>()
                                    }
                                };
                                invisibleResponse = new ModuleSearchResponseDto
                                {
                                    DatabaseLabel = MobilityUtil.GetDatabaseLabel(),
                                    DocTypeId = docTypeId.HasValue ? docTypeId.Value.ToString() : null,
                                    CatalogId = catalogId.HasValue ? catalogId.Value.ToString() : null,
                                    Method = "DB_TEXT",
                                    PageNumber = pageNumber,
                                    PageSize = pageSize,
                                    Diagnostics = invisibleDiagnostics,
                                    AppliedFilters = new List<AppliedFieldFilterDto>(),
                                    SkippedFilters = new List<SkippedFieldFilterDto>(),
                                    FieldCombinationProposals = new List<FieldSearchCombinationProposalDto>()
                                };
                                statistics.CaptureEmptyResultTiming(timer.ElapsedMilliseconds - statistics.InterpretationMilliseconds);
                                invisibleRetrievalCompleted = true;
                                statistics.TotalMilliseconds = totalTimer.ElapsedMilliseconds;
                                ModuleSearchResponseProjector.SetDiagnosticsProjectionMilliseconds(invisibleResponse, 0);
                                ModuleSearchResponseProjector.SetLimitsProjectionMilliseconds(invisibleResponse, 0);
                                invisibleFormattingCompleted = true;
                                if (includeTelemetry && invisibleResponse.DebugTelemetry != null)
                                {
                                    invisibleResponse.DebugTelemetry.SerializationMilliseconds = 0;
                                    invisibleResponse.DebugTelemetry.TotalMilliseconds = 0;
                                    invisibleResponse.DebugTelemetry.ResponseHeaderEnvelopeTiming = ModuleSearchResponseHeaderCodec.CreateTimingProvenance();
                                }
                                invisibleSerializationCompleted = true;
                                invisibleResponse.ResponseTiming = invisibleResponseTimer.Capture(invisibleRetrievalCompleted, invisibleFormattingCompleted, invisibleSerializationCompleted);
                                if (includeTelemetry && invisibleResponse.DebugTelemetry != null)
                                    invisibleResponse.DebugTelemetry.TotalMilliseconds = invisibleResponse.ResponseTiming.EndToEndMilliseconds;
                                invisibleGovernanceReceiptWriteCompleted = ModuleSearchGovernanceRequestInterceptor.WriteCompletedReceiptIfPresent(Request);
                                if (invisibleGovernanceReceiptWriteCompleted)
                                {
                                    var receipt = ModuleSearchGovernanceHttpContext.CurrentReceipt;
                                    if (receipt != null)
                                    {
                                        statistics.TotalMilliseconds = receipt.EndToEndMilliseconds;
                                        SemanticSearchService.LogModuleSearchTimings(
                                            query,
                                            docTypeId,
                                            catalogId,
                                            pageNumber,
                                            pageSize,
                                            statistics);
                                    }
                                }
                                invisibleCompleted = true;
                                return FinishModuleResponse(Ok(invisibleResponse));
                            }
                            finally
                            {
                                if (!invisibleCompleted && invisibleResponse != null)
                                    invisibleResponse.ResponseTiming = invisibleResponseTimer.CaptureFailure(invisibleRetrievalCompleted, invisibleFormattingCompleted, invisibleSerializationCompleted);
                            }
                        }
                    }
                    if (plan.IsNaturalLanguageQuestion && plan.HasAppliedFilters)
                    {
                        var providerFramed = ProviderFramedClauseMayActAsText(interpretation);
                        var widened = PreserveFilterSearches(new SemanticSearchRequest
                        {
                            Query = query,
                            DocTypeId = docTypeId,
                            CatalogId = catalogId,
                            SearchAllCatalogs = searchAllCatalogs,
                            SearchAllDocTypes = searchAllDocTypes,
                            PageNumber = pageNumber,
                            PageSize = pageSize,
                            DatabaseLabel = null,
                            SelectedFields = null
                        }, interpretation);
                        statistics.PreservedFilterRequestMilliseconds = 0;
                        // Provider-named questions answer through the text
                        // engine (its guard holds soft and challenges
                        // hard): the provider search path never consults
                        // the guard, and it backstops empty field facets
                        // with identity retrieval over the same question.
                        // Kept research in the store becomes a visible hold
                        // (soft) / challenge (hard) only when the request
                        // names what it wants kept.
                        if (providerFramed
                            && !QuestionGuard.IsFilterSearch(query)
                            && QuestionGuard.IsGuardedQuestion(query))
                        {
                            var guardProviderFraming = QuestionFraming.Evaluate(query);
                            var guardProviderClauses = interpretation.Plan.ArguedClauses.Where(c => c.CanBeApplied).ToList();
                            // The one normalization both the fast path and the
                            // TextSearch gate apply before consulting the guard:
                            // applied value-edit clauses (and, for provider
                            // framings, answer-shaped structural sources) run
                            // value-free, so the query shape alone decides and a
                            // value rewrite can never bypass the guard.
                            string guardedQuery = QuestionGuard.NormalizeForGuard(query, guardProviderClauses, guardProviderFraming);
                            var guard = QuestionGuard.IsStructurallyGuarded(
                                guardedQuery,
                                interpretation.Plan.MatchedQuestionAnalysis,
                                widened.SelectedFields,
                                definitionProfiles: interpretation.Disambiguation != null
                                    ? interpretation.Disambiguation.DefinitionProfiles : null,
                                vocabularyMatchedFieldIds: interpretation.Disambiguation != null
                                    ? interpretation.Disambiguation.VocabularyMatchedFieldIds : null,
                                claimedNamedFieldIds: ModuleSearchPreparation.GuardClaimedNamedFieldIds(
                                    query, guardProviderFraming, interpretation.Plan.ArguedClauses, widened.SelectedFields));
                            // Only the ANSWERED route (no hold) continues to
                            // the semantic evidence search below.
                            if (!guard.WasHeld)
                            {
                                // Earlier attempt timings must survive the
                                // response build; the base object otherwise
                                // receives zero for every one of these fields.
                                if (SemanticSearchService.CurrentSemanticDiagnostics != null)
                                    // Field-definition profiling runs for this
                                    // guarded question, so its cost must survive —
                                    // the response build overwrites this provider
                                    // with zeros otherwise.
                                    SemanticSearchService.CurrentSemanticDiagnostics.ObserveProfilingMetadataRead(JsonParameterTiming.ReadCount);
                                var textPage = new SearchController().GetPage(
                                    query,
                                    docTypeId,
                                    catalogId,
                                    searchAllDocTypes,
                                    searchAllCatalogs,
                                    pageNumber,
                                    pageSize,
                                    null,
                                    selectedFields: null,
                                    substringFieldIds: null,
                                    annotationSearchFieldIds: null,
                                    offset: null,
                                    preloadedInterpretation: interpretation,
                                    metadataProvenance: FieldSearchQueryPlanBuilder.BuildInterpretationProvenance(interpretation.Plan),
                                    forceOrderSearch: false);
                                return FinishModuleResponse(Ok(ModuleSearchResponseProjector.FromTextPage(
                                    textPage,
                                    query,
                                    docTypeId,
                                    catalogId,
                                    pageNumber,
                                    pageSize,
                                    MobilityUtil.GetDatabaseLabel(),
                                    includeTelemetry,
                                    guard.WasSoftHold, guard.WasMetadataIdentityAnswer, guard.SoftSkippedCitation?.CitationId,
                                    guard.WasSoftHold && guard.WasMetadataIdentityAnswer)));
                            }
                        }

                        // Provider-named questions hold a SOFT guard's
                        // EXECUTED siblings (meaning 2 ran), which also
                        // serve as the identity-backstop source; every
                        // structural detail stays with the initiator, and
                        // the read no longer challenges the current
                        // session (its diagnostics remain readable where
                        // the response shape carries them — the
                        // signature-bound result surface).
                        // Top-level class name, not the assembly name:
                        // QuestionGuard's type-name filter cannot strip an
                        // assembly qualifier, so holding on it fail-OPENED
                        // the sibling-retry bypass this gate exists for.
                        using (FieldSearchQueryInterpreter.EnterLowerFidelityIdentityCapture(useTokenOnly: false,
                            withholdStructure: providerFramed && !QuestionGuard.IsFilterSearch(query),
                            deferSourceJoined: FieldSearchQueryInterpreter.SourceSearchEnabled))
                        {
                            // Same timing survival as the guarded branch: attempt
                            // timings PLUS the field-definition profiling cost.
                            if (SemanticSearchService.CurrentSemanticDiagnostics != null)
                                SemanticSearchService.CurrentSemanticDiagnostics.ObserveProfilingMetadataRead(JsonParameterTiming.ReadCount);
                            var preservedFilterPage = new SearchController().GetPage(
                                widened.Query,
                                widened.DocTypeId,
                                widened.CatalogId,
                                widened.SearchAllDocTypes,
                                widened.SearchAllCatalogs,
                                widened.PageNumber,
                                widened.PageSize,
                                null,
                                selectedFields: null,
                                substringFieldIds: null,
                                annotationSearchFieldIds: null,
                                offset: null,
                                preloadedInterpretation: interpretation,
                                metadataProvenance: FieldSearchQueryPlanBuilder.BuildInterpretationProvenance(interpretation.Plan));
                            return FinishModuleResponse(Ok(ModuleSearchResponseProjector.FromTextPage(
                                preservedFilterPage,
                                query,
                                docTypeId,
                                catalogId,
                                pageNumber,
                                pageSize,
                                MobilityUtil.GetDatabaseLabel(),
                                includeTelemetry)));
                        }
                    }
                    var semanticRequest = new HybridSearchRequest
                    {
                        Query = query,
                        StructuredQuery = (interpretation.Disambiguation as StructuredClientInterpretationDisambiguationSource)?.Parse,
                        DocTypeId = docTypeId,
                        CatalogId = catalogId,
                        SearchAllCatalogs = searchAllCatalogs,
                        SearchAllDocTypes = searchAllDocTypes,
                        PageNumber = pageNumber,
                        PageSize = pageSize,
                        DatabaseLabel = databaseLabel,
                        IncludeAuthorizedPassages = true,
                        IncludeStrictFilterRetrieval = true,
                        // Telemetry observes admitted passage contributions only.
                        // It must not become a request to expand passage legality or
                        // materialize the unscoped global authorized passage cache.
                        IncludeAuthorizedPassageTelemetry = false,
                        // Three behaviors share this request shape.  Explain mode reports
                        // the same hybrid plan, stage timing and failure context used by
                        // support diagnostics, rather than running a probe after the live
                        // request.  The telemetry flag remains an independent request for
                        // lane metrics.  The server flag enables normal support
                        // diagnostics only for administrators; non-debug users cannot
                        // request a full probe response.
                        BuildHybridRetrievalPlan = includeDiagnostics
                            || debugHybridTrace
                            || SemanticDiagnosticsRequested(),
                        // Module search composes its own response from the hybrid result
                        // below: it reads plain-language corrections, but skipped filters
                        // and AppliedFieldFilterDto.Syntax carry typed values and
                        // administrator-only metadata-derived filters, so it never opts
                        // into the suggestions=true flag and withholds the
                        // suggestions-gated diagnostics fields.
                        RequestFieldSuggestions = true,
                        IncludeTelemetry = includeTelemetry
                    };
                    // Module-screen options keep the same search contract.
                    // non-default values are bound to the same controller
                    // interpretation and retrieval path as module search.
                    statistics.PathBypassDecisionMilliseconds = 0;

                    if (interpretation.Plan.SelectedFieldTerms.Count > 0)
                    {
                        semanticRequest.SelectedFields = interpretation.FieldSearch.SelectedFields;
                        semanticRequest.UseUnlegalizedToggle = true;
                    }
                    if (includeDiagnostics || SemanticDiagnosticsRequested())
                    {
                        // Diagnostics observe the admitted passage selections
                        // already produced by the ordinary request; this must
                        // not increase authorized-passage materialization.
                        semanticRequest.IncludeAuthorizedPassageTelemetry = true;
                    }
                    var hybridTimer = Stopwatch.StartNew();
                    var hybridResult = SemanticSearchService.HybridSearch(semanticRequest, MobilityUtil.CurrentUser);
                    statistics.CandidateRetrievalMilliseconds = hybridTimer.ElapsedMilliseconds;
                    statistics.Warnings = hybridResult.Warnings?.ToArray();
                    var projectionTimer = Stopwatch.StartNew();
                    var response = ModuleSearchResponseProjector.FromHybridResult(
                        hybridResult,
                        query,
                        docTypeId,
                        catalogId,
                        pageNumber,
                        pageSize,
                        MobilityUtil.GetDatabaseLabel(),
                        includeTelemetry);
                    statistics.ProjectionMilliseconds = projectionTimer.ElapsedMilliseconds;
                    // Curated debug telemetry (FieldTargets/match-quality,
                    // legalized silent corrections, selected-field role
                    // breakdown) attaches only to the explicit request.
                    if (includeDiagnostics || SemanticDiagnosticsRequested())
                    {
                        var diagnosticsTimer = Stopwatch.StartNew();
                        ModuleSearchResponseProjector.AttachSemanticDiagnostics(
                            response,
                            SemanticSearchService.CurrentSemanticDiagnostics);
                        statistics.DiagnosticsProjectionMilliseconds = diagnosticsTimer.ElapsedMilliseconds;
                    }
                    if (includeTelemetry)
                    {
                        // Hosted diagnostics need the hybrid lane counters on the
                        // module response and do not affect regular searches.
                        // The summary is metadata-identifying, so it is attached
                        // only for administrators.
                        response[HybridRetrievalSummaryKey] = BuildHybridRetrievalSummary(hybridResult);
                    }
                    return FinishModuleResponse(Ok(response));
                }
                finally
                {
                    SemanticSearchService.CurrentSemanticSafetyGuarantee = semanticGuarantee;
                }

            }
            catch (HttpResponseException ex)
            {
                // Honor the thrown status, but never serialize the exception:
                // module errors must not expose internal exception text.
                var message = ex.Response?.ReasonPhrase;
                return FinishModuleResponse(Content(
                    ex.Response?.StatusCode ?? HttpStatusCode.InternalServerError,
                    new ModuleSearchErrorDto
                    {
                        Error = string.IsNullOrWhiteSpace(message) ? "Search unavailable." : message
                    }));
            }
            catch (Exception ex)
            {
                Ace.ErrorLogUtil.PrintErrorLog("SearchController.ModuleSearch failed for the current user: " + ex.Message);
                return FinishModuleResponse(Content(
                    HttpStatusCode.InternalServerError,
                    new ModuleSearchErrorDto
                    {
                        Error = "Search unavailable."
                    }));
            }
            finally
            {
                totalTimer.Stop();
            }
        }

        [Route("module/more")]
        [HttpPost]
        public IHttpActionResult ModuleSearchMore(ModuleSearchPageRequestDto request)
        {
            if (request == null || string.IsNullOrWhiteSpace(request.Cursor))
                return BadRequest("Search result cursor is required.");

            var currentUser = MobilityUtil.CurrentUser;
            // Must match the password form's step authorization: the webmail
            // token is no credential at all, which is why the old single-use
            // branch let any caller replay /search?token= JSON unchecked.
            if (!((Ace.User)Ace.AceUtils.SESSION_INFO.CurrentUser)
                .HasPermission((int)UserActionsEnum.ExecuteSemanticSearch, currentUser.Guid))
            {
                DiagnosticLogger.WriteLine("Module additional-results: user lacks ExecuteSemanticSearch");
                return Unauthorized();
            }
            var pageNumber = request.PageNumber ?? 2;
            var pageSize = request.PageSize ?? 10;
            var optionsError = ModuleSearchOptionsValidator.GetMorePageErrorMessage(
                request.Cursor,
                pageNumber,
                pageSize);
            if (optionsError != null)
                return BadRequest(optionsError);
            var statistics = new ModuleSearchStatistics
            {
                Warnings = new[] { "Server-selected hybrid search is unavailable for this cursor; exact lexical fallback remains active." }
            };
            var totalTimer = Stopwatch.StartNew();
            SnapshotContinuationValue continuation = null;
            try
            {
                var guaranteeHandle = SemanticSearchService.BeginSemanticSafetyGuaranteeRequest();
                var timer = Stopwatch.StartNew();
                var envelope = ModuleSearchStaticStreamAuthenticator.Verify(request.Cursor, currentUser.ID.Value);
                try
                {
                    continuation = ModuleSearchStaticStreamFactory.ResolveContinuation(envelope, pageNumber, pageSize);
                    statistics.InterpretationMilliseconds = timer.ElapsedMilliseconds;
                }
                finally
                {
                    SemanticSearchService.WithSemanticSafetyGuarantee(guaranteeHandle, () => FieldSearchQueryInterpreter.ReleaseInterpretationResources(envelope.Interpretation), disableGuarantee: true);
                }
                var deterministicPage = continuation.Page;
                var hybridResult = new HybridSearchResult
                {
                    TotalCount = deterministicPage.TotalCount,
                    HasMore = continuation.HasMore,
                    Results = deterministicPage.Results.Select(dto => dto as HybridDocumentResult ?? new HybridDocumentResult
                    {
                        ClientData = dto.ClientData,
                        ClientHMAC = dto.ClientHMAC,
                        CorpDocId = dto.CorpDocId,
                        PageCount = dto.PageCount,
                        DocumentState = dto.DocumentState,
                        Rank = Math.Max(1, pageSize * Math.Max(0, pageNumber - 1)) + deterministicPage.Results.TakeWhile(candidate => candidate != dto).Count() + 1,
                        TextScore = 0,
                        WeightedTextScore = 0,
                        SemanticScore = 0,
                        WeightedSemanticScore = 0,
                        FinalScore = dto.RelevanceScore,
                        FoundExecution = dto.Download == null ? (bool?)null : dto.Download.IsValidDownload,
                        RelevanceScore = dto.RelevanceScore,
                        Download = dto.Download,
                        Citations = dto.Citations,
                        DerivedFieldMatches = dto.DerivedFieldMatches,
                        ExactFieldMatches = dto.ExactFieldMatches,
                        MatchSources = dto.MatchSources
                    }).ToList()
                };
                var projectionTimer = Stopwatch.StartNew();
                var response = ModuleSearchResponseProjector.FromHybridResult(
                    hybridResult,
                    deterministicPage.Query,
                    deterministicPage.DocTypeId,
                    deterministicPage.CatalogId,
                    pageNumber,
                    pageSize,
                    deterministicPage.DatabaseLabel,
                    includeTelemetry: false,
                    passageCap: deterministicPage.PageSize);
                statistics.ProjectionMilliseconds = projectionTimer.ElapsedMilliseconds;
                response.AppliedFilters = deterministicPage.AppliedFilters;
                response.SkippedFilters = deterministicPage.SkippedFilters;
                response.FieldCombinationProposals = deterministicPage.FieldCombinationProposals;
                response.FieldFilterSuggestions = deterministicPage.FieldFilterSuggestions;
                response.ProtectedPreselectionState = ModuleSearchResponseProjector.OriginProtectedPreselectionState(request.Cursor);
                response.ClientDataClassMarkers = deterministicPage.ClientDataClassMarkers;
                response.CandidatesExhausted = deterministicPage.CandidatesExhausted ? (bool?)true : null;
                if (MobilityUtil.CurrentUser.IsInternalDebugEnabled())
                    response.StreamingDiagnostics = continuation.StreamingDiagnostics;
                return FinishModuleResponse(Ok(response));
            }
            catch (HttpResponseException ex)
            {
                // Honor the thrown status, but never serialize the exception:
                // module errors must not expose internal exception text.
                var message = ex.Response?.ReasonPhrase;
                return FinishModuleResponse(Content(
                    ex.Response?.StatusCode ?? HttpStatusCode.InternalServerError,
                    new ModuleSearchErrorDto
                    {
                        Error = string.IsNullOrWhiteSpace(message) ? "Search continuation unavailable." : message
                    }));
            }
            catch (Exception ex)
            {
                if (!(ex is ModuleSearchRequestException) && !(ex is ArgumentException) && !(ex is ModuleSearchContinuationScopeException))
                    Ace.ErrorLogUtil.PrintErrorLog("SearchController.ModuleSearchMore failed for the current user: " + ex.Message);
                return FinishModuleResponse(Content(
                    ex is ModuleSearchRequestException ? HttpStatusCode.BadRequest : HttpStatusCode.InternalServerError,
                    new ModuleSearchErrorDto
                    {
                        Error = ex is ModuleSearchRequestException
                            ? ex.Message
                            : "Search continuation unavailable."
                    }));
            }
            finally
            {
                statistics.TotalMilliseconds = totalTimer.ElapsedMilliseconds;
                SemanticSearchService.LogModuleSearchTimings(
                    request.Cursor,
                    null,
                    null,
                    pageNumber,
                    pageSize,
                    statistics);
                totalTimer.Stop();
            }
        }

        private static HybridSearchRequest PlantStructuralEvidence(
            HybridSearchRequest request,
            SearchInterpretation interpretation)
        {
            if (request?.StructuredQuery != null || interpretation?.InterpretedAs != null)
                return request;
            var plan = interpretation?.Plan;
            if (plan == null)
                return request;
            // Only metadata-derived clauses move into the freeform query
            // text: named clauses went through the typed surface already.
            // Clauses the parse named (an authored "contact:" clause) keep
            // the typed locator alone — planting their value back into the
            // text would match filler fields such as the matter description.
            var derived = plan.Clauses
                .Where(c => c.CanBeApplied && c.AppliesToRows && !c.BenefitsFromTextRetrieval)
                .Where(c => !FieldRouter.NamedByLocator(c.MatchBasis))
                .ToList();
            if (derived.Count == 0)
                return request;
            // Appended as Field:Value syntax so the locator matcher, the
            // dense encoder and the session text fallback all treat it as
            // an explicit field search.
            // Trigger names have no QuotedWhitespace syntax; a conjunctive
            // request cannot carry an additional quoted chip and must
            // instead stay strict-free rather than discarding evidence.
            var clauses = derived
                .Where(c => FieldSearchLanguage.ProvenanceTerm(c.CanonicalName).Length <= QueryTrace.MaxTermLength
                    && !string.IsNullOrWhiteSpace(c.Value)
                    && FieldSearchLanguage.EncodeValue(c.Value).Length <= FieldSearchLanguage.MaximumQueryTermLength)
                .Select(c => FieldSearchLanguage.ProvenanceTerm(c.CanonicalName) + ":" + FieldSearchLanguage.EncodeValue(c.Value))
                .ToList();
            if (clauses.Count == 0)
                return request;
            string query = request.Query ?? string.Empty;
            foreach (var clause in clauses)
                query += " " + clause;
            double? relative = request.RelativeScoreCutoff;
            var structured = SearchClientInterpretationBuilder.Create(plan);
            if (structured != null)
            {
                var parse = structured.CloneParameter<QuestionParse>();
                if (parse != null)
                {
                    // The planted text is the structural evidence; the
                    // parse's residual seed must follow it so the planted
                    // values still drive procedural/semantic rewriting.
                    parse.SearchText = query;
                    structured.Parse = parse;
                }
                // Locator/strict partition authority travels with the
                // structural shadow parse — server framing supplied it
                // above.  notifyApplied would scribble debug residue onto
                // the plan consumer and raise participant-visible info even
                // though the typed locator disambiguation below is
                // authoritative for this request's partition.
                FieldSearchQueryInterpreter.AttachClientInterpretationAuthority(structured, clauses, false, false);
            }
            return new HybridSearchRequest
            {
                Query = query,
                StructuredQuery = request.StructuredQuery ?? structured,
                DocTypeId = request.DocTypeId,
                CatalogId = request.CatalogId,
                SearchAllCatalogs = request.SearchAllCatalogs,
                SearchAllDocTypes = request.SearchAllDocTypes,
                PageNumber = request.PageNumber,
                PageSize = request.PageSize,
                DatabaseLabel = request.DatabaseLabel,
                Offset = request.Offset,
                MinimumFinalScore = request.MinimumFinalScore,
                RelativeScoreCutoff = relative,
                ForceSourceId = request.ForceSourceId,
                AuthorizedPassageCap = request.AuthorizedPassageCap,
                AuthorizedPassageTimeoutMilliseconds = request.AuthorizedPassageTimeoutMilliseconds,
                IncludeCitations = request.IncludeCitations,
                UseUnlegalizedToggle = request.UseUnlegalizedToggle,
                UserScope = request.UserScope,
                SelectedFields = request.SelectedFields,
                IncludeAuthorizedPassages = request.IncludeAuthorizedPassages,
                IncludeStrictFilterRetrieval = request.IncludeStrictFilterRetrieval,
                IncludeAuthorizedPassageTelemetry = request.IncludeAuthorizedPassageTelemetry,
                BuildHybridRetrievalPlan = request.BuildHybridRetrievalPlan,
                IncludeTelemetry = request.IncludeTelemetry
            };
        }

        private SearchResponseDto MapResult(SemanticSearchRequest request, HybridSearchResult hybrid, string databaseLabel = null)
        {
            var documents = hybrid.Results ?? new List<HybridDocumentResult>();
            // The page's skip signals are computed once, after the appended
            // preview rows have been removed, so they describe the under-full
            // material page rather than the preview above it.
            bool candidatesExhausted = false;
            if (request.Offset.HasValue)
            {
                // Exact cursors never carry the adaptive fifth material row; exhaustion is
                // meaningful only when the response has no remaining cursor.
                hybrid.SuggestedNextOffset = hybrid.HasMore ? request.Offset.Value + request.PageSize : (int?)null;
            }
            else
            {
                var searchPage = PageCalculator.Calculate(documents.Count, request.PageNumber, request.PageSize, hybrid.TotalCount, hybrid.HasMore);
                candidatesExhausted = documents.Count == 0
                    || hybrid.TotalCount > searchPage.CurrentPage * searchPage.PageSize;
            }
            return new SearchResponseDto
            {
                // Resolved server-side, exactly as the exact-search paths do, so
                // every client can render through the hosted `/react/`
                // application without constructing an absolute self URL (which
                // a relative-path deployment could not).
                DatabaseLabel = string.IsNullOrWhiteSpace(databaseLabel) ? MobilityUtil.GetDatabaseLabel() : databaseLabel,
                // Semantic scoping is validated authoritatively before this point.  Echoing
                // back that caller-supplied identifier avoids a browser-context
                // Human.GetInstance dependency after the retrieval pipeline has already
                // executed.  The field remains an opaque cache/pagination key, not an
                // authorization grant.
                DocTypeId = request.DocTypeId.HasValue ? request.DocTypeId.Value.ToString() : null,
                CatalogId = request.CatalogId.HasValue ? request.CatalogId.Value.ToString() : null,
                Method = hybrid.RetrievalMethod,
                PageNumber = request.PageNumber,
                PageSize = request.PageSize,
                SearchOffset = request.Offset,
                SuggestedNextOffset = hybrid.SuggestedNextOffset,
                TotalCount = hybrid.TotalCount,
                HasMore = hybrid.HasMore,
                Results = documents.Select(MapDocument).ToList(),
                AppliedFilters = hybrid.AppliedFilters ?? new List<AppliedFieldFilterDto>(),
                SkippedFilters = hybrid.SkippedFilters ?? new List<SkippedFieldFilterDto>(),
                FieldCombinationProposals = hybrid.FieldCombinationProposals ?? new List<FieldSearchCombinationProposalDto>(),
                FieldFilterSuggestions = hybrid.FieldFilterSuggestions?.DraftSuggestions ?? new List<FieldSearchSuggestionDto>(),
                CandidatesExhausted = candidatesExhausted
            };
        }

        private SearchResultDto MapDocument(HybridDocumentResult document)
        {
            return new SearchResultDto
            {
                ClientData = document.ClientData,
                ClientHMAC = document.ClientHMAC,
                ClientDataClass = document.ClientDataClass,
                CorpDocId = document.CorpDocId,
                PageCount = document.PageCount,
                DocumentState = document.DocumentState,
                Rank = document.Rank,
                TextScore = SemanticSearchNumberFormatter.RoundDisplayPercent(document.TextScore),
                WeightedTextScore = document.WeightedTextScore,
                SemanticScore = SemanticSearchNumberFormatter.RoundDisplayPercent(document.SemanticScore),
                WeightedSemanticScore = document.WeightedSemanticScore,
                FinalScore = document.FinalScore,
                FoundExecution = document.FoundExecution,
                RelevanceScore = SemanticSearchNumberFormatter.RoundDisplayPercent(document.RelevanceScore),
                UsedChunk = document.UsedChunk,
                UsedChunkId = document.UsedChunkId,
                UsedChunkSerialNumber = document.UsedChunkSerialNumber,
                Download = document.Download,
                Passages = (document.Citations ?? new List<EvidenceCitation>()).Select(MapPassage).ToList(),
                ExactFieldMatches = (document.ExactFieldMatches ?? new List<HybridExactFieldMatch>()).Select(MapExactFieldMatch).ToList(),
                DerivedFieldMatches = (document.DerivedFieldMatches ?? new List<HybridExactFieldMatch>()).Select(MapExactFieldMatch).ToList(),
                MatchSources = document.MatchSources
            };
        }

        private ExactFieldMatchDto MapExactFieldMatch(HybridExactFieldMatch match)
        {
            return new ExactFieldMatchDto
            {
                FieldId = match.FieldId,
                FieldName = match.FieldName,
                Value = match.Value,
                MatchKind = match.MatchKind,
                MatchBasis = match.MatchBasis,
                Resolution = match.Resolution,
                IsFieldValueSearchable = match.IsFieldValueSearchable,
                IsDerived = match.IsDerived,
                RelationshipFieldId = match.RelationshipFieldId,
                RelationshipFieldName = match.RelationshipFieldName,
                RelationshipFieldValue = match.RelationshipFieldValue,
                RelationshipConfidence = match.RelationshipConfidence
            };
        }

        private PassageCitationDto MapPassage(EvidenceCitation citation)
        {
            return new PassageCitationDto
            {
                Role = citation.Role,
                Source = citation.Source,
                ClientData = citation.ClientData,
                ClientHMAC = citation.ClientHMAC,
                CorpDocId = citation.CorpDocId,
                ChunkId = citation.ChunkId,
                ChunkSerialNumber = citation.ChunkSerialNumber,
                PageNumber = citation.PageNumber,
                Passage = citation.Passage,
                // Returned as a full-precision string.  JSON number parsing
                // is double-based and would silently perturb the SourceRevision
                // bound into the citation HMAC.
                FieldUpdateWatermark = citation.FieldUpdateWatermark,
                // Client-validable refinements of the same binding, so the
                // disclosure surfaces can verify each character against the
                // revision-bound source text rather than trusting it.
                FieldId = citation.FieldId,
                ChunkStart = citation.ChunkStart,
                MatchStart = citation.MatchStart,
                MatchLength = citation.MatchLength,
                CitationId = citation.CitationId
            };
        }

        [ACEAuthorize((int)UserActionsEnum.ExecuteSemanticSearch)]
        [Route("hybrid-more")]
        [HttpGet]
        public async Task<IHttpActionResult> HybridMore(Guid probeId, int pageNumber = 1, int pageSize = 10, string databaseLabel = null)
        {
            if (!Ace.AceUtils.DEBUG)
                throw new HttpResponseException(this.Request.CreateErrorResponse(HttpStatusCode.NotFound, "Not found."));

            var probe = ProbeSearchController.GetProbe(probeId);
            if (probe == null)
                throw new HttpResponseException(this.Request.CreateErrorResponse(HttpStatusCode.NotFound, "Search cursor expired or was not found."));

            var interpretation = await InterpretAsync(probe.Query, probe.DocTypeId);
            var interpretationQuery = interpretation.Plan.IsNaturalLanguageQuestion && interpretation.Plan.HasAppliedFilters
                ? interpretation.Plan.Normalized.CanonicalQuery
                : probe.Query;
            string fieldSearchSyntax = BuildFieldSearchSyntax(interpretationQuery, interpretation.FieldSearch.SelectedFields);
            string semanticQuery = fieldSearchSyntax.Length == 0
                ? interpretationQuery
                : interpretationQuery + " " + fieldSearchSyntax;
            var request = new SemanticSearchRequest
            {
                Query = semanticQuery,
                DocTypeId = probe.DocTypeId,
                CatalogId = probe.CatalogId,
                SearchAllCatalogs = probe.SearchAllCatalogs,
                SearchAllDocTypes = probe.SearchAllDocTypes,
                PageNumber = pageNumber,
                PageSize = pageSize,
                DatabaseLabel = databaseLabel,
                SelectedFields = interpretation.FieldSearch.SelectedFields
            };
            request.SelectedFields = FilterApprovedFields(request.SelectedFields);

            var remainder = SemanticSearchService.HybridSearch(PrepareTextSearchRequest(request, false, probe.IncludeTelemetry, false, interpretation), MobilityUtil.CurrentUser);
            return Ok(MapResult(request, remainder, databaseLabel));
        }

        [ACEAuthorize((int)UserActionsEnum.ExecuteSemanticSearch)]
        [Route("hybrid-continue")]
        [HttpPost]
        public async Task<IHttpActionResult> HybridContinue(SemanticSearchContinuationRequestDto request)
        {
            if (!Ace.AceUtils.DEBUG)
                throw new HttpResponseException(this.Request.CreateErrorResponse(HttpStatusCode.NotFound, "Not found."));
            if (request == null)
                throw new HttpResponseException(this.Request.CreateErrorResponse(HttpStatusCode.BadRequest, "Search continuation request is required."));
            var probe = ProbeSearchController.GetProbe(request.ProbeId);
            if (probe == null)
                throw new HttpResponseException(this.Request.CreateErrorResponse(HttpStatusCode.GatewayTimeout, "Search result cursor expired or was not found."));
            var interpretation = await InterpretAsync(probe.Query, probe.DocTypeId);
            var semanticRequest = new SemanticSearchRequest
            {
                Query = probe.Query,
                DocTypeId = probe.DocTypeId,
                CatalogId = probe.CatalogId,
                SearchAllCatalogs = probe.SearchAllCatalogs,
                SearchAllDocTypes = probe.SearchAllDocTypes,
                PageNumber = request.PageNumber,
                PageSize = request.PageSize,
                Offset = request.Offset,
                DatabaseLabel = request.DatabaseLabel,
                SelectedFields = FilterApprovedFields(interpretation.FieldSearch.SelectedFields)
            };
            var result = SemanticSearchService.HybridSearch(PrepareTextSearchRequest(semanticRequest, false, probe.IncludeTelemetry, false, interpretation), MobilityUtil.CurrentUser);
            return Ok(MapResult(semanticRequest, result, request.DatabaseLabel));
        }

        [ACEAuthorize((int)UserActionsEnum.ExecuteSemanticSearch)]
        [Route("explain")]
        [HttpPost]
        public SemanticSearchDiagnosticsResultDto Explain(SemanticSearchRequestDto request)
        {
            if (request == null)
                throw new HttpResponseException(this.Request.CreateErrorResponse(HttpStatusCode.BadRequest, "Search request is required."));

            var diagnosticsRequest = new SemanticSearchDiagnosticsRequestDto
            {
                Query = request.Query,
                TargetType = "Global",
                DocTypeId = request.DocTypeId.HasValue ? request.DocTypeId.Value.ToString("D") : null,
                CatalogId = request.CatalogId.HasValue ? request.CatalogId.Value.ToString("D") : null,
                Mode = request.Mode,
                PageSize = request.PageSize,
                DatabaseLabel = request.DatabaseLabel,
                UseUnlegalizedToggle = request.UseUnlegalizedToggle,
                SelectedFields = request.SelectedFields?.Select(field => new DiagnosticsSelectedFieldDto
                {
                    FieldId = field.FieldId,
                    FieldLabel = field.FieldLabel,
                    FieldName = field.FieldName,
                    FieldType = field.FieldType,
                    AppliesToDocTypeIds = field.AppliesToDocTypeIds,
                    IsAnswerField = field.IsAnswerField,
                    IsFieldValueSearchable = field.IsFieldValueSearchable,
                    IsSupportingField = field.IsSupportingField,
                    SynonymFor = field.SynonymFor
                }).ToList()
            };
            return SemanticSearchDiagnosticsService.RunDiagnostics(diagnosticsRequest, MobilityUtil.CurrentUser);
        }

        [Route("question-history")]
        [HttpGet]
        // Semantic search is what this history accompanies, so its own
        // permission gates access — not the unrelated annotation-editing one
        // it used to borrow.  The query itself stays the user's own.
        [ACEAuthorize((int)UserActionsEnum.ExecuteSemanticSearch)]
        public IHttpActionResult GetQuestionHistory(Guid docId)
        {
            var page = SemanticSearchQuestionHistoryService.GetPage(MobilityUtil.CurrentUser, docId);
            if (page == null)
                throw new HttpResponseException(Request.CreateErrorResponse(HttpStatusCode.Forbidden, "Question history is not available for this document."));
            return Ok(page);
        }

        [Route("question-history/continue")]
        [HttpPost]
        [ACEAuthorize((int)UserActionsEnum.ExecuteSemanticSearch)]
        public IHttpActionResult ContinueQuestionHistory(SearchQuestionHistoryToken token)
        {
            var page = SemanticSearchQuestionHistoryService.GetPage(MobilityUtil.CurrentUser, token);
            if (page == null)
                throw new HttpResponseException(Request.CreateErrorResponse(HttpStatusCode.Forbidden, "Question history is not available."));
            return Ok(page);
        }
    }
}
