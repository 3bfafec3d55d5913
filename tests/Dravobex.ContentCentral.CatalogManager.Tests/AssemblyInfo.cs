using Xunit;

// The tests share the program's process-wide state (ConnectionInfo.xml, the EntitySpaces provider, open forms):
// they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
