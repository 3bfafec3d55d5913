/*
 * Nested abstract helper base for workflow trigger types, with three kinds of support: document
 * queries that evaluate a trigger, XML storage of trigger settings, and ASP.NET Web Forms controls
 * for editing a trigger. The render methods pick each drop-down's selection from session ids,
 * selection hints, the stored trigger values and posted form data, in that order of priority, and
 * write the chosen ids back onto Trigger. The query methods then read those ids (CatalogId,
 * DocTypeId, DocTypeFieldId) together with the trigger's age, reset and filter settings.
 * RenderCatalogDropDown must run before RenderDocTypeDropDown, which renders nothing until
 * Trigger.CatalogId has a value. Settings XML is built with GenerateXml, filled with UpdateXml and
 * read back with LoadPropertyFromXml, all keyed by the IdXmlContainer root element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Dravobex.NetExt;

using Microsoft.Practices.EnterpriseLibrary.Logging;

using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public partial class WorkflowTrigger : esWorkflowTrigger
    {
        public abstract partial class TriggerType
        {
            /// <summary>
            /// Returns a boxed int: the number of matching work queue items when it reaches the
            /// configured threshold, otherwise a boxed 0. It never returns null, unlike the age and
            /// packet helpers below.
            /// </summary>
            protected object GetWorkQueueItemsObject(Guid workflowRuleId, DateTime processDateTime)
            {
                // Without both reset settings there is no counting window, so the trigger reports
                // 0 instead of querying.
                if (ScheduleResetInterval == null ||
                    ScheduleResetMultiplier == null)
                {
                    return 0;
                }

                // The item threshold is read from the trigger's settings XML under
                // IdWorkQueueTotalItems; a missing value means the trigger cannot fire.
                int? totalItems = GetTotalItemsFromXml(IdWorkQueueTotalItems);
                if (totalItems == null)
                {
                    return 0;
                }

                // The counting window is the reset interval turned into a date-part code, such as
                // Day giving "dd", multiplied by ScheduleResetMultiplier. The scope, document
                // type, catalog, field filter, users and groups narrow which items are counted.
                int count = DocumentCollection.GetWorkQueueTotalItemsForWorkflow(ScopeType,
                                                                                 Trigger.DocTypeId,
                                                                                 Trigger.CatalogId,
                                                                                 DocTypeFieldEvaluation,
                                                                                 Trigger.DocTypeFieldId,
                                                                                 DocTypeFieldValueType,
                                                                                 DocTypeFieldValuesAsList,
                                                                                 UserIdsAsList,
                                                                                 GroupIdsAsList,
                                                                                 workflowRuleId,
                                                                                 processDateTime,
                                                                                 GetDatePartFromAgeInterval((WorkflowRule.AgeIntervalType) ScheduleResetInterval.Value),
                                                                                 (int) ScheduleResetMultiplier);
                // With a threshold of 10, a count of 12 returns 12 and a count of 7 returns 0, so
                // callers can treat 0 as not fired.
                return (count >= (int) totalItems) ? count : 0;
            }

            /// <summary>
            /// ONLY USED AS A SECONDARY TRIGGER - DO NOT USE WITHIN A PRIMARY TRIGGER
            /// </summary>
            protected bool CheckWorkQueueItemsForSecondaryTrigger(DateTime processDateTime)
            {
                // Secondary check: it answers only whether the count has reached the threshold,
                // and returns false when no threshold is stored.
                int? totalItems = GetTotalItemsFromXml(IdWorkQueueTotalItems);
                if (totalItems == null)
                {
                    return false;
                }

                // Unlike GetWorkQueueItemsObject, this takes its scope from
                // Trigger.ActiveTriggerType and passes no rule id, process time or reset window to
                // the query.
                int count = DocumentCollection.CheckWorkQueueTotalItemsForSecondaryWorkflowTrigger(Trigger.ActiveTriggerType.ScopeType,
                                                                                                   Trigger.DocTypeId,
                                                                                                   Trigger.CatalogId,
                                                                                                   DocTypeFieldEvaluation,
                                                                                                   Trigger.DocTypeFieldId,
                                                                                                   DocTypeFieldValueType,
                                                                                                   DocTypeFieldValuesAsList,
                                                                                                   UserIdsAsList,
                                                                                                   GroupIdsAsList);
                // totalItems is known to be non-null here, so the lifted int? comparison is an
                // ordinary integer comparison.
                return (count >= totalItems) ? true : false;
            }

            /// <summary>
            /// Loads one page of documents, rows rowStart to rowEnd, whose work queue age meets the
            /// trigger's age setting, within the schedule reset window. It returns null rather than
            /// an empty collection when any of the four age or reset settings is missing, so
            /// callers must check for null.
            /// </summary>
            protected object GetWorkQueueAgeObject(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
            {
                if (AgeMultiplier == null ||
                   AgeInterval == null ||
                   ScheduleResetInterval == null ||
                   ScheduleResetMultiplier == null)
                {
                    return null;
                }

                // The age setting, for example 3 of Hour, is turned into a number of minutes
                // before processDateTime through GetMinutesInPastUsingBusinessHours.
                int workQueueAge = GetMinutesInPastUsingBusinessHours(processDateTime, (int) AgeMultiplier, (WorkflowRule.AgeIntervalType) AgeInterval);

                // The reset window is converted the same way, so both limits share one unit.
                int scheduleLast = GetMinutesInPastUsingBusinessHours(processDateTime, (int) ScheduleResetMultiplier, (WorkflowRule.AgeIntervalType) ScheduleResetInterval);

                DocumentCollection docColl = new DocumentCollection();
                // Both date-part arguments are "mi" because workQueueAge and scheduleLast have
                // already been converted to minutes; passing the original interval code here would
                // misread those values.
                docColl.LoadByWorkQueueAgeForWorkflow(ScopeType,
                                                      Trigger.DocTypeId,
                                                      Trigger.CatalogId,
                                                      DocTypeFieldEvaluation,
                                                      Trigger.DocTypeFieldId,
                                                      DocTypeFieldValueType,
                                                      DocTypeFieldValuesAsList,
                                                      UserIdsAsList,
                                                      GroupIdsAsList,
                                                      workflowRuleId,
                                                      processDateTime,
                                                      rowStart,
                                                      rowEnd,
                                                      "mi",
                                                      workQueueAge,
                                                      "mi",
                                                      scheduleLast);

                return docColl;
            }

            /// <summary>
            /// Same shape as GetWorkQueueAgeObject, including the null result for missing settings
            /// and the minute conversion, but the documents are selected by their signature queue
            /// age.
            /// </summary>
            protected object GetSignatureQueueAgeObject(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
            {
                if (AgeMultiplier == null ||
                   AgeInterval == null ||
                   ScheduleResetInterval == null ||
                   ScheduleResetMultiplier == null)
                {
                    return null;
                }

                int signatureQueueAge = GetMinutesInPastUsingBusinessHours(processDateTime, (int) AgeMultiplier, (WorkflowRule.AgeIntervalType) AgeInterval);

                int scheduleLast = GetMinutesInPastUsingBusinessHours(processDateTime, (int) ScheduleResetMultiplier, (WorkflowRule.AgeIntervalType) ScheduleResetInterval);

                DocumentCollection docColl = new DocumentCollection();
                docColl.LoadBySignatureQueueAgeForWorkflow(ScopeType,
                                                      Trigger.DocTypeId,
                                                      Trigger.CatalogId,
                                                      DocTypeFieldEvaluation,
                                                      Trigger.DocTypeFieldId,
                                                      DocTypeFieldValueType,
                                                      DocTypeFieldValuesAsList,
                                                      UserIdsAsList,
                                                      GroupIdsAsList,
                                                      workflowRuleId,
                                                      processDateTime,
                                                      rowStart,
                                                      rowEnd,
                                                      "mi",
                                                      signatureQueueAge,
                                                      "mi",
                                                      scheduleLast);

                return docColl;
            }

            /// <summary>
            /// Loads one page of documents tied to packets of the trigger's packet template that
            /// meet completionType. It returns null when either reset setting is missing.
            /// </summary>
            protected object GetPacketQueryObject(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime, PacketCompletionType completionType)
            {
                if (ScheduleResetInterval == null ||
                   ScheduleResetMultiplier == null)
                {
                    return null;
                }

                DocumentCollection docColl = new DocumentCollection();
                // Trigger.PacketTemplateId must have a value, because .Value on an empty Guid?
                // throws. Scope, user and group filters are not part of this query; the reset
                // window is passed as a date-part code and multiplier, as in
                // GetWorkQueueItemsObject.
                docColl.LoadByPacketCompletionForWorkflow(this.Trigger.PacketTemplateId.Value,
                                                          completionType,
                                                          DocTypeFieldEvaluation,
                                                          Trigger.DocTypeFieldId,
                                                          DocTypeFieldValueType,
                                                          DocTypeFieldValuesAsList,
                                                          workflowRuleId,
                                                          processDateTime,
                                                          rowStart,
                                                          rowEnd,
                                                          GetDatePartFromAgeInterval((WorkflowRule.AgeIntervalType) ScheduleResetInterval.Value),
                                                          (int) ScheduleResetMultiplier);

                return docColl;
            }

            /// <summary>
            /// Maps an age interval to the short date-part code the DocumentCollection queries take
            /// alongside a count.
            /// </summary>
            protected string GetDatePartFromAgeInterval(WorkflowRule.AgeIntervalType ageInterval)
            {
                string datePart = "";

                // Minute maps to "mi" and Month to "mm"; swapping them would change the window
                // from minutes to months.
                switch (ageInterval)
                {
                    case WorkflowRule.AgeIntervalType.Minute:
                        datePart = "mi";
                        break;

                    case WorkflowRule.AgeIntervalType.Hour:
                        datePart = "hh";
                        break;

                    case WorkflowRule.AgeIntervalType.Day:
                        datePart = "dd";
                        break;

                    case WorkflowRule.AgeIntervalType.Week:
                        datePart = "ww";
                        break;

                    case WorkflowRule.AgeIntervalType.Month:
                        datePart = "mm";
                        break;

                    case WorkflowRule.AgeIntervalType.Quarter:
                        datePart = "qq";
                        break;

                    case WorkflowRule.AgeIntervalType.Year:
                        datePart = "yy";
                        break;
                }

                // Any enum value not listed above gives an empty string.
                return datePart;
            }

            protected Document GetDocumentFromObjectToProcess(object objectToProcess)
            {
                // Delegates to WorkflowRule, passing the active trigger type's ObjectType so the
                // shared code knows what kind of object objectToProcess holds.
                return WorkflowRule.GetDocumentFromObjectToProcess(objectToProcess, Trigger.ActiveTriggerType.ObjectType);
            }

            /// <summary>
            /// Creates an empty settings document whose only node is the IdXmlContainer root;
            /// UpdateXml needs this root to exist.
            /// </summary>
            public XmlDocument GenerateXml()
            {
                XmlDocument xmlDocument = new XmlDocument();

                XmlNode containerNode = xmlDocument.CreateElement(IdXmlContainer);
                xmlDocument.AppendChild(containerNode);

                return xmlDocument;
            }

            /// <summary>
            /// Sets one named child of the container to innertext and adds the given attributes,
            /// reusing the child if it already exists.
            /// </summary>
            public void UpdateXml(XmlDocument xmlDoc, string element, string innertext, Dictionary<string, string> attributes)
            {
                // The document must already have the IdXmlContainer root, as made by GenerateXml;
                // if the root is missing, containerNode is null and the next lookup throws.
                XmlNode containerNode = xmlDoc[IdXmlContainer];

                XmlNode xmlElement;
                // Reusing an existing child keeps each setting name to one element, so repeated
                // updates overwrite rather than duplicate.
                if (containerNode[element] != null)
                    xmlElement = containerNode[element];
                else
                    xmlElement = xmlDoc.CreateElement(element);

                // Setting InnerText replaces all earlier content of the element, including any
                // child nodes.
                xmlElement.InnerText = innertext;
                // For a reused element, AppendChild moves it to the end of the container instead
                // of adding a second copy.
                containerNode.AppendChild(xmlElement);

                // A null dictionary simply means no attributes are added.
                if (attributes != null)
                {
                    foreach (KeyValuePair<string, string> pair in attributes)
                    {
                        XmlAttribute xmlAttribute = xmlDoc.CreateAttribute(pair.Key);
                        xmlAttribute.Value = pair.Value;
                        xmlElement.Attributes.Append(xmlAttribute);
                    }
                }
            }

            /// <summary>
            /// Reads back one setting written by UpdateXml: it returns the element's text and fills
            /// attributes with its attributes. An empty string stands for every "not found" case.
            /// </summary>
            protected string LoadPropertyFromXml(string xml, string name, out Dictionary<string, string> attributes)
            {
                string value = "";
                // attributes is created before any early return, so callers always get a non-null,
                // possibly empty, dictionary.
                attributes = new Dictionary<string, string>();

                if (xml == null ||
                    xml.Length < 1)
                {
                    return value;
                }

                XmlDocument xmlDoc = new XmlDocument();
                // Malformed XML makes LoadXml throw an XmlException, which is not caught here.
                xmlDoc.LoadXml(xml);

                XmlElement rootElem = xmlDoc.DocumentElement;
                // The root name is compared case-sensitively (ignoreCase is false), so only the
                // exact IdXmlContainer root is accepted.
                if (rootElem == null ||
                    String.Compare(rootElem.Name, IdXmlContainer, false) != 0)
                {
                    return value;
                }

                if (rootElem[name] == null)
                {
                    return value;
                }

                // Attribute names are unique within a well-formed element, so Add does not meet
                // duplicate keys here.
                foreach (XmlAttribute attribute in rootElem[name].Attributes)
                {
                    attributes.Add(attribute.Name, attribute.Value);
                }

                // InnerText joins the text of all descendants if the element holds child elements.
                return rootElem[name].InnerText;
            }

            /// <summary>
            /// Moves every selected field choice from the available list box to the selected one,
            /// then sorts the target. Both list boxes are looked up through the clicked button's
            /// parent, and nothing happens if either one is not found.
            /// </summary>
            protected void ibAddDocTypeFieldChoice_Click(object sender, ImageClickEventArgs e)
            {
                ImageButton ibPlus = sender as ImageButton;
                ListBox lbAvailable = ibPlus.Parent.FindControl(IdDocTypeFieldChoicesAvailable) as ListBox;
                ListBox lbSelected = ibPlus.Parent.FindControl(IdDocTypeFieldChoicesSelected) as ListBox;

                if (lbAvailable == null ||
                    lbSelected == null)
                {
                    return;
                }

                // Every moved item is inserted at the target's original end. Because the loop runs
                // backwards, items keep their relative order: with available [A,B,C], A and C
                // selected, and target [X], C goes in at 1 giving [X,C], then A at 1 giving
                // [X,A,C].
                int index = lbSelected.Items.Count;
                // Walking from the last index down means RemoveAt(i) only shifts items that have
                // already been visited, so no item is skipped.
                for (int i = (lbAvailable.Items.Count - 1); i > -1; i--)
                {
                    ListItem item = lbAvailable.Items[i];
                    if (item.Selected == true)
                    {
                        lbSelected.Items.Insert(index, item);
                        lbAvailable.Items.RemoveAt(i);
                    }
                }

                // Sorting afterwards makes the final order independent of insertion order.
                WorkflowRule.SortListItems(lbSelected.Items);
            }

            /// <summary>
            /// Mirror of ibAddDocTypeFieldChoice_Click: selected items move from the selected list
            /// back to the available list, which is then sorted.
            /// </summary>
            protected void ibRemoveDocTypeFieldChoice_Click(object sender, ImageClickEventArgs e)
            {
                ImageButton ibMinus = sender as ImageButton;
                ListBox lbAvailable = ibMinus.Parent.FindControl(IdDocTypeFieldChoicesAvailable) as ListBox;
                ListBox lbSelected = ibMinus.Parent.FindControl(IdDocTypeFieldChoicesSelected) as ListBox;

                if (lbAvailable == null ||
                    lbSelected == null)
                {
                    return;
                }

                int index = lbAvailable.Items.Count;
                for (int i = (lbSelected.Items.Count - 1); i > -1; i--)
                {
                    ListItem item = lbSelected.Items[i];
                    if (item.Selected == true)
                    {
                        lbAvailable.Items.Insert(index, item);
                        lbSelected.Items.RemoveAt(i);
                    }
                }

                WorkflowRule.SortListItems(lbAvailable.Items);
            }

            /// <summary>
            /// Same move-and-sort logic as the field choice handler, applied to the user list
            /// boxes.
            /// </summary>
            protected void ibAddUser_Click(object sender, ImageClickEventArgs e)
            {
                ImageButton ibPlus = sender as ImageButton;
                ListBox lbAvailable = ibPlus.Parent.FindControl(IdUsersAvailable) as ListBox;
                ListBox lbSelected = ibPlus.Parent.FindControl(IdUsersSelected) as ListBox;

                if (lbAvailable == null ||
                    lbSelected == null)
                {
                    return;
                }

                int index = lbSelected.Items.Count;
                for (int i = (lbAvailable.Items.Count - 1); i > -1; i--)
                {
                    ListItem item = lbAvailable.Items[i];
                    if (item.Selected == true)
                    {
                        lbSelected.Items.Insert(index, item);
                        lbAvailable.Items.RemoveAt(i);
                    }
                }

                WorkflowRule.SortListItems(lbSelected.Items);
            }

            /// <summary>
            /// Moves selected users back to the available user list and sorts it, with the same
            /// backward loop.
            /// </summary>
            protected void ibRemoveUser_Click(object sender, ImageClickEventArgs e)
            {
                ImageButton ibMinus = sender as ImageButton;
                ListBox lbAvailable = ibMinus.Parent.FindControl(IdUsersAvailable) as ListBox;
                ListBox lbSelected = ibMinus.Parent.FindControl(IdUsersSelected) as ListBox;

                if (lbAvailable == null ||
                    lbSelected == null)
                {
                    return;
                }

                int index = lbAvailable.Items.Count;
                for (int i = (lbSelected.Items.Count - 1); i > -1; i--)
                {
                    ListItem item = lbSelected.Items[i];
                    if (item.Selected == true)
                    {
                        lbAvailable.Items.Insert(index, item);
                        lbSelected.Items.RemoveAt(i);
                    }
                }

                WorkflowRule.SortListItems(lbAvailable.Items);
            }

            /// <summary>
            /// Same move-and-sort logic, applied to the group list boxes.
            /// </summary>
            protected void ibAddGroup_Click(object sender, ImageClickEventArgs e)
            {
                ImageButton ibPlus = sender as ImageButton;
                ListBox lbAvailable = ibPlus.Parent.FindControl(IdGroupsAvailable) as ListBox;
                ListBox lbSelected = ibPlus.Parent.FindControl(IdGroupsSelected) as ListBox;

                if (lbAvailable == null ||
                    lbSelected == null)
                {
                    return;
                }

                int index = lbSelected.Items.Count;
                for (int i = lbAvailable.Items.Count - 1; i > -1; i--)
                {
                    ListItem item = lbAvailable.Items[i];
                    if (item.Selected == true)
                    {
                        lbSelected.Items.Insert(index, item);
                        lbAvailable.Items.RemoveAt(i);
                    }
                }

                WorkflowRule.SortListItems(lbSelected.Items);
            }

            /// <summary>
            /// Moves selected groups back to the available group list and sorts it.
            /// </summary>
            protected void ibRemoveGroup_Click(object sender, ImageClickEventArgs e)
            {
                ImageButton ibMinus = sender as ImageButton;
                ListBox lbAvailable = ibMinus.Parent.FindControl(IdGroupsAvailable) as ListBox;
                ListBox lbSelected = ibMinus.Parent.FindControl(IdGroupsSelected) as ListBox;

                if (lbAvailable == null ||
                    lbSelected == null)
                {
                    return;
                }

                int index = lbAvailable.Items.Count;
                for (int i = (lbSelected.Items.Count - 1); i > -1; i--)
                {
                    ListItem item = lbSelected.Items[i];
                    if (item.Selected == true)
                    {
                        lbAvailable.Items.Insert(index, item);
                        lbSelected.Items.RemoveAt(i);
                    }
                }

                WorkflowRule.SortListItems(lbAvailable.Items);
            }

            /// <summary>
            /// Returns an empty table with no padding, spacing or border, for the render methods to
            /// add rows to.
            /// </summary>
            protected Table GenerateTable()
            {
                Table table = new Table();
                table.CellPadding = 0;
                table.CellSpacing = 0;
                table.BorderWidth = 0;

                return table;
            }

            /// <summary>
            /// Appends a horizontal rule; clear:both puts it below any floated content rendered
            /// before it.
            /// </summary>
            protected void GenerateRule(Control UI)
            {
                LiteralControl literalControl = new LiteralControl("<hr class=\"separator\" style=\"clear:both\" />");
                UI.Controls.Add(literalControl);
            }

            /// <summary>
            /// Appends a line break after whatever UI already contains.
            /// </summary>
            protected void GenerateBreak(Control UI)
            {
                LiteralControl literalControl = new LiteralControl("<br />");
                UI.Controls.Add(literalControl);
            }

            /// <summary>
            /// Adds a label-and-drop-down row for choosing a catalog, writes the chosen catalog id
            /// to Trigger.CatalogId, and returns whether the catalogs loaded. If LoadAll reports
            /// failure, the row holds only a message label and Trigger.CatalogId is left unchanged.
            /// </summary>
            protected bool RenderCatalogDropDown(System.Collections.Specialized.NameValueCollection postBackData, Table table, bool autoPostBack)
            {
                CatalogCollection catalogs = new CatalogCollection();
                bool success = false;
                if (catalogs.LoadAll() == true)
                {
                    success = true;
                }

                TableRow row = new TableRow();

                Label lblCatalogColon = new Label();
                lblCatalogColon.ID = "labelIdCatalog";
                lblCatalogColon.CssClass = "labelMedium";
                // The label's text doubles as the notice shown when no catalog list can be
                // offered.
                if (success)
                {
                    lblCatalogColon.Text = LocalizedResources.SR_CatalogColon;
                }
                else
                {
                    lblCatalogColon.Text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderCatalogDropDown_NoCatalogs;
                }
                TableCell cell = new TableCell();
                cell.HorizontalAlign = HorizontalAlign.Right;
                cell.Attributes.Add("style", "padding-right:5px;padding-bottom:5px");
                cell.Controls.Add(lblCatalogColon);
                row.Cells.Add(cell);

                if (success)
                {
                    DropDownList ddlCatalog = new DropDownList();
                    ddlCatalog.ID = IdCatalog;
                    ddlCatalog.CssClass = "dropDownNoMargin";
                    // View state is off because the list is rebuilt on every request and its
                    // selection is restored from postBackData instead.
                    ddlCatalog.EnableViewState = false;
                    ddlCatalog.AutoPostBack = autoPostBack;

                    foreach (Catalog catalog in catalogs)
                    {
                        // Values use the "N" format (32 hex digits, no hyphens), which the Guid
                        // constructor at the end parses back.
                        ddlCatalog.Items.Add(new ListItem(catalog.Name, catalog.Id.Value.ToString("N")));
                    }

                    // Respect the SessionCatalog if it has been set
                    if (this.Trigger.IsNew && this.Trigger.SessionCatalogId.HasValue)
                    {
                        // This only applies to a new trigger whose session catalog is in the list;
                        // later steps in this method can still override it.
                        ListItem item = ddlCatalog.Items.FindByValue(this.Trigger.SessionCatalogId.Value.ToString("N"));
                        if (item != null)
                        {
                            ddlCatalog.SelectedValue = item.Value;
                        }
                    }

                    // HasKeys is false when no form fields were posted, so the selection hint is
                    // applied only on a first render. On a postback the stored and posted values
                    // are used instead.
                    if (this.CatalogIdForSelection != null && !postBackData.HasKeys())
                    {
                        Catalog catalog = new Catalog();
                        if (catalog.LoadByPrimaryKey((Guid) this.CatalogIdForSelection) == true)
                        {
                            // ListItem equality compares both Text and Value, so the catalog's
                            // current name must match as well as its id.
                            if (ddlCatalog.Items.Contains(new ListItem(catalog.Name, catalog.Id.Value.ToString("N"))))
                            {
                                ddlCatalog.SelectedValue = catalog.Id.Value.ToString("N");
                            }
                        }
                    }
                    else
                    {
                        if (this.Trigger.CatalogId != null)
                        {
							// The stored catalog is selected only if an item with its current name
							// and id exists.
							if (ddlCatalog.Items.Contains(new ListItem(this.Trigger.UpToCatalogByCatalogId.Name, ((Guid) this.Trigger.CatalogId).ToString("N"))))
							{
								ddlCatalog.SelectedValue = ((Guid) this.Trigger.CatalogId).ToString("N");
							}
                       }

                        // A posted value is applied last, so the user's latest choice overrides
                        // the stored catalog.
                        if (postBackData[IdCatalog] != null)
                        {
                            ddlCatalog.SelectedValue = postBackData[IdCatalog];
                        }
                    }

                    cell = new TableCell();
                    cell.Attributes.Add("style", "padding-bottom:5px");
                    cell.Controls.Add(ddlCatalog);
                    row.Cells.Add(cell);

                    // If nothing was selected, a DropDownList reports its first item as selected,
                    // so the first catalog is written back.
                    this.Trigger.CatalogId = new Guid(ddlCatalog.SelectedValue);
                }

                // The row is added even when loading failed, so the message label is still shown.
                table.Rows.Add(row);

                return success;
            }

            protected void RenderDocTypeDropDown(System.Collections.Specialized.NameValueCollection postBackData, Table table, bool autoPostBack)
            {
                // Without a catalog there is nothing to offer, so no row is rendered and
                // Trigger.DocTypeId is left unchanged.
                if ((bool) !this.Trigger.CatalogId.HasValue)
                {
                    return;
                }

                TableRow row = new TableRow();

                Label lblDocTypeColon = new Label();
                lblDocTypeColon.ID = "labelIdDocType";
                lblDocTypeColon.CssClass = "labelMedium";
                lblDocTypeColon.Text = LocalizedResources.SR_DocumentTypeColon;
                TableCell cell = new TableCell();
                cell.HorizontalAlign = HorizontalAlign.Right;
                cell.Attributes.Add("style", "padding-right:5px");
                cell.Controls.Add(lblDocTypeColon);
                row.Cells.Add(cell);

                DropDownList ddlDocType = new DropDownList();
                ddlDocType.ID = IdDocType;
                ddlDocType.CssClass = "dropDownNoMargin";
                ddlDocType.EnableViewState = false;
                ddlDocType.AutoPostBack = autoPostBack;
                // The items come from DocTypeListItems; the selection steps below follow the same
                // precedence as RenderCatalogDropDown.
                ddlDocType.Items.AddRange(this.DocTypeListItems);

                // Respect the SessionDocType if it has been set
                if (this.Trigger.IsNew && this.Trigger.SessionDocTypeId.HasValue)
                {
                    ListItem item = ddlDocType.Items.FindByValue(this.Trigger.SessionDocTypeId.Value.ToString("N"));
                    if (item != null)
                    {
                        ddlDocType.SelectedValue = item.Value;
                    }
                }

                // On a first render (no posted keys) the DocTypeIdForSelection hint wins;
                // otherwise the stored DocTypeId applies and then the posted value.
                if (this.DocTypeIdForSelection != null && !postBackData.HasKeys())
                {
                    DocType docType = new DocType();
                    if (docType.LoadByPrimaryKey((Guid) this.DocTypeIdForSelection) == true)
                    {
                        if (ddlDocType.Items.Contains(new ListItem(docType.Name, ((Guid)docType.Id).ToString("N"))))
                        {
                            ddlDocType.SelectedValue = ((Guid) docType.Id).ToString("N");
                        }
                    }
                }
                else
                {
                    if (this.Trigger.DocTypeId != null)
                    {
                        // Matching needs both the document type's current name and its id, because
                        // ListItem equality compares Text and Value.
                        if (ddlDocType.Items.Contains(new ListItem(this.Trigger.UpToDocTypeByDocTypeId.Name, ((Guid) this.Trigger.DocTypeId).ToString("N"))))
                        {
                            ddlDocType.SelectedValue = ((Guid) this.Trigger.DocTypeId).ToString("N");
                        }
                    }

                    if (postBackData[IdDocType] != null)
                    {
                        // The posted document type overrides the stored one, so a change made by
                        // the user carries through the postback.
                        ddlDocType.SelectedValue = postBackData[IdDocType];
                    }
                }

                cell = new TableCell();
                cell.Controls.Add(ddlDocType);
                row.Cells.Add(cell);

                table.Rows.Add(row);

                // The chosen type, or the first item if none was selected, becomes the trigger's
                // DocTypeId.
                this.Trigger.DocTypeId = new Guid(ddlDocType.SelectedValue);
            }

            /// <summary>
            /// Adds a field label and drop-down directly to UI, not as a table row, and writes the
            /// chosen field id to Trigger.DocTypeFieldId.
            /// </summary>
            protected void RenderDocTypeFieldDropDown(System.Collections.Specialized.NameValueCollection postBackData, Control UI, bool autoPostBack, bool useGlobalFields, bool useGlobalDocTypeFields, bool usePacketTemplatePrimaryDocTypeFields)
            {
                Label lblField = new Label();
                lblField.ID = "labelIdDocTypeField";
                lblField.CssClass = "labelMedium";
                lblField.Text = LocalizedResources.SR_FieldColon + "&nbsp;";
                UI.Controls.Add(lblField);

                DropDownList ddlDocTypeField = new DropDownList();
                ddlDocTypeField.ID = IdDocTypeField;
                ddlDocTypeField.CssClass = "dropDownNoMargin";
                ddlDocTypeField.EnableViewState = false;
                ddlDocTypeField.AutoPostBack = autoPostBack;

                // The first true flag decides the item source, in the order global fields, global
                // document type fields, packet template primary fields. If none is set, the
                // document type's non-line-item fields are used.
                if (useGlobalFields)
                {
                    ddlDocTypeField.Items.AddRange(this.GlobalFieldListItems);
                }
                else if (useGlobalDocTypeFields)
                {
                    ddlDocTypeField.Items.AddRange(this.GlobalDocTypeFieldListItems);
                }
                else if (usePacketTemplatePrimaryDocTypeFields)
                {
                    ddlDocTypeField.Items.AddRange(this.PacketTemplatePrimaryDocTypeFieldListItems);
                }
                else
                {
                    ddlDocTypeField.Items.AddRange(this.NonLineItemDocTypeFieldListItems);
                }

                // Both the stored and the posted value are looked up with FindByValue first, so an
                // id missing from the list is skipped instead of being selected.
                ListItem selectedItem = null;
                if (this.Trigger.DocTypeFieldId != null)
                {
                    selectedItem = ddlDocTypeField.Items.FindByValue(((Guid) this.Trigger.DocTypeFieldId).ToString("N"));
                    if (selectedItem != null)
                    {
                        ddlDocTypeField.SelectedValue = ((Guid) this.Trigger.DocTypeFieldId).ToString("N");
                    }
                }

                // A posted field overrides the stored one. If the posted id is not in the list,
                // selectedItem becomes null while the stored selection stays in effect.
                if (postBackData[IdDocTypeField] != null)
                {
                    selectedItem = ddlDocTypeField.Items.FindByValue(postBackData[IdDocTypeField]);
                    if (selectedItem != null)
                    {
                        ddlDocTypeField.SelectedValue = postBackData[IdDocTypeField];
                    }
                }

                // Only the item found by the last lookup also gets an explicit selected attribute;
                // for example, with a stored F1 and a posted F2 both listed, F2 carries it.
                if (selectedItem != null)
                {
                    selectedItem.Attributes.Add("selected", "selected");
                }

                UI.Controls.Add(ddlDocTypeField);

                // With no selection made, the first field in the list is written back as the
                // trigger's DocTypeFieldId.
                this.Trigger.DocTypeFieldId = new Guid(ddlDocTypeField.SelectedValue);
            }
        }
    }
}
