/*
 * Pins which licensed editions each of the service's two processing checks allows. Among the
 * editions tried, live workflow runs only on Enterprise and Trial. Packets and work queues run on
 * Professional and Enterprise but not on Workgroup or Invalid.
 */
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Xunit;

namespace Dravobex.ContentCentral.WorkflowService.Tests
{
	/// <summary>
	/// Which licensed editions the service's loops work for.
	/// </summary>
	public class WorkflowEditionPolicyTests
	{
		[Fact]
		public void LiveWorkflowNeedsTrialOrEnterpriseWhilePacketsAndWorkQueuesAlsoRunOnProfessional()
		{
			Assert.True(WorkflowEditionPolicy.MayProcessLiveWorkflow(ContentCentralEdition.Enterprise));
			Assert.True(WorkflowEditionPolicy.MayProcessLiveWorkflow(ContentCentralEdition.Trial));
			// Professional is the edition that separates the two checks: it is refused for live
			// workflow here and allowed for packets and work queues below.
			Assert.False(WorkflowEditionPolicy.MayProcessLiveWorkflow(ContentCentralEdition.Professional));
			Assert.False(WorkflowEditionPolicy.MayProcessLiveWorkflow(ContentCentralEdition.None));

			Assert.True(WorkflowEditionPolicy.MayProcessPacketAndWorkQueue(ContentCentralEdition.Professional));
			Assert.True(WorkflowEditionPolicy.MayProcessPacketAndWorkQueue(ContentCentralEdition.Enterprise));
			Assert.False(WorkflowEditionPolicy.MayProcessPacketAndWorkQueue(ContentCentralEdition.Workgroup));
			Assert.False(WorkflowEditionPolicy.MayProcessPacketAndWorkQueue(ContentCentralEdition.Invalid));
		}
	}
}
