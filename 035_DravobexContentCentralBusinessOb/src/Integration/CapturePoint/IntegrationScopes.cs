/*
 * Lists the nine scope names an integration connection can hold, checks a single name against that
 * list, and tests whether a set of granted scopes includes the four that provisioning needs.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>Integration-owned scope names that never reuse CRT permission commands.</summary>
    public static class IntegrationScopes
    {
        public const string ConnectionRead = "connection.read";
        public const string CatalogsRead = "catalogs.read";
        public const string DocumentsCreate = "documents.create";
        public const string DocumentsSearch = "documents.search";
        public const string DocumentsDownload = "documents.download";
        public const string DocumentsUpdate = "documents.update";
        public const string CatalogsProvision = "catalogs.provision";
        public const string CatalogsSchemaWrite = "catalogs.schema.write";
        public const string CatalogsFilingWrite = "catalogs.filing.write";

        /// <summary>
        /// An ordinal set, so matching is case-sensitive and "Catalogs.Read" is not allowed.
        /// </summary>
        static readonly HashSet<string> Allowed = new HashSet<string>(StringComparer.Ordinal)
        {
            ConnectionRead, CatalogsRead, DocumentsCreate, DocumentsSearch,
            DocumentsDownload, DocumentsUpdate, CatalogsProvision,
            CatalogsSchemaWrite, CatalogsFilingWrite
        };

        public static bool IsAllowed(string value)
        {
            return value != null && Allowed.Contains(value);
        }

        public static bool HasCompleteProvisioningBundle(IEnumerable<string> scopes)
        {
            // A null sequence counts as empty and fails; duplicates and extra scopes are ignored,
            // and connection.read and catalogs.read are not required.
            var grantedScopes = new HashSet<string>(scopes ?? new string[0], StringComparer.Ordinal);
            return grantedScopes.Contains(DocumentsCreate) &&
                grantedScopes.Contains(CatalogsProvision) &&
                grantedScopes.Contains(CatalogsSchemaWrite) &&
                grantedScopes.Contains(CatalogsFilingWrite);
        }
    }
}
