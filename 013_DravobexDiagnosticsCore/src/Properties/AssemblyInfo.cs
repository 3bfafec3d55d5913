using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Dravobex.Diagnostics.Core.Tests")]
