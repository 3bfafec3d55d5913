using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	// Loads a query into a DataTable on a plain SqlConnection, with two
	// things esDynamicQuery.Load does not offer:
	//
	// 1. A hard per-query timeout. It caps the connect timeout and sets the
	//    command timeout.
	//
	// 2. Cancellation through SqlCommand.Cancel(). This stops the statement
	//    on the server without aborting the thread. The reader, command and
	//    connection are still closed by their using blocks afterwards.
	//
	// The connection is opened on DB.EsDefaultConnectionString.
	internal static class BoundedSqlQuery
	{
		internal static DataTable Load(string sql, esParameters parms, int timeoutSeconds, CancellationToken cancellationToken)
		{
			if (timeoutSeconds < 1)
				throw new ArgumentOutOfRangeException("timeoutSeconds");

			cancellationToken.ThrowIfCancellationRequested();

			SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(DB.EsDefaultConnectionString);
			// Caps the connect timeout at the query timeout, and never below one second. For
			// example, a default of 15 with timeoutSeconds 5 gives 5, and a stored 0 with
			// timeoutSeconds 30 gives 1.
			builder.ConnectTimeout = Math.Min(timeoutSeconds, Math.Max(1, builder.ConnectTimeout));

			using (SqlConnection connection = new SqlConnection(builder.ConnectionString))
			using (SqlCommand command = connection.CreateCommand())
			{
				command.CommandText = sql;
				// The server-side limit for the statement itself. It is separate from the connect
				// timeout set above.
				command.CommandTimeout = timeoutSeconds;

				foreach (esParameter parm in parms)
					command.Parameters.AddWithValue(parm.Name, parm.Value ?? DBNull.Value);

				connection.OpenAsync(cancellationToken).GetAwaiter().GetResult();

				try
				{
					// Registered only after the connection is open, so a cancel fires against a
					// live command. Disposing the registration before the reader closes stops a
					// late Cancel() from reaching a disposed command.
					using (cancellationToken.Register(() =>
					{
						try { command.Cancel(); }
						catch (SqlException) { }			// already finished, or mid-execute already
						catch (InvalidOperationException) { }	// connection/command already gone
					}))
					using (SqlDataReader reader = command.ExecuteReaderAsync(cancellationToken).GetAwaiter().GetResult())
					{
						DataTable table = new DataTable();
						table.Load(reader);

						// Cancellation can arrive while rows are still being loaded. This line
						// discards a partly filled table instead of returning it.
						cancellationToken.ThrowIfCancellationRequested();
						return table;
					}
				}
				catch (SqlException) when (cancellationToken.IsCancellationRequested)
				{
					// Surface cancellation as OperationCanceledException instead of
					// a network-level SqlException, so callers only ever have one
					// exception to check for.
					cancellationToken.ThrowIfCancellationRequested();
					// Not cancelled after all, so the original SqlException is rethrown unchanged.
					throw;
				}
			}
		}
	}
}
