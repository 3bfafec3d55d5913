using Xunit;

// Mono's ODBC driver manager and the WinForms driver crash natively when started on two threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
