/*
 * Reads and claims the device identifier stored in the first row, by Id, of the AdmLOAValidation
 * table, opening a new connection for each call. TryRead only reports what is stored.
 * TryPersistIfEmpty writes a candidate into that row only when its DeviceId is empty. A value
 * already stored is never overwritten and is returned in place of the candidate.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.HealthService.Licensing
{
    internal sealed class AdmLoaDeviceIdentityStore : IDeviceIdentityStore
    {
        public bool TryRead(out string deviceId)
        {
            deviceId = null;

            using (SqlConnection conn = new SqlConnection(DB.EsDefaultConnectionString))
            using (SqlCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = @"SELECT TOP (1) [DeviceId] FROM [dbo].[AdmLOAValidation] ORDER BY [Id];";
                conn.Open();

                using (SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.SingleRow))
                {
                    // An empty table yields false, while a row whose DeviceId is NULL yields true
                    // with a null id, so callers must still check the value.
                    if (!reader.Read())
                    {
                        return false;
                    }

                    if (!reader.IsDBNull(0))
                    {
                        deviceId = reader.GetString(0);
                    }

                    return true;
                }
            }
        }

        public bool TryPersistIfEmpty(string candidate, out string effectiveDeviceId)
        {
            effectiveDeviceId = null;

            using (SqlConnection conn = new SqlConnection(DB.EsDefaultConnectionString))
            {
                conn.Open();
                // Serializable isolation plus UPDLOCK and HOLDLOCK on the row lookup make
                // concurrent callers queue on the same row, so two processes cannot both see it
                // empty and each write their own candidate.
                using (SqlTransaction tx = conn.BeginTransaction(IsolationLevel.Serializable))
                using (SqlCommand cmd = conn.CreateCommand())
                {
                    cmd.Transaction = tx;
                    cmd.CommandText = @"
SET NOCOUNT ON;
DECLARE @RowId int;
SELECT TOP (1) @RowId = [Id]
FROM [dbo].[AdmLOAValidation] WITH (UPDLOCK, HOLDLOCK)
ORDER BY [Id];

IF @RowId IS NOT NULL
BEGIN
    UPDATE [dbo].[AdmLOAValidation]
       SET [DeviceId] = @Candidate
     WHERE [Id] = @RowId
       AND NULLIF(LTRIM(RTRIM([DeviceId])), N'') IS NULL;

    SELECT [DeviceId]
    FROM [dbo].[AdmLOAValidation]
    WHERE [Id] = @RowId;
END";
                    cmd.Parameters.Add("@Candidate", SqlDbType.NVarChar, 128).Value = candidate;

                    object scalar = cmd.ExecuteScalar();
                    // When the table has no row, the batch selects nothing and the scalar is null,
                    // so the method returns false without inserting a row.
                    if (scalar != null && scalar != DBNull.Value)
                    {
                        effectiveDeviceId = Convert.ToString(scalar);
                    }

                    tx.Commit();
                }
            }

            return !string.IsNullOrWhiteSpace(effectiveDeviceId);
        }
    }
}
