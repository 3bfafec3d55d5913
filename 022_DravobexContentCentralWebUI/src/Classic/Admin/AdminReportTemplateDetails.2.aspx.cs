using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using O2S.Components.PDF4NET.Forms;
using EntitySpaces.Core;
using EntitySpaces.LoaderMT;
using Dravobex.NetExt;
using Dravobex.NetExt.IO;
using Dravobex.NetExt.Text;
using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminReportTemplateDetails : AdminBasePage
    {
        protected void listReportType_SelectedIndexChanged(object sender, EventArgs e)
        {
            //while we could probably keep the current fitlers & segments which is desirable
            //if present, there could be situations where the new report type wouldn't allow
            //such columns so that is likely to create problems. Much better to feed the layout 
            //engine a set of virginal filters & segments when working with a new type then...

            //!!!IMPORTANT - need to set the ReportType explicitly for this one since it triggers a lot of 
            //stuff. Surprisingly, the [ImplementsInterface("IEnumsAndBools")] automatic workaround technique 
            //doesn't work here like it does elsewhere (tho you might suspect it's some kind of event issue)!!!
            _report.Type = listReportType.SelectedValue;

            // Drop the selected filter, segment and column so that nothing chosen under the old
            // report type is still referenced after the switch.
            _reportFilter = null;
            _reportSegment = null;
            _reportColumn = null;

            // Start from empty collections, because columns valid for the old type may not exist
            // for the new one. The required columns must be added after this reset, or the reset
            // would wipe them.
            _reportFilters = new List<ReportFilter>();
            _reportSegments = new ReportSegmentCollection();
            _reportColumns = new ReportColumnCollection();
            // This must run before BindOutputColumns so that the grid shows the type's mandatory
            // columns straight away.
            AddReportTypeRequiredOutputColumns();

            // Rebind all three grids so that the page never shows entries that were cleared above.
            BindFilters();
            BindSegments();
            BindOutputColumns();

            // The add-column button follows the new type, since some report types allow only their
            // required columns.
            ibAddOutputColumn.Visible = _report.AllowsUserDefinedOutputColumns;
        }

        protected void textName_TextChanged(object sender, EventArgs e)
        {
            textFilename.Text = GetReportFilename();
        }

        /// <summary>
        /// Returns the CSV file name to show for the report. The saved OutputFilename is used
        /// first, then the report name, and "report.csv" is used when both are empty.
        /// </summary>
        protected string GetReportFilename()
        {
            //puts the report name changes into the Filename textbox & the OutputFilename of the report unless it already equals something 
            //that is allowed to vary from the report name, in which case it just uses what's already there
            //also, if the user enters something including disallowed file characters, that gets automatically substituted with underscores

            string reportFilename = "report.csv";  //not very likely that this would be needed since AllowBlank = FALSE is likely set on the control...

            // A stored OutputFilename always wins, so later edits to the name no longer change the
            // file name once one has been saved.
            if (!string.IsNullOrEmpty(_report.OutputFilename))
            {
                reportFilename = _report.OutputFilename;
            }
            else if (string.IsNullOrEmpty(textName.Text))  //again, not really that likely due to the control's setting...
            {
                reportFilename = "report.csv";
            }
            else
            {
                // The name is trimmed first, so surrounding spaces never reach the file name.
                // Invalid file-name characters become underscores; for example, "Q1/Q2 Totals"
                // gives "Q1_Q2 Totals.csv".
                reportFilename = PathUtility.SubstituteInvalidFileNameChars(textName.Text.Trim() + ".csv", "_");
            }

            return reportFilename;
        }

        /// <summary>
        /// Fills the three dictionaries, which are passed by ref, with Standard header fields
        /// reachable through the report's filters. DocType filters are read first, then Catalog
        /// filters, or every catalog when no Catalog filter exists. Returns true only when at least
        /// one non-global field was found; global fields alone give false.
        /// </summary>
        protected bool GetAllDocTypeFieldsByFilters(ref Dictionary<Guid, string> docTypeFields, ref Dictionary<Guid, string> globalDocTypeFields, ref Dictionary<string, string> likeNamedNonGlobalDocTypeFields)
        {
            //This function obtains all the DocTypeFields for any DocTypes that have already been set up with
            //a Filter in the report so that we'll always have the most up-to-date and accurate names 
            //when it comes to showing on a segment, and in table headers

            //make sure we never have duplicates
            List<Guid> docTypes = new List<Guid>();

            ////dig out any currently-saved DocType filters
            foreach (ReportFilter rf in _reportFilters)
            {
                // Only DocType filters are read here. Catalog filters are handled in the next
                // block, and the shared docTypes list keeps a doc type reached both ways from
                // being loaded twice.
                if (rf.Type == ReportTemplate.ReportFilterType.DocType)
                {
                    if (!docTypes.Contains(rf.DocTypeId))
                    {
                        //add each one to a list of visited doctypes to ensure no duplicates
                        docTypes.Add(rf.DocTypeId);

                        DocTypeFieldCollection dtfc = new DocTypeFieldCollection();
                        if (dtfc.LoadByDocTypeIdAndFieldType(rf.DocTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem))
                        {
                            AddDocTypeFieldsToList(dtfc, ref docTypeFields, ref globalDocTypeFields, ref likeNamedNonGlobalDocTypeFields);
                        }
                    }
                }
            }

            //if we've got any Catalog Filters on, dig out all the DocTypes for them, select all the DocTypeFields for those DocTypes,
            //and backfill the names of each one of those in our table - this means the report will still look like as if all 
            //the fields were on even if not all of them are actually in the report (in which case the the table would have blank columns
            //for those non-present DocTypeFields, which would be tough for users to tell what field they correspond to)
            if (ReportFiltersHaveCatalogFilter)
            {
                // Every doc type of each filtered catalog is included, not only the ones with
                // their own DocType filter. This keeps the names of every column the report may
                // produce available for its headers.
                foreach (ReportFilter rf in _reportFilters)
                {
                    if (rf.Type == ReportTemplate.ReportFilterType.Catalog)
                    {
                        DocTypeCollection dtc4bcf = new DocTypeCollection();
                        if (dtc4bcf.LoadByCatalogId(rf.CatalogId))
                        {
                            foreach (DocType dt in dtc4bcf)
                            {
                                if (!docTypes.Contains(dt.Id.Value))
                                {
                                    //again, add each one to a list of visited doctypes to ensure no duplicates
                                    docTypes.Add(dt.Id.Value);

                                    DocTypeFieldCollection dtfc = new DocTypeFieldCollection();
                                    if (dtfc.LoadByDocTypeIdAndFieldType(dt.Id.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem))
                                    {
                                        AddDocTypeFieldsToList(dtfc, ref docTypeFields, ref globalDocTypeFields, ref likeNamedNonGlobalDocTypeFields);
                                    }
                                }
                            }

                        }
                    }
                }
            }

            //also if no catalogs are selected, go and dig out ALL the DocTypeFields for ALL the DocTypes of ALL the Catalogs and list
            //out ALL the names, so we can make it obvious what the options are
            if (!ReportFiltersHaveCatalogFilter)
            {
                // With no Catalog filter, fields from every doc type of every catalog are listed.
                // This can mean a large number of loads on big installations.
                CatalogCollection cc = new CatalogCollection();
                if (cc.LoadAll())
                {
                    foreach (Catalog c in cc)
                    {
                        DocTypeCollection dtc = new DocTypeCollection();
                        if (dtc.LoadByCatalogId(c.Id.Value))
                        {
                            foreach (DocType dt in dtc)
                            {
                                if (!docTypes.Contains(dt.Id.Value))
                                {
                                    //again, add each one to a list of visited doctypes to ensure no duplicates
                                    docTypes.Add(dt.Id.Value);

                                    DocTypeFieldCollection dtfc = new DocTypeFieldCollection();
                                    if (dtfc.LoadByDocTypeIdAndFieldType(dt.Id.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem))
                                    {
                                        AddDocTypeFieldsToList(dtfc, ref docTypeFields, ref globalDocTypeFields, ref likeNamedNonGlobalDocTypeFields);
                                    }
                                }
                            }
                        }
                    }
                }
            }


            // Only docTypeFields is counted, so a result made up only of global fields still
            // returns false.
            return (docTypeFields.Count > 0);
        }

        /// <summary>
        /// Sorts each field into one of three lists. Global fields are keyed by their global id, so
        /// one global field shared by many doc types appears only once. Non-global fields are keyed
        /// by their own id, with a "Catalog::DocType::Field" label. They are also keyed by bare
        /// name, so fields with the same name across doc types collapse to one entry.
        /// </summary>
        protected void AddDocTypeFieldsToList(DocTypeFieldCollection dtfc, ref Dictionary<Guid, string> docTypeFields, ref Dictionary<Guid, string> globalDocTypeFields, ref Dictionary<string, string> likeNamedNonGlobalDocTypeFields)
        {
            foreach (DocTypeField dtf in dtfc)
            {
                if (dtf.GlobalDocTypeFieldId.HasValue)
                {
                    //global ones must be processed separately
                    if (!globalDocTypeFields.ContainsKey(dtf.GlobalDocTypeFieldId.Value))
                    {
                        // The label takes a localised prefix from the page resources. The resource
                        // SR_GlobalFieldColonSpace must exist, or ToString is called on null.
                        globalDocTypeFields.Add(dtf.GlobalDocTypeFieldId.Value, GetLocalResourceObject("SR_GlobalFieldColonSpace").ToString() + dtf.Name);
                    }

                }
                else
                {
                    //non-global
                    if (!docTypeFields.ContainsKey(dtf.Id.Value))
                    {
                        // This walks up to the doc type and its catalog for every field. Both
                        // parents must load, or the label cannot be built.
                        docTypeFields.Add(dtf.Id.Value, dtf.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name + "::" + dtf.UpToDocTypeByDocTypeId.Name + "::" + dtf.Name);
                    }

                    // The first field met with a given name sets the entry. Later fields with the
                    // same name from other doc types are skipped, even if their doc type differs.
                    if (!likeNamedNonGlobalDocTypeFields.ContainsKey(dtf.Name))
                    {
                        //backfill the name of this non-global field - since we're looking at the total set of DocTypeFIelds,
                        //we need to ensure that we don't do the same UpperWord resulution twice - one instance is all that is required for pairing up
                        likeNamedNonGlobalDocTypeFields.Add(dtf.Name, GetLocalResourceObject("SR_LikeNamedFieldColonSpace").ToString() + dtf.Name);
                    }
                }
            }
        }


        /// <summary>
        /// Replaces both ref arguments with new collections, so callers must not rely on their
        /// previous contents. When limiting is requested and ApprovalProcess filters exist, only
        /// those filters are returned. Otherwise the processes are gathered from DocType filters,
        /// then from Catalog filters or from all catalogs. Returns true when any id was collected.
        /// </summary>
        protected bool GetApprovalProcessesByFilters(ref List<Guid> approvalProcessIds, ref Dictionary<Guid, string> approvalProcessNames, bool limitByAnySelectedApprovalProcesses)
        {
            //This function obtains all the Approval Processes for any DocTypes that have already been set up with
            //a Filter in the report so that the pairing-up process can be done from the client.

            Dictionary <Guid, int> foundApprovalProcesses = new Dictionary<Guid, int>();
            approvalProcessIds = new List<Guid>();
            approvalProcessNames = new Dictionary<Guid, string>();

            //make sure we never have duplicates
            List<Guid> catalogs = new List<Guid>();
            List<Guid> docTypes = new List<Guid>();

            //first see if a we're to limit by approval process and we've got any
            if (limitByAnySelectedApprovalProcesses && ReportFiltersHaveApprovalProcessFilter)
            {
                foreach (ReportFilter rf in _reportFilters)
                {
                    if (rf.Type == ReportTemplate.ReportFilterType.ApprovalProcess)
                    {
                        //then just include all these ones and don't look any further

                        approvalProcessIds.Add(rf.ApprovalProcessId);
                        // Dictionary.Add throws on a repeated key, so each ApprovalProcess filter
                        // must name a distinct process.
                        approvalProcessNames.Add(rf.ApprovalProcessId, rf.Details);
                    }
                }
            }
            else
            {
                ////dig out any currently-saved DocType filters
                foreach (ReportFilter rf in _reportFilters)
                {
                    if (rf.Type == ReportTemplate.ReportFilterType.DocType)
                    {
                        if (!docTypes.Contains(rf.DocTypeId))
                        {
                            //add each one to a list of visited doctypes to ensure no duplicates
                            docTypes.Add(rf.DocTypeId);

                            //get all the approval processes for this DocType
                            ApprovalProcessCollection apc = new ApprovalProcessCollection();
                            if (apc.LoadByDocType(rf.DocTypeId))
                            {
                                foreach (ApprovalProcess ap in apc)
                                {
                                    // Ids are checked against approvalProcessIds before both Adds,
                                    // which keeps the list and the names dictionary in step and
                                    // stops Add from throwing.
                                    if (!approvalProcessIds.Contains(ap.Id.Value))
                                    {
                                        //add each one to a list of visited doctypes to ensure no duplicates
                                        approvalProcessIds.Add(ap.Id.Value);

                                        approvalProcessNames.Add(ap.Id.Value, ap.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name + "::" + ap.UpToDocTypeByDocTypeId.Name + "::" + ap.Name);
                                    }
                                }
                            }

                            //see if we need to count up any individual DocTypes for catalog checking at the end
                            DocType dt = new DocType();
                            // This records the catalog of a filtered doc type. Below, a Catalog
                            // filter for that same catalog is then skipped, and so is that catalog
                            // in the all-catalogs pass.
                            if (dt.LoadByPrimaryKey(rf.DocTypeId))
                            {
                                if (!catalogs.Contains(dt.CatalogId.Value))
                                {
                                    //add each one to a list of visited catalogs to ensure no duplicates
                                    catalogs.Add(dt.CatalogId.Value);
                                }
                            }
                        }
                    }
                }

                //if we've got any Catalog Filters on, dig out all the Approval Processes for those Catalogs, and add them to the dictionary
                if (ReportFiltersHaveCatalogFilter)
                {
                    foreach (ReportFilter rf in _reportFilters)
                    {
                        if (rf.Type == ReportTemplate.ReportFilterType.Catalog)
                        {
                            // A catalog already reached through a DocType filter contributes only
                            // the doc types explicitly filtered, not the rest of its doc types.
                            if (!catalogs.Contains(rf.CatalogId))
                            {
                                DocTypeCollection dtc4bcf = new DocTypeCollection();
                                if (dtc4bcf.LoadByCatalogId(rf.CatalogId))
                                {
                                    foreach (DocType dt in dtc4bcf)
                                    {
                                        if (!docTypes.Contains(dt.Id.Value))
                                        {
                                            //again, add each one to a list of visited doctypes to ensure no duplicates
                                            docTypes.Add(dt.Id.Value);

                                            //get all the approval processes for this DocType
                                            ApprovalProcessCollection apc = new ApprovalProcessCollection();
                                            if (apc.LoadByDocType(dt.Id.Value))
                                            {
                                                foreach (ApprovalProcess ap in apc)
                                                {
                                                    if (!approvalProcessIds.Contains(ap.Id.Value))
                                                    {
                                                        //add each one to a list of visited doctypes to ensure no duplicates
                                                        approvalProcessIds.Add(ap.Id.Value);

                                                        approvalProcessNames.Add(ap.Id.Value, ap.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name + "::" + ap.UpToDocTypeByDocTypeId.Name + "::" + ap.Name);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                        }
                    }
                }


                //also if no catalogs are selected, go and dig out ALL the DocumentTypes for ALL the Catalogs and list
                //out ALL the Approval Processes, so we can make it obvious what the options are
                if (!ReportFiltersHaveCatalogFilter)
                {
                    // This runs only without Catalog filters, so it adds processes from every
                    // catalog not already covered by a DocType filter.
                    CatalogCollection cc = new CatalogCollection();
                    if (cc.LoadAll())
                    {
                        foreach (Catalog c in cc)
                        {
                            //skip this one if we've already got it because it was specified as a filter as an individual DocumentType or Catalog
                            if (!catalogs.Contains(c.Id.Value))
                            {
                                DocTypeCollection dtc = new DocTypeCollection();
                                if (dtc.LoadByCatalogId(c.Id.Value))
                                {
                                    foreach (DocType dt in dtc)
                                    {
                                        if (!docTypes.Contains(dt.Id.Value))
                                        {
                                            //again, add each one to a list of visited doctypes to ensure no duplicates
                                            docTypes.Add(dt.Id.Value);

                                            //get all the approval processes for this DocType
                                            ApprovalProcessCollection apc = new ApprovalProcessCollection();
                                            if (apc.LoadByDocType(dt.Id.Value))
                                            {
                                                foreach (ApprovalProcess ap in apc)
                                                {
                                                    if (!approvalProcessIds.Contains(ap.Id.Value))
                                                    {
                                                        //add each one to a list of visited doctypes to ensure no duplicates
                                                        approvalProcessIds.Add(ap.Id.Value);

                                                        approvalProcessNames.Add(ap.Id.Value, ap.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name + "::" + ap.UpToDocTypeByDocTypeId.Name + "::" + ap.Name);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //Now, determine which of the found approval processes applies to all the DocTypes that apply
                foreach (KeyValuePair<Guid, int> pair in foundApprovalProcesses)
                {
                    Guid apprId = pair.Key;
                    int numberOfAppearances = pair.Value;

                    // A process is added only if its count equals the number of doc types visited,
                    // that is, only if it appeared with every doc type.
                    if (numberOfAppearances == docTypes.Count)
                    {
                        approvalProcessIds.Add(apprId);  //only add this one if it appears with EVERY DocType    
                    }
                }
            }

            // An empty result returns false, for example when no catalogs exist or no doc type has
            // any approval process.
            return (approvalProcessIds.Count > 0);
        }
    }
}
