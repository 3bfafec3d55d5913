/*
 * Defines approval-process and content-age trigger types nested inside WorkflowTrigger. Each
 * constructor fixes the type's description, whether it fires from live events or on a schedule,
 * the kind of object it handles and its scope. The UI methods add configuration controls to a
 * Control and read posted values back. SaveUIDetails writes those settings into a new XmlDocument
 * that replaces Trigger.Xml, and GetAbstractDetails turns the saved settings into label/value
 * pairs. The evaluation methods compare live event parameters, fetch candidates for scheduled
 * runs, or recheck one object against DocumentCollection queries, all driven by the owning
 * Trigger's ids and the values read from its XML.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.BusinessObjects;

public partial class WorkflowTrigger : esWorkflowTrigger
{
  #region Trigger Types
  public partial class ApprovalProcessQuery : TriggerType
  {
    #region Sub Types
    public partial class Items : TriggerType
    {
      #region Evaluation Methods
      /// <summary>
      /// Passes when the item count that DocumentCollection reports for the configured process or
      /// process group reaches the stored threshold. objectToProcess and processDateTime are not
      /// used. Example: with a threshold of 10, a count of 9 fails and a count of 10 or more
      /// passes.
      /// </summary>
      public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
      {
        // process or process group required
        if (!Trigger.ApprovalProcessId.HasValue && !Trigger.ApprovalProcessGroupId.HasValue)
        {
          return false;
        }

        // A threshold missing from the saved XML means this check can never pass.
        int? totalItems = GetTotalItemsFromXml(IdApprovalProcessTotalItems);
        if (!totalItems.HasValue)
        {
          return false;
        }

        // Both ids are passed as nullable values, so one of the two may be null here.
        int itemCount = DocumentCollection.CheckApprovalProcessTotalItemsForSecondaryWorkflowTrigger(Trigger.ApprovalProcessId, Trigger.ApprovalProcessGroupId);
        if (itemCount < totalItems.Value)
        {
          return false;
        }

        // passed!
        return true;
      }

      public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
      {
        // no live trigger
        return [];
      }

      /// <summary>
      /// Returns the boxed integer 0, not null, when the trigger is not fully configured or the
      /// count is below the threshold. Otherwise it returns the count itself. The reset window
      /// comes from ScheduleResetInterval, turned into a date part, together with
      /// ScheduleResetMultiplier. rowStart and rowEnd are not used because the result is a single
      /// number, not a page of rows.
      /// </summary>
      public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
      {
        if ((!Trigger.ApprovalProcessId.HasValue && !Trigger.ApprovalProcessGroupId.HasValue) || !ScheduleResetInterval.HasValue || !ScheduleResetMultiplier.HasValue)
        {
          return 0;
        }

        int? totalItems = GetTotalItemsFromXml(IdApprovalProcessTotalItems);
        if (!totalItems.HasValue)
        {
          return 0;
        }

        int itemCount = DocumentCollection.GetApprovalProcessTotalItemsForWorkflow(Trigger.ApprovalProcessId, Trigger.ApprovalProcessGroupId, workflowRuleId, processDateTime,
                                                                                   GetDatePartFromAgeInterval(ScheduleResetInterval.Value), ScheduleResetMultiplier.Value);
        if (itemCount < totalItems.Value)
        {
          return 0;
        }

        return itemCount;
      }
      #endregion
    }

    /// <summary>
    /// Scheduled trigger for documents that have stayed on one approval-process stage longer than
    /// the configured age, scoped to a doc type.
    /// </summary>
    public class StageAge : TriggerType
    {
      #region Constructors
      public StageAge(WorkflowTrigger trigger, bool setTriggerToThisType)
        : base(trigger, setTriggerToThisType)
      {
        Description = LocalizedResources.SR_WorkflowTrigger_ApprovalProcessQuery_StageAge_Description;

        TriggerEventType = EventType.Scheduled;
        ObjectType = WorkflowRule.ObjectType.Document;
        ScopeType = WorkflowRule.ScopeType.DocType;
      }
      #endregion

      #region Overridden Methods
      #region UI Methods
      /// <summary>
      /// Catalog and doc type dropdowns appear only when the trigger is not already at doc-type
      /// level. The rest of the settings render only if RenderCatalogDropDown returned true. Stage,
      /// age and schedule controls appear only after a process is selected and
      /// Trigger.ApprovalProcessId holds a value, so they depend on the process selection coming
      /// first.
      /// </summary>
      public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
      {
        bool renderSubSettings = true;

        // catalog and doc type selection
        if (!isDocType)
        {
          Table tbl = GenerateTable();
          renderSubSettings = RenderCatalogDropDown(postBackData, tbl, true);
          RenderDocTypeDropDown(postBackData, tbl, true);

          // add table to page
          UI.Controls.Add(tbl);

          if (renderSubSettings)
          {
            GenerateRule(UI);
          }
        }

        if (renderSubSettings)
        {
          bool processSelected = RenderApprovalProcessSelector(postBackData, UI, false);
          if (processSelected)
          {
            GenerateRule(UI);

            if (Trigger.ApprovalProcessId.HasValue)
            {
              RenderApprovalProcessStageSelector(postBackData, UI);
              GenerateRule(UI);
              RenderAgeSelector(postBackData, UI, LocalizedResources.SR_WorkflowTrigger_Age);
              GenerateRule(UI);
              RenderScheduleSelector(postBackData, UI, true);
            }
          }
        }
      }

      /// <summary>
      /// The availability checks run before the XML is built. Only age and schedule options are
      /// added here, and the finished document replaces Trigger.Xml as a whole. This means the
      /// controls those helpers read must already be present in UI.
      /// </summary>
      public override void SaveUIDetails(Control UI)
      {
        CheckForAvailableCatalogsAndDocTypes();
        CheckForAvailableProcesses();

        XmlDocument xml = GenerateXml();
        SaveAgeToXml(xml, UI);
        SaveScheduleOptionsToXml(xml, UI);

        Trigger.Xml = xml.OuterXml;
      }

      /// <summary>
      /// Summary entries are added in a fixed order: process name, then stage, then age.
      /// </summary>
      public override Dictionary<string, string> GetAbstractDetails()
      {
        Dictionary<string, string> details = new();

        AddApprovalProcessNameToDetails(details);
        AddStageToDetails(details);
        AddAgeToDetails(details);

        return details;
      }
      #endregion

      #region Evaluation Methods
      public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
      {
        // no live trigger
        return false;
      }

      /// <summary>
      /// Needs the process, the stage member, the age multiplier and the age interval.
      /// objectToProcess must be a string that holds a document Guid. The check passes when
      /// DocumentCollection returns a non-zero result for that document on that stage, older than
      /// the age as of processDateTime.
      /// </summary>
      public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
      {
        if (!Trigger.ApprovalProcessId.HasValue || !Trigger.ApprovalProcessMemberId.HasValue || !AgeMultiplier.HasValue || !AgeInterval.HasValue)
        {
          return false;
        }

        Guid documentId;
        try
        {
          // A non-string object fails the cast and a malformed string fails the Guid parse. Both
          // throw, and the catch below turns either one into a failed check.
          documentId = new Guid((string)objectToProcess);
        }
        catch
        {
          return false;
        }

        if (DocumentCollection.CheckApprovalProcessStageAgeForSecondaryWorkflowTrigger(documentId, Trigger.ApprovalProcessId.Value, Trigger.ApprovalProcessMemberId.Value, processDateTime,
                                                                                       GetDatePartFromAgeInterval(AgeInterval.Value), AgeMultiplier.Value) == 0)
        {
          return false;
        }

        // passed!
        return true;
      }

      public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
      {
        // no live trigger
        return [];
      }

      /// <summary>
      /// Returns null when any required setting is missing. Otherwise it loads rows rowStart
      /// through rowEnd of the matching documents.
      /// </summary>
      public override object? GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
      {
        if (!Trigger.ApprovalProcessId.HasValue || !Trigger.ApprovalProcessMemberId.HasValue || !AgeMultiplier.HasValue || !AgeInterval.HasValue ||
            !ScheduleResetInterval.HasValue || !ScheduleResetMultiplier.HasValue)
        {
          return null;
        }

        // ages in minutes, honoring business hours
        int ageMinutes = GetMinutesInPastUsingBusinessHours(processDateTime, AgeMultiplier.Value, AgeInterval.Value);
        // The age and the reset window are both turned into business-hour minutes here. Both are
        // then passed with the "mi" date part, so the query compares minutes rather than the raw
        // intervals used by the count-based types.
        int resetMinutes = GetMinutesInPastUsingBusinessHours(processDateTime, ScheduleResetMultiplier.Value, ScheduleResetInterval.Value);

        DocumentCollection documents = new DocumentCollection();
        documents.LoadByApprovalProcessStageAgeForWorkflow(Trigger.ApprovalProcessId.Value, Trigger.ApprovalProcessMemberId.Value, workflowRuleId, processDateTime, rowStart, rowEnd,
                                                           "mi", ageMinutes, "mi", resetMinutes);
        return documents;
      }
      #endregion
      #endregion
    }

    /// <summary>
    /// Live trigger that fires when a document moves within an approval process or a process group,
    /// with an optional doc-type field filter.
    /// </summary>
    public class StageChange : TriggerType
    {
      #region Constructors
      public StageChange(WorkflowTrigger trigger, bool setTriggerToThisType)
        : base(trigger, setTriggerToThisType)
      {
        Description = LocalizedResources.SR_WorkflowTrigger_ApprovalProcessQuery_StageChange_Description;

        TriggerEventType = EventType.Live;
        ObjectType = WorkflowRule.ObjectType.Document;
        ScopeType = WorkflowRule.ScopeType.DocType;
      }
      #endregion

      #region Overridden Methods
      #region UI Methods
      /// <summary>
      /// The catalog and doc type section matches StageAge. After it, the group evaluation dropdown
      /// decides whether a single process selector or a process group selector is shown.
      /// </summary>
      public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
      {
        bool renderSubSettings = true;

        // catalog and doc type selection
        if (!isDocType)
        {
          Table tbl = GenerateTable();
          renderSubSettings = RenderCatalogDropDown(postBackData, tbl, true);
          RenderDocTypeDropDown(postBackData, tbl, true);

          // add table to page
          UI.Controls.Add(tbl);

          if (renderSubSettings)
          {
            GenerateRule(UI);
          }
        }

        if (renderSubSettings)
        {
          bool processSelected = false;

          DropDownList groupEvaluationList = RenderAPGroupEvaluationTypeDropDown(postBackData, UI);
          GenerateRule(UI);

          // Enum.Parse throws if the selected value is not an APGroupEvaluationType name. A value
          // that is neither Single nor Group leaves processSelected false, so nothing more is
          // rendered.
          APGroupEvaluationType groupEvaluation = (APGroupEvaluationType)Enum.Parse(typeof(APGroupEvaluationType), groupEvaluationList.SelectedValue);
          if (groupEvaluation == APGroupEvaluationType.Single)
          {
            processSelected = RenderApprovalProcessSelector(postBackData, UI, false);
          }
          else if (groupEvaluation == APGroupEvaluationType.Group)
          {
            processSelected = RenderApprovalProcessGroupSelector(postBackData, UI, false);
          }

          if (processSelected)
          {
            GenerateRule(UI);

            // Approve, Reject and RejectSource add a selector for which stage changed.
            // ArrivalToStage adds the plain stage selector. Every other movement type needs no
            // stage.
            DropDownList stageChangeList = RenderStageChangeTypeDropDown(postBackData, UI, groupEvaluation);
            if (stageChangeList.SelectedValue == StageChangeEvaluationType.Approve.ToString() ||
                stageChangeList.SelectedValue == StageChangeEvaluationType.Reject.ToString() ||
                stageChangeList.SelectedValue == StageChangeEvaluationType.RejectSource.ToString())
            {
              GenerateRule(UI);
              RenderApprovalProcessStageChangeSelector(postBackData, UI, (StageChangeEvaluationType)Enum.Parse(typeof(StageChangeEvaluationType), stageChangeList.SelectedValue));
            }
            else if (stageChangeList.SelectedValue == StageChangeEvaluationType.ArrivalToStage.ToString())
            {
              GenerateRule(UI);
              RenderApprovalProcessStageSelector(postBackData, UI);
            }

            GenerateRule(UI);

            // None hides the field settings. Selected also shows the value selector, and any other
            // choice shows only the field dropdown.
            DropDownList fieldEvaluationList = RenderDocTypeFieldEvaluationTypeDropDown(postBackData, UI, true, false);
            if (fieldEvaluationList.SelectedValue != DocTypeFieldEvaluationType.None.ToString())
            {
              GenerateRule(UI);
              RenderDocTypeFieldDropDown(postBackData, UI, true, false, false, false);

              if (fieldEvaluationList.SelectedValue == DocTypeFieldEvaluationType.Selected.ToString())
              {
                GenerateRule(UI);
                RenderDocTypeFieldValueSelector(postBackData, UI);
              }
            }
          }
        }
      }

      /// <summary>
      /// Unlike StageAge and StageItems, this does not call CheckForAvailableProcesses.
      /// </summary>
      public override void SaveUIDetails(Control UI)
      {
        CheckForAvailableCatalogsAndDocTypes();

        XmlDocument xml = GenerateXml();
        SaveAPGroupEvaluationTypeToXml(xml, UI);

        // The stage change type is written only when its dropdown is found in UI. Without it, the
        // saved XML has no stage change entry.
        DropDownList stageChangeList = UI.FindControl(IdApprovalProcessStageChangeType) as DropDownList;
        if (stageChangeList != null)
        {
          UpdateXml(xml, IdApprovalProcessStageChangeType, stageChangeList.SelectedValue, new Dictionary<string, string>());
        }

        SaveDocTypeFieldDetailsToXml(xml, UI, true);

        Trigger.Xml = xml.OuterXml;
      }

      /// <summary>
      /// The movement type is always listed. A stage line is added only for movement types that
      /// name a stage.
      /// </summary>
      public override Dictionary<string, string> GetAbstractDetails()
      {
        Dictionary<string, string> details = new();

        AddAPGroupEvaluationTypeToDetails(details);
        if (APGroupEvaluation == APGroupEvaluationType.Single)
        {
          AddApprovalProcessNameToDetails(details);
        }
        else if (APGroupEvaluation == APGroupEvaluationType.Group)
        {
          AddApprovalProcessGroupNameToDetails(details);
        }

        if (StageChangeType == StageChangeEvaluationType.Approve || StageChangeType == StageChangeEvaluationType.Reject ||
            StageChangeType == StageChangeEvaluationType.RejectSource || StageChangeType == StageChangeEvaluationType.ArrivalToStage)
        {
          details.Add(LocalizedResources.SR_WorkflowTrigger_Movement, StageChangeType.ToString());

          ApprovalProcessMemberCollection members = Trigger.UpToApprovalProcessByApprovalProcessId.ApprovalProcessMemberCollectionByApprovalProcessId;
          ApprovalProcessMember member = Trigger.UpToApprovalProcessMemberByApprovalProcessMemberId;

          string position = member.Position.Value.ToString();
          // The position is padded with zeros to the digit count of the member total. Example:
          // with 12 members, position 3 becomes "03: ".
          string stage = position.PadLeft(members.Count.ToString().Length, '0') + ": ";
          // The override name is used only when the process allows overrides and the member has a
          // non-empty override. Otherwise the member's own name is used.
          if (member.UpToApprovalProcessByApprovalProcessId.AllowMemberNameOverride.Value && !string.IsNullOrEmpty(member.MemberNameOverride))
          {
            stage += member.MemberNameOverride;
          }
          else
          {
            stage += member.MemberName;
          }

          if (member.TypeEnum == ApprovalProcessMember.MemberType.Group)
          {
            stage = stage + " " + LocalizedResources.SR_WorkflowTrigger_GroupParens;
          }

          details.Add(LocalizedResources.SR_WorkflowTrigger_Stage, stage);
        }
        else
        {
          details.Add(LocalizedResources.SR_WorkflowTrigger_Movement, StageChangeType.ToString());
        }

        AddDocTypeFieldDetailsToDetails(details);

        return details;
      }
      #endregion

      #region Evaluation Methods
      /// <summary>
      /// Matches a live event, described by its parameters, against the trigger in order: movement
      /// type, then process or group, then stage, then doc-type field. The first mismatch returns
      /// false. A missing or unparsable ApprovalProcessStageChangeType fails at once.
      /// </summary>
      public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
      {
        if (!parameters.ContainsKey("ApprovalProcessStageChangeType"))
        {
          return false;
        }

        StageChangeEvaluationType triggerChangeType = StageChangeType;
        StageChangeEvaluationType eventChangeType;
        try
        {
          eventChangeType = (StageChangeEvaluationType)Enum.Parse(typeof(StageChangeEvaluationType), parameters["ApprovalProcessStageChangeType"]);
        }
        catch
        {
          return false;
        }

        // ArrivalToStage accepts any event type except the two completion types. The matching
        // stage is then enforced by the member check further down.
        if (triggerChangeType == StageChangeEvaluationType.ArrivalToStage)
        {
          // completions are no arrivals
          if (eventChangeType == StageChangeEvaluationType.Completions || eventChangeType == StageChangeEvaluationType.RejectionCompletions)
          {
            return false;
          }
        }
        else
        {
          // widen the event's change type until it matches the trigger's
          while (eventChangeType != triggerChangeType)
          {
            // Each step maps the event type to a broader category. Approve goes to
            // AllApprovalsExceptFinal, then AllApprovals, then All. Reject goes to RejectSource,
            // then AllRejectionsExceptFirst, then AllRejections, then All. Completions maps to
            // AllApprovals, RejectionCompletions to AllRejections, and NewArrivals and
            // AdminRemoval to All. All has no case, so every chain ends in default and false.
            // Example: trigger AllRejections with event Reject matches after three steps, while
            // trigger Approve with event Completions fails.
            switch (eventChangeType)
            {
              case StageChangeEvaluationType.Approve:
                eventChangeType = StageChangeEvaluationType.AllApprovalsExceptFinal;
                break;
              case StageChangeEvaluationType.Reject:
                eventChangeType = StageChangeEvaluationType.RejectSource;
                break;
              case StageChangeEvaluationType.RejectSource:
                eventChangeType = StageChangeEvaluationType.AllRejectionsExceptFirst;
                break;
              case StageChangeEvaluationType.AllApprovals:
                eventChangeType = StageChangeEvaluationType.All;
                break;
              case StageChangeEvaluationType.AllApprovalsExceptFinal:
                eventChangeType = StageChangeEvaluationType.AllApprovals;
                break;
              case StageChangeEvaluationType.AllRejections:
                eventChangeType = StageChangeEvaluationType.All;
                break;
              case StageChangeEvaluationType.AllRejectionsExceptFirst:
                eventChangeType = StageChangeEvaluationType.AllRejections;
                break;
              case StageChangeEvaluationType.NewArrivals:
                eventChangeType = StageChangeEvaluationType.All;
                break;
              case StageChangeEvaluationType.Completions:
                eventChangeType = StageChangeEvaluationType.AllApprovals;
                break;
              case StageChangeEvaluationType.RejectionCompletions:
                eventChangeType = StageChangeEvaluationType.AllRejections;
                break;
              case StageChangeEvaluationType.AdminRemoval:
                eventChangeType = StageChangeEvaluationType.All;
                break;
              default:
                return false;
            }
          }
        }

        // process or process group
        if (APGroupEvaluation == APGroupEvaluationType.Single)
        {
          // Single: the event's ApprovalProcessId must parse and equal the configured process. An
          // evaluation type that is neither Single nor Group skips the process check entirely.
          if (!parameters.ContainsKey("ApprovalProcessId"))
          {
            return false;
          }

          Guid approvalProcessId;
          try
          {
            approvalProcessId = new Guid(parameters["ApprovalProcessId"]);
          }
          catch
          {
            return false;
          }

          if (!Trigger.ApprovalProcessId.HasValue)
          {
            return false;
          }

          if (approvalProcessId != Trigger.ApprovalProcessId.Value)
          {
            return false;
          }
        }
        else if (APGroupEvaluation == APGroupEvaluationType.Group)
        {
          if (!parameters.ContainsKey("ApprovalProcessId"))
          {
            return false;
          }

          Guid approvalProcessId;
          try
          {
            approvalProcessId = new Guid(parameters["ApprovalProcessId"]);
          }
          catch
          {
            return false;
          }

          if (!Trigger.ApprovalProcessGroupId.HasValue)
          {
            return false;
          }

          // Group: the event's process must belong to the configured group, which is proven by
          // loading its group member row. If the load fails, the check fails.
          ApprovalProcessGroupMember groupMember = new ApprovalProcessGroupMember();
          if (!groupMember.LoadByApprovalProcessAndApprovalProcessGroup(approvalProcessId, Trigger.ApprovalProcessGroupId.Value))
          {
            return false;
          }
        }

        // stage
        if (triggerChangeType == StageChangeEvaluationType.Approve || triggerChangeType == StageChangeEvaluationType.Reject || triggerChangeType == StageChangeEvaluationType.ArrivalToStage)
        {
          if (!parameters.ContainsKey("ApprovalProcessMemberId"))
          {
            return false;
          }

          Guid memberId;
          try
          {
            memberId = new Guid(parameters["ApprovalProcessMemberId"]);
          }
          catch
          {
            return false;
          }

          if (!Trigger.ApprovalProcessMemberId.HasValue)
          {
            return false;
          }

          if (memberId != Trigger.ApprovalProcessMemberId.Value)
          {
            return false;
          }
        }
        else if (triggerChangeType == StageChangeEvaluationType.RejectSource)
        {
          if (!parameters.ContainsKey("ApprovalProcessSourceMemberId"))
          {
            return false;
          }

          Guid sourceMemberId;
          try
          {
            sourceMemberId = new Guid(parameters["ApprovalProcessSourceMemberId"]);
          }
          catch
          {
            return false;
          }

          if (!Trigger.ApprovalProcessMemberId.HasValue)
          {
            return false;
          }

          if (sourceMemberId != Trigger.ApprovalProcessMemberId.Value)
          {
            return false;
          }
        }

        // The doc-type field filter runs last, after every cheaper parameter comparison has
        // passed.
        if (!DocTypeFieldPasses(objectToProcess, parameters))
        {
          return false;
        }

        // passed!
        return true;
      }

      /// <summary>
      /// There is no secondary recheck for this live-only type, so it always returns false.
      /// </summary>
      public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
      {
        return false;
      }

      public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
      {
        return [];
      }

      public override object? GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
      {
        // no scheduled trigger
        return null;
      }
      #endregion
      #endregion
    }

    /// <summary>
    /// Scheduled trigger whose object is an integer: the number of documents currently on one stage
    /// of a process.
    /// </summary>
    public class StageItems : TriggerType
    {
      #region Constructors
      public StageItems(WorkflowTrigger trigger, bool setTriggerToThisType)
        : base(trigger, setTriggerToThisType)
      {
        Description = LocalizedResources.SR_WorkflowTrigger_ApprovalProcessQuery_StageItems_Description;

        TriggerEventType = EventType.Scheduled;
        ObjectType = WorkflowRule.ObjectType.Integer;
        ScopeType = WorkflowRule.ScopeType.DocType;
      }
      #endregion

      #region Overridden Methods
      #region UI Methods
      /// <summary>
      /// Same layout as StageAge, except a minimum-item selector takes the place of the age
      /// selector.
      /// </summary>
      public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
      {
        bool renderSubSettings = true;

        // catalog and doc type selection
        if (!isDocType)
        {
          Table tbl = GenerateTable();
          renderSubSettings = RenderCatalogDropDown(postBackData, tbl, true);
          RenderDocTypeDropDown(postBackData, tbl, true);

          // add table to page
          UI.Controls.Add(tbl);

          if (renderSubSettings)
          {
            GenerateRule(UI);
          }
        }

        if (renderSubSettings)
        {
          bool processSelected = RenderApprovalProcessSelector(postBackData, UI, false);
          if (processSelected)
          {
            GenerateRule(UI);
            RenderApprovalProcessStageSelector(postBackData, UI);
            GenerateRule(UI);
            // The threshold is stored under IdApprovalProcessStageTotalItems, which is a separate
            // key from the process-wide IdApprovalProcessTotalItems used by Items.
            RenderTotalItemsSelector(postBackData, UI, IdApprovalProcessStageTotalItems, LocalizedResources.SR_WorkflowTrigger_MinimumItemsOnStage);
            GenerateRule(UI);
            RenderScheduleSelector(postBackData, UI, true);
          }
        }
      }

      /// <summary>
      /// The threshold is saved under the same key that the render step used, so later reads in
      /// GetAbstractDetails and the evaluation methods can find it.
      /// </summary>
      public override void SaveUIDetails(Control UI)
      {
        CheckForAvailableCatalogsAndDocTypes();
        CheckForAvailableProcesses();

        XmlDocument xml = GenerateXml();
        SaveTotalItemsToXml(xml, UI, IdApprovalProcessStageTotalItems);
        SaveScheduleOptionsToXml(xml, UI);

        Trigger.Xml = xml.OuterXml;
      }

      /// <summary>
      /// The minimum-items entry is added only when a threshold could be read from the XML.
      /// </summary>
      public override Dictionary<string, string> GetAbstractDetails()
      {
        Dictionary<string, string> details = new();

        AddApprovalProcessNameToDetails(details);
        AddStageToDetails(details);

        int? totalItems = GetTotalItemsFromXml(IdApprovalProcessStageTotalItems);
        if (totalItems.HasValue)
        {
          details.Add(LocalizedResources.SR_WorkflowTrigger_MinimumItems, totalItems.Value.ToString());
        }

        return details;
      }
      #endregion

      #region Evaluation Methods
      public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
      {
        // no live trigger
        return false;
      }

      /// <summary>
      /// Passes when the stage's current item count is at least the threshold. objectToProcess and
      /// processDateTime are not used.
      /// </summary>
      public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
      {
        if (!Trigger.ApprovalProcessId.HasValue || !Trigger.ApprovalProcessMemberId.HasValue)
        {
          return false;
        }

        int? totalItems = GetTotalItemsFromXml(IdApprovalProcessStageTotalItems);
        if (!totalItems.HasValue)
        {
          return false;
        }

        int itemCount = DocumentCollection.CheckApprovalProcessStageTotalItemsForSecondaryWorkflowTrigger(Trigger.ApprovalProcessId.Value, Trigger.ApprovalProcessMemberId.Value);
        if (itemCount < totalItems.Value)
        {
          return false;
        }

        // passed!
        return true;
      }

      public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
      {
        // no live trigger
        return [];
      }

      /// <summary>
      /// Returns 0 when the trigger is not configured or the count is below the threshold.
      /// Otherwise it returns the count of items on the stage inside the reset window defined by
      /// the schedule interval and multiplier.
      /// </summary>
      public override object GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
      {
        if (!Trigger.ApprovalProcessId.HasValue || !Trigger.ApprovalProcessMemberId.HasValue || !ScheduleResetInterval.HasValue || !ScheduleResetMultiplier.HasValue)
        {
          return 0;
        }

        int? totalItems = GetTotalItemsFromXml(IdApprovalProcessStageTotalItems);
        if (!totalItems.HasValue)
        {
          return 0;
        }

        int itemCount = DocumentCollection.GetApprovalProcessStageTotalItemsForWorkflow(Trigger.ApprovalProcessId.Value, Trigger.ApprovalProcessMemberId.Value, workflowRuleId, processDateTime,
                                                                                        GetDatePartFromAgeInterval(ScheduleResetInterval.Value), ScheduleResetMultiplier.Value);
        if (itemCount < totalItems.Value)
        {
          return 0;
        }

        return itemCount;
      }
      #endregion
      #endregion
    }
    #endregion
  }

  public partial class ContentAge : TriggerType
  {
    #region Constructors
    /// <summary>
    /// Parent type for content age. It holds three subtypes, each built with setTriggerToThisType
    /// false, and all three share this type's save, summary and evaluation logic.
    /// </summary>
    public ContentAge(WorkflowTrigger trigger, bool setTriggerToThisType)
      : base(trigger, setTriggerToThisType)
    {
      Description = LocalizedResources.SR_WorkflowTrigger_ContentAge_Description;

      // sub types
      SubTypes = [];
      SubTypes.Add(new Catalog(Trigger, false));
      SubTypes.Add(new DocType(Trigger, false));
      SubTypes.Add(new Global(Trigger, false));
    }
    #endregion

    #region Overridden Methods
    #region UI Methods
    /// <summary>
    /// Configuration controls are rendered by the subtypes. This parent type renders nothing
    /// itself.
    /// </summary>
    public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
    {
      // no UI here
    }

    /// <summary>
    /// The content-age type is saved only when the active trigger type handles Documents, so
    /// post-scan document rules store only field, age and schedule settings.
    /// </summary>
    public override void SaveUIDetails(Control UI)
    {
      CheckForAvailableCatalogsAndDocTypes();

      XmlDocument xml = GenerateXml();
      SaveDocTypeFieldDetailsToXml(xml, UI, true);

      // fields for content only
      if (Trigger.ActiveTriggerType.ObjectType == WorkflowRule.ObjectType.Document)
      {
        SaveContentAgeTypeToXml(xml, UI);
      }

      SaveAgeToXml(xml, UI);
      SaveScheduleOptionsToXml(xml, UI);

      Trigger.Xml = xml.OuterXml;
    }

    /// <summary>
    /// Mirrors SaveUIDetails: the content-age type entry is listed only for Document rules,
    /// followed by age and field details.
    /// </summary>
    public override Dictionary<string, string> GetAbstractDetails()
    {
      Dictionary<string, string> details = new();

      // fields for content only
      if (Trigger.ActiveTriggerType.ObjectType == WorkflowRule.ObjectType.Document)
      {
        AddContentAgeTypeToDetails(details);
      }

      AddAgeToDetails(details);
      AddDocTypeFieldDetailsToDetails(details);

      return details;
    }
    #endregion

    #region Evaluation Methods
    public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
    {
      // no live trigger
      return false;
    }

    /// <summary>
    /// Age settings are required. checkCatDocType is true for Catalog or Global scope and is passed
    /// to the age query. Document rules also pass ContentAgeTypeEnum, while post-scan rules do not.
    /// Any other object type fails.
    /// </summary>
    public override bool SecondaryTriggerPasses(object objectToProcess, DateTime processDateTime)
    {
      // age settings
      if (!AgeMultiplier.HasValue || !AgeInterval.HasValue)
      {
        return false;
      }

      bool checkCatDocType = (Trigger.ActiveTriggerType.ScopeType == WorkflowRule.ScopeType.Catalog || Trigger.ActiveTriggerType.ScopeType == WorkflowRule.ScopeType.Global);

      switch (Trigger.ActiveTriggerType.ObjectType)
      {
        // content rule
        case WorkflowRule.ObjectType.Document:

          Guid lastActionDocumentId;
          try
          {
            // A non-string object or a malformed Guid throws here, and the catch turns that into a
            // failed check.
            lastActionDocumentId = new Guid((string)objectToProcess);
          }
          catch
          {
            return false;
          }

          int documentCount;
          documentCount = DocumentCollection.CheckAgeForSecondaryWorkflowTrigger(lastActionDocumentId, ContentAgeTypeEnum, DocTypeFieldEvaluation, Trigger.DocTypeFieldId,
                                                                                 checkCatDocType, DocTypeFieldValueType, DocTypeFieldValuesAsList, processDateTime,
                                                                                 GetDatePartFromAgeInterval(AgeInterval.Value), AgeMultiplier.Value);
          // A zero count means the document does not currently meet the age and field conditions.
          if (documentCount == 0)
          {
            return false;
          }

          break;

        // PSD rule 
        case WorkflowRule.ObjectType.PostScanDocument:

          Guid postscanDocumentId;
          try
          {
            postscanDocumentId = new Guid((string)objectToProcess);
          }
          catch
          {
            return false;
          }

          int psDocumentCount;
          psDocumentCount = PostScanDocumentCollection.CheckAgeForSecondaryWorkflowTrigger(postscanDocumentId, DocTypeFieldEvaluation, Trigger.DocTypeFieldId, checkCatDocType,
                                                                                           DocTypeFieldValueType, DocTypeFieldValuesAsList, processDateTime,
                                                                                           GetDatePartFromAgeInterval(AgeInterval.Value), AgeMultiplier.Value);
          // A zero count means the post-scan document does not meet the age and field conditions.
          if (psDocumentCount == 0)
          {
            return false;
          }

          break;

        // no other valid object types
        default:
          return false;
      }

      // passed!
      return true;
    }

    public override List<TriggerType> GetAdditionalTriggerTypesForLiveEvent()
    {
      // no live trigger
      return [];
    }

    /// <summary>
    /// Returns null, so this type supplies no objects for scheduled runs.
    /// </summary>
    public override object? GetObjectForScheduledEvent(Guid workflowRuleId, int rowStart, int rowEnd, DateTime processDateTime)
    {
      // no scheduled trigger
      return null;
    }
    #endregion
    #endregion


    #region Sub Types
    public partial class Catalog : TriggerType
    {
      #region Constructors
      /// <summary>
      /// Content-age subtype scoped to a whole catalog. It is shown only at the global admin level.
      /// </summary>
      public Catalog(WorkflowTrigger trigger, bool setTriggerToThisType)
        : base(trigger, setTriggerToThisType)
      {
        Description = LocalizedResources.SR_WorkflowTrigger_ContentAge_Catalog_Description;

        // apply ONLY at global admin level
        DisplayInGlobalAdminScopeOnly = true;

        TriggerEventType = EventType.Scheduled;
        ObjectType = WorkflowRule.ObjectType.Document;
        ScopeType = WorkflowRule.ScopeType.Catalog;
      }
      #endregion

      #region Overridden Methods
      #region UI Methods
      /// <summary>
      /// Only a catalog dropdown is rendered, with no doc type dropdown. The age options follow
      /// only when RenderCatalogDropDown returns true.
      /// </summary>
      public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
      {
        Table tbl = GenerateTable();
        bool renderSubSettings;

        // render catalog selection
        renderSubSettings = RenderCatalogDropDown(postBackData, tbl, false);

        // add table to page
        UI.Controls.Add(tbl);

        if (renderSubSettings)
        {
          GenerateRule(UI);

          RenderContentAgeOptions(postBackData, UI);
        }
      }

      /// <summary>
      /// DocTypeId is cleared before the save is handed to the trigger type returned for Type, so
      /// the stored trigger names a catalog but no doc type.
      /// </summary>
      public override void SaveUIDetails(Control UI)
      {
        Trigger.DocTypeId = null;
        Trigger.GetTriggerType(Type).SaveUIDetails(UI);
      }

      /// <summary>
      /// The summary is built by the same trigger type that the save step delegates to.
      /// </summary>
      public override Dictionary<string, string> GetAbstractDetails()
      {
        return Trigger.GetTriggerType(Type).GetAbstractDetails();
      }
      #endregion

      #region Evaluation Methods
      /// <summary>
      /// Returns false, so this catalog subtype never matches a live event.
      /// </summary>
      public override bool LiveEventObjectPasses(object objectToProcess, Dictionary<string, string> parameters)
      {
        // no live trigger
        return false;
      }
      #endregion
      #endregion
    }
    #endregion
  }
  #endregion
}
