// Stand-in for Infragistics WebUI namespaces that callers import but take no type from (they live in the vendor's Shared,
// UltraWebGrid, UltraWebTab, WebSchedule and Misc assemblies): one internal marker each, so the imports resolve.
namespace Infragistics.WebUI.WebDataInput.DesignTime { internal sealed class NamespaceMarker { } }
namespace Infragistics.WebUI.Shared { internal sealed class NamespaceMarker { } }
namespace Infragistics.WebUI.UltraWebGrid { internal sealed class NamespaceMarker { } }
namespace Infragistics.WebUI.UltraWebTab { internal sealed class NamespaceMarker { } }
namespace Infragistics.WebUI.WebSchedule { internal sealed class NamespaceMarker { } }
namespace Infragistics.WebUI.Misc { internal sealed class NamespaceMarker { } }
