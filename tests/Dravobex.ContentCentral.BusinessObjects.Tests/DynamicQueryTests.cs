/*
 * Drives UserCollection.LoadPage against FakeDatabase and reads the SQL it logs. A search first
 * counts its matches and, only when there are some, fetches one page ordered by domain user name.
 * The search text becomes one %text% LIKE parameter per searched column, and the page offset and
 * size are passed as parameters too.
 */
using System;
using System.Linq;
using Xunit;

namespace Dravobex.ContentCentral.BusinessObjects.Tests
{
	public class DynamicQueryTests
	{
		[Fact]
		public void A_user_search_is_counted_then_paged_with_every_value_as_a_parameter()
		{
			FakeDatabase database = FakeDatabase.Install();
			foreach (string name in new[] { "annie", "bob", "joanna" })
			{
				User user = new User();
				user.AddNew();
				user.Id = Guid.NewGuid();
				user.UserName = name;
				database.Add(user);
			}

			int total;
			Assert.True(new UserCollection().LoadPage("ann", 2, 1, out total));

			Assert.Equal(2, total);
			// The count query runs before the page query, so the log holds exactly these two, in
			// that order.
			Assert.Equal(2, database.Log.Count);
			const string where = " WHERE ([User].[UserName] LIKE @p1 OR [User].[FirstName] LIKE @p2 OR [User].[LastName] LIKE @p3 OR [User].[Email] LIKE @p4)";
			Assert.Equal("SELECT COUNT(*) FROM [User]" + where, database.Log[0].Key);
			Assert.Equal(Enumerable.Repeat("%ann%", 4), database.Log[0].Value.Select(p => p.Value));
			Assert.Equal("SELECT * FROM [User]" + where + " ORDER BY [User].[DomainUserName] ASC OFFSET @p5 ROWS FETCH NEXT @p6 ROWS ONLY", database.Log[1].Key);
			Assert.Equal(new object[] { "%ann%", "%ann%", "%ann%", "%ann%", 1, 1 }, database.Log[1].Value.Select(p => p.Value));
		}

		[Fact]
		public void A_search_that_matches_nothing_skips_the_page_and_a_blank_filter_searches_everyone()
		{
			FakeDatabase database = FakeDatabase.Install();

			int total;
			Assert.False(new UserCollection().LoadPage("nobody", 1, 10, out total));
			Assert.Equal(0, total);
			// With a count of zero the page query is skipped, so only the COUNT is logged.
			Assert.Single(database.Log);

			Assert.False(new UserCollection().LoadPage("  ", 0, 0, out total));
			// A filter of only whitespace adds no WHERE clause at all.
			Assert.Equal("SELECT COUNT(*) FROM [User]", database.Log[1].Key);
		}
	}
}
