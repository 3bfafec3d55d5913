/*
 * Declares the data shapes that describe a catalog to an integration client, plus an exception
 * type for definition limits. A catalog summary sits alongside its document types, and each type
 * carries fields, filing settings and warnings. The classes are plain settable holders with no
 * logic of their own.
 */
using EntitySpaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
    /// <summary>
    /// Derives from InvalidOperationException, so handlers catching that type also catch this one.
    /// </summary>
    public sealed class IntegrationDefinitionLimitException : InvalidOperationException
    {
        public IntegrationDefinitionLimitException(string message) : base(message) { }
    }

    public sealed class IntegrationCatalogDefinition
    {
        public IntegrationCatalogSummary Catalog { get; set; }
        public IList<IntegrationDocumentTypeDefinition> DocumentTypes { get; set; }
    }

    public sealed class IntegrationCatalogSummary
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Set independently and not computed from any DocumentTypes list.
        /// </summary>
        public int DocumentTypeCount { get; set; }
        public bool CanAddDocuments { get; set; }
        public string SchemaRevision { get; set; }
        public string FilingRevision { get; set; }
    }

    public sealed class IntegrationDocumentTypeDefinition
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool CanAddDocuments { get; set; }
        public IList<IntegrationFieldDefinition> Fields { get; set; }
        public IntegrationFilingDefinition Filing { get; set; }
        public IList<string> Warnings { get; set; }
    }

}
