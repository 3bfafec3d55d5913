using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("SetupHelper.Tests")]
