// Stand-in for Infragistics namespaces that callers import but take no type from: one internal marker each, so the imports resolve.
namespace Infragistics.Web.UI.LayoutControls { internal sealed class NamespaceMarker { } }
namespace Infragistics.Web.UI.DisplayControls { internal sealed class NamespaceMarker { } }
namespace Infragistics.Web.UI.Framework.Web { internal sealed class NamespaceMarker { } }
namespace Infragistics.Web.UI.WindowInterfaces { internal sealed class NamespaceMarker { } }
namespace Infragistics.Web.UI.LayoutControlsInterfaces { internal sealed class NamespaceMarker { } }
namespace Infragistics.Web.UI.NavigationControlsInterfaces { internal sealed class NamespaceMarker { } }
namespace Infragistics.Web.UI.BrowserInterfaces { internal sealed class NamespaceMarker { } }
namespace Infragistics.Web.UI.ListControlsInterfaces { internal sealed class NamespaceMarker { } }
namespace Infragistics.Web.UI.GridControlsInterfaces { internal sealed class NamespaceMarker { } }
namespace Infragistics.Web.UI.EditorInterfaces { internal sealed class NamespaceMarker { } }
