/*
 * Defines the request and response shapes for field-selection mutations, plus an exception that
 * carries an HTTP status and a ready-made error body. The exception builds that body once in its
 * constructor, and both of its properties are set only there.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    public sealed class FieldSelectionMutationRequest
    {
        public string Operation { get; set; }
        public string ExpectedRevision { get; set; }
        public List<string> Items { get; set; }
        public List<string> ConfirmedSavedItems { get; set; }
        public string DefinitionToken { get; set; }
        public string BaselineValue { get; set; }
    }

    public sealed class FieldSelectionEntryDto
    {
        public string Kind { get; set; }
        public string Value { get; set; }
    }

    public sealed class FieldSelectionValueDto
    {
        public string Representation { get; set; }
        public string Revision { get; set; }
        public string RawValue { get; set; }
        public FieldSelectionEntryDto[] Entries { get; set; }
        public int LiteralCount { get; set; }
        public bool HasRetainedLegacy { get; set; }
        public string DefinitionToken { get; set; }
    }

    public sealed class FieldSelectionApiException : Exception
    {
        public FieldSelectionApiException(
            Guid? id,
            string name,
            string code,
            string message,
            System.Net.HttpStatusCode status = System.Net.HttpStatusCode.BadRequest)
            : base(message)
        {
            StatusCode = status;
            // The top-level error code is the caller's code only when the status is Conflict. Any
            // other status, including the default BadRequest, reports FIELD_VALIDATION_ERROR,
            // while the single fields entry always keeps the caller's code. A null name becomes an
            // empty string, and a null id stays null.
            Response = new
            {
                error = new
                {
                    code = status == System.Net.HttpStatusCode.Conflict ? code : "FIELD_VALIDATION_ERROR",
                    message,
                    fields = new[]
                    {
                        new { id = id?.ToString(), name = name ?? string.Empty, code, message }
                    }
                }
            };
        }

        /// <summary>
        /// This is BadRequest when the constructor's status argument is omitted.
        /// </summary>
        public System.Net.HttpStatusCode StatusCode { get; private set; }
        public object Response { get; private set; }
    }
}
