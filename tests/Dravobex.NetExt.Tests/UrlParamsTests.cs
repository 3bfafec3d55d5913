/*
 * Checks that UrlParams reads and rewrites the query values of a given URL. Built without a URL,
 * it takes the current request's URL, and it resolves a root-relative path against that request's
 * scheme, host and port.
 */
using System.IO;
using System.Web;
using Xunit;

namespace Dravobex.NetExt.Tests
{
	public class UrlParamsTests
	{
		[Fact]
		public void ReadsAndRebuildsTheQueryString()
		{
			var url = new UrlParams("http://server/app/page.aspx?id=5&name=a%20b");

			Assert.Equal("5", url["id"]);
			Assert.Equal("a b", url["name"]);
			Assert.Null(url["missing"]);

			url["id"] = "6";
			url["q"] = "x&y";
			// Changed keys keep their place and new keys go last. Values are encoded again: the
			// space decoded from %20 comes back as + and the & in a value becomes %26.
			Assert.Equal("http://server/app/page.aspx?id=6&name=a+b&q=x%26y", url.Url);
		}

		[Fact]
		public void TakesTheCurrentRequestAndResolvesRootRelativePaths()
		{
			HttpContext.Current = new HttpContext(new HttpRequest("page.aspx", "http://server:8080/app/page.aspx?a=1", "a=1"), new HttpResponse(TextWriter.Null));
			try
			{
				var current = new UrlParams();
				Assert.Equal("1", current["a"]);

				Assert.Equal("http://server:8080/other.aspx?b=2", new UrlParams("/other.aspx?b=2").Url);
			}
			finally
			{
				// HttpContext.Current is static, so it is cleared here to keep later tests from
				// seeing this request.
				HttpContext.Current = null;
			}
		}
	}
}
