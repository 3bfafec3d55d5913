/*
 * Builds one card of a card-based content view on top of a markup template, finding its parts by
 * CSS class through HtmlHelper and filling them in from properties. Callers set properties, call
 * SetOverlayFileTypeByFilename, and add actions and client metadata.
 * SetControlAttributesFromLocalProperties then copies that state into the markup, so everything it
 * reads has to be set before it runs. Client metadata and actions become child controls of the
 * group and action bar divs and render with the card. Server-side metadata stays in a private
 * dictionary keyed by Key and is never added to the control tree.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Components
{
    public class ContentCard : MaterialDesignUserControl
    {
        #region Enums

        /// <summary>
        /// Each alias shares the number of a base member (First is 0, Second 1, Third 2), so code
        /// that switches on the value cannot tell Client, Footer or TableModeOnlyAtTopOfCard apart
        /// from Third.
        /// </summary>
        public enum MetadataGroup
        {
            First,
            Second,
            Third,
            // The names the web application gives the groups: table view lays its columns out from
            // the third group (and a folder's name as its first cell), doc type fields sit in the
            // second.
            Client = Third,
            DocType = Second,
            Footer = Third,
            TableModeOnlyAtTopOfCard = Third
        }

        /// <summary>
        /// The member names double as overlay label text and as the targets of the case-insensitive
        /// parse in SetOverlayFileTypeByFilename, so the member PDF matches a ".pdf" extension.
        /// </summary>
        public enum OverlayFileType
        {
            Unspecified,
            PDF,
            DOC,
            DOCX,
            XLS,
            XLSX
        }

        #endregion Enums

        /// <summary>
        /// The selector checkbox gets the card's ID plus "_selector_checkbox", so a card whose ID
        /// is "card_" followed by a 36-character hyphenated GUID yields a checkbox ID this pattern
        /// matches, with the GUID captured in the group named by the next constant. Exactly 36 hex
        /// digits or hyphens must sit between the two fixed parts.
        /// </summary>
        public const string CardSelectorIdRegexPattern = @"^card_(?<guid>[0-9A-Fa-f\-]{36}?)_selector_checkbox$";
        public const string CardSelectorIdRegExGroupNameForGuidExtraction = "guid";

        protected HtmlGenericControl check_content_card_selector;

        public bool IsFolder { get; set; }
        public bool AllowSelect { get; set; }
        public bool HideActionBar { get; set; }
        public string Info0_PrimaryText { get; set; }
        public string Info0_SecondaryText { get; set; }
        public string ThumbnailLocation { get; set; }
        public bool ThumbnailLocationIsText { get; set; }
        public bool EnableThumbnailOverlay { get; set; }
        /// <summary>
        /// Nullable, so setting null switches the overlay content off. The constructor sets
        /// Unspecified, which still shows the overlay with the extension text and a grey border.
        /// </summary>
        public OverlayFileType? ThumbnailOverlayFileType { get; set; }
        /// <summary>
        /// Set only by SetOverlayFileTypeByFilename, without the leading dot, and shown in upper
        /// case when the type stays Unspecified.
        /// </summary>
        private string ThumbnailOverlayFileExtension { get; set; }
        public string ClientEvents_OnClick { get; set; }
        public string ObjectKey { get; set; }
        public object ObjectValue { get; set; }
        public string Style { get; set; }
        public string ThumbnailBorderColor { get; set; }
        /// <summary>
        /// Pixel width written into the overlay border style; the constructor sets it to 1.
        /// </summary>
        public int ThumbnailBorderWidth { get; set; }

        //Server-side only data
        private Dictionary<string, ContentCardMetadata> _serverSideOnlyMetadata = new Dictionary<string, ContentCardMetadata>();

        public ContentCard()
        {
            AllowSelect = false;
            HideActionBar = false;
            EnableThumbnailOverlay = false;
            ThumbnailOverlayFileType = OverlayFileType.Unspecified;
            ThumbnailBorderWidth = 1;
        }

        #region Private Methods

        /// <summary>
        /// Finds the root card div by its class among this control's children. Every other lookup
        /// starts from it, and callers treat the result as possibly null.
        /// </summary>
        private HtmlGenericControl GetContentCardDiv()
        {
            return HtmlHelper.GetGenericControlByClassName(Controls, "__content_card");
        }

        /// <summary>
        /// When the card div is missing, a new detached div is returned, so callers' null checks
        /// pass while nothing they add to it is rendered. The action bar itself is found by its
        /// "hidden" class name.
        /// </summary>
        private HtmlGenericControl GetContentCardActionBarDiv()
        {
            HtmlGenericControl contentCardDiv = GetContentCardDiv();
            if (contentCardDiv == null)
            {
                return new HtmlGenericControl("div");
            }
            return HtmlHelper.GetGenericControlByClassName(contentCardDiv.Controls, "__content_card_actionbar_hidden");
        }

        /// <summary>
        /// First, and any value that is neither Second nor Third, maps to the info1 div. The result
        /// is the metadata group div nested inside the info div, not the info div itself.
        /// </summary>
        private HtmlGenericControl GetMetadataGroupDiv(ControlCollection controls, MetadataGroup group)
        {
            HtmlGenericControl metadataDiv;
            switch (group)
            {
                case MetadataGroup.Second:
                    metadataDiv = HtmlHelper.GetGenericControlByClassName(controls, "__content_card_info2");
                    break;

                case MetadataGroup.Third:
                    metadataDiv = HtmlHelper.GetGenericControlByClassName(controls, "__content_card_info3");
                    break;

                default:
                    metadataDiv = HtmlHelper.GetGenericControlByClassName(controls, "__content_card_info1");
                    break;
            }

            return HtmlHelper.GetGenericControlByClassName(metadataDiv.Controls, "__content_card_metadatagroup");
        }

        private HtmlGenericControl GetActionsStaticDiv(ControlCollection controls)
        {
            return HtmlHelper.GetGenericControlByClassName(controls, "__content_card_actionbar_actions_static");
        }

        /// <summary>
        /// Both the visible and the hidden class names are passed, so the dynamic actions div is
        /// found in either state.
        /// </summary>
        private HtmlGenericControl GetActionsDynamicDiv(ControlCollection controls)
        {
            return HtmlHelper.GetGenericControlByClassName(controls, "__content_card_actionbar_actions_dynamic_visible", "__content_card_actionbar_actions_dynamic_hidden");
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Runs the base step first, then writes each property into the template only where the
        /// target element is found, so a missing element is skipped without an error.
        /// </summary>
        public override void SetControlAttributesFromLocalProperties()
        {
            base.SetControlAttributesFromLocalProperties();

            HtmlGenericControl contentCardDiv = GetContentCardDiv();
            if (contentCardDiv != null)
            {
                //Set content-card ID and "folder" class (if necessary)
                contentCardDiv.ID = ID;
                // The folder class is appended, so the template's existing classes stay in place.
                if (IsFolder)
                {
                    contentCardDiv.Attributes["class"] += " __content_folder";
                }
                // Empty when the control has no ID, which leaves both the checkbox ID and the
                // label's "for" empty.
                string checkContentCardSelectorId = (!string.IsNullOrEmpty(ID) ? ID + "_selector_checkbox" : string.Empty);

                //Set inline style (if specified)
                if (!string.IsNullOrEmpty(Style))
                {
                    contentCardDiv.Attributes["style"] = Style;
                }

                //Set boundto object (if specified)
                if (!string.IsNullOrEmpty(ObjectKey) && ObjectValue != null)
                {
                    // Both key and value must be set; the hidden input receives whatever the bound
                    // object's ToString returns.
                    HtmlInputControl input = HtmlHelper.GetInputControlByClassName(contentCardDiv.Controls, "__content_card_object");
                    if (input != null)
                    {
                        input.ID = ObjectKey;
                        input.Value = ObjectValue.ToString();
                    }
                }

                //Handle actionbar settings
                HtmlGenericControl actionbarDiv = GetContentCardActionBarDiv();
                if (actionbarDiv != null)
                {
                    // A hidden action bar skips all of the selector and static-actions setup
                    // below.
                    if (HideActionBar)
                    {
                        actionbarDiv.Visible = false;
                    }
                    else
                    {
                        //-> Set selector defaults based on AllowSelect
                        HtmlGenericControl selector = (HtmlGenericControl)HtmlHelper.FindControlRecursive(GetContentCardDiv(), "check_content_card_selector");
                        if (selector != null)
                        {
                            // Only turning selection on changes the class, and it replaces the
                            // whole class attribute. With AllowSelect false, the template's own
                            // class is left as it is.
                            if (AllowSelect)
                            {
                                selector.Attributes["class"] = "__content_card_selector_visible";
                            }
                            HtmlInputControl selectorCheckbox = HtmlHelper.GetInputControlByClassName(selector.Controls, "__content_card_selector_checkbox");
                            if (selectorCheckbox != null)
                            {
                                selectorCheckbox.ID = checkContentCardSelectorId;
                            }
                            HtmlGenericControl selectorCheckboxLabel = HtmlHelper.GetGenericControlByClassName(selector.Controls, "__content_card_selector_checkbox_label");
                            if (selectorCheckboxLabel != null)
                            {
                                // Pointing the label at the checkbox ID lets a click on the label
                                // toggle the box. The tooltip text comes from the resource string.
                                selectorCheckboxLabel.Attributes["for"] = checkContentCardSelectorId;
                                selectorCheckboxLabel.Attributes["title"] = GlobalResources.contentcard_checkbox_select;
                            }
                        }

                        //-> Hide the actionbar.actions div if it will stay empty (to avoid messed-up offset)
                        HtmlGenericControl actionbarStaticDiv = GetActionsStaticDiv(actionbarDiv.Controls);
                        if (actionbarStaticDiv != null)
                        {
                            // Counts the children at this moment, so static actions must be added
                            // with AddStaticAction before this method runs, or the div stays
                            // hidden by display:none.
                            if (actionbarStaticDiv.Controls.Count == 0)
                            {
                                actionbarStaticDiv.Style.Add(HtmlTextWriterStyle.Display, "none");
                            }
                        }
                    }
                }

                //Set textual info
                if (!string.IsNullOrEmpty(Info0_PrimaryText))
                {
                    HtmlGenericControl info0_primarytext = HtmlHelper.GetGenericControlByClassName(contentCardDiv.Controls, "__content_card_info0_primarytext");
                    if (info0_primarytext != null)
                    {
                        info0_primarytext.InnerText = Info0_PrimaryText;
                    }
                }

                // Looked up by either class, so it is found whether the template starts it visible
                // or hidden. An empty secondary text switches it to the hidden class.
                HtmlGenericControl info0_secondarytext = HtmlHelper.GetGenericControlByClassName(contentCardDiv.Controls, "__content_card_info0_secondarytext_visible", "__content_card_info0_secondarytext_hidden");
                if (info0_secondarytext != null)
                {
                    if (!string.IsNullOrEmpty(Info0_SecondaryText))
                    {
                        info0_secondarytext.InnerText = Info0_SecondaryText;
                    }
                    else
                    {
                        info0_secondarytext.Attributes["class"] = "__content_card_info0_secondarytext_hidden";
                    }
                }

                //Set thumbnail
                HtmlGenericControl thumbnail = HtmlHelper.GetGenericControlByClassName(contentCardDiv.Controls, "__content_card_thumbnail");
                if (thumbnail != null)
                {
                    //-> ThumbnailLocation and ThumbnailLocationIsText properties
                    if (!string.IsNullOrEmpty(ThumbnailLocation))
                    {
                        // The same property holds either literal text or an image URL. The flag
                        // picks the target element and leaves the other one untouched.
                        if (ThumbnailLocationIsText)
                        {
                            HtmlGenericControl thumbnailText = HtmlHelper.GetGenericControlByClassName(thumbnail.Controls, "__content_card_thumbnail_text");
                            if (thumbnailText != null)
                            {
                                thumbnailText.InnerText = ThumbnailLocation;
                            }
                        }
                        else
                        {
                            HtmlImage thumbnailImg = HtmlHelper.GetImgControlByClassName(thumbnail.Controls, "__content_card_thumbnail_img");
                            if (thumbnailImg != null)
                            {
                                thumbnailImg.Src = ThumbnailLocation;
                            }
                        }
                    }

                    //-> EnableThumbnailOverlay property
                    if (EnableThumbnailOverlay)
                    {
                        //--> Overlay 
                        HtmlGenericControl thumbnailOverlay = HtmlHelper.GetGenericControlByClassName(thumbnail.Controls, "__content_card_thumbnail_overlay_hidden", "__content_card_thumbnail_overlay_visible");
                        if (thumbnailOverlay != null)
                        {
                            // When the overlay is enabled but the type is set to null, nothing in
                            // the overlay changes.
                            if (ThumbnailOverlayFileType.HasValue)
                            {
                                //---> ThumbnailOverlayFileType
                                thumbnailOverlay.Attributes["class"] = "__content_card_thumbnail_overlay_visible";
                                HtmlGenericControl thumbnailOverlayFileTypeBackground = HtmlHelper.GetGenericControlByClassName(thumbnailOverlay.Controls, "__content_card_thumbnail_overlay_filetype");
                                HtmlGenericControl thumbnailOverlayFileTypeText = HtmlHelper.GetGenericControlByClassName(thumbnailOverlayFileTypeBackground.Controls, "__content_card_thumbnail_overlay_filetype_text");
                                if (thumbnailOverlayFileTypeBackground != null && thumbnailOverlayFileTypeText != null)
                                {
                                    //-> Use typed (known) file type if specified.  Default to unknown type (file extension text) if undefinded
                                    if (ThumbnailOverlayFileType.Value != OverlayFileType.Unspecified)
                                    {
                                        thumbnailOverlayFileTypeText.InnerHtml = ThumbnailOverlayFileType.Value.ToString();
                                    }
                                    else
                                    {
                                        if (!string.IsNullOrEmpty(ThumbnailOverlayFileExtension))
                                        {
                                            thumbnailOverlayFileTypeText.InnerText = ThumbnailOverlayFileExtension.ToUpperInvariant();
                                        }
                                    }

                                    //-> If ThumbnailBorderColor is not defined, match border overlay color to file type, else use the specified ThumbnailBorderColor
                                    string thumbnailBorderColor = null;
                                    // An explicit ThumbnailBorderColor wins over the file-type
                                    // colour. Example: PDF with no explicit colour and the default
                                    // width of 1 gives the overlay
                                    // "border-color:#f44336;border-width:1px;" and the file-type
                                    // badge "background-color:#f44336;".
                                    if (string.IsNullOrEmpty(ThumbnailBorderColor))
                                    {
                                        //--> Color defaults to match file type
                                        switch (ThumbnailOverlayFileType.Value)
                                        {
                                            case OverlayFileType.PDF:
                                                thumbnailBorderColor = "#f44336";
                                                break;

                                            case OverlayFileType.DOC:
                                            case OverlayFileType.DOCX:
                                                thumbnailBorderColor = "#03a9f4";
                                                break;

                                            case OverlayFileType.XLS:
                                            case OverlayFileType.XLSX:
                                                thumbnailBorderColor = "#4caf50";
                                                break;

                                            case OverlayFileType.Unspecified:
                                            default:
                                                thumbnailBorderColor = "#767676";
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        thumbnailBorderColor = ThumbnailBorderColor;
                                    }

                                    //Border around thumbnail (matching or specified overlay color)
                                    if (!string.IsNullOrEmpty(thumbnailBorderColor))
                                    {
                                        thumbnailOverlay.Attributes["style"] = string.Format("border-color:{0};border-width:{1}px;", thumbnailBorderColor, ThumbnailBorderWidth.ToString());
                                        thumbnailOverlayFileTypeBackground.Attributes["style"] = string.Format("background-color:{0};", thumbnailBorderColor);
                                    }
                                }
                            }
                        }
                    }
                }

                //Set on-click JavaScript event
                if (!string.IsNullOrEmpty(ClientEvents_OnClick))
                {
                    // Written straight into the onclick attribute as script. Action buttons stop
                    // event propagation, so their clicks do not also fire this handler.
                    contentCardDiv.Attributes["onclick"] = ClientEvents_OnClick;
                }
            }
        }

        //Each "client metadata" has a corresponding "server metadata"
        public void AddClientMetadata(MetadataGroup group, ContentCardMetadata metadata)
        {
            // The metadata becomes a child control of the group's div and renders with the card.
            // Nothing is added if the card div or group div is not found.
            HtmlGenericControl contentCardDiv = GetContentCardDiv();
            if (contentCardDiv != null)
            {
                HtmlGenericControl metadataDiv = GetMetadataGroupDiv(contentCardDiv.Controls, group);
                if (metadataDiv != null)
                {
                    metadataDiv.Controls.Add(metadata);
                }
            }
        }

        public void SetContentCardTitleAttribute(string title)
        {
            // Sets the tooltip on the card div itself, replacing any earlier title.
            GetContentCardDiv().Attributes["title"] = title;
        }

        public IEnumerable<ContentCardMetadata> GetAllClientMetadata()
        {
            // Capacity 8 is only a starting size; the list grows as needed.
            var result = new List<ContentCardMetadata>(8);
            HtmlGenericControl contentCardDiv = GetContentCardDiv();
            if (contentCardDiv != null)
            {
                // Keeps only direct children that are ContentCardMetadata, so literal text and
                // other controls in a group div are skipped and nested metadata is not searched.
                var fetch = new Func<ControlCollection, IEnumerable<ContentCardMetadata>>(x =>
                {
                    return x.Cast<Control>().Where(y => y is ContentCardMetadata).Select(y => (ContentCardMetadata)y);
                });

                // Groups are read in the order First, Second, Third, and the result keeps that
                // order, with each group's children in control order. A missing card div gives an
                // empty list.
                var info1 = GetMetadataGroupDiv(contentCardDiv.Controls, MetadataGroup.First);
                if (info1 != null)
                {
                    result.AddRange(fetch(info1.Controls));
                }

                var info2 = GetMetadataGroupDiv(contentCardDiv.Controls, MetadataGroup.Second);
                if (info2 != null)
                {
                    result.AddRange(fetch(info2.Controls));
                }

                var info3 = GetMetadataGroupDiv(contentCardDiv.Controls, MetadataGroup.Third);
                if (info3 != null)
                {
                    result.AddRange(fetch(info3.Controls));
                }
            }

            return result;
        }

        public void AddServerSideMetadataToCard(ContentCardMetadata metadata)
        {
            // Stored only in this dictionary and never added to the control tree, so it never
            // reaches the page. Dictionary.Add throws on a second item with the same Key and on a
            // null Key.
            _serverSideOnlyMetadata.Add(metadata.Key, metadata);
        }

        public ContentCardMetadata GetServerSideMetadata(string key)
        {
            // The indexer throws KeyNotFoundException when no metadata was stored under the key.
            return _serverSideOnlyMetadata[key];
        }

        /// <summary>
        /// Must run before SetControlAttributesFromLocalProperties, which hides the static actions
        /// div if it is still empty.
        /// </summary>
        public void AddStaticAction(ContentCardAction action)
        {
            HtmlGenericControl actionbarDiv = GetContentCardActionBarDiv();
            if (actionbarDiv != null)
            {
                HtmlGenericControl actionbarActionsStaticDiv = GetActionsStaticDiv(actionbarDiv.Controls);
                if (actionbarActionsStaticDiv != null)
                {
                    actionbarActionsStaticDiv.Controls.Add(action);
                }
            }
        }

        public void AddDynamicAction(ContentCardAction action)
        {
            HtmlGenericControl actionbarDiv = GetContentCardActionBarDiv();
            if (actionbarDiv != null)
            {
                HtmlGenericControl actionbarActionsDynamicVisibleDiv = GetActionsDynamicDiv(actionbarDiv.Controls);
                if (actionbarActionsDynamicVisibleDiv != null)
                {
                    actionbarActionsDynamicVisibleDiv.Controls.Add(action);
                }
            }
        }

        /// <summary>
        /// Example: "report.PDF" gives the extension "PDF", which parses case-insensitively to
        /// OverlayFileType.PDF. "notes.txt" stores "txt", fails the parse and leaves
        /// ThumbnailOverlayFileType as it was, which is Unspecified by default.
        /// </summary>
        public void SetOverlayFileTypeByFilename(string filename)
        {
            string extension = Path.GetExtension(filename);
            // A name with no extension clears the stored extension but does not reset the file
            // type.
            if (string.IsNullOrEmpty(extension))
            {
                ThumbnailOverlayFileExtension = "";
                return;
            }

            // Drops the leading dot that Path.GetExtension includes.
            ThumbnailOverlayFileExtension = extension.Remove(0, 1);

            OverlayFileType overlayFileType = OverlayFileType.Unspecified;
            if (Enum.TryParse<ContentCard.OverlayFileType>(ThumbnailOverlayFileExtension, true, out overlayFileType))
            {
                ThumbnailOverlayFileType = overlayFileType;
            }
        }

        #endregion Public Methods
    }
}
