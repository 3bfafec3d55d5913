/*
 * Exception that carries a code string, an optional operation id and a flag for an unknown
 * outcome. The constructor sets only the code; the other two are set within this assembly.
 */
using System;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public sealed class ApprovalSignatureOperationException : ApplicationException
    {
        public string Code { get; private set; }

        public Guid? OperationId { get; internal set; }

        public bool OutcomeUnknown { get; internal set; }
        
        public ApprovalSignatureOperationException(string code, string message)
            : base(message)
        {
            this.Code = code;
        }
    }
}
