/*
 * Exercises the search Engine on real dtSearch indexes built in temporary catalogs. Each test
 * writes files into a TempCatalog, runs a catalog job from Engine.GetCatalogJob to build or change
 * the index, and then checks the result through catalog info, a SearchJob, a filter or a term
 * lookup. The tests also cover the static boolean-query check, cleanup of converter output, and
 * argument checks on listed reindex jobs. The five flags passed to GetCatalogJob choose create,
 * update, compress or clear, as each test's combination shows.
 */
using System;
using System.IO;
using System.Threading;
using Dravobex.ContentCentral.SearchEngine;
using dtSearch.Engine;
using Xunit;
using static Dravobex.ContentCentral.SearchEngine.Tests.TempCatalog;

namespace Dravobex.ContentCentral.SearchEngine.Tests
{
    public class EngineTests
    {
        [Fact]
        public void FolderCatalogJobIndexesTheIncludedFilesAndASearchFindsThem()
        {
            // Disposing the TempCatalog at the end of the block removes its files and index.
            using (TempCatalog catalog = new TempCatalog())
            {
                string invoice = catalog.Write("invoice.txt", "Invoice 4711 for Contoso hardware");
                catalog.Write("memo.log", "Meeting memo about the picnic");
                // skip.txt matches the *.txt include but also the skip.* exclude. Only invoice.txt
                // and memo.log are indexed, giving a DocCount of 2.
                catalog.Write("skip.txt", "Invoice copy that the exclude filter leaves out");
                Engine engine = new Engine();
                Assert.False(engine.DoesCatalogExist(catalog.Index));

                IndexJob job = engine.GetCatalogJob(true, false, false, false, false, catalog.Index,
                    List(catalog.Documents), List("*.txt", "*.log"), List("skip.*"));
                // No index existed yet, so the job creates one.
                Assert.True(job.ActionCreate);
                Assert.True(job.Execute());

                Assert.True(engine.DoesCatalogExist(catalog.Index));
                Assert.Equal(2, engine.GetCatalogInfo(catalog.Index).DocCount);
                using (SearchJob search = engine.GetSearchJob())
                {
                    search.IndexesToSearch = List(catalog.Index);
                    search.Request = "invoice";
                    Assert.True(search.Execute());
                    // "invoice" finds only invoice.txt. The excluded skip.txt also holds "Invoice"
                    // but was never indexed.
                    Assert.Equal(1, search.Results.Count);
                    search.Results.GetNthDoc(0);
                    Assert.Equal(invoice, search.Results.CurrentItem.Filename);
                }
            }
        }

        [Fact]
        public void UpdatesKeepTheIndexRemoveDeletedFilesCompressAndClearStartsOver()
        {
            using (TempCatalog catalog = new TempCatalog())
            {
                string first = catalog.Write("a.txt", "alpha");
                catalog.Write("b.txt", "beta");
                Engine engine = new Engine();
                Assert.True(engine.GetCatalogJob(true, false, false, false, false, catalog.Index, List(catalog.Documents), null, null).Execute());

                File.Delete(first);
                catalog.Write("c.txt", "gamma");
                // After a.txt is deleted and c.txt added, this flag set updates the existing index
                // instead of creating a new one.
                IndexJob update = engine.GetCatalogJob(true, false, false, true, false, catalog.Index, List(catalog.Documents), null, null);
                Assert.False(update.ActionCreate);
                Assert.True(update.Execute());
                IndexInfo updated = engine.GetCatalogInfo(catalog.Index);
                // Two live documents remain, b.txt and c.txt, and the deleted a.txt stays in the
                // index as one obsolete entry.
                Assert.Equal(2, updated.DocCount);
                Assert.Equal(1, updated.ObsoleteCount);

                // The compress flag set drops obsolete entries, bringing the count back to 0.
                Assert.True(engine.GetCatalogJob(false, false, true, false, true, catalog.Index, null, null, null).Execute());
                Assert.Equal(0, engine.GetCatalogInfo(catalog.Index).ObsoleteCount);

                // The clear flag set recreates the index, so it still exists but holds no
                // documents.
                IndexJob clear = engine.GetCatalogJob(false, true, false, false, false, catalog.Index, null, null, null);
                Assert.True(clear.ActionCreate);
                Assert.True(clear.Execute());
                Assert.True(engine.DoesCatalogExist(catalog.Index));
                Assert.Equal(0, engine.GetCatalogInfo(catalog.Index).DocCount);
            }
        }

        [Fact]
        public void IdentifierFilterLimitsALaterSearchAndFailsOnBadRequestsOrMissingIndexes()
        {
            using (TempCatalog catalog = new TempCatalog())
            {
                string red = catalog.Write("order1.txt", "order one red");
                catalog.Write("order2.txt", "order two blue");
                catalog.Write("note.txt", "note red");
                Engine engine = new Engine();
                engine.GetCatalogJob(true, false, false, false, false, catalog.Index, List(catalog.Documents), null, null).Execute();

                using (SearchFilter filter = IdentifierSearchFilter.Create(List(catalog.Index), "order"))
                using (SearchJob search = engine.GetSearchJob())
                {
                    search.IndexesToSearch = List(catalog.Index);
                    search.Request = "red";
                    // The filter built for "order" restricts the search to order1.txt and
                    // order2.txt. note.txt also contains "red" but is excluded, leaving only
                    // order1.txt.
                    search.SetFilter(filter);
                    Assert.True(search.Execute());
                    Assert.Equal(1, search.Results.Count);
                    search.Results.GetNthDoc(0);
                    Assert.Equal(red, search.Results.CurrentItem.Filename);
                }

                // Creating the filter fails for an empty identifier, for 0 as the numeric
                // argument, for an unbalanced parenthesis in the request, and for an index folder
                // that does not exist.
                Assert.Throws<ArgumentException>(() => IdentifierSearchFilter.Create(List(catalog.Index), ""));
                Assert.Throws<ArgumentOutOfRangeException>(() => IdentifierSearchFilter.Create(List(catalog.Index), "order", job => { }, 0, CancellationToken.None));
                Assert.Throws<InvalidOperationException>(() => IdentifierSearchFilter.Create(List(catalog.Index), "order )"));
                Assert.Throws<InvalidOperationException>(() => IdentifierSearchFilter.Create(List(Path.Combine(catalog.Root, "none")), "order"));
            }
        }

        [Fact]
        public void TermLookupSumsOccurrencesOverIndexesAndTurnsUncertainWhenAnIndexIsMissing()
        {
            using (TempCatalog one = new TempCatalog())
            using (TempCatalog two = new TempCatalog())
            {
                one.Write("fruit.txt", "apple apple pear");
                two.Write("fruit.txt", "apple");
                Engine engine = new Engine();
                engine.GetCatalogJob(true, false, false, false, false, one.Index, List(one.Documents), null, null).Execute();
                engine.GetCatalogJob(true, false, false, false, false, two.Index, List(two.Documents), null, null).Execute();

                // one.Index is listed twice, yet "apple" counts 3 (2 from one, 1 from two), so a
                // repeated index is counted only once.
                using (IndexedTermLookup lookup = new IndexedTermLookup(new[] { one.Index, two.Index, one.Index }))
                {
                    Assert.Equal(3, lookup.GetOccurrenceCount("apple"));
                    // Lookups ignore case, so "PEAR" matches "pear". A wildcard term is rejected
                    // rather than expanded.
                    Assert.True(lookup.Contains("PEAR"));
                    Assert.False(lookup.Contains("plum"));
                    Assert.Throws<ArgumentException>(() => lookup.GetOccurrenceCount("app*"));
                }
                using (IndexedTermLookup lookup = new IndexedTermLookup(new[] { one.Index, Path.Combine(one.Root, "none") }))
                {
                    // With one index missing, the count is unknown and comes back null. Contains
                    // answers true even for a word no index holds.
                    Assert.Null(lookup.GetOccurrenceCount("apple"));
                    Assert.True(lookup.Contains("plum"));
                }
            }
        }

        [Theory]
        [InlineData("invoice and contoso", true)]
        [InlineData("invoice OR contoso", true)]
        [InlineData("(invoice)", true)]
        [InlineData("invoice w/5 contoso", true)]
        [InlineData("\"black and white\" print", false)]
        [InlineData("orange android", false)]
        [InlineData("invoice", false)]
        public void BooleanSearchIsToldByOperatorsOutsideQuotes(string request, bool expected)
        {
            // A request counts as boolean when and, OR, w/5 or parentheses appear as operators
            // outside quotes. "and" inside a quoted phrase and "or"/"and" inside words like orange
            // and android do not count.
            Assert.Equal(expected, Engine.IsBooleanSearch(request));
        }

        [Fact]
        public void ConverterOutputLosesTheServerFolderOrTheWholeFileLabel()
        {
            using (TempCatalog catalog = new TempCatalog())
            {
                string path = catalog.Write("scan.txt", "Scanned text");
                Engine engine = new Engine();
                // The extra text passed with the file shows up in the converter's output next to
                // the file's own text.
                FileConverter converter = engine.GetFileConverter(path, "Customer\tContoso\t");
                Assert.True(converter.Execute());
                string output = converter.OutputString;
                Assert.Contains("Scanned text", output);
                Assert.Contains("Contoso", output);

                // With false, the output keeps a trailing "Filename: scan.txt" label holding only
                // the file name. With true, the label is dropped so the text starts with the
                // file's content. Input without a label comes back unchanged.
                string withName = engine.RemoveServerPathInfoFromFileConverterOutput(Guid.NewGuid(), output, path, false);
                Assert.EndsWith("Filename: scan.txt", withName);
                string withoutLabel = engine.RemoveServerPathInfoFromFileConverterOutput(Guid.NewGuid(), output, path, true);
                Assert.DoesNotContain("Filename:", withoutLabel);
                Assert.StartsWith("Scanned text", withoutLabel);
                Assert.Equal("no label", engine.RemoveServerPathInfoFromFileConverterOutput(Guid.NewGuid(), "no label", path, true));
            }
        }

        [Fact]
        public void ListedReindexRefusesAMissingCatalogIndexPathOrVersionBeforeReachingTheDatabase()
        {
            Engine engine = new Engine();
            Guid catalogId = Guid.NewGuid();
            Guid version = Guid.NewGuid();
            string index = Path.Combine(Path.GetTempPath(), "cc-search-none");
            // Each call breaks one argument: an empty catalog id, a blank index path, a null
            // version list, an empty list, or a list containing Guid.Empty. Every one must be
            // rejected with an argument exception.
            Assert.Throws<ArgumentException>(() => engine.GetListedReindexJob(Guid.Empty, index, new[] { version }));
            Assert.Throws<ArgumentException>(() => engine.GetListedReindexJob(catalogId, " ", new[] { version }));
            Assert.Throws<ArgumentNullException>(() => engine.GetListedReindexJob(catalogId, index, null));
            Assert.Throws<ArgumentException>(() => engine.GetListedReindexJob(catalogId, index, new Guid[0]));
            Assert.Throws<ArgumentException>(() => engine.GetListedReindexJob(catalogId, index, new[] { version, Guid.Empty }));
        }
    }
}
