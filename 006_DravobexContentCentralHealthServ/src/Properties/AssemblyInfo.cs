using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Dravobex.ContentCentral.HealthService.Tests")]
