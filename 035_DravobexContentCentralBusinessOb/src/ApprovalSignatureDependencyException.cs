/*
 * Declares a sealed InvalidOperationException subtype that can be caught separately, built only
 * from a message passed to its base.
 */
using System;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public sealed class ApprovalSignatureDependencyException : InvalidOperationException
    {
        public ApprovalSignatureDependencyException(string message) : base(message)
        {
        }
    }
}
