/*
 * Checks the plan of actions built from a snapshot of whether semantic search is installed and
 * enabled and which of PostgreSQL, the semantic service and the worker are running. Starts run in
 * the order PostgreSQL, service, worker, and stops run in reverse. Services already in the wanted
 * state get no action.
 */
using Dravobex.ContentCentral.SemanticSearch.Contracts;
using Xunit;

namespace Dravobex.ContentCentral.SemanticSearch.Contracts.Tests
{
    public class SemanticLifecyclePolicyTests
    {
        [Fact]
        public void Plan_starts_dependencies_first_and_stops_consumers_first()
        {
            // Installed and enabled with nothing running: all three start, dependencies first.
            Assert.Equal(
                new[] { SemanticLifecycleAction.StartPostgreSqlService, SemanticLifecycleAction.StartSemanticService, SemanticLifecycleAction.StartWorker },
                SemanticLifecyclePolicy.Plan(new SemanticLifecycleSnapshot(true, true, false, false, false)));
            // Installed but disabled with all three running: each stops, consumers first.
            Assert.Equal(
                new[] { SemanticLifecycleAction.StopWorker, SemanticLifecycleAction.StopSemanticService, SemanticLifecycleAction.StopPostgreSqlService },
                SemanticLifecyclePolicy.Plan(new SemanticLifecycleSnapshot(true, false, true, true, true)));
        }

        [Fact]
        public void Plan_skips_services_already_in_the_wanted_state()
        {
            // Installed and enabled with PostgreSQL up: only the two missing starts.
            Assert.Equal(
                new[] { SemanticLifecycleAction.StartSemanticService, SemanticLifecycleAction.StartWorker },
                SemanticLifecyclePolicy.Plan(new SemanticLifecycleSnapshot(true, true, true, false, false)));
            // Not installed: only the running one is stopped, and nothing is started.
            Assert.Equal(
                new[] { SemanticLifecycleAction.StopPostgreSqlService },
                SemanticLifecyclePolicy.Plan(new SemanticLifecycleSnapshot(false, true, true, false, false)));
            // Installed, enabled and with everything running, the plan is empty.
            Assert.Empty(SemanticLifecyclePolicy.Plan(new SemanticLifecycleSnapshot(true, true, true, true, true)));
        }
    }
}
