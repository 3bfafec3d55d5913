using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Dravobex.ContentCentral.IntegrationService.Tests")]
