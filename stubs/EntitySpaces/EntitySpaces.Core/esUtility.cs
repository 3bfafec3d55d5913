// Stand-in for EntitySpaces.Core: runs raw SQL on the default connection.
using System;
using System.Data;
using EntitySpaces.Interfaces;

namespace EntitySpaces.Core
{
	public class esUtility
	{
		private readonly esConnection connection = new esConnection();

		public int ExecuteNonQuery(esQueryType queryType, string query, esParameters parameters)
		{
			return esDataProvider.ExecuteNonQuery(this.connection, queryType, query, parameters);
		}

		/// <summary>The caller disposes the reader, which closes its connection outside a transaction scope.</summary>
		public IDataReader ExecuteReader(esQueryType queryType, string query, esParameters parameters)
		{
			return esDataProvider.ExecuteReader(this.connection, queryType, query, parameters);
		}

		public object ExecuteScalar(esQueryType queryType, string query, esParameters parameters)
		{
			return esDataProvider.ExecuteScalar(this.connection, queryType, query, parameters);
		}

		public object ExecuteScalar(esQueryType queryType, string query)
		{
			return this.ExecuteScalar(queryType, query, null);
		}

		public DataTable FillDataTable(esQueryType queryType, string query, esParameters parameters)
		{
			return esDataProvider.FillDataTable(this.connection, queryType, query, parameters);
		}
	}
}
