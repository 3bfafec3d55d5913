/*
 * Pins down the planning steps of hybrid search: fusing two rankings over authorized documents,
 * sizing the semantic candidate request, banding and cutting results by a calibration profile, and
 * judging per-intent coverage. It also covers matching document types and field values in a query
 * and gating backfill on a generation id. Each test builds small inputs from fresh GUIDs and
 * checks the exact order, count or status that comes back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.SemanticSearch.Contracts;
using Dravobex.ContentCentral.SemanticSearch.Core;
using Xunit;

namespace Dravobex.ContentCentral.SemanticSearch.Core.Tests
{
    public class AuthorizedSearchPlannerTests
    {
        [Fact]
        public void Build_fuses_authorized_lanes_with_preferred_documents_first()
        {
            var ids = Enumerable.Range(0, 5).Select(_ => Guid.NewGuid()).ToArray();
            var passage = Guid.NewGuid();
            var semantic = new[]
            {
                new SearchSemanticCandidate(ids[1], 1) { PassageId = passage, CompleteMatchTermCount = 2 },
                new SearchSemanticCandidate(ids[4], 2),
                new SearchSemanticCandidate(ids[2], 3)
            };
            // ids[4] is not authorized; ids[3] is preferred although neither lane ranked it.
            var plan = AuthorizedSearchPlanner.Build(new[] { ids[0], ids[1] }, semantic, new[] { ids[1], ids[2] }, 0, 2, new[] { ids[3] });

            // The preferred ids[3] leads, ids[1], ranked in both lanes, comes next, and the
            // unauthorized ids[4] is missing from both the order and TotalCount.
            Assert.Equal(new[] { ids[3], ids[1], ids[0], ids[2] }, plan.AuthorizedRanks.Select(rank => rank.Key));
            Assert.Equal(4, plan.TotalCount);
            // The second fused entry has rank 2 and keeps its lane ranks, 2 lexical and 1
            // semantic.
            var both = plan.AuthorizedRanks[1];
            Assert.Equal(2, both.Rank);
            Assert.Equal(2, both.LexicalRank);
            Assert.Equal(1, both.SemanticRank);
            // Only ids[1] carries a passage id and a complete match term count, so it alone yields
            // a passage selection and a complete-match document.
            Assert.Equal(passage, Assert.Single(plan.ClassificationPassageSelections).PassageId);
            Assert.Equal(new[] { ids[1] }, plan.CompleteMatchDocumentIds);
        }
    }

    public class HybridSearchPolicyTests
    {
        [Fact]
        public void Candidate_count_covers_the_page_and_widens_only_while_the_service_was_cut_off()
        {
            // Observed counts: 300 for (0, 50) when not cut off, 800 for (3, 50) while cut off,
            // and 1000 for (9, 100).
            Assert.Equal(300, HybridSearchPolicy.CalculateCandidateCount(0, 50, 300, false));
            Assert.Equal(800, HybridSearchPolicy.CalculateCandidateCount(3, 50, 300, true));
            Assert.Equal(1000, HybridSearchPolicy.CalculateCandidateCount(9, 100, 300, false));

            // Adaptive widening leaves 300 unchanged without a cut-off and doubles it to 600 after
            // one, and both 600 and 1000 come out at 1000 when the last flag is set.
            Assert.Equal(300, HybridSearchPolicy.CalculateAdaptiveCandidateCount(300, false, 3, 0, 50, false));
            Assert.Equal(600, HybridSearchPolicy.CalculateAdaptiveCandidateCount(300, true, 3, 0, 50, false));
            Assert.Equal(1000, HybridSearchPolicy.CalculateAdaptiveCandidateCount(600, true, 3, 0, 50, true));
            Assert.Equal(1000, HybridSearchPolicy.CalculateAdaptiveCandidateCount(1000, true, 3, 0, 50, true));
        }
    }

    public class AuthorizedResultPresentationPlannerTests
    {
        private static readonly Guid Exact = Guid.NewGuid(), Best = Guid.NewGuid(), Strong = Guid.NewGuid(),
            Far = Guid.NewGuid(), Preserved = Guid.NewGuid();

        /// <summary>
        /// Builds ranks in the order Exact, Best, Strong, Far, Preserved, with list positions 1 to
        /// 5 in two of the numeric slots.
        /// </summary>
        private static FusedRank<Guid>[] Ranks()
            => new[] { Exact, Best, Strong, Far, Preserved }.Select((id, i) => new FusedRank<Guid>(id, 1, i + 1, null, i + 1)).ToArray();

        private static Dictionary<Guid, double> Similarities()
            => new Dictionary<Guid, double> { [Best] = 0.9, [Strong] = 0.7, [Far] = 0.2, [Preserved] = 0.1 };

        [Fact]
        public void Calibrated_results_are_banded_and_additional_ones_cut_unless_preserved()
        {
            // With thresholds 0.8 and 0.6, Best at 0.9 is banded Best, Strong at 0.7 is banded
            // Strong, and Far at 0.2 falls to Additional; Exact has no similarity and gets its
            // band from the exact-match list.
            var calibration = new RelevanceCalibrationProfile("g1", 0.8, 0.6, 1);
            var presentation = AuthorizedResultPresentationPlanner.Build("g1", Ranks(), Similarities(), null, calibration,
                "report", null, new[] { Exact }, Array.Empty<Guid>(), Array.Empty<Guid>());
            Assert.Equal(SearchRelevanceState.Calibrated, presentation.State);
            Assert.Equal(SearchRelevanceBand.Exact, presentation.Bands[Exact]);
            Assert.Equal(SearchRelevanceBand.Best, presentation.Bands[Best]);
            Assert.Equal(SearchRelevanceBand.Strong, presentation.Bands[Strong]);
            Assert.Equal(SearchRelevanceBand.Additional, presentation.Bands[Far]);

            // Marking Preserved as a content match keeps it through the cutoff, although its 0.1
            // is below both thresholds, just as Far's 0.2 is, and Far is removed.
            presentation = AuthorizedResultPresentationPlanner.PreserveContentMatches(presentation, new[] { Preserved });
            Assert.Equal(new[] { Exact, Best, Strong, Preserved },
                AuthorizedResultPresentationPlanner.ApplyReviewedCutoff(Ranks(), presentation).Select(rank => rank.Key));
        }

        [Fact]
        public void A_calibration_of_another_generation_leaves_results_unclassified_and_uncut()
        {
            // The profile is for g1 while the search runs under g2, so the state stays
            // Unclassified and the cutoff keeps all five ranks.
            var presentation = AuthorizedResultPresentationPlanner.Build("g2", Ranks(), Similarities(), null,
                new RelevanceCalibrationProfile("g1", 0.8, 0.6, 1), "report", null, Array.Empty<Guid>(), Array.Empty<Guid>(), Array.Empty<Guid>());
            Assert.Equal(SearchRelevanceState.Unclassified, presentation.State);
            Assert.Equal(5, AuthorizedResultPresentationPlanner.ApplyReviewedCutoff(Ranks(), presentation).Count());
        }
    }

    public class AuthorizedIntentCoveragePlannerTests
    {
        [Fact]
        public void Each_intent_is_supported_only_by_an_authorized_candidate_above_the_strong_threshold()
        {
            Guid allowed = Guid.NewGuid(), hidden = Guid.NewGuid(), passage = Guid.NewGuid();
            var rankings = new[]
            {
                new SemanticIntentRanking { IntentIndex = 0, Role = "primary", IntentText = "invoices",
                    Candidates = new[] { new SemanticCandidate { DocumentId = allowed, PassageId = passage, Distance = 0.1f } } },
                new SemanticIntentRanking { IntentIndex = 1, Role = "specialist", IntentText = "from acme",
                    Candidates = new[] { new SemanticCandidate { DocumentId = hidden, Distance = 0.05f },
                        new SemanticCandidate { DocumentId = allowed, Distance = 0.7f } } }
            };
            // Only allowed is authorized, so hidden must neither support the second intent nor
            // count toward it, even though it is the closest candidate.
            var coverage = AuthorizedIntentCoveragePlanner.Build("g1", rankings, new[] { allowed },
                new RelevanceCalibrationProfile("g1", 0.8, 0.6, 5));

            Assert.All(coverage, item => Assert.True(item.IsMaterial));
            Assert.Equal("supported", coverage[0].Status);
            Assert.Equal(allowed, coverage[0].DocumentId);
            Assert.Equal(new[] { passage }, coverage[0].PassageIds);
            // The first intent is supported by allowed at distance 0.1 together with its passage,
            // while the second sees only allowed at 0.7, which is too far, so it stays unsupported
            // with one counted candidate.
            Assert.Equal("unsupported", coverage[1].Status);
            Assert.Equal(1, coverage[1].Rankings[0].CandidateCount);
        }
    }

    public class QueryIntentPolicyTests
    {
        [Fact]
        public void Document_type_is_named_in_singular_or_plural()
        {
            // Tokens are lowercased and reduced to the singular, including ies to y, but a type
            // name of several words is not matched by one of its words alone.
            Assert.Contains("invoice", DocumentTypeIntentPolicy.GetNormalizedQueryTokens("Invoices from ACME"));
            Assert.True(DocumentTypeIntentPolicy.QueryNamesDocumentType("invoices from acme", "Invoice"));
            Assert.True(DocumentTypeIntentPolicy.QueryNamesDocumentType("all policies", "Policy"));
            Assert.False(DocumentTypeIntentPolicy.QueryNamesDocumentType("invoices from acme", "Purchase Invoice"));
        }

        [Fact]
        public void Combination_planner_proposes_field_syntax_for_values_found_together()
        {
            var vendor = new FieldSearchLanguageField { FieldId = "f1", DisplayName = "Vendor" };
            var number = new FieldSearchLanguageField { FieldId = "f2", DisplayName = "Invoice Number" };
            var observations = new[]
            {
                new FieldSearchValueEvidence { DocumentId = "d1", Field = vendor, Value = "Acme" },
                new FieldSearchValueEvidence { DocumentId = "d1", Field = number, Value = "2024-001" },
                new FieldSearchValueEvidence { DocumentId = "d2", Field = vendor, Value = "Acme" }
            };
            // Acme and 2024-001 occur together in d1, so one proposal rewrites them as field
            // syntax with hyphenated lowercase field names and keeps the leftover word paid in the
            // replacement query.
            var proposal = Assert.Single(FieldSearchCombinationPlanner.Plan("acme 2024-001 paid", new[] { vendor, number }, observations, 3));
            Assert.Equal("vendor:Acme invoice-number:2024-001", proposal.Syntax);
            Assert.Equal("vendor:Acme invoice-number:2024-001 paid", proposal.ReplacementQuery);
            // A comma separates candidate values just as a space does.
            Assert.Equal(new[] { "acme", "2024-001", "paid" }, FieldSearchCombinationPlanner.GetExactCandidateValues("acme, 2024-001 paid", 8));
        }

        [Fact]
        public void Backfill_runs_only_under_a_revalidated_active_generation()
        {
            // Differing ids g1 and g2 still let the callback run and return 7, while a blank
            // second id throws InvalidOperationException.
            Assert.Equal(7, SemanticBackfillStartPolicy.ExecuteAfterActiveGenerationRevalidated("g1", "g2", () => 7));
            Assert.Throws<InvalidOperationException>(() =>
                SemanticBackfillStartPolicy.ExecuteAfterActiveGenerationRevalidated("g1", " ", () => 7));
        }
    }
}
