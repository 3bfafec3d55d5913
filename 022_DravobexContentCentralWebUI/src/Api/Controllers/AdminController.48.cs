/*
 * Counts and resolves links between workflow rules and their triggers and actions for the admin
 * controller, using batched database queries. The two count helpers load link rows whose rule id,
 * or trigger or action id, is in a given set, then tally the rows per id.
 * ResolvePrimaryTriggerInfo runs two passes: it maps rule-trigger link ids to trigger ids, then
 * loads those triggers and joins the display info from BuildPrimaryTriggerInfo back onto the link
 * ids. Every query runs inside a callback passed to ForEachWorkflowIdBatch along with the id
 * strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.MicrosoftGraph;
using EntitySpaces.Interfaces;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers {
	public partial class AdminController : ReactApiController {
		/// <summary>
		/// Returns how many link rows reference each id; byWorkflowRule picks whether ids are
		/// matched against the rule column or the trigger column. Ids with no rows are absent from
		/// the result rather than zero, so ids {A, B} with A in three rows give {A: 3}.
		/// </summary>
		private Dictionary<Guid, int> CountWorkflowRuleTriggers(
			IEnumerable<Guid> ids,
			bool byWorkflowRule) {
			Dictionary<Guid, int> counts = new Dictionary<Guid, int>();
			// A null input is treated as empty, and duplicates are removed so each id appears once
			// in the IN lists.
			string[] idStrings = (ids ?? Enumerable.Empty<Guid>())
				.Distinct()
				.Select(id => id.ToString())
				.ToArray();
			// With no ids, no query is issued and an empty dictionary is returned.
			if (idStrings.Length == 0)
				return counts;
			ForEachWorkflowIdBatch(idStrings, batch => {
				WorkflowRuleTriggerCollection triggers = new WorkflowRuleTriggerCollection();
				if (byWorkflowRule) {
					// Only the key column is selected because it is the only field read below.
					triggers.Query.Select(triggers.Query.WorkflowRuleId);
					triggers.Query.Where(
						triggers.Query.WorkflowRuleId.In(batch));
				} else {
					triggers.Query.Select(triggers.Query.WorkflowTriggerId);
					triggers.Query.Where(
						triggers.Query.WorkflowTriggerId.In(batch));
				}
				triggers.Query.Load();
				foreach (WorkflowRuleTrigger trigger in triggers) {
					Guid? key = byWorkflowRule
						? trigger.WorkflowRuleId
						: trigger.WorkflowTriggerId;
					// Rows with a null key are not counted.
					if (!key.HasValue)
						continue;
					int currentCount;
					// Starts a new key at 1 or adds 1 to its running count.
					counts[key.Value] = counts.TryGetValue(key.Value, out currentCount)
						? currentCount + 1
						: 1;
				}
			});
			return counts;
		}
		/// <summary>
		/// Same counting as CountWorkflowRuleTriggers, over rule-action rows, with the action
		/// column in place of the trigger column.
		/// </summary>
		private Dictionary<Guid, int> CountWorkflowRuleActions(
			IEnumerable<Guid> ids,
			bool byWorkflowRule) {
			Dictionary<Guid, int> counts = new Dictionary<Guid, int>();
			string[] idStrings = (ids ?? Enumerable.Empty<Guid>())
				.Distinct()
				.Select(id => id.ToString())
				.ToArray();
			if (idStrings.Length == 0)
				return counts;
			ForEachWorkflowIdBatch(idStrings, batch => {
				WorkflowRuleActionCollection actions = new WorkflowRuleActionCollection();
				if (byWorkflowRule) {
					actions.Query.Select(actions.Query.WorkflowRuleId);
					actions.Query.Where(
						actions.Query.WorkflowRuleId.In(batch));
				} else {
					actions.Query.Select(actions.Query.WorkflowActionId);
					actions.Query.Where(
						actions.Query.WorkflowActionId.In(batch));
				}
				actions.Query.Load();
				foreach (WorkflowRuleAction action in actions) {
					Guid? key = byWorkflowRule
						? action.WorkflowRuleId
						: action.WorkflowActionId;
					if (!key.HasValue)
						continue;
					int currentCount;
					counts[key.Value] = counts.TryGetValue(key.Value, out currentCount)
						? currentCount + 1
						: 1;
				}
			});
			return counts;
		}
		/// <summary>
		/// The result is keyed by rule-trigger link id. Links whose row, trigger id or trigger row
		/// is not found are left out.
		/// </summary>
		private Dictionary<Guid, PrimaryTriggerInfo> ResolvePrimaryTriggerInfo(
			IEnumerable<Guid> primaryRuleTriggerIds) {
			Dictionary<Guid, PrimaryTriggerInfo> result =
				new Dictionary<Guid, PrimaryTriggerInfo>();
			string[] ruleTriggerIdStrings = (primaryRuleTriggerIds
					?? Enumerable.Empty<Guid>())
				.Distinct()
				.Select(id => id.ToString())
				.ToArray();
			if (ruleTriggerIdStrings.Length == 0)
				return result;

			// The first pass maps each link id to its trigger id. It also collects the distinct
			// trigger ids, so a trigger shared by several links is loaded only once.
			Dictionary<Guid, Guid> triggerIdByRuleTrigger =
				new Dictionary<Guid, Guid>();
			HashSet<Guid> distinctTriggerIds = new HashSet<Guid>();
			ForEachWorkflowIdBatch(ruleTriggerIdStrings, batch => {
				WorkflowRuleTriggerCollection ruleTriggers =
					new WorkflowRuleTriggerCollection();
				ruleTriggers.Query.Select(
					ruleTriggers.Query.Id,
					ruleTriggers.Query.WorkflowTriggerId);
				ruleTriggers.Query.Where(
					ruleTriggers.Query.Id.In(batch));
				ruleTriggers.Query.Load();
				foreach (WorkflowRuleTrigger ruleTrigger in ruleTriggers) {
					if (!ruleTrigger.Id.HasValue)
						continue;
					if (!ruleTrigger.WorkflowTriggerId.HasValue)
						continue;
					triggerIdByRuleTrigger[ruleTrigger.Id.Value] =
						ruleTrigger.WorkflowTriggerId.Value;
					distinctTriggerIds.Add(ruleTrigger.WorkflowTriggerId.Value);
				}
			});
			// If no link resolved to a trigger id, the second query is skipped.
			if (distinctTriggerIds.Count == 0)
				return result;

			Dictionary<Guid, PrimaryTriggerInfo> infoByTriggerId =
				new Dictionary<Guid, PrimaryTriggerInfo>();
			ForEachWorkflowIdBatch(
				distinctTriggerIds.Select(id => id.ToString()).ToArray(),
				batch => {
					WorkflowTriggerCollection triggers =
						new WorkflowTriggerCollection();
					// Full trigger rows are loaded here, with no Select, because
					// BuildPrimaryTriggerInfo reads more than the id.
					triggers.Query.Where(
						triggers.Query.Id.In(batch));
					triggers.Query.Load();
					foreach (WorkflowTrigger trigger in triggers) {
						if (!trigger.Id.HasValue)
							continue;
						infoByTriggerId[trigger.Id.Value] =
							BuildPrimaryTriggerInfo(trigger);
					}
				});

			// Links that point to the same trigger receive the same PrimaryTriggerInfo instance.
			foreach (KeyValuePair<Guid, Guid> pair in triggerIdByRuleTrigger) {
				PrimaryTriggerInfo info;
				if (infoByTriggerId.TryGetValue(pair.Value, out info))
					result[pair.Key] = info;
			}
			return result;
		}

		/// <summary>
		/// Any exception is swallowed, so the caller gets whatever fields were set before it was
		/// thrown.
		/// </summary>
		private static PrimaryTriggerInfo BuildPrimaryTriggerInfo(
			WorkflowTrigger trigger) {
			PrimaryTriggerInfo info = new PrimaryTriggerInfo();
			try {
				trigger.AddTriggerTypes();
				WorkflowTrigger.TriggerType docType = trigger.GetTriggerType(trigger.Type);
				// A null active type leaves the text after "::" empty, so the name reads, for
				// example, "Invoice::".
				if (docType != null)
					info.Name =
						docType.DocTypeDescription + "::" + trigger.ActiveTriggerType?.Description;
				WorkflowTrigger.TriggerType activeTriggerType = trigger.ActiveTriggerType;
				if (activeTriggerType != null) {
					Dictionary<string, string> details =
						activeTriggerType.GetAbstractDetails();
					string html;
					string tooltip;
					// The delegate lets the helper format details through the active trigger
					// type's own string method.
					BuildAbstractDetailsHtml(
						details,
						activeTriggerType.AbstractMaxLength,
						out html,
						out tooltip,
						d => activeTriggerType.GetAbstractDetailsString(d));
					info.DetailsHtml = html;
					info.DetailsTooltip = tooltip;
				} else {
					// Without an active trigger type, the details column shows an en dash entity.
					info.DetailsHtml = "&ndash;";
				}
			} catch {
			}
			return info;
		}
	}
}
