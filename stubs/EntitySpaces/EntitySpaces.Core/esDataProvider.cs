// Stand-in for EntitySpaces.Core: hands the work of entities, collections and esUtility to the provider of their connection.
using System;
using System.Data;
using EntitySpaces.Interfaces;

namespace EntitySpaces.Core
{
	public sealed class esDataProvider
	{
		private esDataProvider()
		{
		}

		private static esDataRequest Request(esConnection connection, esQueryType queryType, string text, esParameters parameters)
		{
			esDataRequest request = new esDataRequest();
			request.Connection = connection.Element;
			request.QueryType = queryType;
			request.QueryText = text;
			request.Parameters = parameters;
			return request;
		}

		internal static DataTable FillDataTable(esConnection connection, esQueryType queryType, string text, esParameters parameters)
		{
			esDataRequest request = Request(connection, queryType, text, parameters);
			return esProviderFactory.GetDataProvider(request.Connection).FillDataTable(request);
		}

		internal static object ExecuteScalar(esConnection connection, esQueryType queryType, string text, esParameters parameters)
		{
			esDataRequest request = Request(connection, queryType, text, parameters);
			return esProviderFactory.GetDataProvider(request.Connection).ExecuteScalar(request);
		}

		internal static int ExecuteNonQuery(esConnection connection, esQueryType queryType, string text, esParameters parameters)
		{
			esDataRequest request = Request(connection, queryType, text, parameters);
			return esProviderFactory.GetDataProvider(request.Connection).ExecuteNonQuery(request);
		}

		internal static IDataReader ExecuteReader(esConnection connection, esQueryType queryType, string text, esParameters parameters)
		{
			esDataRequest request = Request(connection, queryType, text, parameters);
			return esProviderFactory.GetDataProvider(request.Connection).ExecuteReader(request);
		}

		/// <summary>Every row of the table: SELECT * with dynamic SQL, the spLoadAll procedure otherwise.</summary>
		internal static DataTable LoadAll(esConnection connection, IMetadata meta, esSqlAccessType sqlAccessType)
		{
			esProviderSpecificMetadata map = meta.GetProviderMetadata(connection.ProviderMetadataKey);
			if (sqlAccessType == esSqlAccessType.StoredProcedure)
				return FillDataTable(connection, esQueryType.StoredProcedure, map.spLoadAll, null);

			esDataRequest request = Request(connection, esQueryType.Text, null, null);
			request.Columns = meta.Columns;
			request.ProviderMetadata = map;
			return esProviderFactory.GetDataProvider(request.Connection).FillDataTable(request);
		}

		/// <summary>Writes one added, modified or deleted row with generated SQL.</summary>
		internal static void SaveRow(esConnection connection, IMetadata meta, DataRow row, esSqlAccessType sqlAccessType)
		{
			// With the StoredProcedure access type, EntitySpaces saves through its generated
			// insert, update and delete procedures. This stub throws for that type instead, and
			// only writes rows with generated SQL.
			if (sqlAccessType == esSqlAccessType.StoredProcedure)
				throw new NotSupportedException("Saving through the proc_* stored procedures is not supported; use esSqlAccessType.DynamicSQL.");

			esDataRequest request = Request(connection, esQueryType.Text, null, null);
			request.Columns = meta.Columns;
			request.ProviderMetadata = meta.GetProviderMetadata(connection.ProviderMetadataKey);
			request.Row = row;
			esProviderFactory.GetDataProvider(request.Connection).SaveRow(request);
		}
	}
}
