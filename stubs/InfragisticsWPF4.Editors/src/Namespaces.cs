// Stand-in for the Infragistics WPF namespace Infragistics.Windows.Controls, imported by 039 with no type taken from it: an internal marker so the import resolves.
namespace Infragistics.Windows.Controls { internal sealed class NamespaceMarker { } }
