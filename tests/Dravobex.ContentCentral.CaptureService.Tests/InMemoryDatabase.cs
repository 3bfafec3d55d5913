using System;
using System.Collections.Generic;
using System.Data;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.Tests
{
    /// <summary>
    /// The test's database: every query finds nothing and every saved row is kept, by table, so a
    /// test can run code that reads settings and writes rows without SQL Server.
    /// </summary>
    internal sealed class InMemoryDatabase : IDataProviderFactory, IDataProvider
    {
        internal static readonly InMemoryDatabase Instance = new InMemoryDatabase();

        private readonly List<KeyValuePair<string, DataRow>> saved = new List<KeyValuePair<string, DataRow>>();

        /// <summary>Makes this the provider of the default connection (once per test run).</summary>
        internal static InMemoryDatabase Install()
        {
            lock (Instance.saved)
            {
                esProviderFactory.Factory = Instance;
                if (esConfigSettings.DefaultConnection == null)
                {
                    esConfigSettings.ConnectionInfo.Connections.Add(new esConnectionElement { Name = "InMemory", Provider = "InMemory", ProviderClass = "InMemory" });
                }
                Instance.saved.Clear();
            }
            return Instance;
        }

        /// <summary>The rows saved to a table, in the order they were saved.</summary>
        internal List<DataRow> Saved(string table)
        {
            lock (saved)
            {
                return saved.FindAll(pair => pair.Key == table).ConvertAll(pair => pair.Value);
            }
        }

        public IDataProvider GetDataProvider(string providerName, string providerClass)
        {
            return this;
        }

        public DataTable FillDataTable(esDataRequest request)
        {
            return new DataTable();
        }

        public object ExecuteScalar(esDataRequest request)
        {
            return null;
        }

        public int ExecuteNonQuery(esDataRequest request)
        {
            return 0;
        }

        public IDataReader ExecuteReader(esDataRequest request)
        {
            return new DataTable().CreateDataReader();
        }

        public void SaveRow(esDataRequest request)
        {
            DataTable copy = request.Row.Table.Clone();
            copy.ImportRow(request.Row);
            lock (saved)
            {
                saved.Add(new KeyValuePair<string, DataRow>(request.ProviderMetadata.Destination, copy.Rows[0]));
            }
        }
    }
}
