/*
 * Runs one stored folder-cleanup command under a session-owned SQL Server application lock named
 * after the command id, so only one session works on that command at a time. With the lock held it
 * loads the command row, checks that it is a folder command for the given catalog, and passes its
 * parsed request to the cleanup processor. A Complete result deletes the row; any other result
 * writes back the attempt count and pushes CreatedUtc forward, which acts as the time the command
 * is next due. The lock is released in a finally block on the same connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Processes one durable physical-folder cleanup instruction under a command-identity lock.
    /// The scheduler does not need to know when the same folder is later used or re-created.
    /// </summary>
    public static class DeferredFolderCleanupJob
    {
        public static DeferredFolderCleanupResult Process(Guid commandId, Guid catalogId)
        {
            // With pooling off, closing this connection ends the SQL session, and a Session-owned
            // app lock ends with it.
            var builder = new SqlConnectionStringBuilder(esConfigSettings.DefaultConnection.ConnectionString)
            {
                ConnectTimeout = 3,
                Pooling = false
            };

            using (var connection = new SqlConnection(builder.ConnectionString))
            {
                connection.Open();

                using (var command = connection.CreateCommand())
                {
                    command.CommandTimeout = 10;
                    command.CommandText =
                        "DECLARE @result int; " +
                        "EXEC @result = sys.sp_getapplock @Resource=@resource, @LockMode='Exclusive', @LockOwner='Session', @LockTimeout=0; " +
                        "SELECT @result;";
                    command.Parameters.Add("@resource", SqlDbType.NVarChar, 255).Value =
                        "CC:FolderCleanup:" + commandId.ToString("N");

                    // sp_getapplock returns 0 or 1 when granted and a negative code otherwise;
                    // with LockTimeout=0 a lock held elsewhere fails at once, giving Retry. This
                    // return comes before the try, so no release is attempted.
                    if (Convert.ToInt32(command.ExecuteScalar()) < 0)
                        return DeferredFolderCleanupResult.Retry;
                }

                try
                {
                    var serviceCommand = new ServiceCommand();
                    // A row that no longer exists leaves nothing to clean up, so it counts as
                    // done.
                    if (!serviceCommand.LoadByPrimaryKey(commandId))
                        return DeferredFolderCleanupResult.Complete;

                    if (serviceCommand.ServiceEnum != ServiceEnum.Folder ||
                        serviceCommand.CatalogId != catalogId)
                    {
                        return DeferredFolderCleanupResult.Blocked;
                    }

                    if (serviceCommand.CreatedUtc.HasValue &&
                        serviceCommand.CreatedUtc.Value > DateTime.UtcNow)
                    {
                        // Protect against future-dated rows becoming immediately due.
                        return DeferredFolderCleanupResult.Retry;
                    }

                    DeferredFolderCleanupRequest request = null;
                    bool madeProgress = false;
                    DeferredFolderCleanupResult result;

                    try
                    {
                        // The outcome's Request replaces the parsed one so that any state the
                        // processor changed is what gets written back.
                        request = DeferredFolderCleanupRequest.Parse(serviceCommand.CommandXml);
                        var outcome = DeferredFolderCleanupProcessor.Execute(request, catalogId);
                        result = outcome.Result;
                        request = outcome.Request;
                        madeProgress = outcome.MadeProgress;
                    }
                    catch (ArgumentException)
                    {
                        // These three exception types mean the command data is bad and a retry
                        // would fail the same way; if Parse threw, request stays null.
                        result = DeferredFolderCleanupResult.Blocked;
                    }
                    catch (System.IO.InvalidDataException)
                    {
                        result = DeferredFolderCleanupResult.Blocked;
                    }
                    catch (System.Xml.XmlException)
                    {
                        result = DeferredFolderCleanupResult.Blocked;
                    }
                    catch (Exception)
                    {
                        // File I/O and remote-provider faults are transient.
                        result = DeferredFolderCleanupResult.Retry;
                    }

                    if (result == DeferredFolderCleanupResult.Complete)
                    {
                        serviceCommand.MarkAsDeleted();
                        serviceCommand.Save();
                    }
                    else
                    {
                        // Progress on a Retry resets the count to 0; otherwise it is Attempt+1
                        // capped at 1,000,000, or 1 when the XML never parsed. Example: Attempt 3
                        // with no progress gives 4.
                        int nextAttempt = madeProgress && result == DeferredFolderCleanupResult.Retry
                            ? 0
                            : request == null ? 1 : Math.Min(1000000, request.Attempt + 1);
                        // Unparseable XML is kept as it is.
                        if (request != null)
                            serviceCommand.CommandXml = request.WithAttempt(nextAttempt).ToCommandXml();

                        // Blocked waits a day and progress waits 3 seconds; otherwise 30·2^(n−1)
                        // seconds, capped at one hour. Attempt 1 gives 30s and 4 gives 240s; from
                        // 8 on, 30·128 = 3840 is capped to 3600.
                        double delay = result == DeferredFolderCleanupResult.Blocked
                            ? 24 * 60 * 60
                            : madeProgress ? 3
                            : Math.Min(60 * 60, 30 * Math.Pow(2, Math.Min(nextAttempt - 1, 7)));
                        // A future CreatedUtc makes the date check above return Retry until this
                        // time passes.
                        serviceCommand.CreatedUtc = DateTime.UtcNow.AddSeconds(delay);
                        serviceCommand.Save();
                    }

                    return result;
                }
                finally
                {
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandTimeout = 10;
                        command.CommandText =
                            "EXEC sys.sp_releaseapplock @Resource=@resource, @LockOwner='Session';";
                        // The resource name must match the one locked above exactly.
                        command.Parameters.Add("@resource", SqlDbType.NVarChar, 255).Value =
                            "CC:FolderCleanup:" + commandId.ToString("N");

                        try
                        {
                            command.ExecuteNonQuery();
                        }
                        catch
                        {
                            // Remove the dead/indeterminate session from the pool.
                            SqlConnection.ClearPool(connection);
                        }
                    }
                }
            }
        }
    }
}
