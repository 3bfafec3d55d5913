/*
 * Keeps a cached copy of the document type fields that conflict between local and global
 * definitions for the migration, and returns them as a dictionary keyed by field Id, filtered by
 * kind. Each read first calls the base class's keyed, time-limited refresh, which may run LoadData
 * to replace the static array. The cache key can also be removed to drop the entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using System.Threading.Tasks;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.NucleusOne
{
    internal abstract class CCFieldsManager : N1CacheManagerBase
    {
        [Flags]
        public enum ReturnedFieldType
        {
            Local  = 0b01,
            Global = 0b10,
            Both   = Local | Global
        }
    
        private const string CCConflictingLocalAndGlobalDTFsCacheKey = "{93D1032C-8204-4DFA-96A7-BB75676BBC2B}";
        private const int CCConflictingLocalAndGlobalDTFsCacheDurationMinutes = 60;
        private static DocTypeField[] _ccConflictingLocalAndGlobalDTFsCache;

        public static async Task<Dictionary<Guid, DocTypeField>> GetConflictingLocalAndGlobalDTFsIndexedById (ReturnedFieldType returnedFieldTypes)
        {
            await EnsureConflictingLocalAndGlobalDTFsCacheIsCurrent ();

            IEnumerable<DocTypeField> docTypeFieldsFilteredByType = _ccConflictingLocalAndGlobalDTFsCache;

            // Both, or any other value such as 0, matches no case and returns every cached field.
            switch (returnedFieldTypes)
            {
                case ReturnedFieldType.Local:
                    // Local fields carry a DocTypeId; global fields have a null one.
                    docTypeFieldsFilteredByType = docTypeFieldsFilteredByType.Where (x => x.DocTypeId != null);
                    break;
                case ReturnedFieldType.Global:
                    docTypeFieldsFilteredByType = docTypeFieldsFilteredByType.Where (x => x.DocTypeId == null);
                    break;
            }

            // ToDictionary throws if two fields share an Id, and Id.Value throws when Id is null.
            return docTypeFieldsFilteredByType.ToDictionary (x => x.Id.Value);
        }

        private static async Task EnsureConflictingLocalAndGlobalDTFsCacheIsCurrent ()
        {
            async Task LoadData ()
            {
                var returnedDTFs = new DocTypeFieldCollection ();
                returnedDTFs.LoadConflictingLocalAndGlobalFieldDefinitionsForN1Migration ();

                _ccConflictingLocalAndGlobalDTFsCache = returnedDTFs.ToArray ();

                // The load is synchronous; this await only gives the local function its async Task
                // signature.
                await Task.CompletedTask;
            }

            await EnsureCacheIsCurrentInternal (CCConflictingLocalAndGlobalDTFsCacheKey,
                CCConflictingLocalAndGlobalDTFsCacheDurationMinutes,
                LoadData, false);
        }

        public static void InvalidateConflictingLocalAndGlobalDTFsCache ()
        {
            // Only the cache entry is removed; the static array keeps its old contents until the
            // next reload replaces it.
            GetMemoryCache ().Remove (CCConflictingLocalAndGlobalDTFsCacheKey);
        }
    }
}
