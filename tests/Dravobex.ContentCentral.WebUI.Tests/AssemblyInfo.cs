using Xunit;

// The tests share the web application's process-wide state (HttpContext.Current, the EntitySpaces provider and
// connections, the licence cache, the connector's settings file): they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
