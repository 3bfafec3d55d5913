/*
 * String keys for the on-demand combo box: form field names, element id names, and XML element
 * names for list data.
 */
namespace Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox
{
    public static class OnDemandComboBoxConstants
    {
        /// <summary>
        /// Separator used when joining parts of a combo box id.
        /// </summary>
        public const string _ODCB_IdDivider = "$";

        // form keys
        public const string _ODCB_FormKey_Request = "_ODCB_Request";
        public const string _ODCB_FormKey_Type = "_ODCB_Type";
        public const string _ODCB_FormKey_Id = "_ODCB_Id";

        // other form keys
        public const string _ODCB_FormKey_IsOnDemand = "_ODCB_IsOnDemand";
        public const string _ODCB_FormKey_OnDemandRepetitiveRequestDelay = "_ODCB_OnDemandRepetitiveRequestDelay";
        public const string _ODCB_FormKey_IsMultiSelect = "_ODCB_IsMultiSelect";
        public const string _ODCB_FormKey_FilterStyle = "_ODCB_FilterStyle";
        public const string _ODCB_FormKey_AllowNewValues = "_ODCB_AllowNewValues";

        // other form keys
        public const string _ODCB_FormKey_Page = "_ODCB_Page";
        public const string _ODCB_FormKey_PageSize = "_ODCB_PageSize";
        public const string _ODCB_FormKey_FilterDisplay = "_ODCB_FilterDisplay";

        // ids
        public const string _ODCB_Key_PrimaryContainerId = "_ODCB_PrimaryContainer";
        public const string _ODCB_Key_DisplayInputId_Name = "_ODCB_DisplayInput";
        public const string _ODCB_Key_ValueInputId_Name = "_ODCB_ValueInput";
        public const string _ODCB_Key_MultiSelectValuesJsonId_Name = "_ODCB_MultiSelectValuesJson";

        /// <summary>
        /// Literal element names in the generated list XML; renaming one changes the XML's format.
        /// </summary>
        public const string _ODCB_XmlKey_DocumentElement = "ODCB_Document";
        public const string _ODCB_XmlKey_Id = "ODCB_Id";
        public const string _ODCB_XmlKey_ListItems = "ListItems";
        public const string _ODCB_XmlKey_ListItem = "ListItem";
        public const string _ODCB_XmlKey_ListItemDisplay = "Display";
        public const string _ODCB_XmlKey_ListItemValue = "Value";
    }
}
