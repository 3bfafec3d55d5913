using Xunit;

// The tests share the program's process-wide state (ConnectionInfo.xml, the EntitySpaces connections, the event
// log they read back): they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
