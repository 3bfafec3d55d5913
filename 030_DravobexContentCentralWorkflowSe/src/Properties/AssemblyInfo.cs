using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Dravobex.ContentCentral.WorkflowService.Tests")]
