/*
 * Checks that both signature queue grids default to an ascending sort on the document column, and
 * that Resolve refuses a date filter on DateReceived with a QueueQueryException.
 */
using Xunit;
using Grid = Dravobex.ContentCentral.BusinessObjects.GridColumn.TypeOfGrid;

namespace Dravobex.ContentCentral.BusinessObjects.Tests
{
	public class QueueQueryTests
	{
		[Fact]
		public void SignatureQueuesOrderByDocumentNameAndOnlySortOnDateReceived()
		{
			foreach (Grid grid in new[] { Grid.SignatureQueue, Grid.SignatureQueueDocsAwaitingSignatures })
			{
				QueueQuery byDefault = QueueQuery.Default(grid);
				Assert.Equal("Document", byDefault.SortKey);
				Assert.False(byDefault.Descending);

				// This is a filter-model JSON asking for DateReceived before a given day; Resolve
				// must throw rather than apply it.
				const string dateFilter = "{\"DateReceived\":{\"filterType\":\"date\",\"type\":\"lessThan\",\"dateFrom\":\"2024-03-11\"}}";
				QueueQueryException refused = Assert.Throws<QueueQueryException>(() => QueueQuery.Resolve(grid, null, false, dateFilter));
				Assert.Contains("cannot be filtered", refused.Message);
			}
		}
	}
}
