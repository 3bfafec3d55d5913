/*
 * Seeds demonstration records into the content database through business-object entities, plus one
 * helper that grants a SQL Server user read and write roles. Most helpers find a document by its
 * file path or a doc type by name among the doc types added per catalog, then create linked rows
 * such as checkouts, work-queue entries, favorites, retention policies or approval processes. When
 * a target catalog, doc type, user or document is not found, a helper quietly adds nothing for it.
 * The approval helper builds a process once, then runs one approval through it and backdates the
 * step timestamps so the demo shows aged work. It also calls the grid-column helper so the new
 * status field appears in the search grids.
 */
using System;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;
using System.Configuration;
using System.IO;
using System.ServiceProcess;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Smo.Agent;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using User = Dravobex.ContentCentral.BusinessObjects.User;

namespace Dravobex.ContentCentral.ConfigurationManager
{
    public partial class DbGenerator
    {
        private void AddDocTypeFieldIdToFieldsInOrderCollection(Dictionary<String, List<DocTypeField>> docTypeFieldsInOrderByCatalogAndDocType, DocTypeField dtf)
        {
            // The key joins the catalog name and doc type name with no separator, so catalog "HR"
            // with doc type "Forms" gives "HRForms"; each key holds its fields in the order they
            // are first added.
            string PK = dtf.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name + dtf.UpToDocTypeByDocTypeId.Name;
            if (!docTypeFieldsInOrderByCatalogAndDocType.ContainsKey(PK))
                docTypeFieldsInOrderByCatalogAndDocType.Add(PK, new List<DocTypeField>());
            // A field already in the list is not added again, so repeated calls keep the first
            // position it was given.
            if (!docTypeFieldsInOrderByCatalogAndDocType[PK].Contains(dtf))
                docTypeFieldsInOrderByCatalogAndDocType[PK].Add(dtf);
        }
        private void AddUserDefaultDocTypeToGroup(DocType d, DocTypePermission dp)
        {
            // Each member of the group named on the permission gets this doc type as their default
            // for the catalog; a row that already exists for that user and catalog is overwritten,
            // so the last call for a user wins.
            foreach (GroupMembership gm in dp.UpToGroupByGroupId.GroupMembershipCollectionByGroupId)
            {
                UserDefaultDocType udt = new UserDefaultDocType();
                if (!udt.LoadByCatalog(gm.UserId.Value, d.CatalogId.Value))
                    udt.AddNew();
                udt.UserId = gm.UserId.Value;
                udt.CatalogId = d.CatalogId.Value;
                udt.DocTypeId = d.Id.Value;
                udt.Save();
            }
        }
        private void AddApprovalProcessToDemoData(ApprovalProcessSettings apSettings,
                      String targetCatalogName, String targetDocTypeName, String approvalProcessName,
                      String workflowStepNote, User userForGridResultsField,
                      Dictionary<String, DocTypeCollection> docTypesAddedByCatalog, String docPath,
                      int deadlineMultiplier, WorkflowRule.AgeIntervalType deadlineInterval,
                      int memberDeadlineMultiplier, WorkflowRule.AgeIntervalType memberDeadlineInterval,
                      TimeSpan creationOffset)
        {
            // The one-month master interval sets the process schedule reset and is also passed to
            // the member deadline handling below.
            WorkflowRule.AgeIntervalType masterDeadlineInterval = WorkflowRule.AgeIntervalType.Month;
            int masterDeadlineMultiplier = 1;

            if (!docTypesAddedByCatalog.ContainsKey(targetCatalogName))
                return;

            foreach (DocType d in docTypesAddedByCatalog[targetCatalogName])
            {
                // Only the first doc type with a matching name is used, because the loop breaks
                // after it.
                if (d.Name == targetDocTypeName)
                {
                    ApprovalProcess ap = new ApprovalProcess();
                    // The process is built only when none with this name exists for the doc type;
                    // an existing one is reused as is, and a document is still assigned to it
                    // below.
                    if (!ap.LoadByDocTypeAndName(d.Id.Value, approvalProcessName))
                    {
                        ap.AddNew();
                        ap.Name = approvalProcessName;
                        ap.Enabled = true;
                        ap.DocTypeId = d.Id.Value;
                        ap.Priority = 5;
                        ap.ApprovalRequirement = ApprovalProcess.ApprovalRequirementType.Single.ToString();
                        ap.EnableDeadlines = true;
                        ap.EnableArrivalMessaging = false;
                        ap.EnableAutoStart = true;
                        ap.DeadlineType = ApprovalProcess.DeadlineTypeEnum.ProcessAndMembers.ToString();
                        ap.DeadlineMultiplier = deadlineMultiplier;
                        ap.DeadlineInterval = deadlineInterval.ToString();
                        ap.DeadlineMessageType = ApprovalProcess.DeadlineMessageTypeEnum.MemberOnly.ToString();
                        ap.MembersHaveEqualDeadlines = false;
                        ap.ScheduleResetMultiplier = masterDeadlineMultiplier;
                        ap.ScheduleResetInterval = masterDeadlineInterval.ToString();

                        User userForDataLoad = new User();
                        userForDataLoad.LoadByOptionalDomainAndUsername(null, userUser);
                        // Three members are added in a fixed order, with positions 1, 2 and 3, and
                        // they share the member deadline settings passed in.
                        ApprovalProcessMember apm = ap.ApprovalProcessMemberCollectionByApprovalProcessId.AddNew();
                        apm.UserId = userForDataLoad.Id.Value;
                        apm.MemberName = userForDataLoad.DomainUserName;
                        apm.TypeEnum = ApprovalProcessMember.MemberType.User;
                        apm.DeadlineMultiplier = memberDeadlineMultiplier;
                        apm.DeadlineInterval = memberDeadlineInterval.ToString();
                        apm.Position = 1;

                        userForDataLoad = new User();
                        userForDataLoad.LoadByOptionalDomainAndUsername(null, userDemo);
                        apm = ap.ApprovalProcessMemberCollectionByApprovalProcessId.AddNew();
                        apm.UserId = userForDataLoad.Id.Value;
                        apm.MemberName = userForDataLoad.DomainUserName;
                        apm.TypeEnum = ApprovalProcessMember.MemberType.User;
                        apm.DeadlineMultiplier = memberDeadlineMultiplier;
                        apm.DeadlineInterval = memberDeadlineInterval.ToString();
                        apm.Position = 2;

                        userForDataLoad = new User();
                        userForDataLoad.LoadByOptionalDomainAndUsername(null, userAdmin);
                        apm = ap.ApprovalProcessMemberCollectionByApprovalProcessId.AddNew();
                        apm.UserId = userForDataLoad.Id.Value;
                        apm.MemberName = userForDataLoad.DomainUserName;
                        apm.TypeEnum = ApprovalProcessMember.MemberType.User;
                        apm.DeadlineMultiplier = memberDeadlineMultiplier;
                        apm.DeadlineInterval = memberDeadlineInterval.ToString();
                        apm.Position = 3;

                        // The process is saved before the status field and grid columns are made,
                        // because those need its generated Id.
                        ap.Save();
                        SystemField sf = new SystemField();
                        sf.AddNew();
                        sf.ApprovalProcessId = ap.Id.Value;
                        sf.Name = "Approval Status";
                        sf.FieldTypeEnum = SystemField.TypeOfField.ApprovalProcessStatus;
                        sf.AllowUserAccess = true;
                        sf.Save();
                        // The status column is added to both the Search grid and the
                        // FieldOnlySearch grid of the given user.
                        CreateGridResultsField(SystemField.TypeOfField.ApprovalProcessStatus, GridColumn.TypeOfData.Text, ap.Id.Value,
                          GridColumn.TypeOfGrid.Search, userForGridResultsField);
                        CreateGridResultsField(SystemField.TypeOfField.ApprovalProcessStatus, GridColumn.TypeOfData.Text, ap.Id.Value,
                          GridColumn.TypeOfGrid.FieldOnlySearch, userForGridResultsField);

                        foreach (ApprovalProcessMember approvalProcessMember in ap.ApprovalProcessMemberCollectionByApprovalProcessId)
                        {
                            // Each member is loaded again by primary key, and the deadline message
                            // templates and workflow records are set up only when that load
                            // succeeds.
                            ApprovalProcessMember apmForDataLoad = new ApprovalProcessMember();
                            if (apmForDataLoad.LoadByPrimaryKey(approvalProcessMember.Id.Value))
                                apmForDataLoad.HandleMessageTemplateAndWorkflowRecordsForDeadlines(
                                  memberDeadlineMultiplier, memberDeadlineInterval, masterDeadlineMultiplier,
                                  masterDeadlineInterval, MessageTemplate.MessageType.Internal,
                                  "http://localhost/ContentCentral/ApprovalQueue/ApprovalQueue.aspx?id={!DocId;}", false, false, false, false, false);
                        }

                        ap.CreateWorkflowRecordsForAutoStart();
                    }

                    Document doc = new Document();
                    if (doc.LoadByDocPath(docPath))
                    {
                        User authorizingUser = new User();
                        authorizingUser.LoadByOptionalDomainAndUsername(null, userAdmin);
                        // The admin user assigns the document to the process, so a first step
                        // exists before it is approved.
                        ApprovalProcessStep aps = ApprovalProcessStep.Assign("", null, authorizingUser, doc, ap,
                          ap.Priority.Value, null, BusinessObjects.Licensing.ContentCentralEdition.None, false, apSettings);
                        // Backdating: with a creationOffset of two days, this first step is
                        // stamped two days and thirty minutes ago, and the current step below two
                        // days ago, so the first always appears thirty minutes older.
                        aps.CreatedUtc = DateTime.UtcNow.Subtract(creationOffset + TimeSpan.FromMinutes(30));
                        aps.Save();

                        System.Threading.Thread.Sleep(50);

                        authorizingUser = new User();
                        authorizingUser.LoadByOptionalDomainAndUsername(null, userUser);
                        // Another user approves the first step with the given note, which lets the
                        // process move to its current step.
                        aps.Approve(workflowStepNote, null, authorizingUser, false,
                          BusinessObjects.Licensing.ContentCentralEdition.None, false, apSettings);

                        ApprovalProcessStep aps2 = new ApprovalProcessStep();
                        // The step that is current after the approval is loaded so that its
                        // creation time can be backdated too.
                        aps2.LoadCurrentStepInProcess(ap.Id.Value, doc.Id.Value);
                        aps2.CreatedUtc = DateTime.UtcNow.Subtract(creationOffset);
                        aps2.Save();
                    }
                    break;
                }
            }
        }
        private void AddCheckedOutDocumentsToDemoData(String catalogName, String name, String docTypeName, string docsPath)
        {
            User u = new User();
            u.LoadByOptionalDomainAndUsername(null, userDemo);
            // Format item {1} is used twice, so catalog "Finance", name "Acme" and doc type
            // "Invoice" give the path Finance\Acme\Acme - Invoice.pdf under docsPath.
            String docPath = Path.Combine(docsPath, String.Format("{0}\\{1}\\{1} - {2}.pdf", catalogName, name, docTypeName));
            Document d = new Document();
            // No checkout is recorded when no document has that path.
            if (d.LoadByDocPath(docPath))
            {
                DocumentCheckedOut dco = new DocumentCheckedOut();
                dco.AddNew();
                dco.DocumentId = d.Id.Value;
                dco.UserId = u.Id.Value;
                dco.Save();
            }
        }

        private void AddWorkQueueDocumentsToDemoData(String catalogName, String docTypeName, string docPath, TimeSpan creationOffset)
        {
            User u = new User();
            // Work-queue entries are always created for the demo user, whatever the catalog and
            // doc type arguments are.
            u.LoadByOptionalDomainAndUsername(null, userDemo);
            Document d = new Document();
            if (d.LoadByDocPath(docPath))
            {
                WorkQueueDocument wqd = new WorkQueueDocument();
                wqd.AddNew();
                wqd.DocumentId = d.Id.Value;
                wqd.UserId = u.Id.Value;
                // The entry is backdated by creationOffset and expires seven days after that time.
                wqd.CreatedUtc = DateTime.UtcNow.Subtract(creationOffset);
                wqd.ExpirationMultiplier = 7;
                wqd.ExpirationInterval = WorkQueueIntervalType.Day.ToString();
                wqd.Save();
            }
        }
        private void AddRetentionPoliciesToDemoData(String targetCatalogName, String name, String targetDocTypeName, decimal periodBase,
                      int periodMultiplier, String periodDescription, Dictionary<String, DocTypeCollection> docTypesAddedByCatalog, String docsPath)
        {
            if (!docTypesAddedByCatalog.ContainsKey(targetCatalogName))
                return;

            foreach (DocType d in docTypesAddedByCatalog[targetCatalogName])
            {
                if (d.Name == targetDocTypeName)
                {
                    DocTypeRetentionPolicy dtrp = new DocTypeRetentionPolicy();
                    // The doc type's own policy is created only if none exists, and it uses fixed
                    // values rather than the period arguments, which go to the per-document policy
                    // below.
                    if (!dtrp.LoadByPrimaryKey(d.Id.Value))
                    {
                        dtrp.AddNew();
                        dtrp.DocTypeId = d.Id.Value;
                        dtrp.Enabled = true;
                        // 36525 / 100m is decimal division and gives exactly 365.25; with a
                        // multiplier of 7 this matches the "7 Years" description.
                        dtrp.PeriodBase = 36525 / 100m;
                        dtrp.PeriodMultiplier = 7;
                        dtrp.PeriodDescription = "7 Years";
                        dtrp.ProcessInterval = DocTypeRetentionPolicy.IntervalEnum.Yearly.ToString();
                        dtrp.ProcessStartDay = 1;
                        dtrp.ProcessStartHour = 1;
                        dtrp.Save();
                    }

                    // The document path is built the same way as in the checkout helper, from the
                    // catalog, name and doc type.
                    String docPath = Path.Combine(docsPath, String.Format("{0}\\{1}\\{1} - {2}.pdf", targetCatalogName, name, targetDocTypeName));
                    Document doc = new Document();
                    if (doc.LoadByDocPath(docPath))
                    {
                        DocumentRetentionPolicy drp = new DocumentRetentionPolicy();
                        drp.DocumentId = doc.Id.Value;
                        drp.PeriodBase = periodBase;
                        drp.PeriodMultiplier = periodMultiplier;
                        drp.PeriodDescription = periodDescription;
                        // The per-document policy takes the caller's period values and is recorded
                        // under the admin user name.
                        drp.DomainUserName = userAdmin;
                        drp.Save();
                    }
                    // Only the first doc type with a matching name is handled.
                    break;
                }
            }
        }

        private void AddFavoriteDocumentToDemoData(string docPath, string username)
        {
            User u = new User();
            // A favorite is added only when both the user and the document at docPath are found.
            if (u.LoadByOptionalDomainAndUsername(null, username))
            {
                Document d = new Document();
                if (d.LoadByDocPath(docPath))
                {
                    UserDocumentFavorite udf = new UserDocumentFavorite();
                    udf.AddNew();
                    udf.DocumentId = d.Id.Value;
                    udf.UserId = u.Id.Value;
                    udf.Save();
                }
            }
        }

        private void CreateGridResultsField(SystemField.TypeOfField fieldType, GridColumn.TypeOfData dataType, Guid id,
                      GridColumn.TypeOfGrid gridType, User user)
        {
            GridColumn.ColumnInfoCollection gciCollection = new GridColumn.ColumnInfoCollection();
            GridResultsFieldCollection gridResultsFields = new GridResultsFieldCollection();
            // If the user has no saved fields for this grid type, the list starts from the master
            // column set, so the new column goes after the default columns; otherwise the saved
            // fields stay and only the new column is appended.
            if (!gridResultsFields.LoadByGridType(user.Id.Value, gridType, true))
                gciCollection = GridColumn.GetMasterGridColumnInfoByGridType(gridType);
            // The new column is a system field keyed by the field type's name and tied to the
            // given id, which in this file is the approval process Id.
            GridColumn.ColumnInfo gci = new GridColumn.ColumnInfo(GridColumn.TypeOfField.System,
              fieldType.ToString(), dataType, null, null, null);
            gci.SystemFieldType = fieldType;
            gci.CustomGuid = id;
            gciCollection.Add(gci);

            // Numbering starts after any saved fields: with 4 saved fields the new column gets
            // order 4; with none and 5 master columns, those take 0 to 4 and the new column takes
            // 5.
            int displayOrder = gridResultsFields.Count;
            foreach (GridColumn.ColumnInfo i in gciCollection.Items)
            {
                GridResultsField gr = gridResultsFields.AddNew();
                gr.UserId = user.Id.Value;
                gr.GridTypeEnum = gridType;
                gr.DisplayInGrid = true;
                gr.FieldTypeEnum = i.FieldTypeEnum;
                gr.GridColumnKey = i.Key;
                gr.FieldOrder = displayOrder++;
            }
            // All the new rows are saved together in one call on the collection.
            gridResultsFields.Save();
        }

        private void SqlAddUserToDbRoles(Microsoft.SqlServer.Management.Smo.User SqlUser)
        {
            // The user gets read and write access through SQL Server's fixed database roles, and
            // Alter is called after both roles are added.
            SqlUser.AddToRole("db_datareader");
            SqlUser.AddToRole("db_datawriter");
            SqlUser.Alter();
        }
    }
}
