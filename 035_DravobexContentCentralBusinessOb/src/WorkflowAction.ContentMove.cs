/*
 * Moves a document, for documents in any scope. It differs from ContentCopy only by passing true
 * to CopyOrMoveDocument, so its UI, saving and summary come from the same shared destination
 * helpers.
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
		/// Moves the document into the destination folder, and into the destination doc type when
		/// one is set (see CopyOrMoveDocument).
		/// </summary>
		public class ContentMove : ActionType
		{
			public ContentMove(WorkflowAction action, bool setActionToThisType)
				: base(action, setActionToThisType)
			{
				this.ActionDescription = LocalizedResources.SR_WorkflowAction_ContentMove_ActionDescription;
				this.ObjectType = WorkflowRule.ObjectType.Document;
				this.ScopeType = WorkflowRule.ScopeType.Any;
			}

			public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
			{
				// Renders scope controls with false and then the destination controls, the same
				// order SaveUIDetails reads them in.
				RenderScopeDropDowns(UI, postBackData, false);
				RenderDestinationDetails(UI, postBackData);
			}

			public override void SaveUIDetails(Control UI)
			{
				SaveScopeFromUI(UI);
				SaveDestinationDetails(UI);
			}

			public override Dictionary<string, string> GetAbstractDetails()
			{
				return GetDestinationAbstractDetails();
			}

			public override void PerformAction(ref object objectToProcess, WorkflowRule.ObjectType objectType, WorkflowRuleTrigger callingRuleTrigger, Dictionary<string, string> parameters)
			{
				// true is the move setting of the shared helper; ContentCopy passes false for the
				// same call.
				CopyOrMoveDocument(objectToProcess, objectType, parameters, true);
			}
		}
	}
}
