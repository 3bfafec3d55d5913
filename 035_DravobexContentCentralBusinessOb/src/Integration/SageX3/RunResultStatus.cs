/*
 * Defines a two-valued status, Error or Success, for run results.
 */
using Dravobex.NetExt;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.SageX3
{
    public enum RunResultStatus
    {
        /// <summary>
        /// Declared first, so Error is the default (zero) value.
        /// </summary>
        Error,
        Success
    }
}
