/*
 * Server side of a Material Design style text box template. It locates the container div and its
 * child inputs by CSS class name, then copies the public properties onto them.
 * SetControlAttributesFromLocalProperties chooses between the single-line input and the textarea,
 * writes mask settings into hidden inputs, and gives the validation hidden inputs ids derived from
 * this.ID. It also adds client init scripts. After postback, IsValueValid reads the mask and
 * pattern arrays posted under those derived ids and checks ValueAsString character by character,
 * and GetInitialInputValue reads the initial value the same way. ValueAsDate and ValueAsDecimal
 * parse ValueAsString only when the mask type matches.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Script.Serialization;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components
{
    public class TextBox : MaterialDesignUserControl
    {
        /// <summary>
        /// Max length applied when the character counter is on but MaxLength is unset.
        /// </summary>
        private int MaxLengthDefault = 50;

        public enum MaskTypeType
        {
            Text = 0,
            Date = 1,
            Numeric = 2
        }

        public bool IsPassword { get; set; }
        public bool IsMultiLine { get; set; }
        public bool IsDisabled { get; set; }
        public string LabelText { get; set; }
        public int? TabIndex { get; set; }
        public int? MaxLength { get; set; }
        public bool AllowAutoComplete { get; set; }
        public bool EnableCharacterCounter { get; set; }
        public string Message { get; set; }
        public string ErrorMessage { get; set; }
        public MaskTypeType? MaskType { get; set; }
        public string Mask { get; set; }
        public string LeftPadCharacter { get; set; }
        public string RightPadCharacter { get; set; }
        private string _valueAsString;
        public string ValueAsString
        {
            get
            {
                return _valueAsString;
            }
            set
            {
                _valueAsString = value;
            }
        }
        public string Style { get; set; }
        public bool? AllowNumericGroupSeparator { get; set; }
        public string ClientEvents_OnKeyUp { get; set; }
        public string ClientEvents_OnKeyDown { get; set; }
        public string ClientEvents_OnChange { get; set; }

        /// <summary>
        /// The nullable options (TabIndex, MaxLength, MaskType, AllowNumericGroupSeparator) stay
        /// null by default, which means their attributes are not written.
        /// </summary>
        public TextBox()
        {
            IsPassword = false;
            IsMultiLine = false;
            IsDisabled = false;
            EnableCharacterCounter = false;
            AllowAutoComplete = false;
        }

        #region "Private Methods"

        /// <summary>
        /// These prefix helpers name the hidden validation inputs and are also used to look up the
        /// posted values. Rendering and validation must therefore use the same helper; for example,
        /// id "Name" gives "vm_Name".
        /// </summary>
        private string GetValidationMaskId(string parentId)
        {
            return "vm_" + parentId;
        }

        private string GetValidationPatternId(string parentId)
        {
            return "vp_" + parentId;
        }

        private static string GetInitialInputValueId(string parentId)
        {
            return "iiv_" + parentId;
        }

        #endregion

        #region "Public Methods"

        public override void SetControlAttributesFromLocalProperties()
        {
            //Set any base control attributes
            base.SetControlAttributesFromLocalProperties();

            bool initValidationMask = false;
            // The container is matched by either of its two class names, because multi-line mode
            // uses the second one. If neither is found, nothing at all is configured.
            HtmlGenericControl divControl = HtmlHelper.GetGenericControlByClassName(this.Controls, "__textbox", "__textbox_multiline");
            if (divControl != null)
            {
                //Set client ID
                divControl.ID = this.ID + "_container";

                //Set label
                HtmlGenericControl ctlLabel = HtmlHelper.GetGenericControlByClassName(divControl.Controls, "__textbox_label", "__textbox_label_ashint");
                if (ctlLabel != null && !string.IsNullOrEmpty(LabelText))
                {
                    ctlLabel.InnerHtml = LabelText;

                    // A disabled, prefilled or masked box gets the plain label class so the label
                    // sits at the top rather than using the hint class.
                    if (IsDisabled || !string.IsNullOrEmpty(ValueAsString) || !string.IsNullOrEmpty(Mask))
                    {
                        //Force label top
                        ctlLabel.Attributes["class"] = "__textbox_label";
                    }
                }

                //Set input mask info
                if (MaskType != null && !string.IsNullOrEmpty(Mask))
                {
                    HtmlInputControl ctlMask;

                    ctlMask = HtmlHelper.GetInputControlByClassName(divControl.Controls, "__textbox_masktype");
                    if (ctlMask != null)
                    {
                        // For example, MaskTypeType.Date is written as "date".
                        ctlMask.Value = MaskType.ToString().ToLowerInvariant();
                    }

                    ctlMask = HtmlHelper.GetInputControlByClassName(divControl.Controls, "__textbox_inputmask");
                    if (ctlMask != null)
                    {
                        ctlMask.Value = Mask;
                    }

                    // At most one pad character is written. The left pad takes precedence, and the
                    // right pad is used only when no left pad is given; each is cut to its first
                    // character.
                    if (!string.IsNullOrEmpty(LeftPadCharacter))
                    {
                        ctlMask = HtmlHelper.GetInputControlByClassName(divControl.Controls, "__textbox_mask_leftpad");
                        if (ctlMask != null)
                        {
                            ctlMask.Value = LeftPadCharacter.Substring(0, 1);
                        }
                    }
                    else if (!string.IsNullOrEmpty(RightPadCharacter))
                    {
                        ctlMask = HtmlHelper.GetInputControlByClassName(divControl.Controls, "__textbox_mask_rightpad");
                        if (ctlMask != null)
                        {
                            ctlMask.Value = RightPadCharacter.Substring(0, 1);
                        }
                    }
                }
                if (AllowNumericGroupSeparator != null)
                {
                    HtmlInputControl ctlMask = HtmlHelper.GetInputControlByClassName(divControl.Controls, "__textbox_mask_allowNumericGroupSeparator");
                    if (ctlMask != null)
                    {
                        // Written as "true" or "false".
                        ctlMask.Value = AllowNumericGroupSeparator.ToString().ToLowerInvariant();
                    }
                }

                //Check if character counter is enabled
                if (EnableCharacterCounter)
                {
                    //Force max length
                    if (MaxLength == null)
                    {
                        // This assigns the MaxLength property itself, so the default of 50 is
                        // still set after this call and is used for the maxlength attribute below.
                        MaxLength = MaxLengthDefault;
                    }
                }

                //Get validation info controls
                HtmlInputControl ctlValidationMask = HtmlHelper.GetInputControlByClassName(divControl.Controls, "__textbox_validationMask");
                // Each hidden validation input gets an id derived from this.ID, which is the id
                // IsValueValid and GetInitialInputValue use as the form key.
                if (ctlValidationMask != null)
                {
                    ctlValidationMask.ID = GetValidationMaskId(this.ID);
                }
                HtmlInputControl ctlValidationPattern = HtmlHelper.GetInputControlByClassName(divControl.Controls, "__textbox_validationPattern");
                if (ctlValidationPattern != null)
                {
                    ctlValidationPattern.ID = GetValidationPatternId(this.ID);
                }
                HtmlInputControl ctlInitialInputValue = HtmlHelper.GetInputControlByClassName(divControl.Controls, "__textbox_initialInputValue");
                if (ctlInitialInputValue != null)
                {
                    ctlInitialInputValue.ID = GetInitialInputValueId(this.ID);
                }

                //Get current input control
                HtmlInputControl ctlInput = HtmlHelper.GetInputControlByClassName(divControl.Controls, "__textbox_input");
                // Both branches require the __textbox_input element. In multi-line mode that input
                // is hidden, and the textarea takes the control's id and name instead.
                if (ctlInput != null)
                {
                    if (IsMultiLine)
                    {
                        HtmlTextArea ctlTextArea = HtmlHelper.GetTextAreaControlByClassName(divControl.Controls, "__textbox_textarea_multiline", "__textbox_textarea_hidden");
                        if (ctlTextArea != null)
                        {
                            ctlTextArea.ID = this.ID;
                            ctlTextArea.Name = this.ID;
                            ctlTextArea.Attributes["data-isMultiline"] = "true";

                            //Set multi-line
                            divControl.Attributes["class"] = "__textbox_multiline";
                            ctlInput.Attributes["class"] = "__textbox_input_hidden";
                            ctlTextArea.Attributes["class"] = "__textbox_textarea_multiline";
                            if (IsDisabled)
                            {
                                ctlTextArea.Attributes["class"] = "__textbox_textarea_multiline_disabled";
                                ctlTextArea.Attributes.Add("disabled", "disabled");
                            }
                            if (TabIndex != null)
                            {
                                ctlTextArea.Attributes["tabindex"] = TabIndex.ToString();
                            }
                            if (MaxLength != null)
                            {
                                ctlTextArea.Attributes["maxlength"] = MaxLength.ToString();
                            }
                            if (!string.IsNullOrEmpty(ValueAsString))
                            {
                                ctlTextArea.Value = ValueAsString;
                                // initValidationMask is set only here, so the deferred height
                                // script below runs only for a prefilled multi-line box.
                                initValidationMask = true;
                            }
                            if (!string.IsNullOrEmpty(ClientEvents_OnKeyUp))
                            {
                                ctlTextArea.Attributes["onkeyup"] = ClientEvents_OnKeyUp;
                            }
                            if (!string.IsNullOrEmpty(ClientEvents_OnKeyDown))
                            {
                                ctlTextArea.Attributes["onkeydown"] = ClientEvents_OnKeyDown;
                            }
                            if (!string.IsNullOrEmpty(ClientEvents_OnChange))
                            {
                                ctlTextArea.Attributes["onchange"] = ClientEvents_OnChange;
                            }
                        }
                    }
                    else
                    {
                        //Set client ID
                        ctlInput.ID = this.ID;

                        //Check if password
                        if (IsPassword)
                        {
                            ctlInput.Attributes["type"] = "password";
                        }

                        //Check if disabled
                        if (IsDisabled)
                        {
                            ctlInput.Attributes["class"] = "__textbox_input_disabled";
                            ctlInput.Attributes.Add("disabled", "disabled");
                        }

                        //Set other attributes
                        if (TabIndex != null)
                        {
                            ctlInput.Attributes["tabindex"] = TabIndex.ToString();
                        }
                        //Security: Turn off auto-complete by default to prevent phishing
                        if (!AllowAutoComplete || IsPassword)
                        {
                            // Passwords always get autocomplete off, even when AllowAutoComplete
                            // is true.
                            ctlInput.Attributes["autocomplete"] = "off";
                        }
                        if (MaxLength != null)
                        {
                            ctlInput.Attributes["maxlength"] = MaxLength.ToString();
                        }
                        if (!string.IsNullOrEmpty(ValueAsString))
                        {
                            ctlInput.Value = ValueAsString;
                        }
                        if (!string.IsNullOrEmpty(ClientEvents_OnKeyUp))
                        {
                            ctlInput.Attributes["onkeyup"] = ClientEvents_OnKeyUp;
                        }
                        if (!string.IsNullOrEmpty(ClientEvents_OnKeyDown))
                        {
                            ctlInput.Attributes["onkeydown"] = ClientEvents_OnKeyDown;
                        }
                        if (!string.IsNullOrEmpty(ClientEvents_OnChange))
                        {
                            ctlInput.Attributes["onchange"] = ClientEvents_OnChange;
                        }
                    }
                }

                //Set style
                if (!string.IsNullOrEmpty(Style))
                {
                    divControl.Attributes["style"] = Style;
                }

                //Check if character counter is enabled
                if (EnableCharacterCounter)
                {
                    // The counter is looked up by its visible or hidden class and switched to
                    // visible.
                    HtmlGenericControl ctlCharacterCounter = HtmlHelper.GetGenericControlByClassName(divControl.Controls, "__textbox_charactercounter_visible", "__textbox_charactercounter_hidden");
                    if (ctlCharacterCounter != null)
                    {
                        ctlCharacterCounter.Attributes["class"] = "__textbox_charactercounter_visible";
                    }
                }

                //Check if message
                if (!string.IsNullOrEmpty(Message))
                {
                    HtmlGenericControl ctlMessage = HtmlHelper.GetGenericControlByClassName(divControl.Controls, "__textbox_message_visible", "__textbox_message_hidden");
                    if (ctlMessage != null)
                    {
                        ctlMessage.Attributes["class"] = "__textbox_message_visible";
                        ctlMessage.InnerHtml = Message;
                    }
                }

                //Check if error message
                if (!string.IsNullOrEmpty(ErrorMessage))
                {
                    // The error text goes into the element found by the error-visible or
                    // hidden-message class, and that element is switched to the error class.
                    HtmlGenericControl ctlMessage = HtmlHelper.GetGenericControlByClassName(divControl.Controls, "__textbox_errormessage_visible", "__textbox_message_hidden");
                    if (ctlMessage != null)
                    {
                        ctlMessage.Attributes["class"] = "__textbox_errormessage_visible";
                        ctlMessage.InnerHtml = ErrorMessage;
                    }
                }

                //Set dependencies and functions
                if (!string.IsNullOrEmpty(this.ID))
                {
                    // Single quotes in the id are escaped so the id stays inside the JavaScript
                    // string literal.
                    divControl.Controls.Add(HtmlHelper.GetScriptAsControl("textbox_init('" + this.ID.Replace("'", "\\'") + "');", null));
                }

                //Adjust multi-line height
                if (initValidationMask)
                {
                    // A zero-delay setTimeout runs the height adjustment after the current script
                    // has finished, once the textarea holds its value.
                    divControl.Controls.Add(HtmlHelper.GetScriptAsControl(String.Format("setTimeout(function() {{ textbox_setMultilineHeight(textbox_getInputById('{0}')); }}, 0);", this.ID), null));
                }
            }
        }

        /// <summary>
        /// Validates the supplied text box form value based on mask settings.
        /// </summary>
        /// <param name="isRequiredField">If true, flags missing cases where the mask character is the required indicator.</param>
        public bool IsValueValid(NameValueCollection formData, bool isRequiredField, out string validationError)
        {
            // With no form data or no mask type, the value is accepted.
            validationError = string.Empty;
            if (formData == null || MaskType == null)
            {
                return true;
            }

            // Only Text masks are checked; Date and Numeric masks always pass here.
            switch (MaskType.Value)
            {
                case MaskTypeType.Text:
                    if (string.IsNullOrEmpty(Mask))
                    {
                        return true; //No mask
                    }

                    // The posted values are URL-decoded and then deserialized below as JSON string
                    // arrays, with one entry per mask position.
                    string formMaskId = HttpUtility.UrlDecode(formData[GetValidationMaskId(this.ID)]);
                    string formPatternId = HttpUtility.UrlDecode(formData[GetValidationPatternId(this.ID)]);
                    if (string.IsNullOrEmpty(formMaskId) || string.IsNullOrEmpty(formPatternId))
                    {
                        validationError = GlobalResources.textbox_validationError_MissingMaskOrPattern;
                        return false;
                    }

                    //Check that the format matches the mask
                    try
                    {
                        JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
                        string[] maskList = javaScriptSerializer.Deserialize<string[]>(formMaskId);
                        string[] patternList = javaScriptSerializer.Deserialize<string[]>(formPatternId);
                        // A position whose mask entry starts with one of these characters counts
                        // as required.
                        char[] maskRequiredIndicatorList = new char[] { '&', 'L', '0', 'A' };
                        // The loop runs over the mask positions and indexes ValueAsString with the
                        // same index. A value shorter than the mask, or a null value, therefore
                        // throws and is reported by the catch below as a general failure.
                        for (int i = 0; i < maskList.Length;i ++)
                        {
                            // Blank positions are skipped unless the field is required and the
                            // mask marks the position as required. For example, mask entry "0" at
                            // a blank position with isRequiredField true fails with the
                            // missing-characters error.
                            if (string.IsNullOrWhiteSpace(ValueAsString[i].ToString()))
                            {
                                if (isRequiredField && !string.IsNullOrEmpty(maskList[i]) && maskRequiredIndicatorList.Contains(maskList[i][0]))
                                {
                                    validationError = GlobalResources.textbox_validationError_MissingRequiredCharacters;
                                    return false;
                                }
                                continue;
                            }

                            // Slashes are trimmed from both ends of the posted pattern, so
                            // "/[0-9]/" becomes the regex "[0-9]".
                            string regexPattern = patternList[i].Trim(new char[] { '/' });
                            // A one-character pattern is a literal mask character, so the
                            // metacharacters ( ) [ ] and . are escaped. For example, "." becomes
                            // "\." and then matches only a dot.
                            if (regexPattern.Length == 1)
                            {
                                regexPattern = regexPattern.Replace("(", "\\(").Replace(")", "\\)").Replace("[", "\\[").Replace("]", "\\]").Replace(".", "\\.");
                            }
                            // The 100 ms timeout makes a slow match throw, and the catch below
                            // turns that into the general failure.
                            Regex regex = new Regex(regexPattern, RegexOptions.None, TimeSpan.FromMilliseconds(100));
                            if (! regex.IsMatch(ValueAsString[i].ToString()))
                            {
                                validationError = string.Format(GlobalResources.textbox_validationError_CharacterMatchIssueFormat, Mask);
                                return false;
                            }
                        }
                    }
                    catch
                    {
                        // Any deserialization, indexing or regex error ends here and rejects the
                        // value.
                        validationError = GlobalResources.textbox_validationError_GeneralFailure;
                        return false;
                    }

                    break;

                case MaskTypeType.Date:
                case MaskTypeType.Numeric:
                default:
                    break;
            }

            return true;
        }

        /// <summary>
        /// Returns the initial input value that is used to compare user entered values against after post back.
        /// </summary>
        public static string GetInitialInputValue(string id, NameValueCollection formData)
        {
            // Returns null when the key is absent; a present value is URL-decoded.
            if (formData[GetInitialInputValueId(id)] != null)
            {
                return HttpUtility.UrlDecode(formData[GetInitialInputValueId(id)]);
            }
            return null;
        }

        /// <summary>
        /// Returns the text box value as a <see cref="DateTime"/> object by parsing the ValueAsString property.
        /// </summary>
        public DateTime? ValueAsDate
        {
            get
            {
                // Mask doubles as the exact DateTime format string, parsed with the invariant
                // culture. For example, mask "yyyy-MM-dd" accepts only a value in exactly that
                // layout.
                if (string.IsNullOrEmpty(ValueAsString) || string.IsNullOrEmpty(Mask) || MaskType == null || MaskType.Value != MaskTypeType.Date )
                {
                    return null;
                }
                DateTime dateValue;
                if (! DateTime.TryParseExact(ValueAsString, Mask, System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None, out dateValue))
                {
                    return null;
                }
                return dateValue;
            }
        }

        /// <summary>
        /// Returns the text box value as a <see cref="Decimal"/> by parsing the ValueAsString property.
        /// </summary>
        public decimal? ValueAsDecimal
        {
            get
            {
                if (string.IsNullOrEmpty(ValueAsString) || string.IsNullOrEmpty(Mask) || MaskType == null || MaskType.Value != MaskTypeType.Numeric)
                {
                    return null;
                }
                decimal decimalValue;
                // Parsing uses the current culture. The mask only has to be present; it is not
                // used in parsing.
                if (!decimal.TryParse(ValueAsString, out decimalValue))
                {
                    return null;
                }
                return decimalValue;
            }
        }

        /// <summary>
        /// Returns the ASPNET mask value for a specified number of decimal places.
        /// </summary>
        public static string GetNumericMask(int decimalLength)
        {
            // Builds a 38-position '#' mask split around the decimal point: decimalLength 2 gives
            // 36 '#', then ".", then 2 '#'. With 0, the mask is 38 '#' with no point. A negative
            // value gives more than 38 '#' and no point, and a value above 38 makes PadLeft throw.
            string mask = string.Empty.PadLeft(38 - decimalLength, '#');
            if (mask.Length < 38)
            {
                mask = mask + "." + string.Empty.PadLeft(decimalLength, '#');
            }
            return mask;
        }

        #endregion
    }
}
