<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Signatures.SignatureSessionSettings" %>
<%@ Register Src="~/MaterialDesign/Controls/SortableList.ascx" TagPrefix="uc" TagName="SortableList" %>
<uc:SortableList ID="wucSortableList" runat="server" />
