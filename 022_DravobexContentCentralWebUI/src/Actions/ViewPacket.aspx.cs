using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.Actions
{
	public class ViewPacket : ActionsBasePage
	{
		protected HtmlForm form1;
		protected DropDownList listPacketTemplate;
		protected HtmlGenericControl packetTitle;
		protected WebImageButton igwibPacketHelp;
		protected HtmlContainerControl frameResultsGrid;
		protected WebImageButton btnClose;

		private Document document = new Document();
		// Need to scope this variable outside of OnInit so we can use it for loading packet templates.
		private PacketTemplateCollection packetTemplates; 

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			Guid userId = myUtil.GetUserId(this);

			Guid documentId;

			if (Request.QueryString["docId"] != null)					// used by document detail page
			{
				documentId = new Guid(Request.QueryString["docId"]);
			}
			else						// used by doc list links
			{
				List<DocInfo> results = myUtil.GetDocInfoListByQueryStringId(this);
				if (results == null || results.Count < 1)
				{
					return;
				}
				DocIdDocInfo docInfo = (DocIdDocInfo) results[0];
				documentId = docInfo.DocId;
			}

			document.LoadByPrimaryKey(documentId);

			DocType docType = document.UpToDocTypeByDocTypeId;

			// this doctype doesn't have restricted permitted packets, so check to see if there are any packets defined for this doc type
			if (docType.PacketTemplateDocTypeCollectionByDocTypeId.Count == 0)
			{
				packetTitle.InnerHtml = GetLocalResourceObject("SR_NoPackets").ToString();
				RemoveSessionParms();
				return;
			}

			packetTemplates = new PacketTemplateCollection();

			// check to see if the user can search based on the packet
			// and see if there are any packets for this doctype
			if (!packetTemplates.LoadEnabledByUserAndPermissionAndDocument(userId, "AllowDocSearch", documentId))
			{
				packetTitle.InnerHtml = GetLocalResourceObject("SR_NoPermission").ToString();
				RemoveSessionParms();
				return;
			}

			if (IsPostBack)
			{
				if (Request.Form["__EVENTTARGET"] != null && Request.Form["__EVENTTARGET"] == "listPacketTemplate")
				{
					if (Request.Form["listPacketTemplate"] != null)
					{
						try
						{
							Guid packetTemplateId = new Guid(Request.Form["listPacketTemplate"]);
							PacketTemplate packetTemplate = new PacketTemplate();
							if (!packetTemplate.LoadByPrimaryKey(packetTemplateId))
							{
								return;
							}
							LoadPacket(packetTemplate, listPacketTemplate.Items.Count);
						}
						catch { }
					}
				}
			}
			else
			{
				Guid uiThemeId = Guid.Empty;
				UIThemeMember uiThemeMember = new UIThemeMember();
				if (uiThemeMember.LoadByPrimaryKey(userId))
				{
					uiThemeId = uiThemeMember.UIThemeId.Value;
				}
				else
				{
					ActiveTheme activeTheme = new ActiveTheme();
					uiThemeId = new Guid(activeTheme.ThemeId);
				}
				Header.Controls.Add(UITheme.CreateCssLink(uiThemeId));

				PacketTemplate packetTemplate = new PacketTemplate();

				if (Request.QueryString["packetTemplateId"] != null)
				{
					Guid packetTemplateId = new Guid(Request.QueryString["packetTemplateId"]);
					packetTemplate.LoadByPrimaryKey(packetTemplateId);

					if (packetTemplates.Count > 1)
					{
						listPacketTemplate.SelectedValue = packetTemplate.Id.Value.ToString("N");
					}
				}
				else
				{
					// just get the first one
					packetTemplate = packetTemplates[0];
				}

				LoadPacket(packetTemplate, packetTemplates.Count);
			}

			if (packetTemplates.Count > 1)
			{
				listPacketTemplate.Visible = true;
				foreach (PacketTemplate packetTemplate in packetTemplates)
				{
					listPacketTemplate.Items.Add(new ListItem(packetTemplate.Name, packetTemplate.Id.Value.ToString("N")));
				}
			}
			else
			{
				listPacketTemplate.Visible = false;
			}
		}

		protected void LoadPacket(PacketTemplate pt, int packetTemplateCount)
		{
			DocTypeField docTypeField = pt.UpToDocTypeFieldByKeyDocTypeFieldId;

			// this packet template has a different DocTypeField than the current document, so look up a matching one
			// needed when users select a packet template from the drop down list above
			DocTypeField foundDocTypeField = new DocTypeField();
			if (!foundDocTypeField.LoadByGlobalField(document.DocTypeId.Value, docTypeField.Id.Value))
			{
				return;
			}

			string fieldValue = document.GetFieldData(foundDocTypeField.Id.Value, null);

			if (string.IsNullOrEmpty(fieldValue))
			{
				if (packetTemplateCount > 1)
				{
					packetTitle.InnerHtml = GetLocalResourceObject("SR_NotThisPacket").ToString();
				}
				else
				{
					packetTitle.InnerHtml = GetLocalResourceObject("SR_NoPackets").ToString();
				}
				RemoveSessionParms();
				return;
			}

			// these are used by the code behind for the frame below
			Session.Add("parmPacketSearchResults_PacketId_Guid", pt.Id.Value);
			Session.Add("parmPacketSearchResults_PacketKeyFieldValue_string", fieldValue);

			if (packetTemplates.Count > 1)
			{
				packetTitle.InnerHtml = string.Format("&nbsp;&nbsp;&nbsp;[&nbsp;{0} = {1}&nbsp;]", HttpUtility.HtmlEncode(docTypeField.Name), HttpUtility.HtmlEncode(fieldValue));
			}
			else
			{
				packetTitle.InnerHtml = string.Format("{0}&nbsp;&nbsp;&nbsp;[&nbsp;{1} = {2}&nbsp;]", HttpUtility.HtmlEncode(pt.Name), HttpUtility.HtmlEncode(docTypeField.Name), HttpUtility.HtmlEncode(fieldValue));
			}
		}

		protected void RemoveSessionParms()
		{
			Session.Remove("parmPacketSearchResults_PacketId_Guid");
			Session.Remove("parmPacketSearchResults_PacketKeyFieldValue_string");
		}
	}
}
