/*
 * Runs a configured external program, either as a workflow action or from a custom menu.
 * PerformAction loads the application chosen in the action, builds its command line with
 * GetArgumentsWithVariablesExpanded and starts the process. TryQueueCustomMenuApplication first
 * checks that the arguments can be filled for the item, then runs the same PerformAction on a
 * thread-pool thread. RenderUIDetails and SaveUIDetails keep the choice in ExternalApplicationId.
 * LoadApplication turns that id into a record and returns null when the id is unset or does not
 * load.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class WorkflowAction : esWorkflowAction
	{
		/// <summary>
		/// Starts the action's external application (ExternalApplicationId) with its arguments,
		/// after the $ variables in them (ExternalApplication.*VarForArguments) are replaced by the
		/// values of the document, coding queue item or packet being processed. The application is
		/// started and not waited for.
		/// </summary>
		public class ExternalApplicationRun : ActionType
		{
			/// <summary>
			/// Accepts any object type and scope, packets included, because the argument variables
			/// are filled for documents, post-scan documents and packets.
			/// </summary>
			public ExternalApplicationRun(WorkflowAction action, bool setActionToThisType)
				: base(action, setActionToThisType)
			{
				this.ActionDescription = LocalizedResources.SR_WorkflowAction_ExternalApplicationRun_ActionDescription;
				this.ObjectType = WorkflowRule.ObjectType.Any;
				this.ScopeType = WorkflowRule.ScopeType.Any;
				this.AllowPacket = true;
			}

			/// <summary>
			/// The applications offered are the global ones plus those of the action's catalog or
			/// doc type.
			/// </summary>
			public override void RenderUIDetails(Control UI, bool isDocType, NameValueCollection postBackData)
			{
				RenderScopeDropDowns(UI, postBackData, false);

				List<ListItem> applicationItems = new List<ListItem>();
				// Two lists are loaded. The global list is always loaded; the scope list is loaded
				// only when the action has a doc type or a catalog. Global entries are listed
				// first.
				ExternalApplicationCollection globalApplications = new ExternalApplicationCollection();
				ExternalApplicationCollection scopeApplications = new ExternalApplicationCollection();
				globalApplications.LoadGlobal();
				// The doc type takes priority: an action with both a doc type id and a catalog id
				// lists only the doc type's applications.
				if (Action.DocTypeId.HasValue)
				{
					scopeApplications.LoadByDocType(Action.DocTypeId.Value);
				}
				else if (Action.CatalogId.HasValue)
				{
					scopeApplications.LoadByCatalog(Action.CatalogId.Value);
				}
				foreach (ExternalApplicationCollection applications in new ExternalApplicationCollection[] { globalApplications, scopeApplications })
				{
					foreach (ExternalApplication application in applications)
					{
						// Ids go in "N" format, which SaveUIDetails passes to ParseGuid.
						applicationItems.Add(new ListItem(application.Name, application.Id.Value.ToString("N")));
					}
				}

				// With no applications, a message replaces the drop-down. A later save then finds
				// no list and throws in SaveUIDetails.
				if (applicationItems.Count == 0)
				{
					RenderNoDetailsMessage(UI, LocalizedResources.SR_WorkflowAction_NoAvailableExternalApplications);
					return;
				}
				RenderDropDown(UI, postBackData, IdExternalApplication, LocalizedResources.SR_WorkflowAction_Application,
					applicationItems, GuidToValue(Action.ExternalApplicationId), false);
			}

			public override void SaveUIDetails(Control UI)
			{
				SaveScopeFromUI(UI);

				DropDownList cbxApplication = UI.FindControl(IdExternalApplication) as DropDownList;
				// A missing list or an unparsable id gives null, which throws next, so this page
				// cannot save the action without an application.
				Guid? applicationId = cbxApplication == null ? null : ParseGuid(cbxApplication.SelectedValue);
				if (!applicationId.HasValue)
				{
					throw new Exception(LocalizedResources.SR_WorkflowAction_NoAvailableExternalApplications);
				}
				Action.ExternalApplicationId = applicationId;
			}

			public override Dictionary<string, string> GetAbstractDetails()
			{
				Dictionary<string, string> details = new Dictionary<string, string>();
				// An unset or unloadable application gives an empty summary.
				ExternalApplication application = LoadApplication();
				if (application != null)
				{
					details.Add(LocalizedResources.SR_WorkflowAction_Application, application.Name);
				}
				return details;
			}

			public override void PerformAction(ref object objectToProcess, WorkflowRule.ObjectType objectType, WorkflowRuleTrigger callingRuleTrigger, Dictionary<string, string> parameters)
			{
				// Null parameters become empty because the argument builder calls TryGetValue on
				// them.
				parameters = parameters ?? new Dictionary<string, string>();

				ExternalApplication application = LoadApplication();
				// Logged as an error and returned from without throwing, so the rule that called
				// it continues.
				if (application == null)
				{
					LogHelper.Log(string.Format("Workflow - {0}: action {1} has no external application; nothing was run",
						ActionDescription, Action.Id), TraceEventType.Error, "Workflow");
					return;
				}

				// The command line is built on each run, so variable values reflect the object as
				// it is now.
				ProcessStartInfo startInfo = new ProcessStartInfo(application.Path,
					GetArgumentsWithVariablesExpanded(application, objectToProcess, objectType, parameters));
				// With UseShellExecute false, the executable at application.Path is started
				// directly rather than through the shell.
				startInfo.UseShellExecute = false;
				// The working directory becomes the program's folder; for example,
				// C:\Tools\conv.exe runs in C:\Tools. A bare file name gives an empty folder and
				// keeps the default directory.
				string applicationFolder = Path.GetDirectoryName(application.Path);
				if (!string.IsNullOrEmpty(applicationFolder))
				{
					startInfo.WorkingDirectory = applicationFolder;
				}

				// The Process object is disposed at once. This releases only the handle; the
				// started program keeps running.
				using (Process process = Process.Start(startInfo))
				{
					LogHelper.Log(string.Format("Workflow - {0}: started '{1}' {2}", ActionDescription, application.Path, startInfo.Arguments),
						TraceEventType.Verbose, "Workflow");
				}
			}

			/// <summary>
			/// Used by custom menu items: checks the application can run for this item, then queues
			/// the run on the thread pool so the click returns at once. Returns false with a message
			/// for the user when the application is missing or needs values this item cannot give;
			/// a failure of the run itself is logged.
			/// </summary>
			public bool TryQueueCustomMenuApplication(string objectId, WorkflowRule.ObjectType objectType, Dictionary<string, string> parameters, out string error)
			{
				// Same check as in PerformAction, but the problem goes back to the caller as a
				// message instead of a log entry.
				ExternalApplication application = LoadApplication();
				if (application == null)
				{
					error = LocalizedResources.SR_WorkflowAction_NoAvailableExternalApplications;
					return false;
				}

				// The check is told whether the item is a post-scan document. A non-null error
				// stops before anything is queued.
				error = ExternalApplication.GetCustomMenuArgumentError(application.Arguments, objectType == WorkflowRule.ObjectType.PostScanDocument);
				if (error != null)
				{
					return false;
				}

				// The item is passed to PerformAction as its id string, with no calling rule
				// trigger. Exceptions are caught inside the delegate because an unhandled
				// exception on a thread-pool thread ends the process.
				ThreadPool.QueueUserWorkItem(delegate
				{
					object objectToProcess = objectId;
					try
					{
						PerformAction(ref objectToProcess, objectType, null, parameters);
					}
					catch (Exception ex)
					{
						LogHelper.Log(string.Format("Workflow - {0}: running '{1}' for {2} failed. Exception: {3}",
							ActionDescription, application.Path, objectId, ex.Message), TraceEventType.Error, "Workflow");
					}
				});
				// true means only that the run was queued, not that it succeeded.
				return true;
			}

			private ExternalApplication LoadApplication()
			{
				ExternalApplication application = new ExternalApplication();
				if (!Action.ExternalApplicationId.HasValue || !application.LoadByPrimaryKey(Action.ExternalApplicationId.Value))
				{
					return null;
				}
				return application;
			}

			/// <summary>
			/// Replaces each $ variable of the application's arguments with its value; an unknown
			/// field or a value the object does not have becomes empty. Double quotes in values are
			/// prefixed with the application's DoubleQuoteEscapeCharacter so a quoted argument stays
			/// one argument. Longer variable names are replaced first, since some names start with
			/// others ($docversion, $docversionmajor).
			/// </summary>
			private string GetArgumentsWithVariablesExpanded(ExternalApplication application, object objectToProcess, WorkflowRule.ObjectType objectType,
				Dictionary<string, string> parameters)
			{
				// Null arguments or a null escape character count as empty. With no escape
				// character, values go in unchanged. Example: with escape \ the value 12" pipe
				// becomes 12\" pipe.
				string arguments = application.Arguments ?? "";
				string escapeCharacter = application.DoubleQuoteEscapeCharacter ?? "";
				Func<string, string> escape = delegate(string value)
				{
					return escapeCharacter.Length > 0 ? (value ?? "").Replace("\"", escapeCharacter + "\"") : (value ?? "");
				};

				// These defaults make every object-based variable expand to empty when no object
				// loads.
				string filePath = "";
				Guid? docId = null;
				DocType docType = null;
				DocumentVersion version = null;
				Dictionary<string, string> fields = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
				if (objectType == WorkflowRule.ObjectType.PostScanDocument)
				{
					PostScanDocument psd = new PostScanDocument();
					// A post-scan item arrives as its id string. An id that does not parse or does
					// not load leaves all the defaults in place.
					Guid? psdId = ParseGuid(objectToProcess as string);
					if (psdId.HasValue && psd.LoadByPrimaryKey(psdId.Value))
					{
						filePath = psd.DocumentPath;
						docId = psd.Id;
						docType = psd.UpToDocTypeByDocTypeId;
						fields = psd.GetFieldNamesAndValues();
					}
				}
				else
				{
					Document doc = WorkflowRule.GetDocumentFromObjectToProcess(objectToProcess, objectType);
					if (doc != null && doc.Id.HasValue)
					{
						filePath = Document.GetDocPathByDocId(doc.Id.Value);
						docId = doc.Id;
						docType = doc.UpToDocTypeByDocTypeId;
						// Copied into a case-insensitive map so field names written in the
						// arguments match in any case.
						fields = new Dictionary<string, string>(doc.GetFieldNamesAndValues(), StringComparer.InvariantCultureIgnoreCase);
						// Only documents set a version, so the three version variables stay empty
						// for post-scan items.
						version = doc.CurrentVersionMajor;
					}
				}

				// $field:[Name] carries the field name, so it is replaced occurrence by occurrence.
				int start = 0;
				// Ordinal search for the field prefix. An occurrence with no closing bracket after
				// it stops field replacement, leaving that one and any later ones untouched.
				while ((start = arguments.IndexOf(ExternalApplication.FieldVarForArguments, start, StringComparison.Ordinal)) > -1)
				{
					int end = arguments.IndexOf(']', start);
					if (end < 0)
					{
						break;
					}
					string fieldName = arguments.Substring(start + ExternalApplication.FieldVarForArguments.Length,
						end - start - ExternalApplication.FieldVarForArguments.Length);
					string fieldValue;
					fields.TryGetValue(fieldName, out fieldValue);
					fieldValue = escape(fieldValue);
					// Example: /in $field:[Total] with Total = 42 becomes /in 42. An unknown field
					// name is replaced by an empty string.
					arguments = arguments.Substring(0, start) + fieldValue + arguments.Substring(end + 1);
					// The search resumes after the inserted value, so text inside a field value is
					// not read as another field variable.
					start += fieldValue.Length;
				}

				User actingUser = WorkflowRule.GetActingUserFromParameters(parameters);
				// The assigner is looked up only when there is a document id; otherwise an empty
				// User provides the assigner values.
				User assigner = docId.HasValue ? WorkflowRule.GetApprovalProcessAssignerFromParametersAndDocument(parameters, docId.Value) : new User();
				Packet packet = objectToProcess as Packet;
				string clickId;
				parameters.TryGetValue(WorkflowRule.paramClickId, out clickId);

				Dictionary<string, string> values = new Dictionary<string, string>();
				// For a packet the object variable is the packet's key field value; otherwise it
				// is the object's string form, such as the id string from a custom menu.
				values.Add(ExternalApplication.ObjectVarForArguments, packet != null ? packet.PacketTemplateKeyFieldValue : Convert.ToString(objectToProcess));
				values.Add(ExternalApplication.DocIdVarForArguments, docId.HasValue ? docId.Value.ToString() : "");
				// An empty path is checked before Path.GetDirectoryName, which rejects an empty
				// string. The file name and base name calls return empty for it.
				values.Add(ExternalApplication.DocFolderVarForArguments, filePath.Length > 0 ? Path.GetDirectoryName(filePath) : "");
				values.Add(ExternalApplication.DocFileNameVarForArguments, Path.GetFileName(filePath));
				values.Add(ExternalApplication.DocBaseNameVarForArguments, Path.GetFileNameWithoutExtension(filePath));
				values.Add(ExternalApplication.DocVersionMajorVarForArguments, version != null ? Convert.ToString(version.VersionMajor) : "");
				values.Add(ExternalApplication.DocVersionMinorVarForArguments, version != null ? Convert.ToString(version.VersionMinor) : "");
				values.Add(ExternalApplication.DocVersionVarForArguments, version != null ? version.VersionMajor + "." + version.VersionMinor : "");
				values.Add(ExternalApplication.CatalogVarForArguments, docType != null ? docType.UpToCatalogByCatalogId.Name : "");
				values.Add(ExternalApplication.DocTypeVarForArguments, docType != null ? docType.Name : "");
				values.Add(ExternalApplication.ActingUserUserNameVarForArguments, actingUser.UserName);
				values.Add(ExternalApplication.ActingUserFirstNameVarForArguments, actingUser.FirstName);
				values.Add(ExternalApplication.ActingUserLastNameVarForArguments, actingUser.LastName);
				values.Add(ExternalApplication.ActingUserEmailAddressVarForArguments, actingUser.Email);
				values.Add(ExternalApplication.APNameVarForArguments, WorkflowRule.GetApprovalProcessNameFromParameters(parameters));
				values.Add(ExternalApplication.APActionVarForArguments, WorkflowRule.GetApprovalProcessActionFromParameters(parameters));
				values.Add(ExternalApplication.APDateVarForArguments, WorkflowRule.GetApprovalProcessDateFromParameters(parameters));
				values.Add(ExternalApplication.APTimeVarForArguments, WorkflowRule.GetApprovalProcessTimeFromParameters(parameters));
				values.Add(ExternalApplication.APPriorityVarForArguments, WorkflowRule.GetApprovalProcessPriorityFromParameters(parameters));
				values.Add(ExternalApplication.APNoteVarForArguments, WorkflowRule.GetApprovalProcessNoteFromParameters(parameters));
				values.Add(ExternalApplication.APAssigningUserUserNameVarForArguments, assigner.UserName);
				values.Add(ExternalApplication.APAssigningUserFirstNameVarForArguments, assigner.FirstName);
				values.Add(ExternalApplication.APAssigningUserLastNameVarForArguments, assigner.LastName);
				values.Add(ExternalApplication.APAssigningUserEmailAddressVarForArguments, assigner.Email);
				values.Add(ExternalApplication.PacketNameVarForArguments, packet != null ? packet.PacketTemplateName : "");
				values.Add(ExternalApplication.PacketFieldNameVarForArguments, packet != null ? packet.PacketTemplateKeyFieldName : "");
				values.Add(ExternalApplication.PacketFieldValueVarForArguments, packet != null ? packet.PacketTemplateKeyFieldValue : "");
				values.Add(ExternalApplication.PacketStatusVarForArguments, packet != null ? packet.CompletionStatus : "");
				// clickId stays null when the parameter is missing; escape turns null into an
				// empty string.
				values.Add(ExternalApplication.ClickId, clickId);

				List<string> names = new List<string>(values.Keys);
				// Example: with $docversion = 3.1 and $docversionmajor = 3, the text
				// $docversionmajor becomes 3. Replacing $docversion first would have given
				// 3.1major.
				names.Sort(delegate(string a, string b) { return b.Length.CompareTo(a.Length); });
				foreach (string name in names)
				{
					// string.Replace matches ordinally and case-sensitively, so variables must be
					// written in the constants' case. Each value is escaped the same way as field
					// values.
					arguments = arguments.Replace(name, escape(values[name]));
				}

				return arguments;
			}
		}
	}
}
