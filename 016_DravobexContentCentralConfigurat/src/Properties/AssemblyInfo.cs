using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Dravobex.ContentCentral.ConfigurationManager.Tests")]
