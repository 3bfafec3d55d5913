<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.wucFieldDetailsDependsOnField" %>
<asp:CheckBox ID="checkFieldChoicesDependOnField" runat="server" />
<div id="divFieldChoiceDependsOn" runat="server"></div>
<asp:DropDownList ID="listFieldChoicesDependsOn" runat="server" />
