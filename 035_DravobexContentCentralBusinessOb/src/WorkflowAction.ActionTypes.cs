using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class WorkflowAction : esWorkflowAction
	{
		#region Action Type Settings

		/// <summary>
		/// One instance of every action type, each built with this action as owner. The entity's
		/// Type column holds the class name of one of them.
		/// </summary>
		public List<ActionType> Types = new List<ActionType>();

		/// <summary>
		/// The types an administrator may pick for a new action in the scope AddActionTypes was
		/// called for.
		/// </summary>
		public List<ActionType> TypesForUserAdditions = new List<ActionType>();

		/// <summary>
		/// The type named by the Type column, or null when no registered type has that name (an
		/// empty Type, or a type this build does not provide).
		/// </summary>
		public ActionType ActiveActionType
		{
			get
			{
				if (this.Types.Count == 0)
				{
					this.AddActionTypes(false);
				}

				return this.GetActionType(this.Type);
			}
		}

		/// <summary>
		/// Rebuilds both lists, so calling it again with the other scope replaces the earlier
		/// choice. In document type scope the types that hide themselves from that scope are left
		/// out of TypesForUserAdditions; Types always holds all of them.
		/// </summary>
		public void AddActionTypes(bool isDocType)
		{
			this.Types.Clear();
			this.TypesForUserAdditions.Clear();

			this.Types.Add(new ApprovalProcessStart(this, false));
			this.Types.Add(new ContentCopy(this, false));
			this.Types.Add(new ContentMove(this, false));
			this.Types.Add(new EmailSend(this, false));
			this.Types.Add(new ExternalApplicationRun(this, false));
			this.Types.Add(new FaxSend(this, false));
			this.Types.Add(new MessageSend(this, false));

			foreach (ActionType actionType in this.Types)
			{
				if (isDocType && actionType.HideFromDocTypeScope == true)
				{
					continue;
				}
				this.TypesForUserAdditions.Add(actionType);
			}
		}

		public static Predicate<ActionType> FindByNamePredicate(string typeName)
		{
			return delegate(ActionType actionType)
			{
				return actionType.Type == typeName;
			};
		}

		/// <summary>
		/// Returns the first type whose name matches exactly, or null.
		/// </summary>
		public ActionType GetActionType(string typeName)
		{
			if (this.Types.Count == 0)
			{
				this.AddActionTypes(false);
			}

			return this.Types.Find(WorkflowAction.FindByNamePredicate(typeName));
		}

		#endregion
	}
}
