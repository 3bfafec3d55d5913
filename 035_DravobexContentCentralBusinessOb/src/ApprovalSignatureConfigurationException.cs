/*
 * Defines a sealed InvalidOperationException subtype that carries a caller-supplied string code
 * alongside its message.
 */
#region Using Statements
using System;
#endregion
namespace Dravobex.ContentCentral.BusinessObjects
{
    public sealed class ApprovalSignatureConfigurationException : InvalidOperationException
    {
        /// <summary>
        /// Assigned only in the constructor and stored as given, null included.
        /// </summary>
        public string Code { get; private set; }
        public ApprovalSignatureConfigurationException(string code, string message)
            : base(message)
        {
            Code = code;
        }
    }
}
