/*
 * Seeds the database with a complete demonstration data set in one long pass, driven by in-memory
 * tables of catalog names, document type names, sample party names and per-party reference
 * numbers. Order matters: catalogs and their document types come first, then group permissions,
 * then shared global index fields, then per-type copies of those fields. Only then do document
 * records, search fields, folder and file build rules, workflows, packets, a capture form,
 * dashboard widgets and a welcome message read their ids. The dictionary named global is keyed by
 * catalog name joined to document type name. It carries each type's ordered field list from the
 * field step to the document and search-field steps. Any exception raised in the body is caught
 * and reported through the errorMessage out parameter, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects;


namespace Dravobex.ContentCentral.ConfigurationManager
{
    public partial class DbGenerator
    {
        #region Generate Demo Data

        /// <summary>
        /// Builds every record under docsPath, the root folder where the sample files are looked up
        /// and from which every catalog, folder and document path is derived. The only result is
        /// errorMessage: an empty string when the whole sequence finishes, or the message of the
        /// first exception otherwise. Nothing in this method undoes records already saved before a
        /// failure, so a partial run leaves the earlier catalogs, fields and documents in place.
        /// Many steps first check whether a record already exists and skip creation when it does.
        /// </summary>
        private void GenerateDemoDataCore(string docsPath, out string errorMessage)
        {
            // Passed as out to ProcessForm when the capture form is built near the end, which
            // sets it.
            DocTypeCaptureForm.VisibilityType result = default(DocTypeCaptureForm.VisibilityType);

            // Empty string is the success signal the caller receives. The catch block overwrites
            // it with the exception message when any later step throws.
            errorMessage = "";

            try
            {
                // A null or empty root would make every Path.Combine below produce relative or
                // wrong paths. The exception is thrown inside the try, so it is caught at the
                // bottom and the caller only sees its default message in errorMessage, never the
                // exception itself.
                if (String.IsNullOrEmpty(docsPath))
                {
                    throw new ArgumentNullException();
                }

                // Root folder for catalog indexes, read from a settings section. Each catalog
                // created below gets Path.Combine(indexDir, catalogName) as its index path. For
                // example, the catalog named Legal gets indexDir followed by a Legal subfolder.
                string indexDir = new XmlKeyedSection.SystemFolders().Indexes;

                // Runs before any catalog, user or group work. The demo user load and both group
                // loads below come after it, so keep this call first when reordering steps.
                EnsureApplicationSecurityPrincipals(true);

                #region Create Catalogs and DocTypes

                // catalogs
                Dictionary<string, string> catalogDescriptions = new Dictionary<string, string>();
                // Looked up by catalog name when a new catalog is created. Any name added to
                // customCatalogs must also be added here, or the description lookup throws
                // KeyNotFoundException and the run stops in the catch.
                catalogDescriptions.Add("Accounting", "Accounting Samples");
                catalogDescriptions.Add("Accounts Payable", "Accounts-Payable Samples");
                catalogDescriptions.Add("CPA", "CPA Samples");
                catalogDescriptions.Add("Education", "Education Samples");
                catalogDescriptions.Add("Healthcare Administration", "Healthcare-Administration Samples");
                catalogDescriptions.Add("Human Resources", "Human-Resources Samples");
                catalogDescriptions.Add("Legal", "Legal Samples");
                catalogDescriptions.Add("Manufacturing Quality", "Manufacturing-Quality Samples");
                catalogDescriptions.Add("Mortgage", "Mortgage Samples");
                // Two parallel tables keyed by catalog name. One holds the ordered document type
                // names, the other the one name that becomes the catalog's default type. The
                // default name must equal one entry of the same catalog's list exactly, because
                // the default swap below compares names with ==. A misspelled default leaves the
                // catalog's original default type in place.
                Dictionary<string, List<string>> catalogDocTypes = new Dictionary<string, List<string>>();
                Dictionary<string, string> catalogDocTypeDefaults = new Dictionary<string, string>();
                List<string> docs;
                // A fresh list is created before each catalog's block. Each catalog therefore owns
                // its own list. Reusing one instance would make every catalog share the last list
                // filled.
                docs = new List<string>();
                docs.Add("Bank Statement");
                docs.Add("Check");
                docs.Add("Expense Report");
                docs.Add("Past Due Notice");
                catalogDocTypes.Add("Accounting", docs);
                catalogDocTypeDefaults.Add("Accounting", "Bank Statement");
                docs = new List<string>();
                docs.Add("Check");
                docs.Add("Invoice");
                docs.Add("Packing List");
                docs.Add("Purchase Order");
                docs.Add("Purchase Requisition");
                docs.Add("Quote");
                catalogDocTypes.Add("Accounts Payable", docs);
                catalogDocTypeDefaults.Add("Accounts Payable", "Purchase Order");
                docs = new List<string>();
                docs.Add("1040 Individual Tax Return");
                docs.Add("1040 Schedule A");
                docs.Add("1040 Schedule B");
                docs.Add("1098-E Student Loan Interest");
                docs.Add("4506-T Request for Transcript of Tax Return");
                docs.Add("8879 E-file Signature Authorization");
                docs.Add("8913 Telephone Excise Tax Credit");
                docs.Add("W-2 Wage and Tax Statement");
                catalogDocTypes.Add("CPA", docs);
                catalogDocTypeDefaults.Add("CPA", "1040 Individual Tax Return");
                docs = new List<string>();
                docs.Add("Application for Admission");
                docs.Add("Application for Graduation");
                docs.Add("Application for Residency");
                docs.Add("Change of Address");
                docs.Add("Conduct Statement");
                docs.Add("Declaration of College");
                docs.Add("Enrollment Certification");
                docs.Add("Fee Adjustment Request");
                docs.Add("Grade Forgiveness Request");
                docs.Add("Late Registration Waiver");
                docs.Add("Privacy Request");
                docs.Add("Transcript Request");
                catalogDocTypes.Add("Education", docs);
                catalogDocTypeDefaults.Add("Education", "Application for Admission");
                docs = new List<string>();
                docs.Add("Acceptance Letter");
                docs.Add("Application");
                docs.Add("Offer Letter");
                docs.Add("Performance Review");
                docs.Add("Request for Leave");
                docs.Add("Resume");
                docs.Add("W-4");
                catalogDocTypes.Add("Human Resources", docs);
                catalogDocTypeDefaults.Add("Human Resources", "Application");
                docs = new List<string>();
                docs.Add("Affidavit of Diligent Search and Inquiry");
                docs.Add("Affidavit of Indigency");
                docs.Add("Certificate of Service");
                docs.Add("Motion to Modify Injunction");
                docs.Add("Motion to Set Aside Default Judgment");
                docs.Add("Notice of Hearing");
                docs.Add("Notice of Trial");
                docs.Add("Order Dissolving Temporary Injunction");
                catalogDocTypes.Add("Legal", docs);
                catalogDocTypeDefaults.Add("Legal", "Notice of Hearing");
                docs = new List<string>();
                docs.Add("Patient Intake Form");
                docs.Add("Insurance Verification");
                docs.Add("Referral Authorization");
                docs.Add("Consent for Treatment");
                docs.Add("Explanation of Benefits");
                docs.Add("Lab Order");
                docs.Add("Visit Summary");
                docs.Add("Release of Records Authorization");
                catalogDocTypes.Add("Healthcare Administration", docs);
                catalogDocTypeDefaults.Add("Healthcare Administration", "Patient Intake Form");
                docs = new List<string>();
                docs.Add("Incoming Inspection Report");
                docs.Add("Certificate of Conformance");
                docs.Add("Material Certification");
                docs.Add("Nonconformance Report");
                docs.Add("CAPA");
                docs.Add("First Article Inspection");
                docs.Add("SOP");
                docs.Add("Engineering Change Order");
                catalogDocTypes.Add("Manufacturing Quality", docs);
                catalogDocTypeDefaults.Add("Manufacturing Quality", "Incoming Inspection Report");
                docs = new List<string>();
                docs.Add("Appraisal Report");
                docs.Add("Borrower's Certification and Authorization");
                docs.Add("Credit Report Authorization");
                docs.Add("Good Faith Estimate");
                docs.Add("Loan Application");
                docs.Add("Note");
                docs.Add("Request for Transcript of Tax Return");
                docs.Add("Settlement Statement");
                docs.Add("Truth-In-Lending Disclosure Statement");
                docs.Add("W-2");
                catalogDocTypes.Add("Mortgage", docs);
                catalogDocTypeDefaults.Add("Mortgage", "Loan Application");

                // Drives every later phase: catalog creation, permissions, per-type fields,
                // document generation and index commands. Its order is the order catalogs are
                // created and indexed. Catalog names that appear only in the description and type
                // tables are never created or read here.
                List<string> customCatalogs = new List<string>();
                customCatalogs.Add("Education");
                customCatalogs.Add("Healthcare Administration");
                customCatalogs.Add("Legal");
                customCatalogs.Add("Manufacturing Quality");
                customCatalogs.Add("Mortgage");
                customCatalogs.Add("Accounts Payable");
                customCatalogs.Add("Human Resources");
                // catalogCol gathers the catalogs created in this run. docTypeCol gathers every
                // new document type across all catalogs and drives admin permissions, search
                // fields and build rules. customDocTypes holds the same types grouped per catalog.
                // Later steps index customDocTypes by every name in customCatalogs. They therefore
                // expect each listed catalog to be created in this run; a catalog that already
                // existed has no entry, and that lookup throws KeyNotFoundException into the
                // catch.
                CatalogCollection catalogCol = new CatalogCollection();
                DocTypeCollection docTypeCol = new DocTypeCollection();
                Dictionary<string, DocTypeCollection> customDocTypes = new Dictionary<string, DocTypeCollection>();
                // Loaded by username with no domain. Its Id.Value is read for document types,
                // documents, workflows and widgets, so the user must already exist by this point;
                // Value on an unset id throws.
                User demoUser = new User();
                demoUser.LoadByOptionalDomainAndUsername(null, userDemo);
                Catalog catalog;
                foreach (string catalogName in customCatalogs)
                {
                    catalog = new Catalog();
                    // LoadCustom returning true means a catalog with this name already exists. Its
                    // creation and all of its document types are then skipped.
                    if (!catalog.LoadCustom(catalogName))
                    {
                        string catalogIndexPath = "";
                        string catalogBasePath = "";
                        // Worked example: with docsPath C:\Demo and catalog Mortgage, the base
                        // path is C:\Demo\Mortgage and the index path is indexDir\Mortgage. The
                        // document step later rebuilds the same base from docsPath and the
                        // catalog's stored name.
                        catalogIndexPath = Path.Combine(indexDir, catalogName);
                        catalogBasePath = Path.Combine(docsPath, catalogName);
                        catalog.AddNew();
                        catalog.CaptureBaseDestinationPath = catalogBasePath;
                        // Adds a child folder record on the catalog pointing at the same base
                        // path. The capture destination and the registered folder therefore start
                        // out identical.
                        catalog.CatalogFolderToCatalogCollectionByCatalogId.AddNew().Folder = catalogBasePath;
                        catalog.Description = catalogDescriptions[catalogName];
                        catalog.Name = catalogName;
                        catalog.IndexPath = catalogIndexPath;
                        // Schedule fields are set to enabled, a five-minute interval, and hour and
                        // minute zero.
                        catalog.ScheduleEnable = true;
                        catalog.ScheduleHour = 0;
                        catalog.ScheduleIntervalInMinutes = 5;
                        catalog.ScheduleMinute = 0;
                        // Saved before any document type is created, because each new type reads
                        // catalog.Id.Value for its CatalogId.
                        catalog.Save();

                        catalogCol.AttachEntity(catalog);
                        DocTypeCollection newDocTypes = new DocTypeCollection();
                        foreach (string documentName in catalogDocTypes[catalogName])
                        {
                            // One document type per name in the catalog's list. Each is saved on
                            // its own because its new id is needed at once by the two static
                            // helpers, the permission step and the default swap.
                            DocType newDocType = new DocType();
                            newDocType.AddNew();
                            newDocType.CatalogId = catalog.Id.Value;
                            newDocType.Name = documentName;
                            newDocType.FolderBuildingEnabled = true;
                            newDocType.FileBuildingEnabled = true;
                            newDocType.NonQCardUser = demoUser.Id.Value;
                            newDocType.Save();
                            // Both helpers take the id just assigned by Save, so they must stay
                            // after newDocType.Save().
                            DocTypeFieldCollection.AddSpecialSearchResultsFields(newDocType.Id.Value);
                            DocTypePermissionCollection.AddAllPermissionsToAdminGroup(newDocType.Id.Value);
                            // The same entity goes into the per-catalog collection, used for
                            // fields and documents, and into the all-catalog collection, used for
                            // permissions, search fields and build rules.
                            newDocTypes.AttachEntity(newDocType);
                            docTypeCol.AttachEntity(newDocType);

                            // default docs
                            if (newDocType.Name == catalogDocTypeDefaults[catalog.Name])
                            {
                                // Read from the in-memory catalog before the swap. The code
                                // expects this to hold a default type id already, since
                                // oldDocTypeId.Value throws InvalidOperationException when it is
                                // null.
                                Guid? oldDocTypeId = catalog.DefaultDocTypeId;

                                // The change is written through a freshly loaded copy of the
                                // catalog row. The in-memory catalog object keeps its previous
                                // DefaultDocTypeId value.
                                Catalog defaultCatalog = new Catalog();
                                defaultCatalog.LoadByPrimaryKey(catalog.Id.Value);
                                defaultCatalog.DefaultDocTypeId = newDocType.Id;
                                defaultCatalog.Save();

                                DocType oldDocType = new DocType();
                                oldDocType.LoadByPrimaryKey(oldDocTypeId.Value);
                                // MarkAsDeleted followed by Save removes the previous default
                                // type's row.
                                oldDocType.MarkAsDeleted();
                                oldDocType.Save();
                            }
                        }
                        // Only catalogs created in this run get an entry, holding just the types
                        // made for them.
                        customDocTypes.Add(catalogName, newDocTypes);
                    }
                }

                // permissions
                Group group = new Group();
                if (group.LoadCustom("Administrators"))
                {
                    foreach (DocType docType in docTypeCol)
                    {
                        DocTypePermission dtp = new DocTypePermission();
                        if (dtp.LoadByDocTypeAndGuid(docType.Id.Value, group.Id.Value, GuidType.Group)
                            && docType.Name == catalogDocTypeDefaults[docType.UpToCatalogByCatalogId.Name])
                        {
                            AddUserDefaultDocTypeToGroup(docType, dtp);
                        }
                    }
                }

                // The group named by groupUsers gets a permission row for every type in each
                // created catalog. The boolean flag set depends on the catalog. A type that
                // already has a row for this group is left unchanged and also skips the
                // default-type step.
                group = new Group();
                if (group.LoadCustom(groupUsers))
                {
                    foreach (string catalogName in customCatalogs)
                    {
                        // Catalog names that match no case below get no rows for this group.
                        switch (catalogName)
                        {
                            case "Accounting":
                            case "Accounts Payable":
                            case "CPA":
                            case "Manufacturing Quality":
                                foreach (DocType docType in customDocTypes[catalogName])
                                {
                                    DocTypePermission dtp = new DocTypePermission();
                                    if (!dtp.LoadByDocTypeAndGuid(docType.Id.Value, group.Id.Value, GuidType.Group))
                                    {
                                        dtp.AddNew();
                                        // The three SetPermissionsAtomic calls in this switch pass
                                        // the same ids and a null third argument, then 21
                                        // booleans. Compared with this call, the Education and
                                        // Legal call sets the third boolean true. The Healthcare
                                        // Administration and Mortgage call sets the fifth,
                                        // sixteenth and seventeenth booleans false. Everything
                                        // else matches.
                                        dtp.SetPermissionsAtomic(docType.Id.Value, group.Id.Value, null, true, true, false, true, true, true, true, false, true, true, true, false, false, false, false, true, true, true, false, false, false);
                                        // The row is saved before it is passed to
                                        // AddUserDefaultDocTypeToGroup, so the helper receives a
                                        // stored record.
                                        dtp.Save();
                                        if (docType.Name == catalogDocTypeDefaults[docType.UpToCatalogByCatalogId.Name])
                                        {
                                            AddUserDefaultDocTypeToGroup(docType, dtp);
                                        }
                                    }
                                }
                                break;

                            case "Education":
                            case "Legal":
                                foreach (DocType docType in customDocTypes[catalogName])
                                {
                                    DocTypePermission dtp = new DocTypePermission();
                                    if (!dtp.LoadByDocTypeAndGuid(docType.Id.Value, group.Id.Value, GuidType.Group))
                                    {
                                        dtp.AddNew();
                                        dtp.SetPermissionsAtomic(docType.Id.Value, group.Id.Value, null, true, true, true, true, true, true, true, false, true, true, true, false, false, false, false, true, true, true, false, false, false);
                                        dtp.Save();
                                        if (docType.Name == catalogDocTypeDefaults[docType.UpToCatalogByCatalogId.Name])
                                        {
                                            AddUserDefaultDocTypeToGroup(docType, dtp);
                                        }
                                    }
                                }
                                break;

                            case "Healthcare Administration":
                            case "Mortgage":
                                foreach (DocType docType in customDocTypes[catalogName])
                                {
                                    DocTypePermission dtp = new DocTypePermission();
                                    if (!dtp.LoadByDocTypeAndGuid(docType.Id.Value, group.Id.Value, GuidType.Group))
                                    {
                                        dtp.AddNew();
                                        dtp.SetPermissionsAtomic(docType.Id.Value, group.Id.Value, null, true, true, false, true, false, true, true, false, true, true, true, false, false, false, false, false, false, true, false, false, false);
                                        dtp.Save();
                                        if (docType.Name == catalogDocTypeDefaults[docType.UpToCatalogByCatalogId.Name])
                                        {
                                            AddUserDefaultDocTypeToGroup(docType, dtp);
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
                #endregion

                #region Add Global Fields
                // These two lists play two roles. They are the value lists handed to the text
                // fields below, and later the party names for which one document per name per type
                // is generated. The six single-name strings after them must stay spelled exactly
                // as in vendorNames, because they are used as keys into the pos, invoices and
                // checks tables. The later steps also index customerNames up to position 5, so it
                // needs at least six entries.
                List<string> vendorNames = new List<string>();
                vendorNames.Add("Bowman Fabrication");
                vendorNames.Add("Jones Engineering");
                vendorNames.Add("Martinez Logistics");
                vendorNames.Add("Potter Chemicals");
                vendorNames.Add("Powers and Associates");
                vendorNames.Add("Troy Aerospace");
                List<string> customerNames = new List<string>();
                customerNames.Add("Alisa Martinez");
                customerNames.Add("Charles Jones");
                customerNames.Add("Josh Powers");
                customerNames.Add("Katherine Potter");
                customerNames.Add("Pamela Troy");
                customerNames.Add("Spencer Bowman");
                string bowmanFab = "Bowman Fabrication";
                string jonesEngineering = "Jones Engineering";
                string martinezLogistics = "Martinez Logistics";
                string potterChemicals = "Potter Chemicals";
                string powersAndAssoc = "Powers and Associates";
                string troyAerospace = "Troy Aerospace";

                // Each global field follows one pattern. If LoadGlobalField finds a field with
                // that name, the stored field is reused unchanged. Otherwise a new entity is added
                // to globalFields and configured by a long positional Set*Atomic call. Every new
                // field is written by the single globalFields.Save() below. That save must come
                // before the per-type copies, because each copy reads the global field's Id.Value.
                DocTypeFieldCollection globalFields = new DocTypeFieldCollection();
                DocTypeField vendorField = new DocTypeField();
                if (!vendorField.LoadGlobalField("Vendor"))
                {
                    vendorField = globalFields.AddNew();
                    // The Vendor, Customer and Company calls pass vendorNames as their list
                    // argument near the end, and the Name call passes customerNames. To change a
                    // pick list, edit that argument rather than the surrounding flags.
                    vendorField.SetTextAtomic(null, null, null, null, "Vendor", "Vendor", "", false, false, "", false, "", 0, false, 3, false, false, null, false, false, true, false, null, true, true, false, false, true, true, 1, "", true, vendorNames, null, false, null, false, false, false, false);
                }
                DocTypeField customerField = new DocTypeField();
                if (!customerField.LoadGlobalField("Customer"))
                {
                    customerField = globalFields.AddNew();
                    customerField.SetTextAtomic(null, null, null, null, "Customer", "Customer", "", false, false, "", false, "", 0, false, 3, false, false, null, false, false, true, false, null, true, true, false, false, true, true, 1, "", true, vendorNames, null, false, null, false, false, false, false);
                }
                DocTypeField companyField = new DocTypeField();
                if (!companyField.LoadGlobalField("Company"))
                {
                    companyField = globalFields.AddNew();
                    companyField.SetTextAtomic(null, null, null, null, "Company", "Company", "", false, false, "", false, "", 0, false, 3, false, false, null, false, false, true, false, null, true, true, false, false, true, true, 1, "", true, vendorNames, null, false, null, false, false, false, false);
                }
                DocTypeField nameField = new DocTypeField();
                if (!nameField.LoadGlobalField("Name"))
                {
                    nameField = globalFields.AddNew();
                    nameField.SetTextAtomic(null, null, null, null, "Name", "Name", "", false, false, "", false, "", 0, false, 3, false, false, null, false, false, true, false, null, true, true, false, false, true, true, 1, "", true, customerNames, null, false, null, false, false, false, false);
                }
                DocTypeField taxYearField = new DocTypeField();
                if (!taxYearField.LoadGlobalField("Tax Year"))
                {
                    taxYearField = globalFields.AddNew();
                    // Tax Year is numeric. The CPA document branch later stores both the text and
                    // an int.Parse of the same value for this field.
                    taxYearField.SetNumericAtomic(null, null, null, null, "Tax Year", "Tax Year", false, false, false, 0, false, false, null, false, false, false, false, false, false, false, false, true, true, 2, "", true, null, false, null, false, false, false, null, false);
                }
                DocTypeField studentIdField = new DocTypeField();
                if (!studentIdField.LoadGlobalField("Student ID"))
                {
                    studentIdField = globalFields.AddNew();
                    // Student ID takes its format string from TextEnum2Format for the SSN enum
                    // member instead of a literal mask. The Education sample values later stored
                    // for it have three, two and four digits separated by dashes.
                    studentIdField.SetTextAtomic(null, null, null, null, "Student ID", "Student ID", DocTypeField.TextEnum2Format(CatalogTextFieldFormat.SSN), false, false, "", false, "", 0, false, 3, false, false, null, false, false, false, false, null, false, false, false, false, true, true, 2, "", true, null, null, false, null, false, false, false, false);
                }
                DocTypeField mrnField = new DocTypeField();
                if (!mrnField.LoadGlobalField("MRN"))
                {
                    mrnField = globalFields.AddNew();
                    mrnField.SetTextAtomic(null, null, null, null, "MRN", "MRN", "", false, false, "", false, "", 0, false, 3, false, false, null, false, false, false, false, null, false, false, false, false, true, true, 2, "", true, null, null, false, null, false, false, false, false);
                }
                DocTypeField caseNumberField = new DocTypeField();
                if (!caseNumberField.LoadGlobalField("Case Number"))
                {
                    caseNumberField = globalFields.AddNew();
                    // Case Number, Loan Number, Quote, Invoice, Check and Employee ID pass literal
                    // masks built from # characters. The sample values stored later have the same
                    // shape. For example, a Legal value has two digits, a dash and four digits,
                    // matching ##-####, and a Mortgage value has seven digits, a dash and three
                    // digits, matching #######-###.
                    caseNumberField.SetTextAtomic(null, null, null, null, "Case Number", "Case Number", "##-####", true, true, "0", false, "", 0, false, 3, false, false, null, false, false, false, false, null, false, false, false, false, true, true, 2, "", true, null, null, false, null, false, false, false, false);
                }
                DocTypeField loanNumberField = new DocTypeField();
                if (!loanNumberField.LoadGlobalField("Loan Number"))
                {
                    loanNumberField = globalFields.AddNew();
                    loanNumberField.SetTextAtomic(null, null, null, null, "Loan Number", "Loan Number", "#######-###", true, true, "0", false, "", 0, false, 3, false, false, null, false, false, false, false, null, false, false, false, false, true, true, 2, "", true, null, null, false, null, false, false, false, false);
                }
                DocTypeField quoteField = new DocTypeField();
                if (!quoteField.LoadGlobalField("Quote"))
                {
                    quoteField = globalFields.AddNew();
                    quoteField.SetTextAtomic(null, null, null, null, "Quote", "Quote", "####", true, true, "0", false, "", 0, false, 3, false, false, null, false, false, false, false, null, false, false, false, false, true, true, 2, "", true, null, null, false, null, false, false, false, false);
                }
                DocTypeField poField = new DocTypeField();
                if (!poField.LoadGlobalField("PO"))
                {
                    poField = globalFields.AddNew();
                    poField.SetNumericAtomic(null, null, null, null, "PO", "PO", true, true, false, 0, false, true, null, false, false, false, false, false, false, true, false, true, true, 2, "", false, null, false, null, false, false, false, null, false);
                    // Both counters are set to 8000 only when PO is created in this run. An
                    // existing global PO field keeps its stored start and current values.
                    poField.StartValue = 8000L;
                    poField.DocTypeFieldCurrentNumericValue.CurrentValue = 8000L;
                }
                DocTypeField poDateField = new DocTypeField();
                if (!poDateField.LoadGlobalField("PODate"))
                {
                    poDateField = globalFields.AddNew();
                    // PODate and ScanDate use the month-day-year slash format, the same shape as
                    // the PO date strings stored on documents later. Statement Date uses the
                    // year-first slash format, matching the text stored for bank statements.
                    poDateField.SetDateAtomic(null, null, null, null, "PODate", "PODate", DocTypeField.DateEnum2Format(CatalogDateFieldFormat.MMddyyyy_slash), false, true, false, null, false, false, false, false, false, false, false, false, true, true, 4, "", false, null, false, null, false, false, false, false);
                }
                DocTypeField invoiceField = new DocTypeField();
                if (!invoiceField.LoadGlobalField("Invoice"))
                {
                    invoiceField = globalFields.AddNew();
                    invoiceField.SetTextAtomic(null, null, null, null, "Invoice", "Invoice", "####", true, true, "0", false, "", 0, false, 3, false, false, null, false, false, false, false, null, false, false, false, false, true, true, 3, "", true, null, null, false, null, false, false, false, false);
                }
                DocTypeField checkField = new DocTypeField();
                if (!checkField.LoadGlobalField("Check"))
                {
                    checkField = globalFields.AddNew();
                    checkField.SetTextAtomic(null, null, null, null, "Check", "Check", "####", true, true, "0", false, "", 0, false, 3, false, false, null, false, false, false, false, null, false, false, false, false, true, true, 3, "", true, null, null, false, null, false, false, false, false);
                }
                DocTypeField employeeIdField = new DocTypeField();
                if (!employeeIdField.LoadGlobalField("Employee ID"))
                {
                    employeeIdField = globalFields.AddNew();
                    employeeIdField.SetTextAtomic(null, null, null, null, "Employee ID", "Employee ID", "#######", true, true, "0", false, "", 0, false, 3, false, false, null, false, false, false, false, null, false, false, false, false, true, true, 2, "", true, null, null, false, null, false, false, false, false);
                }
                DocTypeField statementDateField = new DocTypeField();
                if (!statementDateField.LoadGlobalField("Statement Date"))
                {
                    statementDateField = globalFields.AddNew();
                    statementDateField.SetDateAtomic(null, null, null, null, "Statement Date", "Statement Date", DocTypeField.DateEnum2Format(CatalogDateFieldFormat.yyyyMMdd_slash), false, false, false, null, false, false, false, false, false, false, false, false, true, true, 2, "", true, null, false, null, false, false, false, false);
                }
                DocTypeField scanDateField = new DocTypeField();
                if (!scanDateField.LoadGlobalField("ScanDate"))
                {
                    scanDateField = globalFields.AddNew();
                    scanDateField.SetDateAtomic(null, null, null, null, "ScanDate", "ScanDate", DocTypeField.DateEnum2Format(CatalogDateFieldFormat.MMddyyyy_slash), false, true, false, null, false, false, false, false, false, false, false, false, false, true, 3, "", false, null, false, null, false, false, false, false);
                }
                // One save writes every global field created above. It does nothing new for fields
                // that were only loaded.
                globalFields.Save();
                #endregion

                #region User-Defined Global Fields

                // now that we have all the document types created, we can add the user-defined fields
                DocTypeFieldCollection newFields = new DocTypeFieldCollection();
                // newFields collects the per-type copies that still need saving. global maps
                // catalog name joined to type name to that type's fields in call order. Each
                // per-type field is either loaded by doc type and name, or added to newFields,
                // copied from its global field and pointed at both the type and the global field.
                // Either way it is appended to global, so the later reads by index 0, 1, 2 and 3
                // follow the order of the calls here. New copies get ids only when newFields is
                // saved below, so that save must stay ahead of document creation.
                Dictionary<string, List<DocTypeField>> global = new Dictionary<string, List<DocTypeField>>();
                foreach (string catalogName in customCatalogs)
                {
                    switch (catalogName)
                    {
                        case "Accounting":
                            foreach (DocType doc in customDocTypes["Accounting"])
                            {
                                switch (doc.Name)
                                {
                                    case "Bank Statement":
                                        DocTypeField newDocTypeFieldStatementCompany = new DocTypeField();
                                        if (!newDocTypeFieldStatementCompany.LoadByDocTypeAndName(doc.Id, "Company"))
                                        {
                                            newDocTypeFieldStatementCompany = newFields.AddNew();
                                            // The six trailing Copy booleans vary between calls.
                                            // Most copies pass four false values then true, true.
                                            // Statement Date passes true in the fourth position.
                                            // The Accounts Payable PO, Invoice, Check, Quote and
                                            // PODate copies pass false in the fifth position. The
                                            // PO copy for Accounts Payable types other than
                                            // Purchase Order passes false in all six.
                                            DocTypeField.Copy(companyField, newDocTypeFieldStatementCompany, false, false, false, false, true, true);
                                            newDocTypeFieldStatementCompany.DocTypeId = doc.Id.Value;
                                            newDocTypeFieldStatementCompany.GlobalDocTypeFieldId = companyField.Id.Value;
                                        }
                                        // Bank Statement ends with Company at index 0 and
                                        // Statement Date at index 1. The document step reads them
                                        // in that order.
                                        AddDocTypeFieldIdToFieldsInOrderCollection(global, newDocTypeFieldStatementCompany);

                                        DocTypeField newStatementDate = new DocTypeField();
                                        if (!newStatementDate.LoadByDocTypeAndName(doc.Id, "Statement Date"))
                                        {
                                            newStatementDate = newFields.AddNew();
                                            DocTypeField.Copy(statementDateField, newStatementDate, false, false, false, true, true, true);
                                            newStatementDate.DocTypeId = doc.Id.Value;
                                            newStatementDate.GlobalDocTypeFieldId = statementDateField.Id.Value;
                                        }
                                        AddDocTypeFieldIdToFieldsInOrderCollection(global, newStatementDate);
                                        break;

                                    case "Check":
                                        DocTypeField newCheckCustomerName = new DocTypeField();
                                        if (!newCheckCustomerName.LoadByDocTypeAndName(doc.Id, "Customer"))
                                        {
                                            newCheckCustomerName = newFields.AddNew();
                                            DocTypeField.Copy(customerField, newCheckCustomerName, false, false, false, false, true, true);
                                            newCheckCustomerName.DocTypeId = doc.Id.Value;
                                            newCheckCustomerName.GlobalDocTypeFieldId = customerField.Id.Value;
                                        }
                                        // Check ends with Customer at index 0 and Check at index
                                        // 1. Expense Report ends with Name then Employee ID. Past
                                        // Due Notice ends with Customer only.
                                        AddDocTypeFieldIdToFieldsInOrderCollection(global, newCheckCustomerName);

                                        DocTypeField newCheckCheckNumber = new DocTypeField();
                                        if (!newCheckCheckNumber.LoadByDocTypeAndName(doc.Id, "Check"))
                                        {
                                            newCheckCheckNumber = newFields.AddNew();
                                            DocTypeField.Copy(checkField, newCheckCheckNumber, false, false, false, false, true, true);
                                            newCheckCheckNumber.DocTypeId = doc.Id.Value;
                                            newCheckCheckNumber.GlobalDocTypeFieldId = checkField.Id.Value;
                                        }
                                        AddDocTypeFieldIdToFieldsInOrderCollection(global, newCheckCheckNumber);
                                        break;

                                    case "Expense Report":
                                        DocTypeField newEmployeeName = new DocTypeField();
                                        if (!newEmployeeName.LoadByDocTypeAndName(doc.Id, "Name"))
                                        {
                                            newEmployeeName = newFields.AddNew();
                                            DocTypeField.Copy(nameField, newEmployeeName, false, false, false, false, true, true);
                                            newEmployeeName.DocTypeId = doc.Id.Value;
                                            newEmployeeName.GlobalDocTypeFieldId = nameField.Id.Value;
                                        }
                                        AddDocTypeFieldIdToFieldsInOrderCollection(global, newEmployeeName);

                                        DocTypeField newEmployeeId = new DocTypeField();
                                        if (!newEmployeeId.LoadByDocTypeAndName(doc.Id, "Employee ID"))
                                        {
                                            newEmployeeId = newFields.AddNew();
                                            DocTypeField.Copy(employeeIdField, newEmployeeId, false, false, false, false, true, true);
                                            newEmployeeId.DocTypeId = doc.Id.Value;
                                            newEmployeeId.GlobalDocTypeFieldId = employeeIdField.Id.Value;
                                        }
                                        AddDocTypeFieldIdToFieldsInOrderCollection(global, newEmployeeId);
                                        break;

                                    case "Past Due Notice":
                                        DocTypeField newNoticeCustomer = new DocTypeField();
                                        if (!newNoticeCustomer.LoadByDocTypeAndName(doc.Id, "Customer"))
                                        {
                                            newNoticeCustomer = newFields.AddNew();
                                            DocTypeField.Copy(customerField, newNoticeCustomer, false, false, false, false, true, true);
                                            newNoticeCustomer.DocTypeId = doc.Id.Value;
                                            newNoticeCustomer.GlobalDocTypeFieldId = customerField.Id.Value;
                                        }
                                        AddDocTypeFieldIdToFieldsInOrderCollection(global, newNoticeCustomer);
                                        break;
                                }
                            }
                            break;

                        case "Accounts Payable":
                            // Every Accounts Payable type first gets Vendor at index 0 and PO at
                            // index 1, in that order. The switch below then adds the type-specific
                            // fields from index 2 on. The document step and the packet template
                            // depend on these positions.
                            foreach (DocType doc in customDocTypes["Accounts Payable"])
                            {

                                DocTypeField newDocVendor = new DocTypeField();
                                if (!newDocVendor.LoadByDocTypeAndName(doc.Id, "Vendor"))
                                {
                                    newDocVendor = newFields.AddNew();
                                    DocTypeField.Copy(vendorField, newDocVendor, false, false, false, false, true, true);
                                    newDocVendor.DocTypeId = doc.Id.Value;
                                    newDocVendor.GlobalDocTypeFieldId = vendorField.Id.Value;
                                }
                                AddDocTypeFieldIdToFieldsInOrderCollection(global, newDocVendor);

                                DocTypeField newPO = new DocTypeField();
                                if (!newPO.LoadByDocTypeAndName(doc.Id, "PO"))
                                {
                                    newPO = newFields.AddNew();
                                    // Only the Purchase Order type's PO copy passes true as the
                                    // last Copy flag. The other types pass false throughout.
                                    if (doc.Name != "Purchase Order")
                                    {
                                        DocTypeField.Copy(poField, newPO, false, false, false, false, false, false);
                                    }
                                    else
                                    {
                                        DocTypeField.Copy(poField, newPO, false, false, false, false, false, true);
                                    }
                                    newPO.DocTypeId = doc.Id.Value;
                                    newPO.GlobalDocTypeFieldId = poField.Id.Value;
                                }
                                AddDocTypeFieldIdToFieldsInOrderCollection(global, newPO);

                                switch (doc.Name)
                                {
                                    case "Check":
                                    case "Packing List":
                                    case "Invoice":
                                        DocTypeField newInvoice = new DocTypeField();
                                        if (!newInvoice.LoadByDocTypeAndName(doc.Id, "Invoice"))
                                        {
                                            newInvoice = newFields.AddNew();
                                            DocTypeField.Copy(invoiceField, newInvoice, false, false, false, false, false, true);
                                            newInvoice.DocTypeId = doc.Id.Value;
                                            newInvoice.GlobalDocTypeFieldId = invoiceField.Id.Value;
                                        }
                                        AddDocTypeFieldIdToFieldsInOrderCollection(global, newInvoice);
                                        // For Check, the variable is reassigned to the
                                        // check-number field, so the append that follows adds it
                                        // as index 3. The list then reads Vendor, PO, Invoice,
                                        // Check.
                                        if (doc.Name == "Check")
                                        {
                                            newInvoice = new DocTypeField();
                                            if (!newInvoice.LoadByDocTypeAndName(doc.Id, "Check"))
                                            {
                                                newInvoice = newFields.AddNew();
                                                DocTypeField.Copy(checkField, newInvoice, false, false, false, false, false, true);
                                                newInvoice.DocTypeId = doc.Id.Value;
                                                newInvoice.GlobalDocTypeFieldId = checkField.Id.Value;
                                            }
                                        }
                                        AddDocTypeFieldIdToFieldsInOrderCollection(global, newInvoice);
                                        break;

                                    case "Purchase Order":
                                    case "Purchase Requisition":
                                    case "Quote":
                                        DocTypeField newQuote = new DocTypeField();
                                        if (!newQuote.LoadByDocTypeAndName(doc.Id, "Quote"))
                                        {
                                            newQuote = newFields.AddNew();
                                            DocTypeField.Copy(quoteField, newQuote, false, false, false, false, false, true);
                                            newQuote.DocTypeId = doc.Id.Value;
                                            newQuote.GlobalDocTypeFieldId = quoteField.Id.Value;
                                        }
                                        AddDocTypeFieldIdToFieldsInOrderCollection(global, newQuote);
                                        // For Purchase Order the list ends Vendor, PO, Quote,
                                        // PODate. The document step writes the PO date into index
                                        // 3.
                                        if (doc.Name == "Purchase Order")
                                        {
                                            DocTypeField newPODate = new DocTypeField();
                                            if (!newPODate.LoadByDocTypeAndName(doc.Id, "PODate"))
                                            {
                                                newPODate = newFields.AddNew();
                                                DocTypeField.Copy(poDateField, newPODate, false, false, false, false, false, true);
                                                newPODate.DocTypeId = doc.Id.Value;
                                                newPODate.GlobalDocTypeFieldId = poDateField.Id.Value;
                                            }
                                            AddDocTypeFieldIdToFieldsInOrderCollection(global, newPODate);
                                        }
                                        break;
                                }
                            }
                            break;

                        case "CPA":
                            // Each type here gets Name at index 0 and Tax Year at index 1.
                            foreach (DocType doc in customDocTypes["CPA"])
                            {

                                DocTypeField newDocName = new DocTypeField();
                                if (!newDocName.LoadByDocTypeAndName(doc.Id, "Name"))
                                {
                                    newDocName = newFields.AddNew();
                                    DocTypeField.Copy(nameField, newDocName, false, false, false, false, true, true);
                                    newDocName.DocTypeId = doc.Id.Value;
                                    newDocName.GlobalDocTypeFieldId = nameField.Id.Value;
                                }
                                AddDocTypeFieldIdToFieldsInOrderCollection(global, newDocName);

                                DocTypeField newTaxYear = new DocTypeField();
                                if (!newTaxYear.LoadByDocTypeAndName(doc.Id, "Tax Year"))
                                {
                                    newTaxYear = newFields.AddNew();
                                    DocTypeField.Copy(taxYearField, newTaxYear, false, false, false, false, true, true);
                                    newTaxYear.DocTypeId = doc.Id.Value;
                                    newTaxYear.GlobalDocTypeFieldId = taxYearField.Id.Value;
                                }
                                AddDocTypeFieldIdToFieldsInOrderCollection(global, newTaxYear);
                            }
                            break;

                        case "Education":
                            // Each Education type gets Name then Student ID. Human Resources,
                            // Legal and Healthcare Administration follow the same two-field
                            // pattern with Employee ID, Case Number and MRN as the second field.
                            foreach (DocType doc in customDocTypes["Education"])
                            {

                                DocTypeField newDocName = new DocTypeField();
                                if (!newDocName.LoadByDocTypeAndName(doc.Id, "Name"))
                                {
                                    newDocName = newFields.AddNew();
                                    DocTypeField.Copy(nameField, newDocName, false, false, false, false, true, true);
                                    newDocName.DocTypeId = doc.Id.Value;
                                    newDocName.GlobalDocTypeFieldId = nameField.Id.Value;
                                }
                                AddDocTypeFieldIdToFieldsInOrderCollection(global, newDocName);

                                DocTypeField newStudentId = new DocTypeField();
                                if (!newStudentId.LoadByDocTypeAndName(doc.Id, "Student ID"))
                                {
                                    newStudentId = newFields.AddNew();
                                    DocTypeField.Copy(studentIdField, newStudentId, false, false, false, false, true, true);
                                    newStudentId.DocTypeId = doc.Id.Value;
                                    newStudentId.GlobalDocTypeFieldId = studentIdField.Id.Value;
                                }
                                AddDocTypeFieldIdToFieldsInOrderCollection(global, newStudentId);
                            }
                            break;

                        case "Human Resources":
                            foreach (DocType doc in customDocTypes["Human Resources"])
                            {

                                DocTypeField newDocName = new DocTypeField();
                                if (!newDocName.LoadByDocTypeAndName(doc.Id, "Name"))
                                {
                                    newDocName = newFields.AddNew();
                                    DocTypeField.Copy(nameField, newDocName, false, false, false, false, true, true);
                                    newDocName.DocTypeId = doc.Id.Value;
                                    newDocName.GlobalDocTypeFieldId = nameField.Id.Value;
                                }
                                AddDocTypeFieldIdToFieldsInOrderCollection(global, newDocName);

                                DocTypeField newEmployeeId = new DocTypeField();
                                if (!newEmployeeId.LoadByDocTypeAndName(doc.Id, "Employee ID"))
                                {
                                    newEmployeeId = newFields.AddNew();
                                    DocTypeField.Copy(employeeIdField, newEmployeeId, false, false, false, false, true, true);
                                    newEmployeeId.DocTypeId = doc.Id.Value;
                                    newEmployeeId.GlobalDocTypeFieldId = employeeIdField.Id.Value;
                                }
                                AddDocTypeFieldIdToFieldsInOrderCollection(global, newEmployeeId);
                            }
                            break;

                        case "Legal":
                            foreach (DocType doc in customDocTypes["Legal"])
                            {

                                DocTypeField newDocName = new DocTypeField();
                                if (!newDocName.LoadByDocTypeAndName(doc.Id, "Name"))
                                {
                                    newDocName = newFields.AddNew();
                                    DocTypeField.Copy(nameField, newDocName, false, false, false, false, true, true);
                                    newDocName.DocTypeId = doc.Id.Value;
                                    newDocName.GlobalDocTypeFieldId = nameField.Id.Value;
                                }
                                AddDocTypeFieldIdToFieldsInOrderCollection(global, newDocName);

                                DocTypeField newCaseNumber = new DocTypeField();
                                if (!newCaseNumber.LoadByDocTypeAndName(doc.Id, "Case Number"))
                                {
                                    newCaseNumber = newFields.AddNew();
                                    DocTypeField.Copy(caseNumberField, newCaseNumber, false, false, false, false, true, true);
                                    newCaseNumber.DocTypeId = doc.Id.Value;
                                    newCaseNumber.GlobalDocTypeFieldId = caseNumberField.Id.Value;
                                }
                                AddDocTypeFieldIdToFieldsInOrderCollection(global, newCaseNumber);
                            }
                            break;

                        case "Healthcare Administration":
                            foreach (DocType doc in customDocTypes["Healthcare Administration"])
                            {

                                DocTypeField newDocName = new DocTypeField();
                                if (!newDocName.LoadByDocTypeAndName(doc.Id, "Name"))
                                {
                                    newDocName = newFields.AddNew();
                                    DocTypeField.Copy(nameField, newDocName, false, false, false, false, true, true);
                                    newDocName.DocTypeId = doc.Id.Value;
                                    newDocName.GlobalDocTypeFieldId = nameField.Id.Value;
                                }
                                AddDocTypeFieldIdToFieldsInOrderCollection(global, newDocName);

                                DocTypeField newMRN = new DocTypeField();
                                if (!newMRN.LoadByDocTypeAndName(doc.Id, "MRN"))
                                {
                                    newMRN = newFields.AddNew();
                                    DocTypeField.Copy(mrnField, newMRN, false, false, false, false, true, true);
                                    newMRN.DocTypeId = doc.Id.Value;
                                    newMRN.GlobalDocTypeFieldId = mrnField.Id.Value;
                                }
                                AddDocTypeFieldIdToFieldsInOrderCollection(global, newMRN);
                            }
                            break;

                        case "Manufacturing Quality":
                            foreach (DocType doc in customDocTypes["Manufacturing Quality"])
                            {
                                // SOP and Engineering Change Order get no fields. Every other type
                                // here gets Vendor at index 0 and PO at index 1, the same leading
                                // pair as Accounts Payable.
                                DocTypeField newDocTypeFieldVendor;
                                switch (doc.Name)
                                {
                                    case "SOP":
                                    case "Engineering Change Order":
                                        // no fields
                                        string key = "Manufacturing Quality" + doc.Name;
                                        if (!global.ContainsKey(key))
                                        {
                                            global.Add(key, new List<DocTypeField>());
                                        }
                                        break;

                                    default:
                                        newDocTypeFieldVendor = new DocTypeField();
                                        if (!newDocTypeFieldVendor.LoadByDocTypeAndName(doc.Id, "Vendor"))
                                        {
                                            newDocTypeFieldVendor = newFields.AddNew();
                                            DocTypeField.Copy(vendorField, newDocTypeFieldVendor, false, false, false, false, true, true);
                                            newDocTypeFieldVendor.DocTypeId = doc.Id.Value;
                                            newDocTypeFieldVendor.GlobalDocTypeFieldId = vendorField.Id.Value;
                                        }
                                        AddDocTypeFieldIdToFieldsInOrderCollection(global, newDocTypeFieldVendor);

                                        DocTypeField newPO = new DocTypeField();
                                        if (!newPO.LoadByDocTypeAndName(doc.Id, "PO"))
                                        {
                                            newPO = newFields.AddNew();
                                            DocTypeField.Copy(poField, newPO, false, false, false, false, true, true);
                                            newPO.DocTypeId = doc.Id.Value;
                                            newPO.GlobalDocTypeFieldId = poField.Id.Value;
                                        }
                                        AddDocTypeFieldIdToFieldsInOrderCollection(global, newPO);
                                        break;
                                }
                            }
                            break;

                        case "Mortgage":
                            // Mortgage types get three fields: Name, Loan Number and ScanDate. The
                            // document step fills only indexes 0 and 1.
                            foreach (DocType doc in customDocTypes["Mortgage"])
                            {

                                DocTypeField newDocName = new DocTypeField();
                                if (!newDocName.LoadByDocTypeAndName(doc.Id, "Name"))
                                {
                                    newDocName = newFields.AddNew();
                                    DocTypeField.Copy(nameField, newDocName, false, false, false, false, true, true);
                                    newDocName.DocTypeId = doc.Id.Value;
                                    newDocName.GlobalDocTypeFieldId = nameField.Id.Value;
                                }
                                AddDocTypeFieldIdToFieldsInOrderCollection(global, newDocName);

                                DocTypeField newMortgageLoanNumber = new DocTypeField();
                                if (!newMortgageLoanNumber.LoadByDocTypeAndName(doc.Id, "Loan Number"))
                                {
                                    newMortgageLoanNumber = newFields.AddNew();
                                    DocTypeField.Copy(loanNumberField, newMortgageLoanNumber, false, false, false, false, true, true);
                                    newMortgageLoanNumber.DocTypeId = doc.Id.Value;
                                    newMortgageLoanNumber.GlobalDocTypeFieldId = loanNumberField.Id.Value;
                                }
                                AddDocTypeFieldIdToFieldsInOrderCollection(global, newMortgageLoanNumber);

                                DocTypeField newMortgageScanDate = new DocTypeField();
                                if (!newMortgageScanDate.LoadByDocTypeAndName(doc.Id, "ScanDate"))
                                {
                                    newMortgageScanDate = newFields.AddNew();
                                    DocTypeField.Copy(scanDateField, newMortgageScanDate, false, false, false, false, true, true);
                                    newMortgageScanDate.DocTypeId = doc.Id.Value;
                                    newMortgageScanDate.GlobalDocTypeFieldId = scanDateField.Id.Value;
                                }
                                AddDocTypeFieldIdToFieldsInOrderCollection(global, newMortgageScanDate);
                            }
                            break;
                    }
                }

                // Skips the save when every copy already existed. After this point every entry in
                // global has an id.
                if (newFields.Count > 0)
                {
                    newFields.Save();
                }

                #endregion

                // Page counts per document type name, stored as PagesCaptured on each generated
                // document. Keys must match the type names exactly, or the lookup throws. For
                // example, an Education document of type Application for Residency gets 4 pages,
                // and every Accounts Payable document gets 1.
                Dictionary<string, int> checkAndInvoice = new Dictionary<string, int>();
                checkAndInvoice.Add("Check", 1);
                checkAndInvoice.Add("Invoice", 1);
                checkAndInvoice.Add("Packing List", 1);
                checkAndInvoice.Add("Purchase Order", 1);
                checkAndInvoice.Add("Purchase Requisition", 1);
                checkAndInvoice.Add("Quote", 1);

                Dictionary<string, int> appAndLetter = new Dictionary<string, int>();
                appAndLetter.Add("Application for Admission", 3);
                appAndLetter.Add("Application for Graduation", 1);
                appAndLetter.Add("Application for Residency", 4);
                appAndLetter.Add("Change of Address", 1);
                appAndLetter.Add("Conduct Statement", 2);
                appAndLetter.Add("Declaration of College", 1);
                appAndLetter.Add("Enrollment Certification", 1);
                appAndLetter.Add("Fee Adjustment Request", 1);
                appAndLetter.Add("Grade Forgiveness Request", 1);
                appAndLetter.Add("Late Registration Waiver", 1);
                appAndLetter.Add("Privacy Request", 1);
                appAndLetter.Add("Transcript Request", 1);

                Dictionary<string, int> leaveReviewResume = new Dictionary<string, int>();
                leaveReviewResume.Add("Acceptance Letter", 1);
                leaveReviewResume.Add("Application", 1);
                leaveReviewResume.Add("Offer Letter", 1);
                leaveReviewResume.Add("Performance Review", 1);
                leaveReviewResume.Add("Request for Leave", 1);
                leaveReviewResume.Add("Resume", 1);
                leaveReviewResume.Add("W-4", 1);

                Dictionary<string, int> mortLoan = new Dictionary<string, int>();
                mortLoan.Add("Appraisal Report", 2);
                mortLoan.Add("Borrower's Certification and Authorization", 1);
                mortLoan.Add("Credit Report Authorization", 1);
                mortLoan.Add("Good Faith Estimate", 1);
                mortLoan.Add("Loan Application", 4);
                mortLoan.Add("Note", 2);
                mortLoan.Add("Request for Transcript of Tax Return", 1);
                mortLoan.Add("Settlement Statement", 2);
                mortLoan.Add("Truth-In-Lending Disclosure Statement", 1);
                mortLoan.Add("W-2", 1);

                Dictionary<string, int> legalDocs = new Dictionary<string, int>();
                legalDocs.Add("Affidavit of Diligent Search and Inquiry", 2);
                legalDocs.Add("Affidavit of Indigency", 2);
                legalDocs.Add("Certificate of Service", 1);
                legalDocs.Add("Motion to Modify Injunction", 2);
                legalDocs.Add("Motion to Set Aside Default Judgment", 2);
                legalDocs.Add("Notice of Hearing", 2);
                legalDocs.Add("Notice of Trial", 2);
                legalDocs.Add("Order Dissolving Temporary Injunction", 2);

                Dictionary<string, int> hcDocs = new Dictionary<string, int>();
                hcDocs.Add("Patient Intake Form", 1);
                hcDocs.Add("Insurance Verification", 1);
                hcDocs.Add("Referral Authorization", 1);
                hcDocs.Add("Consent for Treatment", 1);
                hcDocs.Add("Explanation of Benefits", 1);
                hcDocs.Add("Lab Order", 1);
                hcDocs.Add("Visit Summary", 1);
                hcDocs.Add("Release of Records Authorization", 1);

                // Per-party reference numbers keyed by the party name. They feed folder names,
                // file names and field values. Every name in vendorNames must be a key in pos,
                // invoices and checks, and every name in customerNames a key in customers, or the
                // document loop throws on that party.
                Dictionary<string, string> vendors = new Dictionary<string, string>();
                vendors.Add("Bowman Fabrication", "4481");
                vendors.Add("Jones Engineering", "4482");
                vendors.Add("Martinez Logistics", "4483");
                vendors.Add("Potter Chemicals", "4484");
                vendors.Add("Powers and Associates", "4485");
                vendors.Add("Troy Aerospace", "4486");
                Dictionary<string, string> customers = new Dictionary<string, string>();
                customers.Add("Alisa Martinez", "1014894");
                customers.Add("Charles Jones", "1014892");
                customers.Add("Josh Powers", "1014891");
                customers.Add("Katherine Potter", "1014893");
                customers.Add("Pamela Troy", "1014896");
                customers.Add("Spencer Bowman", "1014895");
                Dictionary<string, string> pos = new Dictionary<string, string>();
                pos.Add("Bowman Fabrication", "7311");
                pos.Add("Jones Engineering", "7312");
                pos.Add("Martinez Logistics", "7313");
                pos.Add("Potter Chemicals", "7314");
                pos.Add("Powers and Associates", "7315");
                pos.Add("Troy Aerospace", "7316");
                Dictionary<string, string> poDates = new Dictionary<string, string>();
                poDates.Add("Bowman Fabrication", "05/18/2026");
                poDates.Add("Jones Engineering", "05/19/2026");
                poDates.Add("Martinez Logistics", "05/20/2026");
                poDates.Add("Potter Chemicals", "05/21/2026");
                poDates.Add("Powers and Associates", "05/22/2026");
                poDates.Add("Troy Aerospace", "05/25/2026");
                Dictionary<string, string> invoices = new Dictionary<string, string>();
                invoices.Add("Bowman Fabrication", "4801");
                invoices.Add("Jones Engineering", "4802");
                invoices.Add("Martinez Logistics", "4803");
                invoices.Add("Potter Chemicals", "4804");
                invoices.Add("Powers and Associates", "4805");
                invoices.Add("Troy Aerospace", "4806");
                Dictionary<string, string> checks = new Dictionary<string, string>();
                checks.Add("Bowman Fabrication", "2481");
                checks.Add("Jones Engineering", "2482");
                checks.Add("Martinez Logistics", "2483");
                checks.Add("Potter Chemicals", "2484");
                checks.Add("Powers and Associates", "2485");
                checks.Add("Troy Aerospace", "2486");
                // Second-field values for the catalogs handled by the default branch of the
                // document step. The key is the catalog name and party name joined with no
                // separator, so the Legal value for a customer sits under Legal followed directly
                // by that customer's name. Each of the six catalogs has one entry per customer.
                Dictionary<string, string> customOneFields = new Dictionary<string, string>();
                customOneFields.Add("CPAAlisa Martinez", "2023");
                customOneFields.Add("EducationAlisa Martinez", "201-40-7793");
                customOneFields.Add("Human ResourcesAlisa Martinez", "1014891");
                customOneFields.Add("LegalAlisa Martinez", "24-1400");
                customOneFields.Add("Healthcare AdministrationAlisa Martinez", "BFM-40217");
                customOneFields.Add("MortgageAlisa Martinez", "9334100-233");
                customOneFields.Add("CPACharles Jones", "2023");
                customOneFields.Add("EducationCharles Jones", "420-12-6832");
                customOneFields.Add("Human ResourcesCharles Jones", "1014892");
                customOneFields.Add("LegalCharles Jones", "23-4230");
                customOneFields.Add("Healthcare AdministrationCharles Jones", "BFM-40218");
                customOneFields.Add("MortgageCharles Jones", "9334100-231");
                customOneFields.Add("CPAJosh Powers", "2023");
                customOneFields.Add("EducationJosh Powers", "580-48-6030");
                customOneFields.Add("Human ResourcesJosh Powers", "1014893");
                customOneFields.Add("LegalJosh Powers", "23-2401");
                customOneFields.Add("Healthcare AdministrationJosh Powers", "BFM-40219");
                customOneFields.Add("MortgageJosh Powers", "9334100-230");
                customOneFields.Add("CPAKatherine Potter", "2023");
                customOneFields.Add("EducationKatherine Potter", "650-23-7881");
                customOneFields.Add("Human ResourcesKatherine Potter", "1014894");
                customOneFields.Add("LegalKatherine Potter", "24-0560");
                customOneFields.Add("Healthcare AdministrationKatherine Potter", "BFM-40220");
                customOneFields.Add("MortgageKatherine Potter", "9334100-232");
                customOneFields.Add("CPAPamela Troy", "2023");
                customOneFields.Add("EducationPamela Troy", "720-45-1890");
                customOneFields.Add("Human ResourcesPamela Troy", "1014895");
                customOneFields.Add("LegalPamela Troy", "24-2510");
                customOneFields.Add("Healthcare AdministrationPamela Troy", "BFM-40221");
                customOneFields.Add("MortgagePamela Troy", "9334100-235");
                customOneFields.Add("CPASpencer Bowman", "2023");
                customOneFields.Add("EducationSpencer Bowman", "344-82-6300");
                customOneFields.Add("Human ResourcesSpencer Bowman", "1014896");
                customOneFields.Add("LegalSpencer Bowman", "24-1525");
                customOneFields.Add("Healthcare AdministrationSpencer Bowman", "BFM-40222");
                customOneFields.Add("MortgageSpencer Bowman", "9334100-234");

                // create some documents
                DocumentCollection docCol = new DocumentCollection();
                // For each created catalog and type, this picks a folder root and a list of party
                // names. It then queues one document per party name in docCol. Nothing is saved
                // until after the quickcard table below.
                foreach (string catalogName in customCatalogs)
                {
                    foreach (DocType docType in customDocTypes[catalogName])
                    {
                        // Built from the stored catalog name, so it matches the base path given to
                        // the catalog when it was created. Only the Accounting types override
                        // docTypeFolderPath with an extra subfolder.
                        string docTypePath = Path.Combine(docsPath, docType.UpToCatalogByCatalogId.Name);
                        string docTypeFolderPath = docTypePath;
                        // Stays empty for catalogs with no case below, which is Manufacturing
                        // Quality. The inner loop then creates nothing for them, and their
                        // documents come from the quickcard table instead.
                        List<string> subNames = new List<string>();
                        switch (catalogName)
                        {
                            case "Accounting":
                                switch (docType.Name)
                                {
                                    case "Bank Statement":
                                        docTypeFolderPath = Path.Combine(docTypePath, "Bank Statements") + Path.DirectorySeparatorChar;
                                        subNames = vendorNames;
                                        break;

                                    case "Check":
                                    case "Past Due Notice":
                                        docTypeFolderPath = Path.Combine(docTypePath, "Receivables") + Path.DirectorySeparatorChar;
                                        subNames = vendorNames;
                                        break;

                                    case "Expense Report":
                                        docTypeFolderPath = Path.Combine(docTypePath, "Expense Reports") + Path.DirectorySeparatorChar;
                                        subNames = customerNames;
                                        break;
                                }
                                break;

                            case "Accounts Payable":
                                subNames = vendorNames;
                                break;

                            case "CPA":
                                subNames = customerNames;
                                break;

                            case "Education":
                                subNames = customerNames;
                                break;

                            case "Healthcare Administration":
                                subNames = customerNames;
                                break;

                            case "Human Resources":
                                subNames = customerNames;
                                break;

                            case "Legal":
                                subNames = customerNames;
                                break;

                            case "Mortgage":
                                subNames = customerNames;
                                break;
                        }

                        foreach (string subName in subNames)
                        {
                            string docFolderPath;
                            if (catalogName == "Accounts Payable")
                            {
                                // Accounts Payable documents sit two levels deep: the party name,
                                // then PO followed by that party's PO number. For a vendor whose
                                // pos entry is 7311, the folder is docsPath\Accounts
                                // Payable\<vendor>\PO 7311\ with a trailing separator.
                                docFolderPath = Path.Combine(docTypeFolderPath, subName) + Path.DirectorySeparatorChar;
                                docFolderPath = Path.Combine(docFolderPath, "PO " + pos[subName]) + Path.DirectorySeparatorChar;
                            }
                            else
                            {
                                docFolderPath = Path.Combine(docTypeFolderPath, subName) + Path.DirectorySeparatorChar;
                            }
                            // Registers the folder and any missing parents. Its id is stored on
                            // the new version file below.
                            DocumentFolder newFolder = DocumentFolder.AddFolderAndParents(docFolderPath, null);
                            string docName;
                            // The catalog and type names are joined with no separator to pick the
                            // file-name pattern. For example, Accounts PayablePurchase Order gives
                            // Purchase Order 7311 - <vendor>.pdf, and an unmatched pair such as
                            // HR's Resume falls to <party> - Resume.pdf.
                            switch (catalogName + docType.Name)
                            {
                                case "AccountingCheck":
                                    docName = string.Format("{0} - {1} {2}.pdf", subName, docType.Name, vendors[subName]);
                                    break;

                                case "Accounts PayableCheck":
                                    docName = string.Format("{0} {1} - {2}.pdf", docType.Name, checks[subName], subName);
                                    break;

                                case "Accounts PayableInvoice":
                                case "Accounts PayablePacking List":
                                case "Accounts PayableQuote":
                                    docName = string.Format("{0} - {1} {2}.pdf", subName, docType.Name, invoices[subName]);
                                    break;

                                case "Accounts PayablePurchase Order":
                                case "Accounts PayablePurchase Requisition":
                                    docName = string.Format("{0} {1} - {2}.pdf", docType.Name, pos[subName], subName);
                                    break;

                                default:
                                    docName = string.Format("{0} - {1}.pdf", subName, docType.Name);
                                    break;
                            }
                            string docPath = Path.Combine(docFolderPath, docName);

                            Document newDoc = new Document();
                            // A document already stored at this exact path is skipped entirely,
                            // including its field values. A second run over the same root
                            // therefore does not add duplicates.
                            if (!newDoc.LoadByDocPath(docPath))
                            {
                                newDoc = docCol.AddNew();
                                newDoc.DocTypeId = docType.Id.Value;
                                newDoc.CreatedByUserId = demoUser.Id.Value;
                                newDoc.CreatedByDomainUserName = demoUser.DomainUserName;
                                newDoc.CurrentVersionMajor.NewVersionFile.DocumentFolderId = newFolder.Id.Value;
                                newDoc.CurrentVersionMajor.NewVersionFile.BaseName = docName;
                                newDoc.CurrentVersionMajor.NewVersionFile.DocName = docName;
                                // Catalogs without a case here leave PagesCaptured at whatever the
                                // new version starts with.
                                switch (catalogName)
                                {
                                    case "Accounts Payable":
                                        newDoc.CurrentVersionMajor.PagesCaptured = checkAndInvoice[docType.Name];
                                        break;

                                    case "Education":
                                        newDoc.CurrentVersionMajor.PagesCaptured = appAndLetter[docType.Name];
                                        break;

                                    case "Healthcare Administration":
                                        newDoc.CurrentVersionMajor.PagesCaptured = hcDocs[docType.Name];
                                        break;

                                    case "Human Resources":
                                        newDoc.CurrentVersionMajor.PagesCaptured = leaveReviewResume[docType.Name];
                                        break;

                                    case "Legal":
                                        newDoc.CurrentVersionMajor.PagesCaptured = legalDocs[docType.Name];
                                        break;

                                    case "Mortgage":
                                        newDoc.CurrentVersionMajor.PagesCaptured = mortLoan[docType.Name];
                                        break;
                                }
                                long fileSize = 0;
                                // The size is read from disk when the sample file exists and left
                                // at 0 when it does not. The record is created either way.
                                if (File.Exists(docPath))
                                {
                                    FileInfo fi = new FileInfo(docPath);
                                    fileSize = fi.Length;
                                }
                                newDoc.CurrentVersionMajor.NewVersionFile.FileSize = fileSize;

                                DocumentField field;
                                DocTypeField dtField;
                                switch (catalogName)
                                {
                                    // Field values are written by position in the type's global
                                    // list, so the indexes here must match the append order of the
                                    // field step. Index 0 always receives the party name for the
                                    // document's folder.
                                    case "Accounting":
                                        dtField = global[catalogName + docType.Name][0];
                                        field = newDoc.DocumentFieldCollectionByDocumentId.AddNew();
                                        field.DocTypeFieldId = dtField.Id.Value;
                                        field.IndexFieldText = subName;
                                        switch (docType.Name)
                                        {
                                            case "Bank Statement":
                                                dtField = global[catalogName + docType.Name][1];
                                                field = newDoc.DocumentFieldCollectionByDocumentId.AddNew();
                                                field.DocTypeFieldId = dtField.Id.Value;
                                                // The bank statement date is stored twice: as
                                                // year-first text and as a DateTime built from the
                                                // same year, month and day.
                                                field.IndexFieldText = "2026/03/31";
                                                field.IndexFieldDate = new DateTime(2026, 3, 31);
                                                break;

                                            case "Check":
                                                dtField = global[catalogName + docType.Name][1];
                                                field = newDoc.DocumentFieldCollectionByDocumentId.AddNew();
                                                field.DocTypeFieldId = dtField.Id.Value;
                                                field.IndexFieldText = vendors[subName];
                                                break;

                                            case "Expense Report":
                                                dtField = global[catalogName + docType.Name][1];
                                                field = newDoc.DocumentFieldCollectionByDocumentId.AddNew();
                                                field.DocTypeFieldId = dtField.Id.Value;
                                                field.IndexFieldText = customers[subName];
                                                break;
                                        }
                                        break;

                                    case "Accounts Payable":
                                        // Index 0 gets the vendor and index 1 the PO number, both
                                        // as text and as int.Parse of that text; for example, 7311
                                        // is stored as the integer 7311. A value with non-digits
                                        // would throw FormatException here.
                                        dtField = global[catalogName + docType.Name][0];
                                        field = newDoc.DocumentFieldCollectionByDocumentId.AddNew();
                                        field.DocTypeFieldId = dtField.Id.Value;
                                        field.IndexFieldText = subName;
                                        dtField = global[catalogName + docType.Name][1];
                                        field = newDoc.DocumentFieldCollectionByDocumentId.AddNew();
                                        field.DocTypeFieldId = dtField.Id.Value;
                                        field.IndexFieldText = pos[subName];
                                        field.IndexFieldNumeric = int.Parse(pos[subName]);
                                        switch (docType.Name)
                                        {
                                            case "Check":
                                            case "Packing List":
                                            case "Invoice":
                                                // Index 2 receives the vendor's invoice number for
                                                // every Accounts Payable type. For Purchase Order,
                                                // Purchase Requisition and Quote that slot holds the
                                                // Quote field, per the field step.
                                                dtField = global[catalogName + docType.Name][2];
                                                field = newDoc.DocumentFieldCollectionByDocumentId.AddNew();
                                                field.DocTypeFieldId = dtField.Id.Value;
                                                field.IndexFieldText = invoices[subName];
                                                if (docType.Name == "Check")
                                                {
                                                    dtField = global[catalogName + docType.Name][3];
                                                    field = newDoc.DocumentFieldCollectionByDocumentId.AddNew();
                                                    field.DocTypeFieldId = dtField.Id.Value;
                                                    field.IndexFieldText = checks[subName];
                                                }
                                                break;

                                            case "Purchase Order":
                                            case "Purchase Requisition":
                                            case "Quote":
                                                dtField = global[catalogName + docType.Name][2];
                                                field = newDoc.DocumentFieldCollectionByDocumentId.AddNew();
                                                field.DocTypeFieldId = dtField.Id.Value;
                                                field.IndexFieldText = invoices[subName];
                                                if (docType.Name == "Purchase Order")
                                                {
                                                    dtField = global[catalogName + docType.Name][3];
                                                    field = newDoc.DocumentFieldCollectionByDocumentId.AddNew();
                                                    field.DocTypeFieldId = dtField.Id.Value;
                                                    field.IndexFieldText = poDates[subName];
                                                    // Convert.ToDateTime parses with the current thread
                                                    // culture. The month-first slash text yields the
                                                    // intended date only under a culture that reads
                                                    // month before day.
                                                    field.IndexFieldDate = Convert.ToDateTime(poDates[subName]);
                                                }
                                                break;
                                        }
                                        break;

                                    // Index 0 receives the party name and index 1 the
                                    // customOneFields value for the catalog and party. For CPA the
                                    // same text is also parsed into IndexFieldNumeric for the
                                    // numeric Tax Year field.
                                    default:
                                        dtField = global[catalogName + docType.Name][0];
                                        field = newDoc.DocumentFieldCollectionByDocumentId.AddNew();
                                        field.DocTypeFieldId = dtField.Id.Value;
                                        field.IndexFieldText = subName;
                                        dtField = global[catalogName + docType.Name][1];
                                        field = newDoc.DocumentFieldCollectionByDocumentId.AddNew();
                                        field.DocTypeFieldId = dtField.Id.Value;
                                        field.IndexFieldText = customOneFields[catalogName + subName];
                                        if (catalogName == "CPA")
                                        {
                                            field.IndexFieldNumeric = int.Parse(customOneFields[catalogName + subName]);
                                        }
                                        break;
                                }
                            }
                        }
                    }

                    // Runs once per catalog, right after that catalog's documents are queued. The
                    // catalog is reloaded by name, and update commands are created for its index.
                    // docCol itself is saved later, after all catalogs.
                    Catalog catalogToBuild = new Catalog();
                    catalogToBuild.LoadCustom(catalogName);
                    LogProgress("Creating catalog index for " + catalogName);
                    ServiceCommand.CreateCatalogUpdateCommands(catalogToBuild, true, false, false, false);
                }

                // quickcards
                if (customCatalogs.Contains("Manufacturing Quality"))
                {
                    // Maps type name to created type. A table row naming a type that was not
                    // created makes the lookup throw KeyNotFoundException.
                    Dictionary<string, DocType> mqDocTypes = new Dictionary<string, DocType>();
                    foreach (DocType docType in customDocTypes["Manufacturing Quality"])
                    {
                        mqDocTypes.Add(docType.Name, docType);
                    }

                    string docTypePath = Path.Combine(docsPath, "Manufacturing Quality");
                    // Each row is the type name, the vendor name or null, and the file name.
                    // Vendor rows build names like <type> 7311 - <vendor>.pdf from the vendor's PO
                    // number. Rows with null have fixed names and belong to the two field-less
                    // types.
                    List<string[]> quickCards = new List<string[]> {
                        new string[] { "Incoming Inspection Report", bowmanFab, string.Format("{0} {1} - {2}.pdf", "Incoming Inspection Report", pos[bowmanFab], bowmanFab) },
                        new string[] { "Certificate of Conformance", bowmanFab, string.Format("{0} {1} - {2}.pdf", "Certificate of Conformance", pos[bowmanFab], bowmanFab) },
                        new string[] { "Incoming Inspection Report", jonesEngineering, string.Format("{0} {1} - {2}.pdf", "Incoming Inspection Report", pos[jonesEngineering], jonesEngineering) },
                        new string[] { "Certificate of Conformance", jonesEngineering, string.Format("{0} {1} - {2}.pdf", "Certificate of Conformance", pos[jonesEngineering], jonesEngineering) },
                        new string[] { "Incoming Inspection Report", martinezLogistics, string.Format("{0} {1} - {2}.pdf", "Incoming Inspection Report", pos[martinezLogistics], martinezLogistics) },
                        new string[] { "Certificate of Conformance", martinezLogistics, string.Format("{0} {1} - {2}.pdf", "Certificate of Conformance", pos[martinezLogistics], martinezLogistics) },
                        new string[] { "Incoming Inspection Report", potterChemicals, string.Format("{0} {1} - {2}.pdf", "Incoming Inspection Report", pos[potterChemicals], potterChemicals) },
                        new string[] { "Certificate of Conformance", potterChemicals, string.Format("{0} {1} - {2}.pdf", "Certificate of Conformance", pos[potterChemicals], potterChemicals) },
                        new string[] { "Incoming Inspection Report", powersAndAssoc, string.Format("{0} {1} - {2}.pdf", "Incoming Inspection Report", pos[powersAndAssoc], powersAndAssoc) },
                        new string[] { "Certificate of Conformance", powersAndAssoc, string.Format("{0} {1} - {2}.pdf", "Certificate of Conformance", pos[powersAndAssoc], powersAndAssoc) },
                        new string[] { "Incoming Inspection Report", troyAerospace, string.Format("{0} {1} - {2}.pdf", "Incoming Inspection Report", pos[troyAerospace], troyAerospace) },
                        new string[] { "Certificate of Conformance", troyAerospace, string.Format("{0} {1} - {2}.pdf", "Certificate of Conformance", pos[troyAerospace], troyAerospace) },
                        new string[] { "Material Certification", bowmanFab, string.Format("{0} {1} - {2}.pdf", "Material Certification", pos[bowmanFab], bowmanFab) },
                        new string[] { "Material Certification", jonesEngineering, string.Format("{0} {1} - {2}.pdf", "Material Certification", pos[jonesEngineering], jonesEngineering) },
                        new string[] { "Material Certification", potterChemicals, string.Format("{0} {1} - {2}.pdf", "Material Certification", pos[potterChemicals], potterChemicals) },
                        new string[] { "Material Certification", troyAerospace, string.Format("{0} {1} - {2}.pdf", "Material Certification", pos[troyAerospace], troyAerospace) },
                        new string[] { "Nonconformance Report", martinezLogistics, "Nonconformance Report NCR-2026-031 - Martinez Logistics.pdf" },
                        new string[] { "Nonconformance Report", potterChemicals, "Nonconformance Report NCR-2026-032 - Potter Chemicals.pdf" },
                        new string[] { "CAPA", potterChemicals, "CAPA-2026-007 - Potter Chemicals.pdf" },
                        new string[] { "First Article Inspection", troyAerospace, "First Article Inspection ENG-7008 - Troy Aerospace.pdf" },
                        new string[] { "SOP", null, "SOP-QA-101 Incoming Inspection Procedure.pdf" },
                        new string[] { "SOP", null, "SOP-QA-205 Nonconforming Material Control.pdf" },
                        new string[] { "Engineering Change Order", null, "ECO-2026-014 Heat Plate Revision B.pdf" },
                    };
                    foreach (string[] quickCard in quickCards)
                    {
                        string docTypeName = quickCard[0];
                        string subName = quickCard[1];
                        string docName = quickCard[2];
                        DocType quickDocType = mqDocTypes[docTypeName];
                        string docFolderPath;
                        // Rows without a vendor go to a Quality System folder under the catalog
                        // root. Vendor rows go to <vendor>\PO <po>\, the same layout Accounts
                        // Payable uses.
                        if (subName == null)
                        {
                            docFolderPath = Path.Combine(docTypePath, "Quality System") + Path.DirectorySeparatorChar;
                        }
                        else
                        {
                            docFolderPath = Path.Combine(docTypePath, subName) + Path.DirectorySeparatorChar;
                            docFolderPath = Path.Combine(docFolderPath, "PO " + pos[subName]) + Path.DirectorySeparatorChar;
                        }
                        DocumentFolder newFolder = DocumentFolder.AddFolderAndParents(docFolderPath, null);
                        string docPath = Path.Combine(docFolderPath, docName);

                        Document newDoc = new Document();
                        if (!newDoc.LoadByDocPath(docPath))
                        {
                            newDoc = docCol.AddNew();
                            newDoc.DocTypeId = quickDocType.Id.Value;
                            newDoc.CreatedByUserId = demoUser.Id.Value;
                            newDoc.CreatedByDomainUserName = demoUser.DomainUserName;
                            newDoc.CurrentVersionMajor.NewVersionFile.DocumentFolderId = newFolder.Id.Value;
                            newDoc.CurrentVersionMajor.NewVersionFile.BaseName = docName;
                            newDoc.CurrentVersionMajor.NewVersionFile.DocName = docName;
                            newDoc.CurrentVersionMajor.PagesCaptured = 1;

                            long fileSize = 0;
                            if (File.Exists(docPath))
                            {
                                FileInfo fi = new FileInfo(docPath);
                                fileSize = fi.Length;
                            }
                            newDoc.CurrentVersionMajor.NewVersionFile.FileSize = fileSize;

                            DocumentField field;
                            DocTypeField dtField;
                            // Only vendor rows get field values: Vendor at index 0 and PO at index
                            // 1, the PO as both text and integer. The null rows belong to types
                            // whose global list is empty.
                            if (subName != null)
                            {
                                dtField = global["Manufacturing Quality" + docTypeName][0];
                                field = newDoc.DocumentFieldCollectionByDocumentId.AddNew();
                                field.DocTypeFieldId = dtField.Id.Value;
                                field.IndexFieldText = subName;
                                dtField = global["Manufacturing Quality" + docTypeName][1];
                                field = newDoc.DocumentFieldCollectionByDocumentId.AddNew();
                                field.DocTypeFieldId = dtField.Id.Value;
                                field.IndexFieldText = pos[subName];
                                field.IndexFieldNumeric = int.Parse(pos[subName]);
                            }
                        }
                    }
                }

                // thumbnailify
                LogProgress("Saving " + docCol.Count + " documents...");
                if (docCol.Count > 0)
                {
                    docCol.Save();
                }
                LogProgress("Documents saved.");


                // The thumbnail grid setting is switched on and saved before any thumbnail is
                // made.
                XmlKeyedSection.GridSettings gridSettings = new XmlKeyedSection.GridSettings();
                gridSettings.EnableThumbnails = true;
                gridSettings.SaveSettings();

                int thumbCounter = 0;
                foreach (Document doc in docCol)
                {
                    thumbCounter++;
                    // Logs on the 1st, 21st, 41st and each later 20th document. With 150 documents
                    // that is 8 progress lines.
                    if (thumbCounter % 20 == 1)
                    {
                        LogProgress("Thumbnail " + thumbCounter + "/" + docCol.Count);
                    }
                    doc.CreateThumbnail(doc.CurrentVersionMajor.GetDocPath());
                }

                LogProgress("Thumbnails done.");

                // create field selections
                LogProgress("Creating search fields...");
                // For every created type, the ordered ids from its global list become the default
                // admin search fields. The result fields are the same ids with the *DocType field
                // first and the *Catalog field last, when those exist. For Mortgage's Loan
                // Application that gives Name, Loan Number, ScanDate for search, and *DocType,
                // Name, Loan Number, ScanDate, *Catalog for results.
                foreach (DocType doc in docTypeCol)
                {
                    List<Guid> adminSearchFields = (from f in global[doc.UpToCatalogByCatalogId.Name + doc.Name] select f.Id.Value).ToList<Guid>();
                    DocTypeDefaultAdminSearchFieldCollection.UpdateFields(doc.Id.Value, adminSearchFields);

                    DocTypeField typeField = new DocTypeField();
                    // One DocTypeField instance is reused for both lookups. Each call either loads
                    // the named field or returns false, so a missing field leaves that end of the
                    // list unchanged.
                    if (typeField.LoadByDocTypeAndName(doc.Id.Value, "*DocType"))
                    {
                        adminSearchFields.Insert(0, typeField.Id.Value);
                    }
                    if (typeField.LoadByDocTypeAndName(doc.Id.Value, "*Catalog"))
                    {
                        adminSearchFields.Add(typeField.Id.Value);
                    }
                    DocTypeDefaultAdminSearchResultFieldCollection.UpdateFields(doc.Id.Value, adminSearchFields);
                }

                // build rules
                DocTypeFolderBuildItemCollection folderBuildItems = new DocTypeFolderBuildItemCollection();
                DocTypeFileBuildItemCollection fileBuildItems = new DocTypeFileBuildItemCollection();
                foreach (DocType doc in docTypeCol)
                {
                    // These defaults apply to catalogs whose case only names the field: a Name
                    // field item at order 1.
                    string subName = "Name";
                    int nameSequence = 1;
                    switch (doc.UpToCatalogByCatalogId.Name)
                    {
                        case "Accounting":
                            switch (doc.Name)
                            {
                                case "Bank Statement":
                                    // Bank Statement gets the text Bank Statements at order 1, a
                                    // new-folder item at order 2, then the Company field at order
                                    // 3 through nameSequence. Check, Past Due Notice and Expense
                                    // Report follow the same pattern with their own text and
                                    // field.
                                    DocTypeFolderBuildItem folderBankStatement = folderBuildItems.AddNew();
                                    folderBankStatement.DocTypeId = doc.Id;
                                    folderBankStatement.ItemOrder = 1;
                                    folderBankStatement.ItemText = "Bank Statements";
                                    folderBankStatement.ItemTypeEnum = DocTypeFolderBuildItemType.Text;
                                    DocTypeFolderBuildItem folderBankCompany = folderBuildItems.AddNew();
                                    folderBankCompany.DocTypeId = doc.Id;
                                    folderBankCompany.ItemOrder = 2;
                                    folderBankCompany.ItemTypeEnum = DocTypeFolderBuildItemType.NewFolder;
                                    subName = "Company";
                                    nameSequence = 3;
                                    break;

                                case "Check":
                                case "Past Due Notice":
                                    DocTypeFolderBuildItem folderReceivables = folderBuildItems.AddNew();
                                    folderReceivables.DocTypeId = doc.Id;
                                    folderReceivables.ItemOrder = 1;
                                    folderReceivables.ItemText = "Receivables";
                                    folderReceivables.ItemTypeEnum = DocTypeFolderBuildItemType.Text;
                                    DocTypeFolderBuildItem folderCustomer = folderBuildItems.AddNew();
                                    folderCustomer.DocTypeId = doc.Id;
                                    folderCustomer.ItemOrder = 2;
                                    folderCustomer.ItemTypeEnum = DocTypeFolderBuildItemType.NewFolder;
                                    subName = "Customer";
                                    nameSequence = 3;
                                    break;

                                case "Expense Report":
                                    DocTypeFolderBuildItem folderReports = folderBuildItems.AddNew();
                                    folderReports.DocTypeId = doc.Id;
                                    folderReports.ItemOrder = 1;
                                    folderReports.ItemText = "Expense Reports";
                                    folderReports.ItemTypeEnum = DocTypeFolderBuildItemType.Text;
                                    DocTypeFolderBuildItem folderEmployee = folderBuildItems.AddNew();
                                    folderEmployee.DocTypeId = doc.Id;
                                    folderEmployee.ItemOrder = 2;
                                    folderEmployee.ItemTypeEnum = DocTypeFolderBuildItemType.NewFolder;
                                    subName = "Name";
                                    nameSequence = 3;
                                    break;
                            }
                            break;

                        case "Accounts Payable":
                            DocTypeField doctypeFieldPOAP = new DocTypeField();
                            // Every Accounts Payable type has a PO field, so each gets three items
                            // here: a new folder at order 2, the text "PO " at order 3 and the PO
                            // field at order 4. Together with the Vendor field placed at order 1
                            // after the switch, that reads <vendor>\PO <po>, the same shape the
                            // documents were filed under.
                            if (doctypeFieldPOAP.LoadByDocTypeAndName(doc.Id.Value, "PO"))
                            {
                                DocTypeFolderBuildItem folderPO = folderBuildItems.AddNew();
                                folderPO.DocTypeId = doc.Id;
                                folderPO.ItemOrder = 2;
                                folderPO.ItemTypeEnum = DocTypeFolderBuildItemType.NewFolder;
                                DocTypeFolderBuildItem folderPONum = folderBuildItems.AddNew();
                                folderPONum.DocTypeId = doc.Id;
                                folderPONum.ItemOrder = 3;
                                folderPONum.ItemText = "PO ";
                                folderPONum.ItemTypeEnum = DocTypeFolderBuildItemType.Text;
                                DocTypeFolderBuildItem folderPOField = folderBuildItems.AddNew();
                                folderPOField.DocTypeId = doc.Id;
                                folderPOField.ItemOrder = 4;
                                folderPOField.ItemTypeEnum = DocTypeFolderBuildItemType.Field;
                                folderPOField.DocTypeFieldId = doctypeFieldPOAP.Id.Value;
                            }
                            subName = "Vendor";
                            nameSequence = 1;
                            break;

                        case "CPA":
                            subName = "Name";
                            break;

                        case "Education":
                            subName = "Name";
                            break;

                        case "Human Resources":
                            subName = "Name";
                            break;

                        case "Legal":
                            subName = "Name";
                            break;

                        case "Healthcare Administration":
                            subName = "Name";
                            break;

                        case "Manufacturing Quality":
                            switch (doc.Name)
                            {
                                case "SOP":
                                case "Engineering Change Order":
                                    // SOP and Engineering Change Order get only the Quality System
                                    // text at order 1. subName stays Name, which these types lack,
                                    // so no field item follows. This matches the folder the
                                    // quickcard rows used.
                                    DocTypeFolderBuildItem folderQuality = folderBuildItems.AddNew();
                                    folderQuality.DocTypeId = doc.Id;
                                    folderQuality.ItemOrder = 1;
                                    folderQuality.ItemText = "Quality System";
                                    folderQuality.ItemTypeEnum = DocTypeFolderBuildItemType.Text;
                                    break;

                                default:
                                    DocTypeField doctypeFieldPOMQ = new DocTypeField();
                                    if (doctypeFieldPOMQ.LoadByDocTypeAndName(doc.Id.Value, "PO"))
                                    {
                                        DocTypeFolderBuildItem folderPO = folderBuildItems.AddNew();
                                        folderPO.DocTypeId = doc.Id;
                                        folderPO.ItemOrder = 2;
                                        folderPO.ItemTypeEnum = DocTypeFolderBuildItemType.NewFolder;
                                        DocTypeFolderBuildItem folderPONum = folderBuildItems.AddNew();
                                        folderPONum.DocTypeId = doc.Id;
                                        folderPONum.ItemOrder = 3;
                                        folderPONum.ItemText = "PO ";
                                        folderPONum.ItemTypeEnum = DocTypeFolderBuildItemType.Text;
                                        DocTypeFolderBuildItem folderPOField = folderBuildItems.AddNew();
                                        folderPOField.DocTypeId = doc.Id;
                                        folderPOField.ItemOrder = 4;
                                        folderPOField.ItemTypeEnum = DocTypeFolderBuildItemType.Field;
                                        folderPOField.DocTypeFieldId = doctypeFieldPOMQ.Id.Value;
                                    }
                                    subName = "Vendor";
                                    nameSequence = 1;
                                    break;
                            }
                            break;

                        case "Mortgage":
                            subName = "Name";
                            break;
                    }

                    DocTypeField doctypeFieldName = new DocTypeField();
                    // Adds the party or name field at nameSequence when the type has it. Types
                    // without that field get no field item.
                    if (doctypeFieldName.LoadByDocTypeAndName(doc.Id.Value, subName))
                    {
                        DocTypeFolderBuildItem folderName = folderBuildItems.AddNew();
                        folderName.DocTypeFieldId = doctypeFieldName.Id.Value;
                        folderName.DocTypeId = doc.Id;
                        folderName.ItemOrder = nameSequence;
                        folderName.ItemTypeEnum = DocTypeFolderBuildItemType.Field;
                    }
                    DocTypeField doctypeFieldCatalog = new DocTypeField();
                    // Loads the same field name a second time. File-name rules are added only when
                    // the type has that field.
                    if (doctypeFieldCatalog.LoadByDocTypeAndName(doc.Id.Value, subName))
                    {
                        if (doc.UpToCatalogByCatalogId.Name == "Accounts Payable")
                        {
                            // Accounts Payable file rules mirror the generated names. Check
                            // becomes type, space, check number, " - ", vendor, for example Check
                            // 2481 - <vendor>. Purchase Order and Purchase Requisition use the PO
                            // number in the same slot. Invoice, Quote and Packing List become
                            // vendor, " - ", type, space, then the Quote or Invoice field.
                            switch (doc.Name)
                            {
                                case "Check":
                                    DocTypeFileBuildItem fileCheckType = fileBuildItems.AddNew();
                                    fileCheckType.DocTypeFieldId = null;
                                    fileCheckType.DocTypeId = doc.Id;
                                    fileCheckType.ItemOrder = 1;
                                    fileCheckType.ItemTypeEnum = DocTypeFileBuildItemType.DocumentType;
                                    DocTypeFileBuildItem fileCheckSpace = fileBuildItems.AddNew();
                                    fileCheckSpace.DocTypeFieldId = null;
                                    fileCheckSpace.DocTypeId = doc.Id;
                                    fileCheckSpace.ItemOrder = 2;
                                    fileCheckSpace.ItemText = " ";
                                    fileCheckSpace.ItemTypeEnum = DocTypeFileBuildItemType.Text;
                                    DocTypeField doctypeFieldCheck = new DocTypeField();
                                    if (doctypeFieldCheck.LoadByDocTypeAndName(doc.Id.Value, "Check"))
                                    {
                                        DocTypeFileBuildItem fileCheckNumber = fileBuildItems.AddNew();
                                        fileCheckNumber.DocTypeFieldId = doctypeFieldCheck.Id.Value;
                                        fileCheckNumber.DocTypeId = doc.Id;
                                        fileCheckNumber.ItemOrder = 3;
                                        fileCheckNumber.ItemTypeEnum = DocTypeFileBuildItemType.Field;
                                    }
                                    DocTypeFileBuildItem fileCheckBreak = fileBuildItems.AddNew();
                                    fileCheckBreak.DocTypeFieldId = null;
                                    fileCheckBreak.DocTypeId = doc.Id;
                                    fileCheckBreak.ItemOrder = 4;
                                    fileCheckBreak.ItemText = " - ";
                                    fileCheckBreak.ItemTypeEnum = DocTypeFileBuildItemType.Text;
                                    DocTypeFileBuildItem fileCheckVendor = fileBuildItems.AddNew();
                                    fileCheckVendor.DocTypeFieldId = doctypeFieldCatalog.Id.Value;
                                    fileCheckVendor.DocTypeId = doc.Id;
                                    fileCheckVendor.ItemOrder = 5;
                                    fileCheckVendor.ItemTypeEnum = DocTypeFileBuildItemType.Field;
                                    break;

                                case "Purchase Order":
                                case "Purchase Requisition":
                                    DocTypeFileBuildItem filePOType = fileBuildItems.AddNew();
                                    filePOType.DocTypeFieldId = null;
                                    filePOType.DocTypeId = doc.Id;
                                    filePOType.ItemOrder = 1;
                                    filePOType.ItemTypeEnum = DocTypeFileBuildItemType.DocumentType;
                                    DocTypeFileBuildItem filePOSpace = fileBuildItems.AddNew();
                                    filePOSpace.DocTypeFieldId = null;
                                    filePOSpace.DocTypeId = doc.Id;
                                    filePOSpace.ItemOrder = 2;
                                    filePOSpace.ItemText = " ";
                                    filePOSpace.ItemTypeEnum = DocTypeFileBuildItemType.Text;
                                    DocTypeField doctypeFieldPO = new DocTypeField();
                                    if (doctypeFieldPO.LoadByDocTypeAndName(doc.Id.Value, "PO"))
                                    {
                                        DocTypeFileBuildItem filePONumber = fileBuildItems.AddNew();
                                        filePONumber.DocTypeFieldId = doctypeFieldPO.Id.Value;
                                        filePONumber.DocTypeId = doc.Id;
                                        filePONumber.ItemOrder = 3;
                                        filePONumber.ItemTypeEnum = DocTypeFileBuildItemType.Field;
                                    }
                                    DocTypeFileBuildItem filePOBreak = fileBuildItems.AddNew();
                                    filePOBreak.DocTypeFieldId = null;
                                    filePOBreak.DocTypeId = doc.Id;
                                    filePOBreak.ItemOrder = 4;
                                    filePOBreak.ItemText = " - ";
                                    filePOBreak.ItemTypeEnum = DocTypeFileBuildItemType.Text;
                                    DocTypeFileBuildItem filePOVendor = fileBuildItems.AddNew();
                                    filePOVendor.DocTypeFieldId = doctypeFieldCatalog.Id.Value;
                                    filePOVendor.DocTypeId = doc.Id;
                                    filePOVendor.ItemOrder = 5;
                                    filePOVendor.ItemTypeEnum = DocTypeFileBuildItemType.Field;
                                    break;

                                case "Invoice":
                                case "Quote":
                                case "Packing List":
                                    DocTypeFileBuildItem fileVendor = fileBuildItems.AddNew();
                                    fileVendor.DocTypeFieldId = doctypeFieldCatalog.Id.Value;
                                    fileVendor.DocTypeId = doc.Id;
                                    fileVendor.ItemOrder = 1;
                                    fileVendor.ItemTypeEnum = DocTypeFileBuildItemType.Field;
                                    DocTypeFileBuildItem fileVendorBreak = fileBuildItems.AddNew();
                                    fileVendorBreak.DocTypeFieldId = null;
                                    fileVendorBreak.DocTypeId = doc.Id;
                                    fileVendorBreak.ItemOrder = 2;
                                    fileVendorBreak.ItemText = " - ";
                                    fileVendorBreak.ItemTypeEnum = DocTypeFileBuildItemType.Text;
                                    DocTypeFileBuildItem fileVendorType = fileBuildItems.AddNew();
                                    fileVendorType.DocTypeFieldId = null;
                                    fileVendorType.DocTypeId = doc.Id;
                                    fileVendorType.ItemOrder = 3;
                                    fileVendorType.ItemTypeEnum = DocTypeFileBuildItemType.DocumentType;
                                    DocTypeFileBuildItem fileVendorSpace = fileBuildItems.AddNew();
                                    fileVendorSpace.DocTypeFieldId = null;
                                    fileVendorSpace.DocTypeId = doc.Id;
                                    fileVendorSpace.ItemOrder = 4;
                                    fileVendorSpace.ItemText = " ";
                                    fileVendorSpace.ItemTypeEnum = DocTypeFileBuildItemType.Text;
                                    if (doc.Name == "Quote")
                                    {
                                        DocTypeField doctypeFieldQuote = new DocTypeField();
                                        if (doctypeFieldQuote.LoadByDocTypeAndName(doc.Id.Value, "Quote"))
                                        {
                                            DocTypeFileBuildItem fileQuote = fileBuildItems.AddNew();
                                            fileQuote.DocTypeFieldId = doctypeFieldQuote.Id.Value;
                                            fileQuote.DocTypeId = doc.Id;
                                            fileQuote.ItemOrder = 5;
                                            fileQuote.ItemTypeEnum = DocTypeFileBuildItemType.Field;
                                        }
                                    }
                                    else
                                    {
                                        DocTypeField doctypeFieldInvoice = new DocTypeField();
                                        if (doctypeFieldInvoice.LoadByDocTypeAndName(doc.Id.Value, "Invoice"))
                                        {
                                            DocTypeFileBuildItem fileInvoice = fileBuildItems.AddNew();
                                            fileInvoice.DocTypeFieldId = doctypeFieldInvoice.Id.Value;
                                            fileInvoice.DocTypeId = doc.Id;
                                            fileInvoice.ItemOrder = 5;
                                            fileInvoice.ItemTypeEnum = DocTypeFileBuildItemType.Field;
                                        }
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // Every other type is named field, " - ", document type, for example
                            // <name> - Resume, the same pattern as the default document names. An
                            // Accounting Check additionally appends a space and its check number
                            // field.
                            DocTypeFileBuildItem fileTypeNum = fileBuildItems.AddNew();
                            fileTypeNum.DocTypeFieldId = doctypeFieldCatalog.Id.Value;
                            fileTypeNum.DocTypeId = doc.Id;
                            fileTypeNum.ItemOrder = 1;
                            fileTypeNum.ItemTypeEnum = DocTypeFileBuildItemType.Field;
                            DocTypeFileBuildItem fileTypeBreak = fileBuildItems.AddNew();
                            fileTypeBreak.DocTypeFieldId = null;
                            fileTypeBreak.DocTypeId = doc.Id;
                            fileTypeBreak.ItemOrder = 2;
                            fileTypeBreak.ItemText = " - ";
                            fileTypeBreak.ItemTypeEnum = DocTypeFileBuildItemType.Text;
                            DocTypeFileBuildItem fileTypeName = fileBuildItems.AddNew();
                            fileTypeName.DocTypeFieldId = null;
                            fileTypeName.DocTypeId = doc.Id;
                            fileTypeName.ItemOrder = 3;
                            fileTypeName.ItemTypeEnum = DocTypeFileBuildItemType.DocumentType;
                            if (doc.UpToCatalogByCatalogId.Name == "Accounting"
                                && doc.Name == "Check")
                            {
                                DocTypeField doctypeFieldCheckNum = new DocTypeField();
                                if (doctypeFieldCheckNum.LoadByDocTypeAndName(doc.Id.Value, "Check"))
                                {
                                    DocTypeFileBuildItem fileCheckSpace = fileBuildItems.AddNew();
                                    fileCheckSpace.DocTypeFieldId = null;
                                    fileCheckSpace.DocTypeId = doc.Id;
                                    fileCheckSpace.ItemOrder = 4;
                                    fileCheckSpace.ItemText = " ";
                                    fileCheckSpace.ItemTypeEnum = DocTypeFileBuildItemType.Text;
                                    DocTypeFileBuildItem fileCheckNum = fileBuildItems.AddNew();
                                    fileCheckNum.DocTypeFieldId = doctypeFieldCheckNum.Id.Value;
                                    fileCheckNum.DocTypeId = doc.Id;
                                    fileCheckNum.ItemOrder = 5;
                                    fileCheckNum.ItemTypeEnum = DocTypeFileBuildItemType.Field;
                                }
                            }
                        }
                    }
                }

                // Each collection is saved only when it has items. The two saves are independent
                // of each other.
                if (folderBuildItems.Count > 0)
                {
                    folderBuildItems.Save();
                }

                if (fileBuildItems.Count > 0)
                {
                    fileBuildItems.Save();
                }

                // approval process
                XmlKeyedSection.ApprovalProcessSettings apSettings = new XmlKeyedSection.ApprovalProcessSettings();
                // The format gives <vendor>\PO 7311\Purchase Order 7311 - <vendor>.pdf under the
                // Accounts Payable folder. That is the same path the document step stored for that
                // vendor's purchase order.
                string poFile = Path.Combine(Path.Combine(docsPath, "Accounts Payable"), string.Format("{0}{1}{2}{3}{1}{4} {3} - {0}.pdf", bowmanFab, Path.DirectorySeparatorChar, "PO ", pos[bowmanFab], "Purchase Order"));
                // The six calls differ only in the document path and the final TimeSpan. The
                // TimeSpans step down across the vendors from 5 days 8 hours to 16 hours.
                AddApprovalProcessToDemoData(apSettings, "Accounts Payable", "Purchase Order", "PO Approval", "", demoUser, customDocTypes, poFile, 2, WorkflowRule.AgeIntervalType.Minute, 1, WorkflowRule.AgeIntervalType.Minute, new TimeSpan(5, 8, 0, 0));
                poFile = Path.Combine(Path.Combine(docsPath, "Accounts Payable"), string.Format("{0}{1}{2}{3}{1}{4} {3} - {0}.pdf", jonesEngineering, Path.DirectorySeparatorChar, "PO ", pos[jonesEngineering], "Purchase Order"));
                AddApprovalProcessToDemoData(apSettings, "Accounts Payable", "Purchase Order", "PO Approval", "", demoUser, customDocTypes, poFile, 2, WorkflowRule.AgeIntervalType.Minute, 1, WorkflowRule.AgeIntervalType.Minute, new TimeSpan(4, 14, 0, 0));
                poFile = Path.Combine(Path.Combine(docsPath, "Accounts Payable"), string.Format("{0}{1}{2}{3}{1}{4} {3} - {0}.pdf", martinezLogistics, Path.DirectorySeparatorChar, "PO ", pos[martinezLogistics], "Purchase Order"));
                AddApprovalProcessToDemoData(apSettings, "Accounts Payable", "Purchase Order", "PO Approval", "", demoUser, customDocTypes, poFile, 2, WorkflowRule.AgeIntervalType.Minute, 1, WorkflowRule.AgeIntervalType.Minute, new TimeSpan(3, 6, 0, 0));
                poFile = Path.Combine(Path.Combine(docsPath, "Accounts Payable"), string.Format("{0}{1}{2}{3}{1}{4} {3} - {0}.pdf", potterChemicals, Path.DirectorySeparatorChar, "PO ", pos[potterChemicals], "Purchase Order"));
                AddApprovalProcessToDemoData(apSettings, "Accounts Payable", "Purchase Order", "PO Approval", "", demoUser, customDocTypes, poFile, 2, WorkflowRule.AgeIntervalType.Minute, 1, WorkflowRule.AgeIntervalType.Minute, new TimeSpan(2, 10, 0, 0));
                poFile = Path.Combine(Path.Combine(docsPath, "Accounts Payable"), string.Format("{0}{1}{2}{3}{1}{4} {3} - {0}.pdf", powersAndAssoc, Path.DirectorySeparatorChar, "PO ", pos[powersAndAssoc], "Purchase Order"));
                AddApprovalProcessToDemoData(apSettings, "Accounts Payable", "Purchase Order", "PO Approval", "", demoUser, customDocTypes, poFile, 2, WorkflowRule.AgeIntervalType.Minute, 1, WorkflowRule.AgeIntervalType.Minute, new TimeSpan(1, 8, 0, 0));
                poFile = Path.Combine(Path.Combine(docsPath, "Accounts Payable"), string.Format("{0}{1}{2}{3}{1}{4} {3} - {0}.pdf", troyAerospace, Path.DirectorySeparatorChar, "PO ", pos[troyAerospace], "Purchase Order"));
                AddApprovalProcessToDemoData(apSettings, "Accounts Payable", "Purchase Order", "PO Approval", "", demoUser, customDocTypes, poFile, 2, WorkflowRule.AgeIntervalType.Minute, 1, WorkflowRule.AgeIntervalType.Minute, new TimeSpan(0, 16, 0, 0));

                // checked-out documents
                AddCheckedOutDocumentsToDemoData("Human Resources", customerNames[0], "Performance Review", docsPath);
                AddCheckedOutDocumentsToDemoData("Human Resources", customerNames[1], "Performance Review", docsPath);
                AddCheckedOutDocumentsToDemoData("Human Resources", customerNames[2], "Performance Review", docsPath);
                AddCheckedOutDocumentsToDemoData("Human Resources", customerNames[3], "Performance Review", docsPath);
                AddCheckedOutDocumentsToDemoData("Human Resources", customerNames[4], "Performance Review", docsPath);
                AddCheckedOutDocumentsToDemoData("Human Resources", customerNames[5], "Performance Review", docsPath);

                // favorite documents
                string favPath = Path.Combine(docsPath, string.Format("{0}\\{1}\\{2} {3}\\{1} - {4} {5}.pdf", "Accounts Payable", bowmanFab, "PO", pos[bowmanFab], "Invoice", invoices[bowmanFab]));
                AddFavoriteDocumentToDemoData(favPath, userDemo);
                favPath = Path.Combine(docsPath, string.Format("{0}\\{1}\\{2} {3}\\{1} - {4} {5}.pdf", "Accounts Payable", bowmanFab, "PO", pos[bowmanFab], "Packing List", invoices[bowmanFab]));
                AddFavoriteDocumentToDemoData(favPath, userDemo);
                favPath = Path.Combine(docsPath, string.Format("{0}\\{1}\\{2} {3}\\{1} - {4} {5}.pdf", "Accounts Payable", bowmanFab, "PO", pos[bowmanFab], "Quote", invoices[bowmanFab]));
                AddFavoriteDocumentToDemoData(favPath, userDemo);
                favPath = Path.Combine(docsPath, string.Format("{0}\\{1}\\{2} {3}\\{4} {5} - {1}.pdf", "Accounts Payable", bowmanFab, "PO", pos[bowmanFab], "Check", checks[bowmanFab]));
                AddFavoriteDocumentToDemoData(favPath, userDemo);
                favPath = Path.Combine(docsPath, string.Format("{0}\\{1}\\{2} {3}\\{4} {5} - {1}.pdf", "Accounts Payable", bowmanFab, "PO", pos[bowmanFab], "Purchase Order", pos[bowmanFab]));
                AddFavoriteDocumentToDemoData(favPath, userDemo);
                favPath = Path.Combine(docsPath, string.Format("{0}\\{1}\\{2} {3}\\{4} {5} - {1}.pdf", "Accounts Payable", bowmanFab, "PO", pos[bowmanFab], "Purchase Requisition", pos[bowmanFab]));
                AddFavoriteDocumentToDemoData(favPath, userDemo);

                // work queue documents
                string queueFile = Path.Combine(Path.Combine(docsPath, "Accounts Payable"), string.Format("{0}{1}{2}{3}{1}{4} {3} - {0}.pdf", bowmanFab, Path.DirectorySeparatorChar, "PO ", pos[bowmanFab], "Purchase Requisition"));
                AddWorkQueueDocumentsToDemoData("Accounts Payable", "Purchase Requisition", queueFile, new TimeSpan(5, 8, 0, 0));
                queueFile = Path.Combine(Path.Combine(docsPath, "Accounts Payable"), string.Format("{0}{1}{2}{3}{1}{4} {3} - {0}.pdf", jonesEngineering, Path.DirectorySeparatorChar, "PO ", pos[jonesEngineering], "Purchase Requisition"));
                AddWorkQueueDocumentsToDemoData("Accounts Payable", "Purchase Requisition", queueFile, new TimeSpan(4, 14, 0, 0));
                queueFile = Path.Combine(Path.Combine(docsPath, "Accounts Payable"), string.Format("{0}{1}{2}{3}{1}{4} {3} - {0}.pdf", martinezLogistics, Path.DirectorySeparatorChar, "PO ", pos[martinezLogistics], "Purchase Requisition"));
                AddWorkQueueDocumentsToDemoData("Accounts Payable", "Purchase Requisition", queueFile, new TimeSpan(3, 6, 0, 0));
                queueFile = Path.Combine(Path.Combine(docsPath, "Accounts Payable"), string.Format("{0}{1}{2}{3}{1}{4} {3} - {0}.pdf", potterChemicals, Path.DirectorySeparatorChar, "PO ", pos[potterChemicals], "Purchase Requisition"));
                AddWorkQueueDocumentsToDemoData("Accounts Payable", "Purchase Requisition", queueFile, new TimeSpan(2, 10, 0, 0));
                queueFile = Path.Combine(Path.Combine(docsPath, "Accounts Payable"), string.Format("{0}{1}{2}{3}{1}{4} {3} - {0}.pdf", powersAndAssoc, Path.DirectorySeparatorChar, "PO ", pos[powersAndAssoc], "Purchase Requisition"));
                AddWorkQueueDocumentsToDemoData("Accounts Payable", "Purchase Requisition", queueFile, new TimeSpan(1, 8, 0, 0));
                queueFile = Path.Combine(Path.Combine(docsPath, "Accounts Payable"), string.Format("{0}{1}{2}{3}{1}{4} {3} - {0}.pdf", troyAerospace, Path.DirectorySeparatorChar, "PO ", pos[troyAerospace], "Purchase Requisition"));
                AddWorkQueueDocumentsToDemoData("Accounts Payable", "Purchase Requisition", queueFile, new TimeSpan(0, 16, 0, 0));

                // retention policies
                AddRetentionPoliciesToDemoData("Human Resources", customerNames[0], "Application", 30.4375m, 6, "6 Months", customDocTypes, docsPath);
                AddRetentionPoliciesToDemoData("Human Resources", customerNames[1], "Application", 365.25m, 1, "1 Year", customDocTypes, docsPath);
                AddRetentionPoliciesToDemoData("Human Resources", customerNames[2], "Application", 30.4375m, 18, "18 Months", customDocTypes, docsPath);
                AddRetentionPoliciesToDemoData("Human Resources", customerNames[3], "Application", 365.25m, 4, "3 Years", customDocTypes, docsPath);
                AddRetentionPoliciesToDemoData("Human Resources", customerNames[4], "Application", 365.25m, 5, "5 Years", customDocTypes, docsPath);
                AddRetentionPoliciesToDemoData("Human Resources", customerNames[5], "Application", 365.25m, 7, "7 Years", customDocTypes, docsPath);

                // packet template for vendors
                PacketTemplate newPT = new PacketTemplate();
                newPT.Enabled = true;
                newPT.Name = "Vendor Packet";
                newPT.Description = "Vendor Packet by PO Number";
                newPT.KeyDocTypeFieldId = poField.Id.Value;
                foreach (DocType doc in customDocTypes["Accounts Payable"])
                {
                    PacketTemplateDocType newPTDT = newPT.PacketTemplateDocTypeCollectionByPacketTemplateId.AddNew();
                    newPTDT.DocTypeId = doc.Id.Value;
                    if (doc.Name == "Purchase Order")
                    {
                        newPT.PrimaryDocTypeId = doc.Id.Value;
                    }
                    if (doc.Name != "Quote")
                    {
                        newPTDT.RequiredForCompletion = true;
                    }
                }
                newPT.Save();
                newPT.CreateWorkflowServiceEventToUpdatePacketCompletionTable();
                // Only the vendor packet gets a Packet Status system field. Its column is then
                // added to the work queue, admin work queue and search grids for the demo user.
                SystemField psVendor = new SystemField();
                psVendor.AddNew();
                psVendor.PacketTemplateId = newPT.Id.Value;
                psVendor.Name = "Packet Status";
                psVendor.FieldTypeEnum = SystemField.TypeOfField.PacketCompletionStatus;
                psVendor.AllowUserAccess = true;
                psVendor.Save();
                CreateGridResultsField(SystemField.TypeOfField.PacketCompletionStatus, GridColumn.TypeOfData.Text, newPT.Id.Value, GridColumn.TypeOfGrid.WorkQueue, demoUser);
                CreateGridResultsField(SystemField.TypeOfField.PacketCompletionStatus, GridColumn.TypeOfData.Text, newPT.Id.Value, GridColumn.TypeOfGrid.AdminWorkQueue, demoUser);
                CreateGridResultsField(SystemField.TypeOfField.PacketCompletionStatus, GridColumn.TypeOfData.Text, newPT.Id.Value, GridColumn.TypeOfGrid.Search, demoUser);

                // packet template for students
                newPT = new PacketTemplate();
                newPT.Enabled = true;
                newPT.Name = "Student Packet";
                newPT.Description = "Student Packet by Student ID";
                newPT.KeyDocTypeFieldId = studentIdField.Id.Value;
                foreach (DocType doc in customDocTypes["Education"])
                {
                    PacketTemplateDocType newPTDT = newPT.PacketTemplateDocTypeCollectionByPacketTemplateId.AddNew();
                    newPTDT.DocTypeId = doc.Id.Value;
                    if (doc.Name == "Application for Admission")
                    {
                        newPT.PrimaryDocTypeId = doc.Id.Value;
                    }
                    if (doc.Name == "Application for Admission" || doc.Name == "Application for Graduation")
                    {
                        newPTDT.RequiredForCompletion = true;
                    }
                }
                newPT.Save();
                newPT.CreateWorkflowServiceEventToUpdatePacketCompletionTable();

                // packet template for mortgages
                newPT = new PacketTemplate();
                newPT.Enabled = true;
                newPT.Name = "Mortgage Packet";
                newPT.Description = "Mortgage Packet by Loan Number";
                newPT.KeyDocTypeFieldId = loanNumberField.Id.Value;
                foreach (DocType doc in customDocTypes["Mortgage"])
                {
                    PacketTemplateDocType newPTDT = newPT.PacketTemplateDocTypeCollectionByPacketTemplateId.AddNew();
                    newPTDT.DocTypeId = doc.Id.Value;
                    if (doc.Name == "Loan Application")
                    {
                        newPT.PrimaryDocTypeId = doc.Id.Value;
                    }
                    if (doc.Name == "Loan Application" || doc.Name == "Appraisal Report" || doc.Name == "Good Faith Estimate")
                    {
                        newPTDT.RequiredForCompletion = true;
                    }
                }
                newPT.Save();
                newPT.CreateWorkflowServiceEventToUpdatePacketCompletionTable();

                // default capture form
                string singleFile = Path.Combine(docsPath, "Sample Purchase Order Capture Form.pdf");
                if (File.Exists(singleFile))
                {
                    foreach (DocType doc in customDocTypes["Accounts Payable"])
                    {
                        if (doc.Name == "Purchase Order")
                        {
                            DocTypeCaptureForm newCaptureForm = new DocTypeCaptureForm();
                            newCaptureForm.AddNew();
                            newCaptureForm.AllowFieldUpdatesFromDocuments = true;
                            newCaptureForm.AllowSubmitRevisions = true;
                            newCaptureForm.Enabled = true;
                            newCaptureForm.IsLegacy = true;
                            newCaptureForm.DocTypeId = doc.Id.Value;
                            newCaptureForm.Name = "Purchase Order";
                            newCaptureForm.Description = "Sample Purchase Order";
                            newCaptureForm.SubmitButtonName = "SavePO";
                            // Reads the whole file into memory. Convert.ToInt32 throws
                            // OverflowException for a length above int.MaxValue, which ends the
                            // run in the catch.
                            Byte[] fileBytes;
                            using (FileStream fs = File.Open(singleFile, FileMode.Open))
                            using (BinaryReader br = new BinaryReader(fs))
                                fileBytes = br.ReadBytes(Convert.ToInt32(fs.Length));
                            // ProcessForm receives the bytes by ref and fills result. The array
                            // stored on the next line is whatever the variable holds after that
                            // call, not the bytes first read.
                            newCaptureForm.FormTypeEnum = DocTypeCaptureForm.ProcessForm(ref fileBytes, newCaptureForm.SubmitButtonName, out result);
                            newCaptureForm.DocTypeCaptureFormData.ItemData = fileBytes;
                            newCaptureForm.Save();
                        }
                    }
                }

                // Demo user
                UserDashboardItem newWidget = UserDashboardItem.CreateAndSaveNewApprovalQueueWidget(demoUser.Id.Value);
                newWidget.Column = 0;
                newWidget.ItemOrder = 0;
                newWidget.Save();
                
                // (Accounts Payable catalog)
                Catalog apCatalog = new Catalog();
                DocumentFolder apFolder = new DocumentFolder();
                // The folder path is built with a trailing separator, like the path given to
                // AddFolderAndParents when that vendor's documents were created. The widget is
                // added only when both the catalog and the folder load.
                if (  apCatalog.LoadCustom("Accounts Payable")
                   && apFolder.LoadByFolder(Path.Combine(docsPath, string.Format("{0}\\{1}\\{2} {3}\\", "Accounts Payable", bowmanFab, "PO", pos[bowmanFab])))
                   )
                {
                    UserDashboardItem newFolder = UserDashboardItem.CreateAndSaveNewFolderWidget(demoUser.Id.Value, apCatalog.Id.Value, null, apFolder.Id.Value);
                    newFolder.Column = 0;
                    newFolder.ItemOrder = 1;
                    newFolder.Save();
                }

                newWidget = UserDashboardItem.CreateAndSaveNewSearchWidget(demoUser.Id.Value, null);
                newWidget.Column = 1;
                newWidget.ItemOrder = 0;
                newWidget.Save();

                Catalog eduCatalog = new Catalog();
                if (eduCatalog.LoadCustom("Education"))
                {
                    UserDashboardItem newEduSearch = UserDashboardItem.CreateAndSaveNewSearchWidget(demoUser.Id.Value, eduCatalog.Id.Value);
                    newEduSearch.Column = 1;
                    newEduSearch.ItemOrder = 1;
                    newEduSearch.Save();

                    DocumentFolder eduFolder = new DocumentFolder();
                    // Points at the first customer's Education folder, created by the document
                    // step.
                    if (eduFolder.LoadByFolder(Path.Combine(docsPath, string.Format("{0}\\{1}\\", "Education", customerNames[0]))))
                    {
                        UserDashboardItem newEduF = UserDashboardItem.CreateAndSaveNewFolderWidget(demoUser.Id.Value, eduCatalog.Id.Value, null, eduFolder.Id.Value);
                        newEduF.Column = 1;
                        newEduF.ItemOrder = 2;
                        newEduF.Save();
                    }
                }

                newWidget = UserDashboardItem.CreateAndSaveNewRecentFavoritesWidget(demoUser.Id.Value);
                newWidget.Column = 2;
                newWidget.ItemOrder = 0;
                newWidget.Save();

                // message to user
                string messageBody = "<html>"
                                   + "<head><title>Welcome to Content Central!</title></head>"
                                   + "<body style=\"color:#202020\">"
                                   + "<p style=\"font-size:medium;font-family:Arial,Helvetica\"><strong>Welcome to the Content Central&trade; Document-Management Solution!</strong></p>"
                                   + "<p>We hope you enjoy your experience in this all-in-one, browser-based application. If you have any questions during your evaluation, feel free to contact us via live chat by clicking the <em>Help</em> button in the menu bar. You can also visit <a href=\"http://www.dravobex.example/\">www.dravobex.example</a> for additional contact methods.</p>"
                                   + "<p>&nbsp;&nbsp;&nbsp;&mdash;&nbsp;Dravobex Solutions Dept.</p>"
                                   + "</body>"
                                   + "</html>";
                // The recipient is loaded again by the same username used for the demo user.
                var userToReceive = new User();
                userToReceive.LoadByOptionalDomainAndUsername(null, userDemo);
                var message = new UserMessage();
                message.AddNew();
                message.UserId = userToReceive.Id.Value;
                message.Subject = "Welcome to Content Central!";
                message.FromName = "Dravobex, Inc.";
                message.BodyHtml = messageBody;
                message.Save();
            }
            catch (Exception ex)
            {
                // Only the exception's Message reaches the caller. Its type, stack trace and inner
                // exceptions are dropped.
                errorMessage = ex.Message;
            }
        }
        #endregion
    }
}
