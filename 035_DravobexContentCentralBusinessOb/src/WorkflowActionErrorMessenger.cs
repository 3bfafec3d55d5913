/*
 * Builds an HTML error notice about a failed workflow action and stores it as an in-app message
 * for each user returned for the Administrators group. The two shorter overloads pass nulls to the
 * full one, which assembles the body from the action name and error text, optional document
 * details with a link and a field-value tooltip, an approval-queue link when the document has
 * approval steps, and a footer. Any failure while finding recipients or saving is swallowed, so
 * callers never see an exception from that stage.
 */
using System;
using System.Web;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public static class WorkflowActionErrorMessenger
    {
        /// <summary>
        /// Sends an error message about a workflow action.
        /// </summary>
        public static void SendMessage(string workflowActionName, Guid? workflowActionId, string errorMessage)
        {
            // No document details or tooltip: the body then holds only the action name, error
            // text, footer and the action ID if one is given.
            SendMessage(workflowActionName, workflowActionId, errorMessage, null, null, null);
        }

        /// <summary>
        /// Sends an error message about a workflow action with document information.
        /// </summary>
        public static void SendMessage(string workflowActionName, Guid? workflowActionId, string errorMessage, 
            Guid? documentId, string documentName)
        {
            // Without a Document object no tooltip is built, but the document name and ID still
            // appear.
            SendMessage(workflowActionName, workflowActionId, errorMessage, documentId, documentName, null);
        }
        
        /// <summary>
        /// Sends an error message about a workflow action with document information and tooltip.
        /// </summary>
        public static void SendMessage(string workflowActionName, Guid? workflowActionId, string errorMessage, 
            Guid? documentId, string documentName, Document document)
        {
            string messageSubject = "Content Central - " + LocalizedResources.SR_WorkflowActionErrorMessenger_SendMessage_Subject;
            string messageBodyFormat = string.Format("<p><strong>{0}</strong></p><p>{1}</p>", workflowActionName, errorMessage);
            
            // Build server URL for helper text
            XmlKeyedSection.ServerInfo serverInfo = new XmlKeyedSection.ServerInfo();
            string serverUrl = "";
            if (!string.IsNullOrEmpty(serverInfo.WebServerSchemeAndServer))
            {
                // The application path is appended only when set; with no scheme-and-server value
                // the base URL stays empty.
                serverUrl = serverInfo.WebServerSchemeAndServer + 
                    (!string.IsNullOrEmpty(serverInfo.WebServerApplicationPath) ? serverInfo.WebServerApplicationPath : "");
            }
            // GetServerUrl may swap in the configured notification URL and always ends the result
            // with a slash, so page paths are appended directly, e.g. a base of "host/app" becomes
            // "host/app/" before "ApprovalQueue/ApprovalQueue.aspx" is added.
            string serverUrlForMessage = ServerHelper.GetServerUrl(true, serverUrl);
            
            // Add document information if available
            if (documentId.HasValue || !string.IsNullOrEmpty(documentName))
            {
                messageBodyFormat += "<p>Document: ";
                
                // Get tooltip for document if available
                string tooltipText = "";
                if (document != null)
                {
                    // The tooltip is used only in the linked form below, where it is
                    // attribute-encoded into the title.
                    tooltipText = GetDocumentFieldsAsTooltip(document);
                }
                
                // Three shapes: name and ID give a linked or bold name followed by the ID; a name
                // alone gives the bold name; an ID alone gives plain "ID: " and the GUID. The name
                // is HTML-encoded in every shape.
                if (!string.IsNullOrEmpty(documentName) && documentId.HasValue)
                {
                    // Make document name clickable if we have server URL and document ID
                    if (!string.IsNullOrEmpty(serverUrlForMessage))
                    {
                        messageBodyFormat += "<strong><a href=\"" + serverUrlForMessage + "FolderBrowser/FolderBrowser.aspx?id=" + documentId.Value.ToString() + "\"" + 
                            (!string.IsNullOrEmpty(tooltipText) ? " title=\"" + HttpUtility.HtmlAttributeEncode(tooltipText) + "\"" : "") + ">" + 
                            HttpUtility.HtmlEncode(documentName) + "</a></strong>";
                    }
                    else
                    {
                        messageBodyFormat += "<strong>" + HttpUtility.HtmlEncode(documentName) + "</strong>";
                    }
                    messageBodyFormat += " (ID: " + documentId.Value.ToString() + ")";
                }
                else if (!string.IsNullOrEmpty(documentName))
                {
                    messageBodyFormat += "<strong>" + HttpUtility.HtmlEncode(documentName) + "</strong>";
                }
                else if (documentId.HasValue)
                {
                    messageBodyFormat += "ID: " + documentId.Value.ToString();
                }
                
                messageBodyFormat += "</p>";
            }
            
            // Check if document is in approval queue and add helper text
            if (documentId.HasValue && !string.IsNullOrEmpty(serverUrlForMessage))
            {
                // Any approval-process step row for this document, whatever its state, is enough
                // to add the queue link.
                ApprovalProcessStepCollection steps = new ApprovalProcessStepCollection();
                steps.Query.Where(steps.Query.DocumentId == documentId.Value);
                steps.Query.Load();
                
                if (steps.Count > 0)
                {
                    messageBodyFormat += "<p><a href=\"" + serverUrlForMessage + "ApprovalQueue/ApprovalQueue.aspx\">Go to Approval Queue</a></p>";
                }
            }
            
            messageBodyFormat += "<p>" + LocalizedResources.SR_AutomatedMessage + "</p>";
            
            if (workflowActionId.HasValue)
            {
                messageBodyFormat += "<p><small>Workflow Action ID: " + workflowActionId.Value.ToString() + "</small></p>";
            }
            
            messageBodyFormat += "<p>--Content Central</p>";
            
            string messageBody = messageBodyFormat;
            // The assembled paragraphs become the body of an XHTML page whose title is the
            // subject; messageBody is inserted as it stands, without further encoding.
            string messageBodyHtml = "<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' 'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'>" +
                 "<html xmlns='http://www.w3.org/1999/xhtml'>" +
                 "<head>" +
                 "\t<title>" + messageSubject +"</title>" +
                 "\t<style type='text/css'>" +
                 "\t\tp {" +
                 "\t\t\tcolor: #222222;" +
                 "\t\t}" +
                 "\t\tstrong {" +
                 "\t\t\tfont-weight: bold;" +
                 "\t\t}" +
                 "\t</style>" +
                 "</head>" +
                 "<body>" + messageBody + "</body></html>";

            try
            {
                UserCollection users = new UserCollection();
                Group administrators = new Group();
                administrators.LoadCustom("Administrators");
                // Only the Id column is selected, since each user is used solely for its Id when
                // addressing messages.
                users.Query.Select(users.Query.Id);
                // If the group's Id is null, Id.Value throws and the catch below ends the method
                // with no messages saved.
                users.LoadCustom(administrators.Id.Value);

                UserMessageCollection userMessages = new UserMessageCollection();
                foreach (User user in users)
                {
                    UserMessage userMessage = userMessages.AddNew();
                    userMessage.AddNew();
                    userMessage.UserId = user.Id.Value;
                    userMessage.FromName = "Content Central";
                    userMessage.Subject = messageSubject;
                    userMessage.BodyHtml = messageBodyHtml;
                }
                // All messages are saved in one call after the loop, so an exception while
                // building any of them means none are stored.
                userMessages.Save();
            }
            catch
            {
                // Silently fail if we can't send the message
            }
        }
        
        /// <summary>
        /// Gets document field values as a tooltip string.
        /// </summary>
        private static string GetDocumentFieldsAsTooltip(Document document)
        {
            try
            {
                DocumentFieldCollection fields = new DocumentFieldCollection();
                // A document without a type or ID yields an empty tooltip, as does any exception
                // while loading or formatting.
                if (document.DocTypeId == null || document.Id == null) return "";
                
                fields.LoadByDocTypeIdAndDocId(document.DocTypeId.Value, document.Id.Value);
                
                // Case-insensitive keys: a later field whose type name differs only in case
                // overwrites the earlier value.
                System.Collections.Generic.Dictionary<string, string> fieldDict = 
                    new System.Collections.Generic.Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                
                foreach (DocumentField field in fields)
                {
                    DocTypeField docTypeField = field.UpToDocTypeFieldByDocTypeFieldId;
                    // Fields without a named type definition, or whose value comes back empty, are
                    // left out of the tooltip.
                    if (docTypeField != null && !string.IsNullOrEmpty(docTypeField.Name))
                    {
                        string value = GetDocumentFieldValue(field);
                        if (!string.IsNullOrEmpty(value))
                        {
                            fieldDict[docTypeField.Name] = value;
                        }
                    }
                }
                
                if (document.DocTypeId == null) return "";
                // The collected name-value pairs are turned into plain text for the document's
                // type; the caller attribute-encodes the result.
                return Dravobex.ContentCentral.BusinessObjects.Utility.DocumentFieldFormatter.FormatFieldsAsPlainText(
                    fieldDict, document.DocTypeId.Value);
            }
            catch
            {
                return "";
            }
        }
        
        private static string GetDocumentFieldValue(DocumentField field)
        {
            // The first non-empty value wins in this order: line items, text, number, date, memo;
            // e.g. a field with text "A-17" and memo text returns "A-17". Numbers and dates use
            // their default ToString formatting.
            if (!string.IsNullOrEmpty(field.LineItems))
                return field.LineItems;
            if (!string.IsNullOrEmpty(field.IndexFieldText))
                return field.IndexFieldText;
            if (field.IndexFieldNumeric.HasValue)
                return field.IndexFieldNumeric.Value.ToString();
            if (field.IndexFieldDate.HasValue)
                return field.IndexFieldDate.Value.ToString();
            if (!string.IsNullOrEmpty(field.MemoFieldText))
                return field.MemoFieldText;
            return "";
        }
    }
}
