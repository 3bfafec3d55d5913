/*
 * Collects the catalog, document type, field values and destination for a document upload, then
 * closes as a dialog with the result stored in DocumentInformation. The constructor loads
 * catalogs, and picking a catalog loads its document types and a default document type. Picking a
 * document type rebuilds gridFields with one editor per field definition and registers required
 * fields with RequiredFieldsMonitor, which enables the Upload button. Each editor carries its
 * field's Guid in Tag, which is how GetFieldValues, SetFieldValues and SetFieldChoices find
 * controls again, alongside docTypeFields_current. Lookups and dependent choice lists run through
 * helper windows that call back into the public methods here.
 */
using Dravobex.ContentCentral.OfficeIntegration.CCWebService;
using Dravobex.ContentCentral.OfficeIntegration.Display.Converters;
using Dravobex.ContentCentral.OfficeIntegration.Display.Properties;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Windows.Media;
using Infragistics.Windows.Editors;
using System.Windows.Interop;
using Infragistics.Controls.Editors;
using System.Diagnostics;

namespace Dravobex.ContentCentral.OfficeIntegration.Display
{
    /// <summary>
    /// Interaction logic for UploadWindow.xaml
    /// </summary>
    public partial class UploadWindow : Window
    {
        /// <summary>
        /// Set to true only while PerformFieldLookups runs, and reset in its finally block even
        /// when the lookup fails.
        /// </summary>
        public bool isPerformingLookup = false;
        /// <summary>
        /// Set to true only while RetrieveSelectiveFieldChoicesForDependents runs, and cleared in
        /// its finally block.
        /// </summary>
        public bool isRetrievingFieldChoices = false;
        /// <summary>
        /// Progress window for a lookup. A new instance replaces this reference each time
        /// BeginPerformFieldLookups runs.
        /// </summary>
        public PerformingFieldLookupsWindow performingFieldLookupsWindow = null;
        /// <summary>
        /// Created only when a lookup returns more than one result, so it stays null until then.
        /// </summary>
        public SelectLookupResultWindow selectLookupResultWindow = null;
        /// <summary>
        /// Progress window for dependent choice retrieval. A new instance is created each time a
        /// parent combo's selection changes.
        /// </summary>
        public RetrievingSelectiveFieldChoicesWindow retrievingSelectiveFieldChoicesWindow = null;
        /// <summary>
        /// Tracks the required-field controls of the current document type. The Upload button's
        /// IsEnabled and the labels' font weight are bound to it.
        /// </summary>
        private RequiredFieldsMonitor reqMonitor;

        /// <summary>
        /// Service object behind every catalog, document type, field, lookup and choice query in
        /// this window.
        /// </summary>
        public KoiCore core;
        /// <summary>
        /// Field definitions of the selected document type, refreshed on each document type change.
        /// Dependency lookups and the lookup result window rely on it matching the controls in
        /// gridFields.
        /// </summary>
        public DocTypeField[] docTypeFields_current;
        /// <summary>
        /// Loaded in InitializeCatalogs. Its DefaultCaptureCatalogId chooses the catalog that is
        /// selected first.
        /// </summary>
        public UserOptions userOptions;

        /// <summary>
        /// Filled only by btnUpload_Click just before the dialog closes, so it stays null if the
        /// user never uploads.
        /// </summary>
        public UploadPanelCompleteEventArgs DocumentInformation { get; set; }

        /// <summary>
        /// Maps a catalog Id to the default document type already resolved for it. Only successful
        /// resolutions are stored, so a catalog with no usable default is queried again on each
        /// visit.
        /// </summary>
        private Dictionary<Guid, Guid> _defaultCatalogDocTypes = new Dictionary<Guid, Guid>();

        /// <summary>
        /// Settings are validated before any service call. A failed check throws
        /// InvalidOrMissingConfiguration, and the window is never constructed.
        /// </summary>
        public UploadWindow()
        {
            this.InitializeComponent();

            KoiSettings settings = new KoiSettings();

            if (!settings.TestApplicationSettings() || !settings.TestUserSettings() )
            {
                throw new InvalidOrMissingConfiguration("Something is wrong with the settings!");
            }

            // Initialize internal service objects.
            this.core = new KoiCore(3);

            // Init required-control monitor and keep "Upload" button disabled until monitor reports OK.
            this.reqMonitor = new RequiredFieldsMonitor();
            // The binding is created before its source exists. Once DataContext is set on the next
            // line, the button's enabled state follows the monitor's AllValid.
            this.btnUpload.SetBinding(IsEnabledProperty, new Binding("AllValid"));
            this.btnUpload.DataContext = this.reqMonitor;

            // Runs last, because selecting a catalog cascades into building field controls, and
            // that work needs core and reqMonitor to exist.
            this.InitializeCatalogs();

            this.InvalidateVisual();
        }
    
        /// <summary>
        /// Reveals the delete-email option, which stays hidden unless a caller asks for it.
        /// </summary>
        public void ShowOutlookControls()
        {
            this.panelDeleteEmail.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Reads the checkbox's nullable state, and an indeterminate (null) state counts as false.
        /// </summary>
        public bool DeleteEmailIsChecked
        {
            get
            {
                if (this.checkDeleteEmail.IsChecked.HasValue)
                    return this.checkDeleteEmail.IsChecked.Value;
                else
                    return false;
            }
        }

        private void InitializeCatalogs()
        {
            // Init catalogs.
            var catalogs = core.GetCatalogs();
            // The combo binds directly to the catalog array, so SelectedItem is a Catalog and
            // SelectedValue supplies its Id string elsewhere.
            cbCatalogs.ItemsSource = catalogs;

            // The last catalog this user used.
            this.userOptions = core.GetUserOptions();

            // Default to last catalog this user used.
            Int32 catalogCount = catalogs.Length;
            // Falls back to index 0 when the user has no saved catalog or it no longer exists. For
            // example, with catalogs [A, B, C] and a saved Id equal to B's, index becomes 1; with
            // no match it stays 0.
            Guid? defaultCatalogId = userOptions.DefaultCaptureCatalogId;
            Int32 index = 0;
            if (defaultCatalogId.HasValue && defaultCatalogId != null && defaultCatalogId != Guid.Empty)
            {
                for (Int32 i = 0; i < catalogCount; i++)
                {
                    Guid catId = catalogs[i].Id;
                    if (catId == defaultCatalogId)
                    {
                        index = i;
                        break;
                    }
                }
            }

            // Set the selected catalog.
            cbCatalogs.SelectedIndex = index;
        }
    
        private void cbCatalogs_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Every catalog change reloads the document type list for the newly selected catalog
            // Id.
            var docTypes = core.GetDocumentTypes(cbCatalogs.SelectedValue.ToString());
            cbDocumentType.ItemsSource = docTypes;

            // Must run after ItemsSource is replaced, because the candidate default is checked
            // against the new combo items.
            Guid? docTypeId = GetDefaultDocTypeForCurrentCatalog();

            if (!docTypeId.HasValue)
            {
                // With no usable default, the first document type is chosen.
                cbDocumentType.SelectedIndex = 0;
            }
            else
            {
                cbDocumentType.SelectedValue = docTypeId.Value.ToString();

                // The handler is called directly with null arguments after the value is set, so
                // the field grid is rebuilt for the default document type.
                cbDocumentType_SelectionChanged(null, null);
            }
        }
        
        /// <summary>
        /// Resolves a default in priority order: the cached choice, then the user's saved default
        /// for this catalog, then the catalog's own default. A candidate counts only if the
        /// document type combo currently lists it, and the method returns null when no catalog is
        /// selected or neither candidate is listed.
        /// </summary>
        private Guid? GetDefaultDocTypeForCurrentCatalog()
        {
            // Get selected catalog info.
            var selectedCatalog = cbCatalogs.SelectedItem as Catalog;

            // Get the selected doc type id from the current catalog's saved default.
            if (selectedCatalog != null)
            {
                Guid catalogId = selectedCatalog.Id;
                Guid dtId;

                // Cache default doc type id for this catalog.
                if (_defaultCatalogDocTypes.TryGetValue(catalogId, out dtId))
                    return dtId;

                // Reached only on a cache miss, so the service is asked once per catalog for each
                // successful resolution.
                var userDefaultDocType = core.GetUserDefaultDocTypeForCatalog(catalogId);

                if (userDefaultDocType.DocTypeId != null)
                {
                    var candidateId = userDefaultDocType.DocTypeId.Value;

                    if (DocTypeIsPresentInComboBox(candidateId))
                    {
                        _defaultCatalogDocTypes[catalogId] = candidateId;
                        return candidateId;
                    }
                }

                if (selectedCatalog.DefaultDocType != null)
                {
                    var candidateId = selectedCatalog.DefaultDocType.Id;

                    if (DocTypeIsPresentInComboBox(candidateId))
                    {
                        _defaultCatalogDocTypes[catalogId] = candidateId;
                        return candidateId;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Linear scan of the document type items. It relies on ItemsSource being a sequence of
        /// key/value string pairs whose keys are Guid strings. The comparison is an exact string
        /// match against Guid.ToString(), the lowercase hyphenated form.
        /// </summary>
        private bool DocTypeIsPresentInComboBox(Guid docTypeId)
        {
            // combo box contains items with a "key/value" format
            var docTypeIdString = docTypeId.ToString();
            foreach (var item in cbDocumentType.ItemsSource as IEnumerable<KeyValuePair<string, string>>)
            {
                if (item.Key == docTypeIdString)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Rebuilds the whole field area for the selected document type. It creates a label row and
        /// an editor row per auto-captured field, registers required fields and their conditions
        /// with reqMonitor, and shows the lookup column and button only when some field is a lookup
        /// key. A null SelectedValue leaves the current grid untouched.
        /// </summary>
        private void cbDocumentType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (cbDocumentType.SelectedValue != null)
            {
                // Add controls to grid.
                BitmapSource bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                    Display.Properties.Resources.key_tiny.GetHbitmap(),
                    IntPtr.Zero,
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
                // Old controls and their monitor registrations are discarded together, so no
                // required check refers to a control that left the grid.
                gridFields.Children.Clear();
                this.reqMonitor.Reset();
                Boolean hasLookupFields = false; // turns to true when at least one field is marked as lookup field, which triggers the "lookup" row

                // Create auto-captured controls
                this.docTypeFields_current = core.GetDocTypeFields(new Guid(cbDocumentType.SelectedValue.ToString()));

                // record all controls of doc type fields in a hash
                Dictionary<Guid, System.Windows.Controls.Control> generatedControlHash = new Dictionary<Guid, System.Windows.Controls.Control>();
                // record all labels for doc type fields in a hash
                Dictionary<Guid, Label> labelHash = new Dictionary<Guid, Label>();

                // Maps field Id to the editor and the label built for it, so the second pass can
                // connect requirement checks and bold styling.
                foreach (DocTypeField item in this.docTypeFields_current)
                {



                    // ### CONTROL SETUP ########################


                    // PROCESS AUTO-CATPURED FIELDS
                    if (item.MapToOutlookField == false)
                    {

                        // ### CONTROL: LABEL + OPTIONAL ICON BUTTON ###

                        // Add Label + Icon
                        StackPanel spLabel = new StackPanel();
                        spLabel.Orientation = Orientation.Horizontal;
                        spLabel.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                        Label label = new Label();
                        // Uses DisplayName when it is non-empty, and otherwise the field's Name.
                        label.Content = String.IsNullOrEmpty(item.DisplayName) ? item.Name : item.DisplayName;
                        // lookup field? then create a tiny magnifier button
                        Button btnKeyLookup = null;
                        // Lookup key fields get a small button in column 1 of the editor row.
                        // Clicking it runs the same lookup as btnPerformLookups.
                        if (item.IsFieldLookupKeyField == true)
                        {

                            hasLookupFields = true;
                            
                            Image imgKeyLookup = new Image();
                            imgKeyLookup.Source = bitmapSource;
                            imgKeyLookup.Stretch = System.Windows.Media.Stretch.None;
                            imgKeyLookup.Height = 10;
                            imgKeyLookup.Width = 10;
                            btnKeyLookup = new Button();
                            btnKeyLookup.Content = imgKeyLookup;
                            btnKeyLookup.Padding = new Thickness(2);
                            btnKeyLookup.Margin = new Thickness(1, 0, 0, 0);
                            btnKeyLookup.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                            btnKeyLookup.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                            btnKeyLookup.Background = System.Windows.Media.Brushes.Transparent;
                            btnKeyLookup.BorderBrush = null;
                            btnKeyLookup.Click += new RoutedEventHandler(this.lookupButtonKey_Click);
                            
                        }

                        // hide if autoincrement or autodate
                        if ((item.AutoCaptureDate ?? false) || (item.AutoIncrement ?? false))
                        {
                            spLabel.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        
                        spLabel.Children.Add(label);

                        // ### CONTROL: INPUT FIELD ###

                        // Add data entry control based on DataType & EntryType.
                        System.Windows.Controls.Control generatedControl = null;
                        // The editor type depends on the data type first, then on Format and the
                        // choice-list flags. Every editor gets the field Id in Tag.
                        switch (item.DataType)
                        {
                            case DocTypeFieldDataType.Text:
                                // A non-empty Format takes precedence over a choice list. Each L
                                // without a preceding backslash becomes a one-letter placeholder,
                                // so "LL-99" becomes "{char:1:a-zA-Z}{char:1:a-zA-Z}-99", while an
                                // escaped "\L" is kept as written.
                                if (item.Format != "")
                                {
                                    XamMaskedEditor meBox = new XamMaskedEditor() { Tag = item.Id };
                                    Regex regex = new Regex(@"(?<!\\)L");
                                    meBox.Mask = regex.Replace(item.Format, "{char:1:a-zA-Z}");
                                    generatedControl = meBox;
                                }
                                else if (item.FieldChoices.Length > 0 && item.UseFieldChoiceList == true)
                                {
                                    XamComboEditor cbb = new XamComboEditor();
                                    cbb.IsEditable = true;
                                    // With AllowNewEntry, typed values not in the list are added;
                                    // without it they are ignored.
                                    cbb.CustomValueEnteredAction = item.AllowNewEntry ? CustomValueEnteredActions.Add : CustomValueEnteredActions.Ignore;
                                    if (item.FieldChoices.Length > 0)
                                    {
                                        List<FieldChoice> choices = item.FieldChoices.Select(fc => new FieldChoice(fc)).ToList();
                                        cbb.ItemsSource = choices;
                                    }
                                    // When any other field's choices depend on this field, each
                                    // selection change here starts a retrieval of the dependent
                                    // fields' choices.
                                    if (this.docTypeFields_current.Any(f => ((f.FieldChoicesDependOnDocTypeFieldId == item.Id) && (f.FieldChoicesDependOnDocTypeFieldId != null))))
                                    {
                                        cbb.SelectionChanged += (aSender, aEvent) =>
                                        {
                                            this.BeginRetrieveSelectiveFieldChoices(item.Id);
                                        };
                                    }
                                    // NameAndValue is also the text GetValueAsString sends and
                                    // SetFieldValues matches on, so display and stored value are
                                    // the same string.
                                    cbb.DisplayMemberPath = "NameAndValue";
                                    cbb.Tag = item.Id;

                                    if (item.AllowMultipleSelection)
                                    {
                                        cbb.AllowMultipleSelection = true;
                                        cbb.CheckBoxVisibility = Visibility.Visible;
                                        // Multiple selections are joined with commas, the same
                                        // delimiter GetValueAsString uses when reading the combo
                                        // back.
                                        cbb.MultiSelectValueDelimiter = ',';
                                    }
                                    else
                                    {
                                        cbb.AllowMultipleSelection = false;
                                        cbb.CheckBoxVisibility = Visibility.Collapsed;
                                    }

                                    if (item.DefaultValue != "")
                                    {
                                        // The default is matched against each choice's
                                        // NameAndValue, so it must equal that string exactly to
                                        // preselect an item.
                                        cbb.SelectedValuePath = "NameAndValue";
                                        cbb.SelectedValue = item.DefaultValue;
                                    }

                                    generatedControl = cbb;
                                }
                                else
                                {
                                    TextBox tb = new TextBox();
                                    tb.Tag = item.Id;
                                    if (item.DefaultValue != "")
                                        tb.Text = item.DefaultValue;
                                    generatedControl = tb;
                                }
                                break;
                            case DocTypeFieldDataType.Numeric:
                                // Numeric choice lists mirror the text combo, but they never
                                // trigger dependent choice retrieval.
                                if (item.FieldChoices.Length > 0 && item.UseFieldChoiceList == true)
                                {
                                    XamComboEditor nCbb = new XamComboEditor();
                                    nCbb.IsEditable = true;
                                    nCbb.CustomValueEnteredAction = item.AllowNewEntry ? CustomValueEnteredActions.Add : CustomValueEnteredActions.Ignore;
                                    List<FieldChoice> nChoices = item.FieldChoices.Select(fc => new FieldChoice(fc)).ToList();
                                    nCbb.ItemsSource = nChoices;
                                    nCbb.DisplayMemberPath = "NameAndValue";
                                    nCbb.Tag = item.Id;

                                    if (item.AllowMultipleSelection)
                                    {
                                        nCbb.AllowMultipleSelection = true;
                                        nCbb.CheckBoxVisibility = Visibility.Visible;
                                        nCbb.MultiSelectValueDelimiter = ',';
                                    }
                                    else
                                    {
                                        nCbb.AllowMultipleSelection = false;
                                        nCbb.CheckBoxVisibility = Visibility.Collapsed;
                                    }

                                    if (item.DefaultValue != "")
                                    {
                                        nCbb.SelectedValuePath = "NameAndValue";
                                        nCbb.SelectedValue = item.DefaultValue;
                                    }

                                    generatedControl = nCbb;
                                }
                                else
                                {
                                    XamNumericEditor neBox = new XamNumericEditor();
                                    neBox.Format = item.Format;
                                    // Works on a separate NumberFormatInfo built from the current
                                    // culture's LCID, so changing group sizes and decimals affects
                                    // only this editor.
                                    NumberFormatInfo formatInfo = new CultureInfo(CultureInfo.CurrentCulture.LCID).NumberFormat;
                                    // A group size of {3} groups digits in threes, and {0} turns
                                    // grouping off.
                                    if (item.UseNumberGroupSeparator)
                                        formatInfo.NumberGroupSizes = new[] { 3 };
                                    else
                                        formatInfo.NumberGroupSizes = new[] { 0 };
                                    // A positive DecimalLength sets the decimal places. Zero or
                                    // less switches the editor to whole Int64 values.
                                    if (item.DecimalLength > 0)
                                        formatInfo.NumberDecimalDigits = item.DecimalLength;
                                    else
                                        neBox.ValueType = typeof(Int64);
                                    // Auto-increment fields are hidden but hold the
                                    // service-provided IncrementedValue. GetFieldValues reads
                                    // every editor whatever its visibility, so the value is still
                                    // uploaded.
                                    if (item.AutoIncrement ?? false)
                                    {
                                        neBox.Visibility = Visibility.Collapsed;
                                        neBox.Value = item.IncrementedValue.ToString();
                                    }
                                    else if (item.DefaultValue != "")
                                        neBox.Value = item.DefaultValue;
                                    neBox.FormatProvider = formatInfo;
                                    neBox.Tag = item.Id;
                                    neBox.HorizontalContentAlignment = HorizontalAlignment.Left;
                                    generatedControl = neBox;
                                }
                                break;
                            case DocTypeFieldDataType.Date:
                                XamDateTimeEditor deBox = new XamDateTimeEditor();
                                deBox.Tag = item.Id;

                                // Convert the to a Xaml Format (all lowercase except "MM")
                                var xamlFormatString = item.Format.ToLower();

                                // Convert the format to two characters for month and day.
                                var month = xamlFormatString.Count(m => m == 'm');
                                var day = xamlFormatString.Count(m => m == 'd');

                                // A lone month or day letter is doubled for the editor. For
                                // example, "M/d/yyyy" becomes "m/d/yyyy", then "mm/dd/yyyy",
                                // giving Format "MM/dd/yyyy" and Mask "mm/dd/yyyy".
                                if (month == 1)
                                    xamlFormatString = xamlFormatString.Replace("m", "mm");

                                if (day == 1)
                                    xamlFormatString = xamlFormatString.Replace("d", "dd");

                                // all lowercase except "MM" for months.
                                deBox.Format = xamlFormatString.Replace('m', 'M');

                                // Mask to work with Xaml and Infragistic's control. 
                                deBox.Mask = xamlFormatString;

                                // parse the deault.
                                DateTime defaultDate;

                                // The default is parsed with the same format and invariant
                                // culture. If parsing fails, the editor starts empty.
                                if (DateTime.TryParseExact(item.DefaultValue, xamlFormatString.Replace('m', 'M'), CultureInfo.InvariantCulture, DateTimeStyles.None, out defaultDate))
                                    deBox.Value = defaultDate;

                                generatedControl = deBox;

                                // Assignment order sets precedence: the parsed default, then the
                                // current date, then the auto-capture date, each overwriting the
                                // one before.
                                if (item.DefaultCurrentDate ?? false)
                                {
                                    deBox.Value = DateTime.Now;
                                }

                                // Auto-captured dates are hidden and stamped with the current time
                                // when the form is built, not when it is uploaded.
                                if (item.AutoCaptureDate ?? false)
                                {
                                    deBox.Visibility = Visibility.Collapsed;
                                    deBox.Value = DateTime.Now;
                                }
                                break;
                        }

                        // set field attributes for field lookup
                        AddGridRow(this.gridFields, spLabel, null);
                        AddGridRow(this.gridFields, generatedControl, btnKeyLookup);
                        // Dictionary.Add throws on a key already present, so each field Id must
                        // appear only once per document type.
                        labelHash.Add(item.Id, label);
                        generatedControlHash.Add(item.Id, generatedControl);
                    }
                }

                // Column 1 holds the lookup buttons: 17 wide when any exist, 0 otherwise.
                // gridFields must define at least two columns.
                this.gridFields.ColumnDefinitions[1].Width = new GridLength(hasLookupFields ? 17 : 0);

                // SET REQUIREMENT CHECK HASH AND SELF-CHECK
                foreach (DocTypeField item in this.docTypeFields_current)
                {
                    // Only required fields that received an editor are registered; Outlook-mapped
                    // required fields never are.
                    if (item.RequiredEntry == true && generatedControlHash.ContainsKey(item.Id))
                    {
                        System.Windows.Controls.Control control =
                            generatedControlHash[item.Id];
                        System.Windows.Controls.Control conditionControl = null;
                        // A requirement can depend on another field's editor and value. If that
                        // field has no editor, null is passed as the condition control.
                        if (item.RequiredEntryDependsOnDocTypeFieldId.HasValue)
                        {
                            if (generatedControlHash.ContainsKey((Guid)item.RequiredEntryDependsOnDocTypeFieldId))
                            {
                                conditionControl = generatedControlHash[(Guid)item.RequiredEntryDependsOnDocTypeFieldId];
                            }
                        }
                        this.reqMonitor.RegisterForRequirementCheck(control, conditionControl, item.RequiredEntryDependsOnValue);

                        // SET BOLD BINDING
                        Binding boldBinding = new Binding("Active");
                        RequiredStyleConverter convertor = new RequiredStyleConverter();
                        boldBinding.Converter = convertor;
                        if (labelHash.ContainsKey(item.Id))
                        {
                            Label label = labelHash[item.Id];
                            label.SetBinding(System.Windows.Controls.Control.FontWeightProperty, boldBinding);
                            label.DataContext = this.reqMonitor;
                        }
                    }
                }

                // show/hide lookup button
                if (hasLookupFields == true)
                {
                    this.btnPerformLookups.Visibility = Visibility.Visible;
                }
                else
                {
                    // Hidden, unlike Collapsed, keeps the button's layout space when no field is a
                    // lookup key.
                    this.btnPerformLookups.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Appends one Auto-height row and places control1 in column 0 and the optional control2 in
        /// column 1. The new row's index is the row count minus one, so rows stack in call order.
        /// </summary>
        private static void AddGridRow(Grid grid, System.Windows.UIElement control1, System.Windows.UIElement control2)
        {
            RowDefinition rDef = new RowDefinition();
            rDef.Height = GridLength.Auto;
            grid.RowDefinitions.Add(rDef);
            Int32 row = grid.RowDefinitions.Count - 1;

            Grid.SetRow(control1, row);
            Grid.SetColumn(control1, 0);
            grid.Children.Add(control1);
            if (control2 != null)
            {
                Grid.SetRow(control2, row);
                Grid.SetColumn(control2, 1);
                grid.Children.Add(control2);
            }
        }

        /// <summary>
        /// Builds the upload payload from every editor in the grid. Label panels and lookup buttons
        /// give a null value and tag and are skipped. Editors with empty or whitespace-only text
        /// are also left out, so a blank field is never sent.
        /// </summary>
        private List<DocumentField> GetFieldValues()
        {
            List<DocumentField> values = new List<DocumentField>();
            foreach (var item in gridFields.Children)
            {
                string val = GetValueAsString(item);
                Guid? tagAsGuid = GetTagAsGuid(item);
                if (tagAsGuid != null && !string.IsNullOrEmpty(val))
                {
                    DocumentField df = new DocumentField()
                    {
                        DocTypeFieldId = (Guid)tagAsGuid,
                        Value = val
                    };
                    values.Add(df);
                }
            }
            return values;
        }

        /// <summary>
        /// Matches exact runtime types only, so subclasses of these editors return null. Each
        /// matched editor's Tag must hold a boxed Guid, as the grid builder sets.
        /// </summary>
        private Guid? GetTagAsGuid(object item)
        {
            if (item.GetType() == typeof(TextBox))
            {
                return (Guid)((TextBox)item).Tag;
            }
            if (item.GetType() == typeof(XamDateTimeEditor))
            {
                return (Guid)((XamDateTimeEditor)item).Tag;
            }
            if (item.GetType() == typeof(XamMaskedEditor))
            {
                return (Guid)((XamMaskedEditor)item).Tag;
            }
            if (item.GetType() == typeof(XamNumericEditor))
            {
                return (Guid)((XamNumericEditor)item).Tag;
            }
            if (item.GetType() == typeof(XamComboEditor))
            {
                return (Guid)((XamComboEditor)item).Tag;
            }
            return null;
        }

        /// <summary>
        /// Returns the trimmed text for the text, date, masked and numeric editors. For a combo it
        /// joins the NameAndValue of every selected item with commas, so items "x" and "y" give
        /// "x,y" and no selection gives an empty string. Any other control returns null.
        /// </summary>
        public static string GetValueAsString(object item)
        {
            if (item.GetType() == typeof(TextBox))
            {
                return ((TextBox)item).Text.Trim();
            }
            if (item.GetType() == typeof(XamDateTimeEditor))
            {
                return ((XamDateTimeEditor)item).Text.Trim();
            }
            if (item.GetType() == typeof(XamMaskedEditor))
            {
                return ((XamMaskedEditor)item).Text.Trim();
            }
            if (item.GetType() == typeof(XamNumericEditor))
            {
                return ((XamNumericEditor)item).Text.Trim();
            }
            if (item.GetType() == typeof(XamComboEditor))
            {
                XamComboEditor xce = item as XamComboEditor;
                String retVal = String.Empty;
                foreach (FieldChoice fieldChoice in xce.SelectedItems)
                {
                    if (retVal.Length > 0)
                    {
                        retVal += ",";
                    }
                    retVal += fieldChoice.NameAndValue;
                }
                return retVal;
            }
            return null;
        }

        /// <summary>
        /// Copies values into editors by field Id, using the first matching entry. Editors whose Id
        /// is missing from the list keep their current content.
        /// </summary>
        public void SetFieldValues(List<DocumentField> fields)
        {
            foreach (var item in gridFields.Children)
            {
                if (item.GetType() == typeof(TextBox))
                {
                    Guid docTypeFieldId = (Guid)((TextBox)item).Tag;
                    var theField = fields.FirstOrDefault(x => x.DocTypeFieldId == docTypeFieldId);
                    if (theField != null)
                    {
                        ((TextBox)item).Text = theField.Value;
                    }
                }
                if (item.GetType() == typeof(XamDateTimeEditor))
                {
                    Guid docTypeFieldId = (Guid)((XamDateTimeEditor)item).Tag;
                    var theField = fields.FirstOrDefault(x => x.DocTypeFieldId == docTypeFieldId);
                    if (theField != null)
                    {
                        ((XamDateTimeEditor)item).Text = theField.Value;
                    }
                }
                if (item.GetType() == typeof(XamMaskedEditor))
                {
                    Guid docTypeFieldId = (Guid)((XamMaskedEditor)item).Tag;
                    var theField = fields.FirstOrDefault(x => x.DocTypeFieldId == docTypeFieldId);
                    if (theField != null)
                    {
                        ((XamMaskedEditor)item).Text = theField.Value;
                    }
                }
                if (item.GetType() == typeof(XamNumericEditor))
                {
                    Guid docTypeFieldId = (Guid)((XamNumericEditor)item).Tag;
                    var theField = fields.FirstOrDefault(x => x.DocTypeFieldId == docTypeFieldId);
                    if (theField != null)
                    {
                        ((XamNumericEditor)item).Text = theField.Value;
                    }
                }
                if (item.GetType() == typeof(XamComboEditor))
                {
                    XamComboEditor xceItem = item as XamComboEditor;
                    Guid docTypeFieldId = (Guid)((XamComboEditor)item).Tag;
                    var theField = fields.FirstOrDefault(x => x.DocTypeFieldId == docTypeFieldId);
                    if (theField != null)
                    {
                        // The value must equal one item's NameAndValue exactly. When it does, the
                        // existing selection is cleared and only that item is selected; otherwise
                        // the selection is unchanged.
                        ComboEditorItem comboEditorItemToSelect = xceItem.Items.Where(i => ((FieldChoice)i.Data).NameAndValue == theField.Value).FirstOrDefault();
                        if (comboEditorItemToSelect != null)
                        {
                            xceItem.SelectedItems.Clear();
                            comboEditorItemToSelect.IsSelected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the choice list of the first combo tagged with the given field Id, then empties
        /// the lists of every field below it in the dependency chain. When several results are
        /// applied in sequence, a parent applied after its child clears the child's new list again.
        /// </summary>
        private void SetFieldChoices(Guid docTypeFieldId, string[] fieldChoices)
        {
            foreach (var item in gridFields.Children)
            {
                if (item.GetType() == typeof(XamComboEditor))
                {
                    XamComboEditor cbb = item as XamComboEditor;
                    if ((Guid)((XamComboEditor)item).Tag == docTypeFieldId)
                    {
                        List<FieldChoice> choices = fieldChoices.Select(fc => new FieldChoice(fc)).ToList();
                        cbb.ItemsSource = choices;
                        break;
                    }
                }
            }
            this.ClearFieldChoicesForAllDependents(docTypeFieldId);
        }

        /// <summary>
        /// Walks the dependency chain depth first. With A feeding B and B feeding C, clearing for A
        /// empties B's list and then C's list.
        /// </summary>
        private void ClearFieldChoicesForAllDependents(Guid docTypeFieldId)
        {
            foreach (var field in this.docTypeFields_current.Where(f => (f.FieldChoicesDependOnDocTypeFieldId.HasValue) && (f.FieldChoicesDependOnDocTypeFieldId.Value == docTypeFieldId)))
            {
                foreach (var gridItem in this.gridFields.Children)
                {
                    if (gridItem.GetType() == typeof(XamComboEditor))
                    {
                        XamComboEditor cbb = gridItem as XamComboEditor;
                        if ((Guid)((XamComboEditor)gridItem).Tag == field.Id)
                        {
                            cbb.ItemsSource = new List<FieldChoice>();
                            this.ClearFieldChoicesForAllDependents(field.Id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every per-field key button and the main lookup button share one lookup path.
        /// </summary>
        private void lookupButtonKey_Click(object sender, RoutedEventArgs e)
        {
            this.BeginPerformFieldLookups();
        }
        
        protected void btnPerformLookups_Click(object sender, RoutedEventArgs e)
        {
            this.BeginPerformFieldLookups();
        }

        /// <summary>
        /// Shows a progress window that holds a reference back to this form, then starts the lookup
        /// through it only after it is visible.
        /// </summary>
        protected void BeginPerformFieldLookups()
        {
            this.performingFieldLookupsWindow = new PerformingFieldLookupsWindow();
            this.performingFieldLookupsWindow.uploadWindow = this;
            this.performingFieldLookupsWindow.Show();
            this.performingFieldLookupsWindow.PerformLookup();
        }

        /// <summary>
        /// Sends the current non-empty values to the lookup service for the selected document type.
        /// Exactly one result fills the editors directly, several open a selection window with the
        /// field definitions and all results, and none changes nothing. Any exception is caught and
        /// dropped, and finally clears the busy flag.
        /// </summary>
        public void PerformFieldLookups()
        {
            isPerformingLookup = true;
            try
            {
                // collect current entries
                List<DocumentField> enteredFields = this.GetFieldValues();
                Guid docTypeId = new Guid(cbDocumentType.SelectedValue.ToString());

                // run lookup on all "searchable fields"
                DocumentField[][] results = core.GetFieldLookupDocumentFields(docTypeId, enteredFields);

                // decide on what to do with returned fields..
                if (results.Length == 1)
                {
                    // return only on result, populate fields
                    this.SetFieldValues(new List<DocumentField>(results[0]));
                }
                else if (results.Length > 1)
                {
                    // return more than one result, open selection grid
                    selectLookupResultWindow = new SelectLookupResultWindow();
                    selectLookupResultWindow.uploadWindow = this;
                    selectLookupResultWindow.PopulateGrid(this.docTypeFields_current, results);
                    selectLookupResultWindow.Show();
                }
            }
            catch
            {
            }
            finally
            {
                isPerformingLookup = false;
            }
        }

        /// <summary>
        /// Mirrors BeginPerformFieldLookups for dependent choice lists, passing the changed parent
        /// field's Id to the progress window.
        /// </summary>
        protected void BeginRetrieveSelectiveFieldChoices(Guid parentDocTypeFieldId)
        {
            this.retrievingSelectiveFieldChoicesWindow = new RetrievingSelectiveFieldChoicesWindow(parentDocTypeFieldId);
            this.retrievingSelectiveFieldChoicesWindow.uploadWindow = this;
            this.retrievingSelectiveFieldChoicesWindow.Show();
            this.retrievingSelectiveFieldChoicesWindow.RetrieveFieldChoicesForDependents();
        }

        /// <summary>
        /// Asks the service for the choices of fields depending on the given parent, using the
        /// parent's value and, when the parent itself depends on another field, that grandparent's
        /// value. If a needed value is empty, First throws, and the catch leaves every list
        /// unchanged.
        /// </summary>
        public void RetrieveSelectiveFieldChoicesForDependents(Guid docTypeFieldId)
        {
            isRetrievingFieldChoices = true;
            try
            {
                // load the field choices for all dependent fields
                var enteredFields = this.GetFieldValues();
                var parentFieldValue = enteredFields.First(f => f.DocTypeFieldId == docTypeFieldId).Value;
                String parentFieldValue2 = null;
                var parentField = this.docTypeFields_current.First(f => f.Id == docTypeFieldId);
                if (parentField.FieldChoicesDependOnDocTypeFieldId.HasValue)
                {
                    parentFieldValue2 = enteredFields.First(f => f.DocTypeFieldId == parentField.FieldChoicesDependOnDocTypeFieldId.Value).Value;
                }
                var dependentFields = core.GetFieldChoicesForDependentFields(docTypeFieldId, parentFieldValue2, parentFieldValue);
                foreach (DocTypeFieldFieldChoices dtffChoice in dependentFields)
                {
                    this.SetFieldChoices(dtffChoice.DocTypeFieldId, dtffChoice.FieldChoices);
                }
            }
            catch
            {
            }
            finally
            {
                isRetrievingFieldChoices = false;
            }
        }
        
        /// <summary>
        /// Reads the field values before building the result, so DocumentInformation and the log
        /// below reflect the same snapshot.
        /// </summary>
        private void btnUpload_Click(object sender, RoutedEventArgs e)
        {
            var docFields = GetFieldValues();

            // Destination is the combo index plus one, parsed as a numeric string, so index 0
            // gives CaptureDestination value 1, index 1 gives 2, and so on.
            this.DocumentInformation = new UploadPanelCompleteEventArgs()
            {
                CatalogId = new Guid(cbCatalogs.SelectedValue.ToString()),
                DocumentTypeId = new Guid(cbDocumentType.SelectedValue.ToString()),
                DocumentFields = docFields,
                Destination = (CaptureDestination)Enum.Parse(typeof(CaptureDestination), ((cbDestination.SelectedIndex) + 1).ToString())
            };

            // Verbose logging records the catalog, document type, every sent field and the
            // destination before the dialog closes.
            LogHelper.Log("The following data has been selected with this document.", TraceEventType.Verbose);
            LogHelper.Log("CatalogID was {" + cbCatalogs.SelectedValue.ToString() + "}", TraceEventType.Verbose);
            LogHelper.Log("DocumentTypeId was { " + cbDocumentType.SelectedValue.ToString() + "}", TraceEventType.Verbose);
            LogHelper.Log("Fields-", TraceEventType.Verbose);

            docFields.ForEach(field =>
                {
                    LogHelper.Log("{" + field.DocTypeFieldId.ToString() + "} = " + field.Value, TraceEventType.Verbose);
                });

            LogHelper.Log("Destination was " + ((CaptureDestination)Enum.Parse(typeof(CaptureDestination), ((cbDestination.SelectedIndex + 1).ToString()) as String)).ToString(), TraceEventType.Verbose);

            // Runs last, because closing is the signal that DocumentInformation is complete.
            Complete();
        }

        /// <summary>
        /// Setting DialogResult is valid only when the window was opened with ShowDialog; it makes
        /// ShowDialog return true and closes the window.
        /// </summary>
        private void Complete()
        {
            DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// The null check covers selection events raised before the constructor creates the
        /// monitor.
        /// </summary>
        private void cbDestination_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (this.reqMonitor != null)
            {
                // Only imports require the "selection" to indicate "mark as captured".
                this.reqMonitor.Active = (0 == this.cbDestination.SelectedIndex);
            }
        }

    }
}
