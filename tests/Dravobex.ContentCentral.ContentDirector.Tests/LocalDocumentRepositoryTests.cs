/*
 * Checks that LocalDocumentRepository keeps downloaded documents on disk under its folder. A
 * second instance on the same folder reads them back, Delete removes both the record and the file,
 * and a prepared move carries everything to another folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Dravobex.ContentCentral.ContentDirector.Domain;
using Dravobex.ContentCentral.ContentDirector.Domain.Repositories;
using Xunit;

namespace Dravobex.ContentCentral.ContentDirector.Tests
{
    public class LocalDocumentRepositoryTests
    {
        public LocalDocumentRepositoryTests()
        {
            DirectorHome.Ensure();
        }

        /// <summary>
        /// Returns only a fresh path under the run's root; the folder is not created here.
        /// </summary>
        private static string NewFolder()
        {
            return Path.Combine(DirectorHome.Root, Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// The content is the five bytes of "draft"; the stream is disposed once Add returns, so
        /// Add must have read it by then.
        /// </summary>
        private static LocalDocument AddDraft(LocalDocumentRepository repository, Guid userId, Guid majorId)
        {
            using (var data = new MemoryStream(Encoding.UTF8.GetBytes("draft")))
                return repository.Add("http://cc.example.test", userId, Guid.NewGuid(), majorId, "Quote.docx", data);
        }

        [Fact]
        public void A_downloaded_document_is_read_back_by_a_new_repository_and_deleted_with_its_file()
        {
            string folder = NewFolder();
            Guid userId = Guid.NewGuid(), majorId = Guid.NewGuid();
            LocalDocument added = AddDraft(new LocalDocumentRepository(folder), userId, majorId);

            // This is a new instance on the same folder, so what is read back comes from disk and
            // not from the instance that added it.
            var repository = new LocalDocumentRepository(folder);
            LocalDocument loaded = repository.LoadAll().Single();
            Assert.Equal(added.DocumentId, loaded.DocumentId);
            Assert.Equal("Quote.docx", loaded.ServerDocumentName);
            Assert.Equal("http://cc.example.test", loaded.ServerBaseUrl);
            Assert.Equal("draft", File.ReadAllText(loaded.LocalFilePath));

            // Delete is keyed by user and major id, not by the document id.
            repository.Delete(userId, majorId);
            Assert.Empty(repository.LoadAll());
            Assert.False(File.Exists(loaded.LocalFilePath));
        }

        [Fact]
        public void Moving_the_repository_carries_its_documents_to_the_new_folder()
        {
            string from = NewFolder(), to = NewFolder();
            var repository = new LocalDocumentRepository(from);
            LocalDocument added = AddDraft(repository, Guid.NewGuid(), Guid.NewGuid());

            // The move takes two calls, Prepare and then Move; afterwards the same instance lists
            // the document under the new folder, and the old folder holds neither record nor file.
            repository.PrepareToMoveEntireRepository(to);
            repository.MoveEntireRepository();

            LocalDocument moved = repository.LoadAll().Single();
            Assert.Equal(added.DocumentId, moved.DocumentId);
            Assert.StartsWith(to, moved.LocalFilePath);
            Assert.Equal("draft", File.ReadAllText(moved.LocalFilePath));
            Assert.Empty(new LocalDocumentRepository(from).LoadAll());
            Assert.False(File.Exists(added.LocalFilePath));
        }
    }
}
