using System;
using System.Collections.Generic;
using System.Web;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Builds HTML and tooltip strings for workflow list abstract columns from key/value maps.
    /// </summary>
    public static class WorkflowAbstractDetailsBuilder
    {
        /// <summary>
        /// Builds truncated HTML and tooltip content from a details dictionary.
        /// </summary>
        /// <param name="details">Key/value detail pairs; null or empty yields &amp;ndash;.</param>
        /// <param name="abstractMaxLength">Length before switching to preview mode.</param>
        /// <param name="detailsHtml">Output HTML for the abstract cell.</param>
        /// <param name="detailsTooltip">Output plain-text tooltip.</param>
        /// <param name="getTooltip">Tooltip text source.</param>
        public static void Build(
			Dictionary<string, string> details,
			int abstractMaxLength,
			out string detailsHtml,
			out string detailsTooltip,
			Func<Dictionary<string, string>, string> getTooltip)
		{
			detailsHtml = string.Empty;
			detailsTooltip = string.Empty;

			if (details == null || details.Count == 0)
			{
				detailsHtml = "&ndash;";
				return;
			}

			// The tooltip is built from the full dictionary, so it shows the entries that the
			// truncated HTML leaves out.
			detailsTooltip = getTooltip(details);

			string detailsString = string.Empty;
			bool usePreview = false;
			int detailsCount = 1;

			// detailsString only measures length and is never written out. A key with a value
			// counts as "[key] = (value)", and a key with no value counts as the key alone.
			foreach (KeyValuePair<string, string> detail in details)
			{
				string value = detail.Value ?? string.Empty;

				if (value.Length > 0)
				{
					value = ": " + value;
					detailsString += "[" + detail.Key + "] = (" + detail.Value + ")";
				}
				else
				{
					detailsString += detail.Key;
				}

				if (detailsString.Length > abstractMaxLength)
					usePreview = true;

				if (!string.IsNullOrEmpty(detailsHtml))
					detailsHtml += "; ";

				// The first entry that pushes past the limit ends the output. A value longer than
				// 10 characters, counting the ": " prefix, is cut to 10 characters with a hover
				// hint. A shorter value gets the hint only if more entries follow.
				if (usePreview)
				{
					if (value.Length > 10)
					{
						detailsHtml += "<span style=\"font-weight:bold\">" + HttpUtility.HtmlEncode(detail.Key) + "</span>" +
							HttpUtility.HtmlEncode(value.Substring(0, 10)) +
							"...<span style=\"font-size:9px\">(hover for more)</span>";
					}
					else if (detailsCount < details.Count)
					{
						detailsHtml += "<span style=\"font-weight:bold\">" + HttpUtility.HtmlEncode(detail.Key) + "</span>" +
							HttpUtility.HtmlEncode(value) +
							"...<span style=\"font-size:9px\">(hover for more)</span>";
					}
					else
					{
						detailsHtml += "<span style=\"font-weight:bold\">" + HttpUtility.HtmlEncode(detail.Key) + "</span>" + HttpUtility.HtmlEncode(value);
					}

					return;
				}

				// Keys and values are HTML-encoded here. Only the fixed span markup reaches the
				// output unencoded.
				detailsHtml += "<span style=\"font-weight:bold\">" + HttpUtility.HtmlEncode(detail.Key) + "</span>" + HttpUtility.HtmlEncode(value);
				detailsCount++;
			}
		}
    }
}
