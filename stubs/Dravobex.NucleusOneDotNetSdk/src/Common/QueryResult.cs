// Stand-in for the cloud service SDK's Common.Model.QueryResult: one page of results and the cursor to the next.
using System;

namespace Dravobex.NucleusOneDotNetSdk.Common.Model
{
	[Serializable]
	public class QueryResult<T>
	{
		public QueryResult(T results, string cursor)
		{
			Results = results;
			Cursor = cursor;
		}

		public T Results { get; private set; }

		/// <summary>Null when this was the last page.</summary>
		public string Cursor { get; private set; }
	}
}
