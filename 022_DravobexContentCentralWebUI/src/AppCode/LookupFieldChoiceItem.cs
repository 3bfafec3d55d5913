/*
 * Serializable record of one document-type field and its candidate values. FieldValues starts as
 * an empty list, so callers can add to it without a null check.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.AppCode
{
    [Serializable]
    public class LookupFieldChoiceItem
    {
        public Guid DocTypeFieldId { get; set; }
        public string DocTypeFieldName { get; set; }
        public List<string> FieldValues { get; set; } //for dropdown or checkbox list (or auto-complete)
        public bool IsLookupField { get; set; }

		public LookupFieldChoiceItem()
		{
            FieldValues = new List<string>();
        }
	}
}
