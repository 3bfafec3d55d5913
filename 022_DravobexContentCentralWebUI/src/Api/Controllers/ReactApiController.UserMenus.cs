using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public abstract partial class ReactApiController
    {
        /// <summary>
        /// The configurable user menus (the action drawer groups), keyed by enum type name, which
        /// is also the ParentMenu of their custom menu items and the stored UserMenuType.
        /// </summary>
        protected static readonly Dictionary<string, Type> UserMenuTypes = new[]
        {
            typeof(ActionDrawerActionSendAndRouteType),
            typeof(ActionDrawerActionFolderBrowserType),
            typeof(ActionDrawerActionMakeChangesType),
            typeof(ActionDrawerActionDoMoreType),
            typeof(ActionDrawerActionApprovalQueueType),
            typeof(ActionDrawerActionWorkQueueType)
        }.ToDictionary(type => type.Name, StringComparer.Ordinal);
    }
}
