using Xunit;

// Main and the helper's reports use the process-wide console and the fixed ProgramData files.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
