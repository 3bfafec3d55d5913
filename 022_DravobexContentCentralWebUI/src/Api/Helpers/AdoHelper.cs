using System.Data.SqlClient;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    /// <summary>
    /// Plain ADO.NET reads on the Content Central database.
    /// </summary>
    public static class AdoHelper
    {
        /// <summary>
        /// Runs the query and returns how many rows it gave.
        /// </summary>
        public static int ExecuteQueryRecordCount(string sql)
        {
            using (var connection = new SqlConnection(DB.EsDefaultConnectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                connection.Open();
                int count = 0;
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        count++;
                    }
                }
                return count;
            }
        }
    }
}
