<%@ Control Language="C#" AutoEventWireup="true" Inherits="Dravobex.ContentCentral.WebUI.Admin.Integration.Workday.CustomReports.Controls.SingleReportField" %>
