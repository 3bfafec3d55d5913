// Stand-in for QBFC16Lib: marks this assembly as a COM type library import, so callers can embed its types.
using System.Runtime.InteropServices;

[assembly: ImportedFromTypeLib("QBFC16Lib")]
[assembly: Guid("6B1D8D2A-3C1E-4F0B-9E42-0A9E5C2B7D10")]
