/*
 * Pins down the search core's query policies by example: routing between lexical, hybrid and
 * field-only search, reshaping text for the full-text engine, parsing field clauses, choosing and
 * checking anchors, matching titles and OCR-read identifiers, paging a frozen order, merging
 * candidate groups and bounding work by a time budget. Each test calls static members or one small
 * budget object and shares no state with the others, so the tests can run in any order.
 */
using System;
using System.Linq;
using Dravobex.ContentCentral.SemanticSearch.Core;
using Xunit;

namespace Dravobex.ContentCentral.SemanticSearch.Core.Tests
{
    public class QueryRouterTests
    {
        /// <summary>
        /// Whitespace-only text counts as empty, so the route is FieldOnly either way and only the
        /// reason code tells "fields" from "empty". A trailing question mark counts as syntax on a
        /// lone word but not at the end of a sentence.
        /// </summary>
        [Theory]
        [InlineData("invoices from acme last spring", false, false, SearchRoute.Hybrid, "natural_language")]
        [InlineData("what is due?", false, false, SearchRoute.Hybrid, "natural_language")]
        [InlineData("INV-2024-0042", false, true, SearchRoute.Hybrid, "identifier_with_fields")]
        [InlineData("invoice AND paid", false, false, SearchRoute.LexicalOnly, "explicit_syntax")]
        [InlineData("report?", false, false, SearchRoute.LexicalOnly, "explicit_syntax")]
        [InlineData("inv*", false, false, SearchRoute.LexicalOnly, "explicit_syntax")]
        [InlineData("annual report", true, false, SearchRoute.LexicalOnly, "exact_phrase")]
        [InlineData("  \t ", false, true, SearchRoute.FieldOnly, "fields")]
        [InlineData("", false, false, SearchRoute.FieldOnly, "empty")]
        public void Decide_routes_by_syntax(string query, bool exactPhrase, bool hasFields, SearchRoute route, string reason)
        {
            var decision = QueryRouter.Decide(query, exactPhrase, hasFields);
            Assert.Equal(route, decision.Route);
            Assert.Equal(reason, decision.ReasonCode);
        }
    }

    public class DtSearchQueryPolicyTests
    {
        [Fact]
        public void Prepare_shapes_text_for_dtsearch()
        {
            // Blank text becomes the fixed term xlastword. A phone number widens to an or-group of
            // its written, spaced-digit and bare-digit forms.
            Assert.Equal("xlastword", DtSearchQueryPolicy.Prepare("   ", false));
            Assert.Equal("(\"+1 (555) 123-4567\" or \"1 555 123 4567\" or \"15551234567\")",
                DtSearchQueryPolicy.Prepare("+1 (555) 123-4567", false));
            // A hyphenated word comes back quoted. A minus before its own word and boolean
            // operators pass through unchanged, and the exact-phrase flag quotes the whole text.
            Assert.Equal("\"north-east\"", DtSearchQueryPolicy.Prepare("north-east", false));
            Assert.Equal("report -secret", DtSearchQueryPolicy.Prepare("report -secret", false));
            Assert.Equal("invoice AND paid", DtSearchQueryPolicy.Prepare("invoice AND paid", false));
            Assert.Equal("\"annual report\"", DtSearchQueryPolicy.Prepare("annual report", true));
        }

        [Fact]
        public void Prepare_is_idempotent_and_widens_guids()
        {
            // A GUID widens to its hyphenated and bare forms even as an exact phrase. Preparing
            // that result again changes nothing, and neither does preparing text that is already
            // in quotes.
            var id = "0f8fad5b-d9cb-469f-a165-70867728950e";
            var prepared = DtSearchQueryPolicy.Prepare(id, true);
            Assert.Equal("(\"" + id + "\" or \"0f8fad5bd9cb469fa16570867728950e\")", prepared);
            Assert.Equal(prepared, DtSearchQueryPolicy.Prepare(prepared, true));
            Assert.Equal("\"a b\"", DtSearchQueryPolicy.Prepare("\"a b\"", true));
        }

        [Fact]
        public void NormalizeFieldValue_strips_only_clean_outer_quotes()
        {
            // Surrounding whitespace and both doubled outer quotes are removed. A quote inside the
            // value leaves the text as given.
            Assert.Equal("ACME Ltd", DtSearchQueryPolicy.NormalizeFieldValue("  \"\"ACME Ltd\"\" "));
            Assert.Equal("\"a\"b\"", DtSearchQueryPolicy.NormalizeFieldValue("\"a\"b\""));
            Assert.Equal("plain", DtSearchQueryPolicy.NormalizeFieldValue("plain"));
        }
    }

    public class FieldSearchLanguageTests
    {
        private static readonly FieldSearchLanguageField[] Fields =
        {
            new FieldSearchLanguageField { FieldId = "1", DisplayName = "Invoice Number", InternalName = "InvNo", DataType = "text" },
            new FieldSearchLanguageField { FieldId = "2", DisplayName = "Vendor", InternalName = "Vendor", DataType = "text" },
            // Same display name, different data type: "amount" resolves to neither.
            new FieldSearchLanguageField { FieldId = "3", DisplayName = "Amount", InternalName = "AmtText", DataType = "text" },
            new FieldSearchLanguageField { FieldId = "4", DisplayName = "Amount", InternalName = "AmtNum", DataType = "number" },
        };

        [Fact]
        public void Parse_pulls_known_field_clauses_out_of_the_text()
        {
            // Both the canonical display name (invoice-number) and the internal name in any case
            // (invno) reach field 1. Quoted values lose their quotes, clauses keep their order in
            // the text, and only words no clause claimed stay in the residual query.
            var result = FieldSearchLanguage.Parse("paid invoice-number:\"A 12\"  invno:B7 vendor:acme", Fields);
            Assert.Equal("paid", result.ResidualQuery);
            Assert.Equal(new[] { "1:A 12", "1:B7", "2:acme" }, result.Clauses.Select(c => c.FieldId + ":" + c.Value));
            Assert.Equal("invoice-number", result.Clauses[0].CanonicalName);
        }

        [Fact]
        public void Parse_leaves_unknown_ambiguous_quoted_and_disabled_tokens_as_text()
        {
            // No clause comes from an ambiguous name, an unknown name, a token inside a quoted
            // phrase, or an empty quoted value.
            Assert.Empty(FieldSearchLanguage.Parse("amount:5 color:red \"vendor:acme\" vendor:\"\"", Fields).Clauses);
            // The third argument turns clause parsing off, yet the residual text still has its
            // runs of whitespace collapsed to one space.
            var disabled = FieldSearchLanguage.Parse("vendor:acme   x", Fields, false);
            Assert.Empty(disabled.Clauses);
            Assert.Equal("vendor:acme x", disabled.ResidualQuery);
        }

        [Fact]
        public void Names_and_values_round_trip()
        {
            // Canonical names lose accents and punctuation, are lower-cased and are joined by
            // single hyphens. An encoded value holding quotes and a backslash parses back exactly.
            Assert.Equal("cafe-name-2", FieldSearchLanguage.CanonicalizeFieldName("Café  Name (2)"));
            var encoded = FieldSearchLanguage.EncodeValue("say \"hi\" \\ there");
            var clause = FieldSearchLanguage.Parse("vendor:" + encoded, Fields).Clauses.Single();
            Assert.Equal("say \"hi\" \\ there", clause.Value);
        }
    }

    public class SemanticQueryAnchorPolicyTests
    {
        [Fact]
        public void ExtractRequiredAnchors_keeps_explicit_anchors_in_order()
        {
            // Quoted phrases, a word with its number (spacing collapsed to one space) and
            // hyphenated codes count as anchors, returned in the order they appear. A plain
            // sentence has none.
            Assert.Equal(new[] { "annual report", "ISO 9001", "AB-123" },
                SemanticQueryAnchorPolicy.ExtractRequiredAnchors("\"annual report\" for ISO  9001 part AB-123"));
            Assert.Empty(SemanticQueryAnchorPolicy.ExtractRequiredAnchors("contracts signed last year"));
        }

        [Fact]
        public void Legacy_full_text_search_runs_for_anchors_single_terms_and_file_names()
        {
            // The search is expected for a query with an anchor, a single word, or a file name
            // with an extension. It is not expected for a plain sentence, or for dots that sit in
            // a decimal or an abbreviation.
            Assert.True(SemanticQueryAnchorPolicy.ShouldRunLegacyFullTextCandidateSearch("AB-123 renewal"));
            Assert.True(SemanticQueryAnchorPolicy.ShouldRunLegacyFullTextCandidateSearch("invoices"));
            Assert.True(SemanticQueryAnchorPolicy.ShouldRunLegacyFullTextCandidateSearch("the budget.xlsx from finance"));
            Assert.False(SemanticQueryAnchorPolicy.ShouldRunLegacyFullTextCandidateSearch("contracts signed last year"));
            Assert.False(SemanticQueryAnchorPolicy.ShouldRunLegacyFullTextCandidateSearch("pi is 3.14 e.g. roughly"));
        }

        [Fact]
        public void Corroboration_needs_an_anchor_in_the_evidence()
        {
            // Only the evidence holding ISO 9001, here split by a tab, corroborates; ISO 14001
            // does not. A query without anchors counts as corroborated even when the evidence is
            // null.
            var ok = Guid.NewGuid();
            var evidence = new System.Collections.Generic.Dictionary<Guid, System.Collections.Generic.IReadOnlyCollection<string>>
            {
                [ok] = new[] { "Certified to ISO\t9001 in 2020" },
                [Guid.NewGuid()] = new[] { "ISO 14001 only" },
            };
            Assert.Equal(new[] { ok }, SemanticQueryAnchorPolicy.FindCorroboratedDocumentIds("ISO 9001 audits", evidence));
            Assert.True(SemanticQueryAnchorPolicy.IsCorroborated("no anchors here", null));
        }
    }

    public class DocumentTitleMatchPolicyTests
    {
        [Fact]
        public void IsMatch_accepts_exact_or_word_prefix_titles()
        {
            // Case, surrounding quotes and the extension are ignored, and either title may match
            // while the other is null. INV-12345 fails because the prefix runs on into a digit,
            // and a blank query matches nothing.
            Assert.True(DocumentTitleMatchPolicy.IsMatch("INV-1234", "inv-1234.pdf", null));
            Assert.True(DocumentTitleMatchPolicy.IsMatch("\"inv-1234\"", null, "INV-1234 signed.pdf"));
            Assert.False(DocumentTitleMatchPolicy.IsMatch("INV-1234", "INV-12345.pdf", "scan.tif"));
            Assert.False(DocumentTitleMatchPolicy.IsMatch(" ", "anything.pdf", null));
        }
    }

    public class OcrIdentifierMatchPolicyTests
    {
        [Fact]
        public void FindBestMatch_tolerates_one_ocr_error_and_split_digits()
        {
            // Spaces between digit groups still give distance 0 and report the text as written.
            // One misread character gives distance 1, and two give no match. NormalizeQuery
            // upper-cases its input, yet returns null for AB-1234567.
            var exact = OcrIdentifierMatchPolicy.FindBestMatch("4111-2222-3333", new[] { "Card 4111 2222 3333 expires" });
            Assert.Equal(0, exact.EditDistance);
            Assert.Equal("4111 2222 3333", exact.Original);
            var misread = OcrIdentifierMatchPolicy.FindBestMatch("411122223333", new[] { "Card 41112222B333" });
            Assert.Equal(1, misread.EditDistance);
            Assert.Null(OcrIdentifierMatchPolicy.FindBestMatch("411122223333", new[] { "Card 4111 2299 3333" }));
            Assert.Null(OcrIdentifierMatchPolicy.NormalizeQuery("AB-1234567"));
            Assert.Equal("AB1234567", OcrIdentifierMatchPolicy.NormalizeQuery("ab1234567"));
        }

        [Fact]
        public void FindIndexedMatch_rebuilds_adjacent_hit_words()
        {
            // The words at hit positions 7 and 8 are adjacent, so they are joined to rebuild the
            // query. The entry that is not valid markup is skipped.
            var match = OcrIdentifierMatchPolicy.FindIndexedMatch("12345678",
                new[] { "word=\"1234\" hits=\"7\"", "word=\"5678\" hits=\"8\"", "not xml <" });
            Assert.Equal("1234 5678", match.Original);
        }

        [Fact]
        public void BuildCandidatePlan_anchors_split_alternatives_on_the_rarest_term()
        {
            // The lookup gives document counts of 3 for the whole term, 1 for 123 and 9 for 4567.
            // The request allows either the whole term or both halves within two words of each
            // other, while the filter uses only the rarer half, 123.
            var plan = OcrIdentifierMatchPolicy.BuildCandidatePlan("1234567",
                term => term == "1234567" ? 3 : term == "123" ? 1 : term == "4567" ? 9 : (long?)0);
            Assert.Equal("(\"1234567\" or ((\"123\" w/2 \"4567\")))", plan.Request);
            Assert.Equal("(\"1234567\" or \"123\")", plan.FilterRequest);
        }
    }

    public class FrozenAuthorizedPageTests
    {
        [Fact]
        public void Create_pages_the_frozen_order_and_shows_only_authorized_ranks()
        {
            // Paging comes before authorization. Without the empty GUID and the repeated ids[1],
            // page 1 of size 2 is ids[2] and ids[3], and only ids[3] of those is authorized.
            // TotalCount counts the three authorized ids, and HasMore holds because ids[4] follows
            // the page.
            var ids = Enumerable.Range(0, 5).Select(_ => Guid.NewGuid()).ToArray();
            var order = new[] { ids[0], ids[1], Guid.Empty, ids[1], ids[2], ids[3], ids[4] };
            var authorized = new[] { ids[4], ids[0], ids[3] }.Select((id, i) => new FusedRank<Guid>(id, 1.0 / (i + 1)));
            var page = FrozenAuthorizedPage.Create(order, authorized, 1, 2);
            Assert.Equal(new[] { ids[3] }, page.Ranks.Select(r => r.Key));
            Assert.Equal(3, page.TotalCount);
            Assert.True(page.HasMore);
            Assert.Throws<ArgumentOutOfRangeException>(() => FrozenAuthorizedPage.Create(order, authorized, 0, 0));
        }
    }

    public class FieldSearchSuggestionCandidatePolicyTests
    {
        [Fact]
        public void MergeRankedDocumentIds_gives_each_group_a_fair_share_first()
        {
            // With five slots and two groups of four, each group first gets two ids in its own
            // order. The last slot then comes from the first group.
            var a = Enumerable.Range(0, 4).Select(_ => Guid.NewGuid()).ToArray();
            var b = Enumerable.Range(0, 4).Select(_ => Guid.NewGuid()).ToArray();
            Assert.Equal(new[] { a[0], a[1], b[0], b[1], a[2] },
                FieldSearchSuggestionCandidatePolicy.MergeRankedDocumentIds(5, a, b));
        }
    }

    public class SearchWorkBudgetTests
    {
        [Fact]
        public void Stage_is_bounded_by_its_parent_and_rounds_timeouts_up()
        {
            // 2.9 seconds rounds up to 3 while the test takes less than 0.9 seconds to get there.
            using (var budget = new SearchWorkBudget(TimeSpan.FromSeconds(2.9), System.Threading.CancellationToken.None))
            using (var stage = budget.CreateStage(TimeSpan.FromMinutes(1)))
            {
                // The stage asked for one minute is capped by the parent's 2.9 seconds.
                Assert.True(stage.Remaining <= TimeSpan.FromSeconds(2.9));
                Assert.Equal(3, budget.GetTimeoutSeconds());
            }
            // A zero budget is refused when the budget is constructed.
            Assert.Throws<ArgumentOutOfRangeException>(() => new SearchWorkBudget(TimeSpan.Zero, System.Threading.CancellationToken.None));
        }
    }
}
