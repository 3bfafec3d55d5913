/*
 * Runs catalog commands through CatalogService.DoOnDemandUpdate against a search index in a
 * temporary folder, and checks the index counts and the service's console log. Each test gets a
 * fresh instance. The constructor creates the folder, sends the log to a StringWriter and builds
 * the Catalog from a hand-made row, and Dispose deletes the folder. IndexDocuments builds the
 * index from the docs folder, Queued fills a ServiceCommand through one of its Set...Atomic
 * methods, and the service is then handed that command together with the catalog.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.SearchEngine;
using dtSearch.Engine;
using Xunit;

namespace Dravobex.ContentCentral.CatalogService.Tests
{
    /// <summary>
    /// Catalog commands as the queue hands them to the service, run on a temporary index; the commands whose
    /// documents come from the database stop there.
    /// </summary>
    public class CatalogCommandTests : IDisposable
    {
        /// <summary>
        /// The GUID in the folder name stops test instances from sharing an index.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "cc-catalogsvc-" + Guid.NewGuid().ToString("N"));
        private readonly StringWriter log = new StringWriter();
        private readonly CatalogService service = new CatalogService();
        private readonly Catalog catalog;

        public CatalogCommandTests()
        {
            Directory.CreateDirectory(Documents);
            service.ConsoleOutput = log;
            // The catalog row as the service loads it from the database.
            DataTable table = new DataTable();
            table.Columns.Add("Id", typeof(Guid));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("IndexPath", typeof(string));
            catalog = new Catalog(table.Rows.Add(Guid.NewGuid(), "Invoices", Path.Combine(root, "index")));
        }

        private string Documents { get { return Path.Combine(root, "docs"); } }

        public void Dispose()
        {
            // Errors from deleting are swallowed so that cleanup cannot turn a finished test into
            // a failure.
            try { Directory.Delete(root, true); } catch { }
        }

        private string Write(string name, string text)
        {
            string path = Path.Combine(Documents, name);
            File.WriteAllText(path, text);
            return path;
        }

        private void IndexDocuments()
        {
            StringCollection folders = new StringCollection();
            folders.Add(Documents);
            // Execute must report success; otherwise every later count would be read from a bad
            // index.
            Assert.True(new Engine().GetCatalogJob(true, false, false, false, false, catalog.IndexPath, folders, null, null).Execute());
        }

        private ServiceCommand Queued(Action<ServiceCommand> set)
        {
            ServiceCommand sc = new ServiceCommand();
            set(sc);
            return sc;
        }

        [Fact]
        public void RemoveListedTakesOnlyTheListedDocumentsOutOfTheIndex()
        {
            string moved = Write("moved.txt", "invoice moved to another catalog");
            Write("kept.txt", "invoice kept");
            IndexDocuments();

            ServiceCommand sc = Queued(c => c.SetCatalogCommandRemoveListedAtomic(catalog.Id.Value, new List<string> { moved }));
            Assert.True(service.DoOnDemandUpdate(sc, catalog));

            // The file itself stays on disk; only its index entry is taken out, leaving 1 of the 2
            // documents.
            Assert.True(File.Exists(moved));
            Assert.Equal(1, new Engine().GetCatalogInfo(catalog.IndexPath).DocCount);
            Assert.Contains("Finished the RemoveListed update of catalog Invoices.", log.ToString());
        }

        [Fact]
        public void CompressMergesAwayRemovedDocumentsAndVerifyPassesTheResult()
        {
            string old = Write("old.txt", "old invoice");
            Write("new.txt", "new invoice");
            IndexDocuments();
            Assert.True(service.DoOnDemandUpdate(Queued(c => c.SetCatalogCommandRemoveListedAtomic(catalog.Id.Value, new List<string> { old })), catalog));
            // After the removal, the entry still counts as obsolete: 2 indexed, 1 removed, 1
            // obsolete.
            Assert.Equal(1, new Engine().GetCatalogInfo(catalog.IndexPath).ObsoleteCount);

            // Compress runs before Verify. Afterwards the index holds 1 document and 0 obsolete
            // ones.
            Assert.True(service.DoOnDemandUpdate(Queued(c => c.SetCatalogCommandCompressAtomic(catalog.Id.Value)), catalog));
            Assert.True(service.DoOnDemandUpdate(Queued(c => c.SetCatalogCommandVerifyAtomic(catalog.Id.Value)), catalog));

            IndexInfo info = new Engine().GetCatalogInfo(catalog.IndexPath);
            Assert.Equal(1, info.DocCount);
            Assert.Equal(0, info.ObsoleteCount);
            Assert.Contains("Finished the Verify update of catalog Invoices.", log.ToString());
        }

        [Fact]
        public void AJobOnAMissingIndexIsReportedUnfinishedAndTheCommandIsDone()
        {
            // No index was built in this test, yet the call still returns true. The log reports
            // that the job did not finish, and Verify does not create the index.
            Assert.True(service.DoOnDemandUpdate(Queued(c => c.SetCatalogCommandVerifyAtomic(catalog.Id.Value)), catalog));

            Assert.Contains("The Verify update of catalog Invoices did not finish", log.ToString());
            Assert.False(new Engine().DoesCatalogExist(catalog.IndexPath));
        }

        [Fact]
        public void UpdatesThatReadTheDatabaseStopThereAndStayQueued()
        {
            Guid version = Guid.NewGuid();
            // These two commands read the database, which this test does not provide, so both
            // throw and nothing is logged as finished.
            Assert.ThrowsAny<Exception>(() => service.DoOnDemandUpdate(Queued(c => c.SetCatalogCommandAddAndUpdateListedAtomic(catalog.Id.Value, new List<Guid> { version }, true)), catalog));
            Assert.ThrowsAny<Exception>(() => service.DoOnDemandUpdate(Queued(c => c.SetCatalogCommandUpdateModifiedAtomic(catalog.Id.Value)), catalog));
            Assert.DoesNotContain("Finished", log.ToString());
        }
    }
}
