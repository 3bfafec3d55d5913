<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Users.Management.GetChallengeAnswers" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX" TagPrefix="cc1" %>
<%@ Register Assembly="Dravobex.ASPNET.Controls.MaterialDesign.ASCX" Namespace="Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX" TagPrefix="ecx" %>
<input type="hidden" id="actionbox_title" runat="server" />
<input type="hidden" id="_purpose" runat="server" />
<div id="div_description" runat="server"></div>
<cc1:OnDemandComboBox ID="odcb_question1" runat="server" />
<div id="div_question1text" runat="server"></div>
<ecx:TextBox ID="textbox_answer1" runat="server" />
<cc1:OnDemandComboBox ID="odcb_question2" runat="server" />
<div id="div_question2text" runat="server"></div>
<ecx:TextBox ID="textbox_answer2" runat="server" />
<cc1:OnDemandComboBox ID="odcb_question3" runat="server" />
<div id="div_question3text" runat="server"></div>
<ecx:TextBox ID="textbox_answer3" runat="server" />
<div id="__actionbox_footertext" runat="server"></div>
<ecx:ButtonGroup ID="__actionbox_buttons" runat="server" />
