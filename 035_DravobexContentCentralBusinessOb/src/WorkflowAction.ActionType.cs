using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class WorkflowAction : esWorkflowAction
	{
		public abstract partial class ActionType
		{
			#region Subclass Constructor
			/// <summary>
			/// An action type is named after its class, and that name is what the action's Type
			/// column stores, so renaming a subclass orphans the actions of that type. With
			/// setActionToThisType the owning action is switched to this type.
			/// </summary>
			protected ActionType(WorkflowAction action, bool setActionToThisType)
			{
				this.Action = action;
				this.Type = this.GetType().Name;

				if (setActionToThisType)
				{
					this.Action.Type = this.Type;
				}
			}
			#endregion

			#region Types
			/// <summary>
			/// What a message action does with the document; stored by name in IdAttachmentType.
			/// </summary>
			public enum AttachmentType
			{
				NoAttach,
				Attach,
				ZipAndAttach,
				DescriptionOnly
			}
			#endregion

			// chunk length used when splitting the abstract for HTML display
			public int AbstractMaxLength = 50;

			#region Settings Xml
			/// <summary>
			/// The settings an action keeps outside its columns are stored in Action.Xml as
			/// &lt;ActionDetails&gt;&lt;IdName&gt;value&lt;/IdName&gt;...&lt;/ActionDetails&gt;, one element per
			/// control ID constant.
			/// </summary>
			public XmlDocument GenerateXml()
			{
				XmlDocument xmlDocument = new XmlDocument();

				XmlNode containerNode = xmlDocument.CreateElement(IdXmlContainer);
				xmlDocument.AppendChild(containerNode);

				return xmlDocument;
			}

			public void UpdateXml(XmlDocument xmlDoc, string element, string innertext)
			{
				XmlNode containerNode = xmlDoc[IdXmlContainer];

				// An existing element is reused, so each element name appears at most once under
				// the container.
				XmlNode xmlElement = containerNode[element];
				if (xmlElement == null)
				{
					xmlElement = xmlDoc.CreateElement(element);
					containerNode.AppendChild(xmlElement);
				}

				xmlElement.InnerText = innertext;
			}

			/// <summary>
			/// Returns the stored setting, or an empty string when the action has no settings, the
			/// root is not the container or the element is missing.
			/// </summary>
			protected string LoadPropertyFromXml(string name)
			{
				if (string.IsNullOrEmpty(Action.Xml))
				{
					return "";
				}

				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.LoadXml(Action.Xml);

				XmlElement rootElem = xmlDoc.DocumentElement;
				if (rootElem == null ||
					String.Compare(rootElem.Name, IdXmlContainer, false) != 0 ||
					rootElem[name] == null)
				{
					return "";
				}

				return rootElem[name].InnerText;
			}
			#endregion

			#region Methods for Getting Details for Display
			public string GetAbstractDetailsString(Dictionary<string, string> fullDetails)
			{
				string fullAbstract = "";
				foreach (KeyValuePair<string, string> entry in fullDetails)
				{
					if (!string.IsNullOrEmpty(fullAbstract))
					{
						fullAbstract += "; ";
					}
					if (entry.Value.Length > 0)
					{
						fullAbstract = fullAbstract + "[" + entry.Key + "]" + " = " + "(" + entry.Value + ")";
					}
					else
					{
						fullAbstract += entry.Key; // entries without a value only show their label
					}
				}
				return fullAbstract;
			}

			/// <summary>
			/// The abstract split into lines of about AbstractMaxLength characters, breaking after a
			/// "; " where one falls inside the line.
			/// </summary>
			public string GetHtmlBasedDetails()
			{
				string abstractString = this.GetAbstractDetailsString(this.GetAbstractDetails());
				string abstractStringAsHtml = "";
				int abstractChunkLength = this.AbstractMaxLength;
				for (int i = 0; i < abstractString.Length; i += abstractChunkLength)
				{
					if ((i + abstractChunkLength) > abstractString.Length)
					{
						abstractStringAsHtml += abstractString.Substring(i);
					}
					else if (abstractString.Substring(i, abstractChunkLength).Contains(";") && abstractString[i + abstractChunkLength - 1] != ';')
					{
						int lastSemiIndex = 1 + i + (abstractString.Substring(i, abstractChunkLength).LastIndexOf(";"));
						abstractStringAsHtml += (abstractString.Substring(i, lastSemiIndex - i) + "<br />");
						i = lastSemiIndex - abstractChunkLength;
					}
					else
					{
						abstractStringAsHtml += (abstractString.Substring(i, abstractChunkLength) + "<br />");
					}
				}
				return abstractStringAsHtml;
			}

			/// <summary>
			/// Fills a grid cell with the details, bold labels first, cut off once the text passes
			/// AbstractMaxLength; the full text goes in the tooltip. In document type scope a shared
			/// action is marked as global.
			/// </summary>
			public void RenderAbstractDetails(TableCell cell, bool isDocType)
			{
				Dictionary<string, string> details = GetAbstractDetails();
				if (isDocType && (Action.Global == true || Action.GlobalForCatalogDocTypes == true))
				{
					details[LocalizedResources.SR_WorkflowAction_GlobalAction] = "";
				}
				if (details.Count == 0)
				{
					cell.Text = "&ndash;";
					return;
				}

				string detailString = "";
				string opLabel = "";
				foreach (KeyValuePair<string, string> kvp in details)
				{
					string opValueStr = kvp.Value.Length > 0 ? ": " + kvp.Value : "";
					if (opLabel.Length > 0)
					{
						opLabel += "; ";
					}
					opLabel += "<span style=\"font-weight:bold\">" + HttpUtility.HtmlEncode(kvp.Key) + "</span>" +
						HttpUtility.HtmlEncode(opValueStr);

					detailString += kvp.Key + opValueStr;
					if (detailString.Length > AbstractMaxLength)
					{
						opLabel += "...<span style=\"font-size:9px\">(hover for more)</span>";
						break;
					}
				}

				cell.Text = opLabel;
				cell.ToolTip = GetAbstractDetailsString(details);
			}
			#endregion

			#region Render and Save Helpers
			protected void GenerateRule(Control UI)
			{
				LiteralControl literalControl = new LiteralControl("<hr class=\"separator\" style=\"clear:both\" />");
				UI.Controls.Add(literalControl);
			}

			protected void RenderNoDetailsMessage(Control UI, string text)
			{
				Label lbl = new Label();
				lbl.ID = IdNoDetailsLabel;
				lbl.CssClass = "labelMedium";
				lbl.Text = text;
				UI.Controls.Add(lbl);
				GenerateRule(UI);
			}

			/// <summary>
			/// Adds a labelled drop-down. The stored value is selected first and a posted value
			/// wins, so a choice made before a postback is kept; values not in the list are
			/// ignored.
			/// </summary>
			protected DropDownList RenderDropDown(Control UI, NameValueCollection postBackData, string id, string labelText,
				IEnumerable<ListItem> items, string storedValue, bool autoPostBack)
			{
				Label lbl = new Label();
				lbl.ID = "label" + id;
				lbl.CssClass = "labelMedium";
				lbl.Text = labelText + "&nbsp;";
				UI.Controls.Add(lbl);

				DropDownList cbx = new DropDownList();
				cbx.ID = id;
				cbx.CssClass = "dropDownNoMargin";
				cbx.EnableViewState = false;
				cbx.AutoPostBack = autoPostBack;
				foreach (ListItem item in items)
				{
					cbx.Items.Add(item);
				}

				SelectValue(cbx, storedValue);
				if (postBackData != null)
				{
					SelectValue(cbx, postBackData[id]);
				}
				UI.Controls.Add(cbx);
				GenerateRule(UI);

				return cbx;
			}

			private static void SelectValue(DropDownList cbx, string value)
			{
				if (value != null && cbx.Items.FindByValue(value) != null)
				{
					cbx.SelectedValue = value;
				}
			}

			protected static Guid? ParseGuid(string value)
			{
				Guid id;
				if (Guid.TryParse(value, out id))
				{
					return id;
				}
				return null;
			}

			protected static string GuidToValue(Guid? id)
			{
				return id.HasValue ? id.Value.ToString("N") : null;
			}

			/// <summary>
			/// The catalog and doc type lists (IdCatalogDropDown, IdDocTypeDropDown) that decide where
			/// the action belongs: "Global" for every catalog, a catalog with no doc type for every
			/// doc type of that catalog. With docTypeRequired only a doc type will do. The choice is
			/// written back to the action so the following rows can depend on it.
			/// </summary>
			protected void RenderScopeDropDowns(Control UI, NameValueCollection postBackData, bool docTypeRequired)
			{
				List<ListItem> catalogItems = new List<ListItem>();
				if (!docTypeRequired)
				{
					catalogItems.Add(new ListItem(LocalizedResources.SR_Global, WorkflowRule.IdGlobal));
				}
				CatalogCollection catalogs = new CatalogCollection();
				if (catalogs.LoadAll())
				{
					foreach (Catalog catalog in catalogs)
					{
						catalogItems.Add(new ListItem(catalog.Name, catalog.Id.Value.ToString("N")));
					}
				}

				// A new action starts in the catalog and doc type last used in this session.
				Guid? storedCatalogId = Action.CatalogId ?? (Action.IsNew ? Action.SessionCatalogId : null);
				DropDownList cbxCatalog = RenderDropDown(UI, postBackData, IdCatalogDropDown, LocalizedResources.SR_CatalogColon,
					catalogItems, GuidToValue(storedCatalogId), true);
				Action.CatalogId = ParseGuid(cbxCatalog.SelectedValue);

				if (!Action.CatalogId.HasValue)
				{
					Action.DocTypeId = null;
					if (docTypeRequired)
					{
						throw new Exception(LocalizedResources.SR_WorkflowAction_NoAvailableDocTypesInSystem);
					}
					return;
				}

				List<ListItem> docTypeItems = new List<ListItem>();
				if (!docTypeRequired)
				{
					docTypeItems.Add(new ListItem(LocalizedResources.SR_WorkflowAction_None, ""));
				}
				DocTypeCollection docTypes = new DocTypeCollection();
				if (docTypes.LoadByCatalogId(Action.CatalogId.Value))
				{
					foreach (DocType docType in docTypes)
					{
						docTypeItems.Add(new ListItem(docType.Name, docType.Id.Value.ToString("N")));
					}
				}

				Guid? storedDocTypeId = Action.DocTypeId ?? (Action.IsNew ? Action.SessionDocTypeId : null);
				DropDownList cbxDocType = RenderDropDown(UI, postBackData, IdDocTypeDropDown, LocalizedResources.SR_DocumentTypeColon,
					docTypeItems, GuidToValue(storedDocTypeId), true);
				Action.DocTypeId = ParseGuid(cbxDocType.SelectedValue);

				if (docTypeRequired && !Action.DocTypeId.HasValue)
				{
					throw new Exception(LocalizedResources.SR_WorkflowAction_NoAvailableDocTypesInSystem);
				}
			}

			/// <summary>
			/// Reads the scope lists back and sets the action's scope flags from them, unless this
			/// type fixes a flag itself (a non-null Global, GlobalForCatalogDocTypes or
			/// HideFromDocTypeScope).
			/// </summary>
			protected void SaveScopeFromUI(Control UI)
			{
				DropDownList cbxCatalog = UI.FindControl(IdCatalogDropDown) as DropDownList;
				if (cbxCatalog != null)
				{
					Action.CatalogId = ParseGuid(cbxCatalog.SelectedValue);
				}
				DropDownList cbxDocType = UI.FindControl(IdDocTypeDropDown) as DropDownList;
				Action.DocTypeId = (cbxDocType != null && Action.CatalogId.HasValue) ? ParseGuid(cbxDocType.SelectedValue) : null;

				if (ScopeType == WorkflowRule.ScopeType.DocType && !Action.DocTypeId.HasValue)
				{
					throw new Exception(LocalizedResources.SR_WorkflowAction_NoAvailableDocTypesInSystem);
				}

				Action.Global = Global ?? !Action.CatalogId.HasValue;
				Action.GlobalForCatalogDocTypes = GlobalForCatalogDocTypes ?? (Action.CatalogId.HasValue && !Action.DocTypeId.HasValue);
				if (HideFromDocTypeScope.HasValue)
				{
					Action.HideFromDocTypeScope = HideFromDocTypeScope.Value;
				}
			}

			/// <summary>
			/// The user the action runs as: the UserId parameter of the event, else the creator of
			/// the document. An action that needs a user and finds none throws.
			/// </summary>
			protected User GetActingUser(Dictionary<string, string> parameters, Document doc)
			{
				User user = WorkflowRule.GetActingUserFromParameters(parameters ?? new Dictionary<string, string>());
				if (!user.Id.HasValue && doc != null && doc.CreatedByUserId.HasValue)
				{
					user = doc.UpToUserByCreatedByUserId;
				}
				if (user == null || !user.Id.HasValue)
				{
					throw new Exception(LocalizedResources.SR_WorkflowAction_ActionRequiresUser);
				}
				return user;
			}
			#endregion
		}
	}
}
