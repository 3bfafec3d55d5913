/*
 * Sends an email for any object type and scope, packets included. All four members hand off to the
 * shared messaging helpers with MessageTemplate.MessageType.Email. The render, save and summary
 * helpers all receive the same true flag, so the page, the stored settings and the summary agree.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.UI;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class WorkflowAction : esWorkflowAction
	{
		/// <summary>
		/// Sends the action's message template as an email to the template's recipients, with the
		/// document attached as the action's attachment type says.
		/// </summary>
		public class EmailSend : ActionType
		{
			public EmailSend(WorkflowAction action, bool setActionToThisType)
				: base(action, setActionToThisType)
			{
				this.ActionDescription = LocalizedResources.SR_WorkflowAction_EmailSend_ActionDescription;
				this.ObjectType = WorkflowRule.ObjectType.Any;
				this.ScopeType = WorkflowRule.ScopeType.Any;
				this.AllowPacket = true;
			}

			public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
			{
				// Email is passed here so only email templates are offered. The true flag matches
				// the one given to SaveMessagingDetails and GetMessagingAbstractDetails.
				RenderMessagingDetails(UI, postBackData, MessageTemplate.MessageType.Email, true);
			}

			public override void SaveUIDetails(Control UI)
			{
				SaveMessagingDetails(UI, true);
			}

			public override Dictionary<string, string> GetAbstractDetails()
			{
				return GetMessagingAbstractDetails(true);
			}

			public override void PerformAction(ref object objectToProcess, WorkflowRule.ObjectType objectType, WorkflowRuleTrigger callingRuleTrigger, Dictionary<string, string> parameters)
			{
				// Passes the object, its type and the event parameters on unchanged. The Email
				// type matches the one used to list templates in RenderUIDetails.
				SendMessage(MessageTemplate.MessageType.Email, objectToProcess, objectType, parameters);
			}
		}
	}
}
