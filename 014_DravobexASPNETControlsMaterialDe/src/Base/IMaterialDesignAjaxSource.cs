/*
 * Contract for a source that answers AJAX calls. It builds a presenter from posted form data and
 * returns output for the next page or for content. It also supplies an exception logging action
 * and a login page location.
 */
using System;
using System.Collections.Specialized;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Base
{
    public interface IMaterialDesignAjaxSource
    {
        string Ajax_GetNextPage(NameValueCollection formData, Action<Exception> exceptionLoggingAction, string loginPageRelativeLocation);
        string Ajax_GetContent(NameValueCollection formData, string targetTypeOptional, Action<Exception> exceptionLoggingAction, string loginPageRelativeLocation);
        MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData);
        Action<Exception> GetExceptionLoggingAction();
        string GetLoginPageRelativeLocation();
    }
}
