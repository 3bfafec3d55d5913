/*
 * Holds one open SQL Server connection and takes session-owned application locks on it with
 * sp_getapplock, recording each resource name; Dispose releases them in reverse order with
 * sp_releaseapplock and closes the connection. Because the locks belong to the session, they are
 * held until this object is disposed.
 */
namespace Dravobex.ContentCentral.BusinessObjects
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Globalization;

    internal sealed class SqlSessionApplicationLock : IDisposable
    {
        /// <summary>
        /// Resource names in the order they were acquired; acquiring one resource twice adds it
        /// twice, so each acquire is matched by one release.
        /// </summary>
        private readonly List<string> _resources = new List<string>();
        private SqlConnection _connection;
        private readonly int _commandTimeoutSeconds;

        internal SqlSessionApplicationLock(string connectionString) : this(connectionString, 30)
        {
        }

        /// <summary>
        /// The command timeout must be between 1 and 30 seconds; the connection opens here, so
        /// connection failures surface at construction.
        /// </summary>
        internal SqlSessionApplicationLock(string connectionString, int commandTimeoutSeconds)
        {
            if (commandTimeoutSeconds < 1 || commandTimeoutSeconds > 30)
            {
                throw new ArgumentOutOfRangeException("commandTimeoutSeconds");
            }

            _commandTimeoutSeconds = commandTimeoutSeconds;
            _connection = new SqlConnection(connectionString);
            _connection.Open();
        }

        internal void Acquire(string resource, string mode, string busyMessage)
        {
            Acquire(resource, mode, busyMessage, 30000);
        }

        /// <summary>
        /// The lock wait must be between 0 and 30000 milliseconds. A negative sp_getapplock status
        /// means the lock was not granted and is raised as TimeoutException with the caller's
        /// message; the resource is recorded only on success.
        /// </summary>
        internal void Acquire(string resource, string mode, string busyMessage, int lockTimeoutMilliseconds)
        {
            if (lockTimeoutMilliseconds < 0 || lockTimeoutMilliseconds > 30000)
            {
                throw new ArgumentOutOfRangeException("lockTimeoutMilliseconds");
            }

            using (SqlCommand command = new SqlCommand(@"
DECLARE @result int;
EXEC @result = sys.sp_getapplock @Resource=@resource, @LockMode=@mode,
    @LockOwner='Session', @LockTimeout=@lockTimeout;
SELECT @result;", _connection))
            {
                command.CommandTimeout = _commandTimeoutSeconds;
                command.Parameters.Add("@resource", System.Data.SqlDbType.NVarChar, 255).Value = resource;
                command.Parameters.Add("@mode", System.Data.SqlDbType.NVarChar, 32).Value = mode;
                command.Parameters.Add("@lockTimeout", System.Data.SqlDbType.Int).Value = lockTimeoutMilliseconds;
                int status = Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture);
                if (status < 0)
                {
                    throw new TimeoutException(busyMessage);
                }
            }

            _resources.Add(resource);
        }

        public void Dispose()
        {
            // Clearing the field first makes a second Dispose a no-op.
            SqlConnection connection = _connection;
            if (connection == null)
            {
                return;
            }

            _connection = null;
            bool releaseFailed = false;
            // Releases run in reverse order of acquisition, and a failed release is noted without
            // stopping the others.
            for (int index = _resources.Count - 1; index >= 0; index--)
            {
                try
                {
                    using (SqlCommand command = new SqlCommand(@"
DECLARE @result int;
EXEC @result = sys.sp_releaseapplock @Resource=@resource, @LockOwner='Session';
SELECT @result;", connection))
                    {
                        command.CommandTimeout = _commandTimeoutSeconds;
                        command.Parameters.Add("@resource", System.Data.SqlDbType.NVarChar, 255).Value = _resources[index];
                        int status = Convert.ToInt32(command.ExecuteScalar(), CultureInfo.InvariantCulture);
                        if (status < 0)
                        {
                            releaseFailed = true;
                        }
                    }
                }
                catch
                {
                    releaseFailed = true;
                }
            }

            if (releaseFailed)
            {
                // Do not return a connection with unknown session-lock state to the pool.
                SqlConnection.ClearPool(connection);
            }
            // The connection is disposed whether or not every release succeeded.
            connection.Dispose();
        }
    }
}
