using Xunit;

// The tests share the business objects' process-wide state (the EntitySpaces provider and connections,
// ConnectionInfo.xml, the licence caches): they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
