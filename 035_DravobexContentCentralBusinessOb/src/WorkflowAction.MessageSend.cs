/*
 * Hooks internal messaging into the workflow action framework. The constructor allows the action
 * for any object type and scope and inside packets. The UI, save and summary methods hand off to
 * the shared messaging helpers with the flag false. PerformAction sends the template as an
 * Internal message. The fax action uses the same shape but passes Fax and true.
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
		/// Sends the action's message template as an internal Content Central message to the template's
		/// users, groups and administrators.
		/// </summary>
		public class MessageSend : ActionType
		{
			public MessageSend(WorkflowAction action, bool setActionToThisType)
				: base(action, setActionToThisType)
			{
				this.ActionDescription = LocalizedResources.SR_WorkflowAction_MessageSend_ActionDescription;
				this.ObjectType = WorkflowRule.ObjectType.Any;
				this.ScopeType = WorkflowRule.ScopeType.Any;
				this.AllowPacket = true;
			}

			public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
			{
				// The same false flag goes to SaveMessagingDetails and GetMessagingAbstractDetails
				// below, so changing it in only one place makes these three calls disagree.
				RenderMessagingDetails(UI, postBackData, MessageTemplate.MessageType.Internal, false);
			}

			public override void SaveUIDetails(Control UI)
			{
				SaveMessagingDetails(UI, false);
			}

			public override Dictionary<string, string> GetAbstractDetails()
			{
				return GetMessagingAbstractDetails(false);
			}

			public override void PerformAction(ref object objectToProcess, WorkflowRule.ObjectType objectType, WorkflowRuleTrigger callingRuleTrigger, Dictionary<string, string> parameters)
			{
				SendMessage(MessageTemplate.MessageType.Internal, objectToProcess, objectType, parameters);
			}
		}
	}
}
