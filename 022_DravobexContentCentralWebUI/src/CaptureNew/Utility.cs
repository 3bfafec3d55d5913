/*
 * Reads the event name from posted form data and parses it into AjaxEventType, returning null when
 * the name is absent, empty or matches no member.
 */
using System;
using System.Collections.Specialized;
using BusinessObjects = Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
    public static class Utility
    {
        public static AjaxEventType? GetAjaxEventType(NameValueCollection formData)
        {
            string eventString = BusinessObjects.Web.KeyValueUtility.GetEventTypeFromCollection(formData);
            if (string.IsNullOrEmpty(eventString)) return null;

            // Parse
            AjaxEventType eventType;
            // Parsing is case-sensitive, and numeric text also parses.
            if (Enum.TryParse(eventString, out eventType))
            {
                return eventType;
            }

            return null;
        }
    }
}
