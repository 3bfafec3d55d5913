/*
 * Builds the ASP.NET Web Forms controls that configure a workflow trigger by adding labels,
 * drop-down lists and text boxes to a container the caller passes in, one group after another.
 * Each top-level option method picks which control groups to show. It decides from the trigger's
 * scope type, whether document-type or global fields exist, and the values already selected in
 * earlier drop-downs. Every drop-down and text box starts from the trigger's stored property, and
 * the matching entry in the posted form data then replaces it, keyed by the control's ID, so a
 * half-finished edit survives a postback. Drop-downs whose choice changes the controls that follow
 * post back automatically, and the option methods read their SelectedValue right after creating
 * them to decide the rest of the layout. GenerateRule calls separate the groups, and most layouts
 * end with a schedule, age or total-items selector.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml.Linq;
using System.Xml.XPath;

using System.Text;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Odbc;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net.Security;

using System.Security.Cryptography.X509Certificates;


using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using Dravobex.NetExt;

using Newtonsoft.Json;

namespace Dravobex.ContentCentral.BusinessObjects
{
    //======================================================================
	public partial class WorkflowTrigger : esWorkflowTrigger
	{
        public abstract partial class TriggerType
        {
            //==================================================================
            protected void RenderContentQueryOptions(NameValueCollection postBackData, Control UI)
            {
                // Renders the content-query form in a fixed order: query type, a return-type
                // choice for every query type except full text, then inputs specific to the type,
                // the capture format controls and the schedule. The returned drop-down already
                // holds either the stored or the posted query type, so its SelectedValue drives
                // both switches below.
                DropDownList cbx = RenderContentQueryTypeDropDown(postBackData, UI);             
                GenerateRule(UI);

                // Enum.Parse needs SelectedValue to be a ContentQueryType name. The drop-down's
                // items use qType.ToString() as their values, so a selection made from its list
                // parses back to the same member.
                ContentQueryType queryType = (ContentQueryType)Enum.Parse(typeof(ContentQueryType), cbx.SelectedValue);
                
                switch (queryType)
                {
                    case ContentQueryType.All:
                    case ContentQueryType.AllLimited:
                    case ContentQueryType.FieldValue:
                    case ContentQueryType.FieldValueLimited:
                        // Full text is the only query type that gets no return-type choice; the
                        // same control is rendered for the four types listed above.
                        RenderContentQueryReturnTypeDropDown(postBackData, UI);
                        GenerateRule(UI);
                        break;
                    default:                       
                        break;
                }

                // This is cleared only when a field-value query has no fields to offer, and
                // clearing it also drops the capture format controls further down.
                bool renderFormats = true;

                switch (queryType)
                {
                    // All-limited only adds the record cap, since its return type was already
                    // rendered by the first switch.
                    case ContentQueryType.AllLimited:
                        RenderMaxRecordsToProcessSelector(postBackData, UI);
                        GenerateRule(UI);
                        break;
                    // Full text gets its search string and a record cap, with no field or
                    // return-type controls.
                    case ContentQueryType.FullText:
                        RenderContentQueryFullTextSelector(postBackData, UI);
                        GenerateRule(UI);
                        RenderMaxRecordsToProcessSelector(postBackData, UI);
                        GenerateRule(UI);
                        break;
                    case ContentQueryType.FieldValue:
                    case ContentQueryType.FieldValueLimited:
                        // With document-type scope the field list comes from the document type.
                        // The only difference from the catalog/global branch below is the fourth
                        // argument to RenderDocTypeFieldDropDown: false here, true there.
                        if (ScopeType == WorkflowRule.ScopeType.DocType              && DocTypeHasDocTypeFields)
                        {
                            // The evaluation drop-down sets how far the form goes: None shows
                            // nothing more, any other value adds the field list, and Selected adds
                            // the value selector as well. Both flags are false here, while the
                            // other option methods in this file pass true for the first.
                            DropDownList cbxEval = RenderDocTypeFieldEvaluationTypeDropDown(postBackData, UI, false, false);
                            GenerateRule(UI);
                            // The comparison is made on strings, so it relies on the drop-down's
                            // item values being the enum member names.
                            if (cbxEval.SelectedValue != DocTypeFieldEvaluationType.None.ToString())
                            {
                                RenderDocTypeFieldDropDown(postBackData, UI, true, false, false, false);
                                GenerateRule(UI);

                                if (cbxEval.SelectedValue == DocTypeFieldEvaluationType.Selected.ToString())
                                {
                                    RenderDocTypeFieldValueSelector(postBackData, UI);
                                    GenerateRule(UI);
                                }
                            }
                            // The record cap appears for the limited variant only, and only on the
                            // paths that rendered field controls; the no-fields path skips it.
                            if (queryType == ContentQueryType.FieldValueLimited)
                            {
                                RenderMaxRecordsToProcessSelector(postBackData, UI);
                                GenerateRule(UI);
                            }
                        }
                        else if ((ScopeType == WorkflowRule.ScopeType.Catalog || ScopeType == WorkflowRule.ScopeType.Global) && SystemHasGlobalFields)
                        {
                            // Catalog and global scopes use the system-wide global fields instead,
                            // when any exist; the controls and their order match the document-type
                            // branch.
                            DropDownList cbxEval = RenderDocTypeFieldEvaluationTypeDropDown(postBackData, UI, false, false);
                            GenerateRule(UI);
                            if (cbxEval.SelectedValue != DocTypeFieldEvaluationType.None.ToString())
                            {
                                RenderDocTypeFieldDropDown(postBackData, UI, true, true, false, false);
                                GenerateRule(UI);

                                if (cbxEval.SelectedValue == DocTypeFieldEvaluationType.Selected.ToString())
                                {
                                    RenderDocTypeFieldValueSelector(postBackData, UI);
                                    GenerateRule(UI);
                                }
                            }
                            if (queryType == ContentQueryType.FieldValueLimited)
                            {
                                RenderMaxRecordsToProcessSelector(postBackData, UI);
                                GenerateRule(UI);
                            }
                        }
                        else
                        {
                            // When the scope has no fields, a message takes the place of the field
                            // controls, and clearing renderFormats also suppresses the format
                            // section.
                            RenderNoFieldsMessage(UI);
                            GenerateRule(UI);
                            renderFormats = false;
                        }                       
                        break;
                    default:                       
                        break;
                }

                if (renderFormats)
                {
                    // The format drop-down is returned so its current value can decide whether the
                    // list of extensions is needed.
                    DropDownList cbxFormat = RenderCaptureFormatTypeDropDown(postBackData, UI);
                    GenerateRule(UI);

                    // The name-to-enum round trip works as it does for the query type, because the
                    // items carry CaptureFormatType names as values. For example, a posted
                    // "Selected" parses to CaptureFormatType.Selected and adds the extensions text
                    // box.
                    CaptureFormatType captureFormat = (CaptureFormatType)Enum.Parse(typeof(CaptureFormatType), cbxFormat.SelectedValue);
                    if (captureFormat == CaptureFormatType.Selected)
                    {
                        RenderCaptureFormatTypeSelector(postBackData, UI);
                        GenerateRule(UI);
                    }
                }

                // The schedule selector is rendered for every query type, including the no-fields
                // case, and no rule is placed before it.
                RenderScheduleSelector(postBackData, UI, true);
            }
            //==================================================================
            protected void RenderWorkQueueAgeOptions(NameValueCollection postBackData, Control UI)
            {
                // Renders the work-queue-age options in order: user and group evaluation labelled
                // with WorkQueueAssignmentEvalString, field filtering by scope, a minimum-age
                // selector and the schedule. A rule follows each group except the last.
                RenderUserAndGroupOptions(postBackData, UI, WorkQueueAssignmentEvalString);
                GenerateRule(UI);

                // Field filtering appears only when the scope has fields to offer. Otherwise the
                // method goes straight to the age selector and renders no message.
                if (ScopeType == WorkflowRule.ScopeType.DocType              && DocTypeHasDocTypeFields)
                {
                    // Unlike the content query, this call passes true for the first flag.
                    DropDownList cbxEval = RenderDocTypeFieldEvaluationTypeDropDown(postBackData, UI, true, false);
                    GenerateRule(UI);
                    if (cbxEval.SelectedValue != DocTypeFieldEvaluationType.None.ToString())
                    {
                        RenderDocTypeFieldDropDown(postBackData, UI, true, false, false, false);
                        GenerateRule(UI);

                        if (cbxEval.SelectedValue == DocTypeFieldEvaluationType.Selected.ToString())
                        {
                            RenderDocTypeFieldValueSelector(postBackData, UI);
                            GenerateRule(UI);
                        }
                    }
                }
                else if ((ScopeType == WorkflowRule.ScopeType.Catalog || ScopeType == WorkflowRule.ScopeType.Global) && SystemHasGlobalFields)
                {
                    DropDownList cbxEval = RenderDocTypeFieldEvaluationTypeDropDown(postBackData, UI, true, false);
                    GenerateRule(UI);
                    if (cbxEval.SelectedValue != DocTypeFieldEvaluationType.None.ToString())
                    {
                        RenderDocTypeFieldDropDown(postBackData, UI, true, true, false, false);
                        GenerateRule(UI);

                        if (cbxEval.SelectedValue == DocTypeFieldEvaluationType.Selected.ToString())
                        {
                            RenderDocTypeFieldValueSelector(postBackData, UI);
                            GenerateRule(UI);
                        }
                    }
                }
                // The label is the work-queue minimum-age resource; the signature-queue method
                // passes its own resource to the same selector.
                RenderAgeSelector(postBackData, UI, Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderWorkQueueAgeOptions_MinimumAge);
                GenerateRule(UI);
                RenderScheduleSelector(postBackData, UI, true);
            }
            protected void RenderSignatureQueueAgeOptions(NameValueCollection postBackData, Control UI)
            {
                // Renders the signature-queue-age options. The layout matches the work-queue-age
                // one, except that no user and group options come before the field filter.
                if (ScopeType == WorkflowRule.ScopeType.DocType && DocTypeHasDocTypeFields)
                {
                    DropDownList cbxEval = RenderDocTypeFieldEvaluationTypeDropDown(postBackData, UI, true, false);
                    GenerateRule(UI);
                    if (cbxEval.SelectedValue != DocTypeFieldEvaluationType.None.ToString())
                    {
                        RenderDocTypeFieldDropDown(postBackData, UI, true, false, false, false);
                        GenerateRule(UI);

                        if (cbxEval.SelectedValue == DocTypeFieldEvaluationType.Selected.ToString())
                        {
                            RenderDocTypeFieldValueSelector(postBackData, UI);
                            GenerateRule(UI);
                        }
                    }
                }
                else if ((ScopeType == WorkflowRule.ScopeType.Catalog || ScopeType == WorkflowRule.ScopeType.Global) && SystemHasGlobalFields)
                {
                    DropDownList cbxEval = RenderDocTypeFieldEvaluationTypeDropDown(postBackData, UI, true, false);
                    GenerateRule(UI);
                    if (cbxEval.SelectedValue != DocTypeFieldEvaluationType.None.ToString())
                    {
                        RenderDocTypeFieldDropDown(postBackData, UI, true, true, false, false);
                        GenerateRule(UI);

                        if (cbxEval.SelectedValue == DocTypeFieldEvaluationType.Selected.ToString())
                        {
                            RenderDocTypeFieldValueSelector(postBackData, UI);
                            GenerateRule(UI);
                        }
                    }
                }
                // The age and schedule selectors are rendered whatever the scope, so a trigger
                // without fields still gets them.
                RenderAgeSelector(postBackData, UI, Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderSignatureQueueAgeOptions_MinimumAge);
                GenerateRule(UI);
                RenderScheduleSelector(postBackData, UI, true);
            }
            protected void RenderPacketQueryOptions(NameValueCollection postBackData, Control UI)
            {
                // Renders the packet-query options: a packet template selector, field filtering
                // and the schedule.
                RenderPacketTemplateSelector(postBackData, UI, true);
                GenerateRule(UI);

                //Note that we always allow selection of defined fields on docs in packets (regardless of
                //the rule object type because there might be doc type fields on scan source docs or attachments)

                DropDownList cbx = RenderDocTypeFieldEvaluationTypeDropDown(postBackData, UI, true, true);
                // The field controls here do not depend on ScopeType, and the evaluation drop-down
                // is rendered with both flags true. Each rule comes before the next control rather
                // than after it, so exactly one rule comes before the schedule selector whichever
                // branches run.
                if (cbx.SelectedValue != DocTypeFieldEvaluationType.None.ToString())
                {
                    GenerateRule(UI);
                    // The last flag is true only in this packet call; every other
                    // RenderDocTypeFieldDropDown call in this file passes false for it.
                    RenderDocTypeFieldDropDown(postBackData, UI, true, false, false, true);
                    if (cbx.SelectedValue == DocTypeFieldEvaluationType.Selected.ToString())
                    {
                        GenerateRule(UI);
                        RenderDocTypeFieldValueSelector(postBackData, UI);
                    }
                }
                GenerateRule(UI);
                RenderScheduleSelector(postBackData, UI, true);
            }
                        
            protected void RenderSourceFormatFieldUserOptions(NameValueCollection postBackData, Control UI, bool isDocType, bool isCapture)
            {
                // The capture source choice comes first, followed by a rule and then the shared
                // format, field and user options.
                RenderCaptureSourceTypeDropDown(postBackData, UI); 
                GenerateRule(UI);
                RenderFormatFieldUserOptions(postBackData, UI, isDocType, isCapture);
            }

            protected void RenderFormatFieldUserOptions(NameValueCollection postBackData, Control UI, bool isDocType, bool isCapture)
            {
                // Renders the format, field and user options that capture-style triggers share.
                // The format drop-down decides whether the extensions text box follows it.
                DropDownList cbxFmt = RenderCaptureFormatTypeDropDown(postBackData, UI);
                GenerateRule(UI);
              
                CaptureFormatType captureFormat = (CaptureFormatType)Enum.Parse(typeof(CaptureFormatType), cbxFmt.SelectedValue);
                if (captureFormat == CaptureFormatType.Selected)
                {
                    RenderCaptureFormatTypeSelector(postBackData, UI);
                    GenerateRule(UI);
                }
                
                // The field filter follows the same scope rules as the other option methods. When
                // the scope has no fields, nothing is rendered for it and no message is shown.
                if (ScopeType == WorkflowRule.ScopeType.DocType && DocTypeHasDocTypeFields)                
                {
                    DropDownList cbxEval = RenderDocTypeFieldEvaluationTypeDropDown(postBackData, UI, true, false);
                    GenerateRule(UI);
                    if (cbxEval.SelectedValue != DocTypeFieldEvaluationType.None.ToString())
                    {
                        RenderDocTypeFieldDropDown(postBackData, UI, true, false, false, false);
                        GenerateRule(UI);

                        if (cbxEval.SelectedValue == DocTypeFieldEvaluationType.Selected.ToString())
                        {
                            RenderDocTypeFieldValueSelector(postBackData, UI);
                            GenerateRule(UI);
                        }
                    }
                }
                else if ((ScopeType == WorkflowRule.ScopeType.Catalog || ScopeType == WorkflowRule.ScopeType.Global) && SystemHasGlobalFields)
                {
                    DropDownList cbxEval = RenderDocTypeFieldEvaluationTypeDropDown(postBackData, UI, true, false);
                    GenerateRule(UI);
                    if (cbxEval.SelectedValue != DocTypeFieldEvaluationType.None.ToString())
                    {
                        RenderDocTypeFieldDropDown(postBackData, UI, true, true, false, false);
                        GenerateRule(UI);

                        if (cbxEval.SelectedValue == DocTypeFieldEvaluationType.Selected.ToString())
                        {
                            RenderDocTypeFieldValueSelector(postBackData, UI);
                            GenerateRule(UI);
                        }
                    }
                }
                // isCapture only changes the label passed to the user and group options: the
                // capturing-user resource text for captures, an empty string otherwise. No rule is
                // rendered after these options.
                if (isCapture)
                {
                    RenderUserAndGroupOptions(postBackData, UI, Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_CapturingUserEvaluation);
                }
                else
                {
                    RenderUserAndGroupOptions(postBackData, UI, "");
                }
            }

            protected void RenderWorkQueueArrivalOptions(NameValueCollection postBackData, Control UI, bool isDocType )
            {
                // Renders the queue-arrival options: user and group evaluation labelled with
                // WorkQueueAssignmentEvalString, then the field filter when the scope has fields.
                // Here the rules come before each following control, and the method adds no
                // schedule selector or trailing rule.
                RenderUserAndGroupOptions(postBackData, UI, TriggerType.WorkQueueAssignmentEvalString);                           
                // When neither scope branch applies, the user and group options are the only
                // controls this method renders.
                if (ScopeType == WorkflowRule.ScopeType.DocType              && DocTypeHasDocTypeFields)
                {
                    GenerateRule(UI);
                    DropDownList cbxEval = RenderDocTypeFieldEvaluationTypeDropDown(postBackData, UI, true, false);
                    if (cbxEval.SelectedValue != DocTypeFieldEvaluationType.None.ToString())
                    {
                        GenerateRule(UI);
                        RenderDocTypeFieldDropDown(postBackData, UI, true, false, false, false);
                        if (cbxEval.SelectedValue == DocTypeFieldEvaluationType.Selected.ToString())
                        {
                            GenerateRule(UI);
                            RenderDocTypeFieldValueSelector(postBackData, UI);
                        }
                    }
                }
                else if ((ScopeType == WorkflowRule.ScopeType.Catalog || ScopeType == WorkflowRule.ScopeType.Global) && SystemHasGlobalFields)
                {
                    GenerateRule(UI);
                    DropDownList cbxEval = RenderDocTypeFieldEvaluationTypeDropDown(postBackData, UI, true, false);
                    if (cbxEval.SelectedValue != DocTypeFieldEvaluationType.None.ToString())
                    {
                        GenerateRule(UI);
                        RenderDocTypeFieldDropDown(postBackData, UI, true, true, false, false);
                        if (cbxEval.SelectedValue == DocTypeFieldEvaluationType.Selected.ToString())
                        {
                            GenerateRule(UI);
                            RenderDocTypeFieldValueSelector(postBackData, UI);
                        }
                    }
                }                
            }
            protected void RenderQueueItemsOptions(NameValueCollection postBackData, Control UI, string controlId, string labelText )
            {
                // Renders the queue-item-count options: the field filter by scope first, then user
                // and group options with an empty label, then the total-items selector.
                if (ScopeType == WorkflowRule.ScopeType.DocType && DocTypeHasDocTypeFields)                
                {
                    DropDownList cbxEval = RenderDocTypeFieldEvaluationTypeDropDown(postBackData, UI, true, false);
                    GenerateRule(UI);
                    if (cbxEval.SelectedValue != DocTypeFieldEvaluationType.None.ToString())
                    {
                        RenderDocTypeFieldDropDown(postBackData, UI, true, false, false, false);
                        GenerateRule(UI);

                        if (cbxEval.SelectedValue == DocTypeFieldEvaluationType.Selected.ToString())
                        {
                            RenderDocTypeFieldValueSelector(postBackData, UI);
                            GenerateRule(UI);
                        }
                    }
                }
                else if ((ScopeType == WorkflowRule.ScopeType.Catalog || ScopeType == WorkflowRule.ScopeType.Global) && SystemHasGlobalFields)
                {
                    DropDownList cbxEval = RenderDocTypeFieldEvaluationTypeDropDown(postBackData, UI, true, false);
                    GenerateRule(UI);
                    if (cbxEval.SelectedValue != DocTypeFieldEvaluationType.None.ToString())
                    {
                        RenderDocTypeFieldDropDown(postBackData, UI, true, true, false, false);
                        GenerateRule(UI);

                        if (cbxEval.SelectedValue == DocTypeFieldEvaluationType.Selected.ToString())
                        {
                            RenderDocTypeFieldValueSelector(postBackData, UI);
                            GenerateRule(UI);
                        }
                    }
                }                                                                            
            
                // An empty label is passed here, as for the non-capture format options.
                RenderUserAndGroupOptions(postBackData, UI, "");
                GenerateRule(UI);
                // controlId and labelText are passed through unchanged, so the caller chooses the
                // ID and label of the total-items control. This layout has no schedule selector.
                RenderTotalItemsSelector(postBackData, UI, controlId, labelText);   
            }
            //==================================================================
            protected DropDownList RenderContentQueryTypeDropDown(NameValueCollection postBackData, Control UI)
            {
                // Builds the query-type drop-down and adds it after its label.
                // RenderContentQueryOptions reads the returned control.
                Label lbl = new Label();
                lbl.ID = "labelIdContentQueryType";
                lbl.CssClass = "labelMedium";
                // The label text is the localized resource followed by a non-breaking-space
                // entity. Label writes Text without HTML encoding, so the entity renders as a
                // space.
                lbl.Text = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_QueryColon + "&nbsp;";
                UI.Controls.Add(lbl);
                                   
                DropDownList cbx = new DropDownList();
                // This ID is the key later used to look up the posted value in postBackData, so it
                // must stay the same as the IdContentQueryType lookup below.
                cbx.ID = TriggerType.IdContentQueryType;
                cbx.CssClass = "dropDownNoMargin";
                // View state is off because the value is applied again from the stored property
                // and the posted data each time the controls are built.
                cbx.EnableViewState = false;
                // AutoPostBack makes a change of query type resubmit the form, so the dependent
                // controls are rebuilt for the new type.
                cbx.AutoPostBack = true;
                                                
                // A ContentQueryType member is offered only if the switch gives it a text. Members
                // the switch does not handle keep the empty string and are skipped.
                foreach ( ContentQueryType qType in Enum.GetValues( typeof( ContentQueryType ) ) )
                {
                    string queryText = "";
                    switch ( qType )
                    {           
                        case ContentQueryType.All :
                            queryText = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderContentQueryTypeDropDown_AllContent;
                            break;
                        case ContentQueryType.AllLimited :
                            queryText = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderContentQueryTypeDropDown_AllContentLimited;
                            break;
                        case ContentQueryType.FullText :
                            // Full text is listed only for document rules; for other object types
                            // its text stays empty and no item is added.
                            if ( ObjectType == WorkflowRule.ObjectType.Document)
                            {
                                queryText = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderContentQueryTypeDropDown_ByFullText;
                            }
                            break;
                        case ContentQueryType.FieldValue :
                            queryText = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderContentQueryTypeDropDown_ByFieldValue;
                            break;
                        case ContentQueryType.FieldValueLimited :
                            queryText = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderContentQueryTypeDropDown_ByFieldValueLimited;
                            break;
                    }
                    if ( !string.IsNullOrEmpty( queryText ) )
                    {
                        cbx.Items.Add( new ListItem( queryText, qType.ToString() ) );
                    }
                }
                                                
                // The stored ContentQuery is applied first and then replaced by the posted value
                // when the submitted form contained this control.
                cbx.SelectedValue = ContentQuery.ToString();
                if ( postBackData[IdContentQueryType] != null )
                {
                    cbx.SelectedValue = postBackData[IdContentQueryType];
                }
                UI.Controls.Add( cbx );
                
                return cbx;
            }
            //----------------------------------------------------------------------------
            protected void RenderContentQueryFullTextSelector(NameValueCollection postBackData, Control UI)
            {
                // Renders the label and text box for the full-text search string.
                Label lbl = new Label();
                lbl.ID = "labelIdContentQueryFullTextString";
                lbl.CssClass = "labelMedium";
                lbl.Text = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_FullTextQueryColon + "&nbsp;";
                UI.Controls.Add(lbl);

                TextBox txt = new TextBox();
                txt.ID = IdContentQueryFullTextString;
                txt.CssClass = "textBoxNoMargin";
                txt.EnableViewState = false;
                // The stored string is applied first. A posted value for the same ID replaces it
                // even when empty, because only a missing key gives null.
                txt.Text = ContentQueryFullTextString;
                if ( postBackData[IdContentQueryFullTextString] != null )
                {
                    txt.Text = postBackData[IdContentQueryFullTextString];
                }
                UI.Controls.Add( txt );               
            }
            //------------------------------------------------------------------
            protected void RenderContentQueryReturnTypeDropDown( NameValueCollection postBackData, Control UI )
            {
                // Renders the return-type drop-down, offering all matching or the newest matching
                // content. Unlike the query-type drop-down, it is not returned to the caller.
                Label lbl = new Label();
                lbl.ID = "labelIdContentQueryReturnType";
                lbl.CssClass = "labelMedium";
                lbl.Text = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_ReturnColon + "&nbsp;";
                UI.Controls.Add( lbl );
                
                DropDownList cbx = new DropDownList();
                cbx.ID = TriggerType.IdContentQueryReturnType;
                cbx.CssClass = "dropDownNoMargin";
                cbx.EnableViewState = false;
                cbx.AutoPostBack = true;
                
                // Only members that get a text in the switch are listed, the same filtering the
                // query-type list uses.
                foreach ( ContentQueryReturnType rType in Enum.GetValues( typeof( ContentQueryReturnType ) ) )
                {
                    string retText = "";
                    switch ( rType )
                    {           
                        case ContentQueryReturnType.All :
                            retText = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderContentQueryReturnTypeDropDown_AllMatchingContent;
                            break;
                        case ContentQueryReturnType.Newest :
                            retText = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderContentQueryReturnTypeDropDown_NewestMatchingContent;
                            break;
                    }
                    if ( !string.IsNullOrEmpty( retText ) )
                    {
                        cbx.Items.Add( new ListItem( retText, rType.ToString() ) );
                    }
                }
                
                // The stored return type is applied first, and a posted value replaces it.
                cbx.SelectedValue = ContentQueryReturn.ToString();
                if ( postBackData[IdContentQueryReturnType] != null )
                {
                    cbx.SelectedValue = postBackData[IdContentQueryReturnType];
                }
                UI.Controls.Add( cbx );
            }
            //------------------------------------------------------------------
            protected void RenderCaptureSourceTypeDropDown(NameValueCollection postBackData, Control UI)
            {
                // Renders the capture-source drop-down with one item for each CaptureSourceType
                // member that has a text. It does not set AutoPostBack, and none of the methods
                // here read its value.
                Label lbl = new Label();
                lbl.ID = "labelIdCaptureSourceType";
                lbl.CssClass = "labelMedium";
                lbl.Text = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_SourceEvaluationColon + "&nbsp;";
                UI.Controls.Add( lbl );
                                
                DropDownList cbx = new DropDownList();
                cbx.ID = TriggerType.IdCaptureSourceType;
                cbx.CssClass = "dropDownNoMargin";
                cbx.EnableViewState = false;
                
                // Each item's value is the member name, which matches how CaptureSource.ToString()
                // is applied as the selection below.
                foreach ( CaptureSourceType proxyType in Enum.GetValues( typeof( CaptureSourceType ) ) )
                {
                    string text = "";
                    switch ( proxyType )
                    {           
                        case CaptureSourceType.All :
                            text = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_AllSources;
                            break;
                        case CaptureSourceType.CaptureFormSubmission :
                            text = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_CaptureFormSubmission;
                            break;
                        case CaptureSourceType.CatalogScanner :
                            text = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_CatalogServiceFolderScan;
                            break;
                        case CaptureSourceType.DirectScan :
                            text = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_DirectScanUpload;
                            break;
                        case CaptureSourceType.DragAndDropUpload :
                            text = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_DragDropUpload;
                            break;
                        case CaptureSourceType.ElectronicUpload :
                            text = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_ElectronicUpload;
                            break;
                        case CaptureSourceType.CaptureJobNoDescriptor :
                            text = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_NoDescriptorCaptureJob;
                            break;
                        case CaptureSourceType.QCard :
                            text = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_QCardCaptureJob;
                            break;
                        case CaptureSourceType.CaptureJobXml :
                            text = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_XmlCaptureJob;
                            break;
                        case CaptureSourceType.Zonal :
                            text = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_ZonalCaptureJob;
                            break;
                        case CaptureSourceType.WebService :
                            text = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderCaptureSourceTypeDropDown_WebService;
                            break;
                    }
                    if ( !string.IsNullOrEmpty( text ) )
                    {
                        cbx.Items.Add( new ListItem( text, proxyType.ToString() ) );
                    }
                }
                
                // The stored capture source is applied first, and a posted value for the same ID
                // replaces it.
                cbx.SelectedValue = CaptureSource.ToString();
                if ( postBackData[IdCaptureSourceType] != null )
                {
                    cbx.SelectedValue = postBackData[IdCaptureSourceType];
                }
                UI.Controls.Add( cbx );
            }
            //----------------------------------------------------------------------------
            protected DropDownList RenderCaptureFormatTypeDropDown(NameValueCollection postBackData, Control UI)
            {
                // Renders the format drop-down and returns it, so callers can decide from its
                // value whether the extension list follows.
                Label lbl = new Label();
                lbl.ID = "labelIdCaptureFormatType";
                lbl.CssClass = "labelMedium";
                lbl.Text = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_FormatEvaluationColon + "&nbsp;";
                UI.Controls.Add( lbl );
                
                DropDownList cbx = new DropDownList();
                cbx.ID = TriggerType.IdCaptureFormatType;
                cbx.CssClass = "dropDownNoMargin";
                cbx.EnableViewState = false;
                cbx.AutoPostBack = true;
                
                // Each member other than Selected is listed under the all-formats text with the
                // value All, so the only item values are All and Selected.
                foreach ( CaptureFormatType formatType in Enum.GetValues( typeof( CaptureFormatType ) ) )
                {
                    if ( formatType == CaptureFormatType.Selected )
                    {
                        cbx.Items.Add( new ListItem( Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderCaptureFormatTypeDropDown_SelectedFormats, CaptureFormatType.Selected.ToString() ) );
                    }
                    else
                    {
                        cbx.Items.Add( new ListItem( Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderCaptureFormatTypeDropDown_AllFormats, CaptureFormatType.All.ToString() ) );
                    }
                }
                
                // The stored format is applied first and a posted value replaces it. Callers parse
                // this SelectedValue back with Enum.Parse.
                cbx.SelectedValue = CaptureFormat.ToString();
                if ( postBackData[IdCaptureFormatType] != null )
                {
                    cbx.SelectedValue = postBackData[IdCaptureFormatType];
                }
                UI.Controls.Add( cbx );
                
                return cbx;
            }
            //------------------------------------------------------------------
            protected void RenderCaptureFormatTypeSelector(NameValueCollection postBackData, Control UI)
            {
                // Renders the extension list: a label with a smaller one-per-line hint, a line
                // break, and a multi-line text box.
                Label lbl = new Label();
                lbl.ID = "labelIdCaptureFormats";
                lbl.CssClass = "labelMedium";
                // Label text is written without HTML encoding, so the br and span markup here
                // render as a line break and a smaller hint line.
                lbl.Text = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderCaptureFormatTypeSelector_FileExtensions + "<br /><span style=\"font-size:11px\">" + Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderCaptureFormatTypeSelector_OnePerLine + "</span>";
                UI.Controls.Add( lbl );
                GenerateBreak( UI );
                
                TextBox txt = new TextBox();
                txt.ID = TriggerType.IdCaptureFormats;
                txt.CssClass = "multiLine";
                txt.EnableViewState = false;
                // The box is multi-line with wrapping off, so each extension sits on its own line
                // as the hint asks.
                txt.TextMode = TextBoxMode.MultiLine;
                txt.Wrap = false;
                txt.Width = 60;
                txt.Height = 85;
                // The guard is needed because the removal of the trailing separator below would
                // fail on an empty builder: Remove(Length-2, 2) with Length 0 is out of range.
                if ( CaptureFormats.Count > 0 )
                {
                    // The capacity argument is the number of formats, not a character count; the
                    // builder grows as needed.
                    StringBuilder sbTxt = new StringBuilder( CaptureFormats.Count );
                    foreach ( string captureFormat in CaptureFormats )
                    {
                        // Each format is followed by CRLF; for example, ["pdf","tif"] gives
                        // "pdf\r\ntif\r\n".
                        sbTxt = sbTxt.Append( captureFormat ).Append( "\r\n" );
                    }
                    // Dropping the final two characters removes the last CRLF, so the example
                    // becomes "pdf\r\ntif".
                    sbTxt = sbTxt.Remove( sbTxt.Length-2, 2 );
                    // When the first format is an empty string the text begins with CRLF, and
                    // another CRLF is put in front of it; for example, ["","pdf"] becomes
                    // "\r\npdf" and then "\r\n\r\npdf".
                    if ( sbTxt.ToString().StartsWith( "\r\n" ) )
                    {
                        sbTxt.Insert( 0, "\r\n" );
                    }
                    
                    txt.Text = sbTxt.ToString();
                }
                // A posted text replaces the stored list completely, keeping whatever the user
                // typed, line breaks included.
                if ( postBackData[IdCaptureFormats] != null )
                {
                    txt.Text = postBackData[IdCaptureFormats];
                }
                UI.Controls.Add( txt );
            }     
            //==================================================================
        }
    }
}
