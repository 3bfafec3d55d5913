// Stand-in for EntitySpaces.SqlClientProvider: runs requests on SQL Server with SqlClient, inside the current esTransactionScope.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using EntitySpaces.DynamicQuery.Sql;
using EntitySpaces.Interfaces;

namespace EntitySpaces.SqlClientProvider
{
	/// <summary>The provider a connection names with Provider "EntitySpaces.SqlClientProvider", ProviderClass "DataProvider".</summary>
	public class DataProvider : IDataProvider
	{
		public DataTable FillDataTable(esDataRequest request)
		{
			using (SqlCommand command = CreateCommand(request))
			{
				Enlist(command, request);
				try
				{
					DataTable table = new DataTable();
					using (SqlDataAdapter adapter = new SqlDataAdapter(command))
						adapter.Fill(table);
					return table;
				}
				finally
				{
					esTransactionScope.DeEnlist(command);
				}
			}
		}

		public object ExecuteScalar(esDataRequest request)
		{
			using (SqlCommand command = CreateCommand(request))
			{
				Enlist(command, request);
				try
				{
					return command.ExecuteScalar();
				}
				finally
				{
					esTransactionScope.DeEnlist(command);
				}
			}
		}

		public int ExecuteNonQuery(esDataRequest request)
		{
			using (SqlCommand command = CreateCommand(request))
			{
				Enlist(command, request);
				try
				{
					return command.ExecuteNonQuery();
				}
				finally
				{
					esTransactionScope.DeEnlist(command);
				}
			}
		}

		/// <summary>Outside a transaction the reader closes its connection when it is disposed.</summary>
		public IDataReader ExecuteReader(esDataRequest request)
		{
			SqlCommand command = CreateCommand(request);
			Enlist(command, request);
			try
			{
				return command.Transaction == null ? command.ExecuteReader(CommandBehavior.CloseConnection) : command.ExecuteReader();
			}
			catch
			{
				esTransactionScope.DeEnlist(command);
				throw;
			}
		}

		/// <summary>INSERT (reading back what the database set), UPDATE or DELETE of the request's row.</summary>
		public void SaveRow(esDataRequest request)
		{
			DataRow row = request.Row;
			esParameters parameters = new esParameters();
			List<string> readBack = new List<string>();
			string sql;
			switch (row.RowState)
			{
				case DataRowState.Added:
					sql = SqlGenerator.Insert(request.Columns, request.ProviderMetadata, row, parameters, readBack);
					break;
				case DataRowState.Modified:
					sql = SqlGenerator.Update(request.Columns, request.ProviderMetadata, row, parameters);
					break;
				case DataRowState.Deleted:
					sql = SqlGenerator.Delete(request.Columns, request.ProviderMetadata, row, parameters);
					break;
				default:
					return;
			}
			if (sql == null)
				return;

			using (SqlCommand command = new SqlCommand(sql))
			{
				AddParameters(command, parameters);
				SetTimeout(command, request);
				Enlist(command, request);
				try
				{
					if (readBack.Count == 0)
					{
						command.ExecuteNonQuery();
						return;
					}
					using (SqlDataReader reader = command.ExecuteReader())
					{
						if (!reader.Read())
							return;
						foreach (string column in readBack)
						{
							if (!row.Table.Columns.Contains(column))
								row.Table.Columns.Add(column, reader.GetFieldType(reader.GetOrdinal(column)));
							row[column] = reader[column];
						}
					}
				}
				finally
				{
					esTransactionScope.DeEnlist(command);
				}
			}
		}

		private static SqlCommand CreateCommand(esDataRequest request)
		{
			SqlCommand command = new SqlCommand();
			esParameters parameters = request.Parameters ?? new esParameters();
			if (request.DynamicQuery != null)
			{
				parameters = new esParameters();
				command.CommandText = SqlGenerator.Select(request.DynamicQuery, parameters);
			}
			else if (request.QueryText != null)
			{
				command.CommandText = request.QueryText;
				command.CommandType = IsStoredProcedure(request.QueryType) ? CommandType.StoredProcedure : CommandType.Text;
			}
			else
			{
				command.CommandText = SqlGenerator.SelectAll(request.ProviderMetadata);
			}
			AddParameters(command, parameters);
			SetTimeout(command, request);
			return command;
		}

		private static bool IsStoredProcedure(esQueryType queryType)
		{
			return queryType == esQueryType.StoredProcedure || queryType == esQueryType.ByPrimaryKey || queryType == esQueryType.SingleRow;
		}

		private static void AddParameters(SqlCommand command, esParameters parameters)
		{
			foreach (esParameter parameter in parameters)
			{
				SqlParameter sqlParameter = new SqlParameter("@" + parameter.Name.TrimStart('@'), parameter.Value ?? DBNull.Value);
				if (parameter.DbType.HasValue)
					sqlParameter.DbType = parameter.DbType.Value;
				command.Parameters.Add(sqlParameter);
			}
		}

		private static void SetTimeout(SqlCommand command, esDataRequest request)
		{
			if (request.Connection.CommandTimeout.HasValue)
				command.CommandTimeout = request.Connection.CommandTimeout.Value;
		}

		private static void Enlist(SqlCommand command, esDataRequest request)
		{
			esTransactionScope.Enlist(command, request.Connection.ConnectionString, delegate { return new SqlConnection(); });
		}
	}
}
