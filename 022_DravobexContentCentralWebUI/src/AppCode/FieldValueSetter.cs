/*
 * Serializable pair of a value-setter format string and a line-item flag.
 */
using System;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.AppCode
{
    [Serializable]
    public class FieldValueSetter
    {
        public string ValueSetterFormat { get; set; }
        public bool IsLineItemField { get; set; }
    }
}
