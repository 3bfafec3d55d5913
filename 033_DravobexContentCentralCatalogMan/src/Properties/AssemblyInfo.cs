using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Dravobex.ContentCentral.CatalogManager.Tests")]
