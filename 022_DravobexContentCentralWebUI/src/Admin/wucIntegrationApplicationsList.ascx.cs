/*
 * A user control that fills a drop-down with integration applications, all of them or only those
 * of one type. Each item's text is a localized type label plus a name from that application's
 * settings. Each value is the id and the numeric type joined by a semicolon. On the first load it
 * sorts the items by text, selects the first one and raises SelectedIndexChanged. The selection
 * properties, the event arguments and the id setter all decode that value string through
 * GetEventArgsForListItemValue. The load logic is guarded so it runs only once per instance,
 * whether it is triggered by the page or by RaiseOnLoad.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday;
using EntitySpaces.Core;
using IntegrationApplication = Dravobex.ContentCentral.BusinessObjects.IntegrationApplication;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// Lists the available integration applications.
    /// </summary>
    public class wucIntegrationApplicationsList : System.Web.UI.UserControl
    {
        /// <summary>
        /// Private variable to support the RestrictToIntegrationType property.
        /// </summary>
        private IntegrationApplication.ApplicationType? _restrictToIntegrationType = null;

        /// <summary>
        /// Private lock object used to ensure that the page is only loaded once.
        /// </summary>
        private object _pageLoadProcessedLockObject = new object();

        /// <summary>
        /// Private flag indicating whether the page has already been loaded.
        /// </summary>
        private bool _pageLoadProcessed;

        /// <summary>
        /// Item values look like "&lt;guid&gt;;&lt;int&gt;", and a blank value stands for no
        /// selection.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList uxIntegrations;

        /// <summary>
        /// Page load event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The flag and lock belong to this instance. The first call sets the flag, and any
            // later call, such as the page's own Load after RaiseOnLoad, returns at once.
            lock (_pageLoadProcessedLockObject)
            {
                if (_pageLoadProcessed)
                    return;
                _pageLoadProcessed = true;
            }

            // On postback nothing is loaded here, so the list keeps whatever the control already
            // holds.
            if (!this.IsPostBack)
            {
                var itemList = new List<ListItem>();

                IntegrationApplicationCollection integrations = new IntegrationApplicationCollection();
                // When RestrictToIntegrationType has a value, only applications of that type are
                // loaded, so it has to be set before this runs.
                if (_restrictToIntegrationType.HasValue)
                    integrations.LoadByApplicationType(_restrictToIntegrationType.Value);
                else
                    integrations.LoadAll();
                foreach (IntegrationApplication item in integrations)
                {
                    // For example, an application of type 2 gets the value "<guid>;2", which
                    // GetEventArgsForListItemValue later splits apart.
                    var value = item.Id.Value.ToString() + ";" + ((int)item.ApplicationEnum).ToString();
                    // Each case loads that application's settings by id just to get a display
                    // name. Types not listed here add no item.
                    switch (item.ApplicationEnum)
                    {
                        case IntegrationApplication.ApplicationType.Workday:
                            {
                                Workday workday = new Workday(item.Id.Value);

                                string text = Resources.IntegrationApplication_Workday +
                                              " - " + workday.ConnectionName;
                                itemList.Add(new ListItem(text, value));
                            }
                            break;
                        case IntegrationApplication.ApplicationType.QuickBooksOnline:
                            {
                                // ExcludeQuickBooksOnline takes effect only if it is set before
                                // the first load.
                                if (ExcludeQuickBooksOnline == false)
                                {
                                    var settings =
                                        new QuickBooksOnline(item.Id.Value);
                                    string text = Resources.IntegrationApplication_QuickBooksOnline +
                                                  " - " + settings.Company;
                                    itemList.Add(new ListItem(text, value));
                                }
                            }
                            break;
                        case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                            {
                                var settings =
                                    new IntegrationApplication.QuickBooksDesktop.Settings(item.Id.Value);
                                string text = Resources.IntegrationApplication_QuickBooksDesktop +
                                              " - " + settings.Company;
                                itemList.Add(new ListItem(text, value));
                            }
                            break;
                        case IntegrationApplication.ApplicationType.Sage50:
                            {
                                IntegrationApplication.Sage50.Settings settings =
                                    new IntegrationApplication.Sage50.Settings(item.Id.Value);
                                string text = Resources.IntegrationApplication_Sage50 +
                                              " - " + settings.CompanyName;
                                itemList.Add(new ListItem(text, value));
                            }
                            break;
                        case IntegrationApplication.ApplicationType.Sage50Canada:
                            {
                                IntegrationApplication.Sage50Canada.Settings settings =
                                    new IntegrationApplication.Sage50Canada.Settings(item.Id.Value);
                                string text = Resources.IntegrationApplication_Sage50Canada +
                                              " - " + settings.CompanyName;
                                itemList.Add(new ListItem(text, value));
                            }
                            break;
                        case IntegrationApplication.ApplicationType.Epicor:
                            {
                                IntegrationApplication.Epicor.Settings settings =
                                    new IntegrationApplication.Epicor.Settings(item.Id.Value);
                                string text = Resources.IntegrationApplication_Epicor +
                                              " - " + settings.ConnectionName;
                                itemList.Add(new ListItem(text, value));
                            }
                            break;
                        case IntegrationApplication.ApplicationType.SageX3:
                            {
                                IntegrationApplication.SageX3.Settings settings =
                                    new IntegrationApplication.SageX3.Settings(item.Id.Value);
                                string text = Resources.IntegrationApplication_SageX3 +
                                              " - " + settings.ConnectionName;
                                itemList.Add(new ListItem(text, value));
                            }
                            break;
                    }
                }
                if (itemList.Count > 0)
                {
                    // Sorted by display text with ListItemComparer, and appended after any items
                    // the drop-down already has.
                    itemList.Sort(new ListItemComparer());
                    uxIntegrations.Items.AddRange(itemList.ToArray());
                    if (uxIntegrations.Items.Count > 0)
                    {
                        // Selecting the first item and raising the event gives subscribers the
                        // initial selection. Handlers attached after this point miss it.
                        uxIntegrations.SelectedIndex = 0;
                        RaiseSelectedIndexChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Drop down index changed event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void uxIntegrations_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Forwards the user's change as the control's own event, with the decoded arguments.
            RaiseSelectedIndexChanged();
        }

        /// <summary>
        /// Raises the load event programmatically.
        /// </summary>
        public void RaiseOnLoad()
        {
            // Raises Load on demand so a host can fill the list early. Because of the guard,
            // Page_Load's body runs only on the first of the two Load calls.
            base.OnLoad(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the selected index changed event programmatically.
        /// </summary>
        public void RaiseSelectedIndexChanged()
        {
            // With no subscribers, the selected value is not decoded at all.
            if (SelectedIndexChanged != null)
            {
                var eventArgs = GetEventArgsForSelectedValue();
                SelectedIndexChanged(this, eventArgs);
            }
        }

        /// <summary>
        /// Inserts an empty entry at the top of the list.
        /// </summary>
        public void AddEmptyEntry()
        {
            // Adds the blank item only when the list is not empty and its first value is not
            // already blank, so repeated calls leave a single blank. Selecting it decodes to
            // HasSelection false.
            if (uxIntegrations.Items.Count > 0 && uxIntegrations.Items[0].Value != "")
                uxIntegrations.Items.Insert(0, new ListItem("", ""));
        }

        /// <summary>
        /// Gets the event args for the currently selected value.
        /// </summary>
        /// <returns></returns>
        private SelectedIndexChangedEventArgs GetEventArgsForSelectedValue()
        {
            return GetEventArgsForListItemValue(uxIntegrations.SelectedValue);
        }

        /// <summary>
        /// Gets the event args for the specified list item value.
        /// </summary>
        /// <param name="listItemValue"></param>
        /// <returns></returns>
        private static SelectedIndexChangedEventArgs GetEventArgsForListItemValue(string listItemValue)
        {
            // These defaults are returned for a null or empty value. Callers check HasSelection
            // instead of trusting the id or type.
            bool hasSelection = false;
            Guid integrationApplicationId = Guid.Empty;
            IntegrationApplication.ApplicationType applicationType = IntegrationApplication.ApplicationType.QuickBooksOnline;
            if (string.IsNullOrEmpty(listItemValue) == false)
            {
                hasSelection = true;
                var values = listItemValue.Split(';');
                // A malformed value throws: Guid.Parse fails on a bad id, and a value with no
                // semicolon has no values[1].
                integrationApplicationId = Guid.Parse(values[0]);
                // The cast accepts any integer, even one that is not a defined ApplicationType.
                applicationType = (IntegrationApplication.ApplicationType)Convert.ToInt32(values[1]);
            }
            SelectedIndexChangedEventArgs eventArgs = new SelectedIndexChangedEventArgs
            {
                HasSelection = hasSelection,
                IntegrationApplicationId = integrationApplicationId,
                ApplicationType = applicationType
            };
            return eventArgs;
        }

        /// <summary>
        /// Event raised when the selected index changes.
        /// </summary>
        public event EventHandler<SelectedIndexChangedEventArgs> SelectedIndexChanged;

        /// <summary>
        /// Returns the type of application that is currently selected.
        /// </summary>
        public IntegrationApplication.ApplicationType? SelectedApplicationType
        {
            get
            {
                var eventArgs = GetEventArgsForSelectedValue();
                // Returns null when nothing is selected or the blank entry is chosen.
                if (eventArgs.HasSelection == false)
                    return null;
                return eventArgs.ApplicationType;
            }
        }

        /// <summary>
        /// Returns the Id of the application that is currently selected.
        /// </summary>
        public Guid? SelectedIntegrationApplicationId
        {
            get
            {
                var eventArgs = GetEventArgsForSelectedValue();
                // Returns null for no selection, never Guid.Empty.
                if (eventArgs.HasSelection == false)
                    return null;
                return eventArgs.IntegrationApplicationId;
            }
            set
            {
                // Selects the first item whose decoded id equals the value and raises the event.
                // If nothing matches, the selection and event are left alone. Setting null matches
                // no item, while Guid.Empty matches the blank entry if there is one.
                foreach (ListItem item in uxIntegrations.Items)
                {
                    SelectedIndexChangedEventArgs args = GetEventArgsForListItemValue(item.Value);
                    if (args.IntegrationApplicationId == value)
                    {
                        uxIntegrations.SelectedValue = item.Value;
                        RaiseSelectedIndexChanged();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Only integrations of the specified type will be listed.
        /// </summary>
        public IntegrationApplication.ApplicationType? RestrictToIntegrationType
        {
            get { return _restrictToIntegrationType; }
            // Read in Page_Load, so a change after the first load has no effect on the list.
            set { _restrictToIntegrationType = value; }
        }

        /// <summary>
        /// Returns the number of integration systems available for the user to select from.
        /// </summary>
        public int Count
        {
            // Includes the blank entry once AddEmptyEntry has added it.
            get { return uxIntegrations.Items.Count; }
        }
        
        /// <summary>
        /// True to exclude QuickBooks Online, false to include it.
        /// </summary>
        public bool ExcludeQuickBooksOnline { get; set; }

        /// <summary>
        /// Private class used as the list item sorter.
        /// </summary>
        private class ListItemComparer : Comparer<ListItem>
        {
            public override int Compare(ListItem x, ListItem y)
            {
                // Null items sort before all others, and two nulls count as equal.
                if (x == null && y == null)
                    return 0;
                if (x == null)
                    return -1;
                if (y == null)
                    return 1;
                // String.CompareTo uses the current culture, so the order of the texts can vary
                // with the request culture.
                return x.Text.CompareTo(y.Text);
            }
        }

        /// <summary>
        /// Class used as the event arguments.
        /// </summary>
        public class SelectedIndexChangedEventArgs : EventArgs
        {
            /// <summary>
            /// When this is false, the id is Guid.Empty and ApplicationType is only the default
            /// value.
            /// </summary>
            public bool HasSelection { get; set; }
            public Guid IntegrationApplicationId { get; set; }
            public IntegrationApplication.ApplicationType ApplicationType { get; set; }
        }
    }
}
