using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Dravobex.ContentCentral.BusinessObjects.DatabaseExtensionMethods
{
    public static class EntityCollectionExtensions
    {
        /// <summary>
        /// Loads a collection from the database based on primary key values, in batches to avoid
        /// exceeding SQL Server's 2100 parameter limit. Additional records are combined to the
        /// collection. The collection is not cleared prior to loading.
        /// </summary>
        /// <param name="collection">The collection to load into.</param>
        /// <param name="keys">The primary key (Guid) values to load.</param>
        /// <param name="batchSize">The maximum number of keys per batch (defaults to 2000).</param>
        /// <returns>True if any data was loaded; otherwise false.</returns>
        public static bool LoadByPrimaryKeys(
            this esEntityCollection collection,
            IEnumerable<Guid> keys,
            int batchSize = 2000)
        {
            // A null or empty key sequence returns false without touching the database or the
            // collection.
            if (keys == null || !keys.Any())
                return false;

            bool anyLoaded = false;
            var keyList = keys.ToList();
            // Rounds up so a partial last batch is still loaded, e.g. 4500 keys at 2000 per batch
            // gives 3 batches of 2000, 2000 and 500.
            int totalBatches = (int)Math.Ceiling((double)keyList.Count / batchSize);

            // Look up the protected Load overload:
            // protected virtual bool Load(esQueryType qt, string sql, esParameters parms)
            var loadMethod = collection.GetType().GetMethod(
                "Load",
                BindingFlags.NonPublic | BindingFlags.Instance,
                null,
                new Type[] { typeof(esQueryType), typeof(string), typeof(esParameters) },
                null);
            // Load and Combine are protected, so they are reached by reflection; a collection type
            // without them fails here before any query runs.
            if (loadMethod == null)
                throw new InvalidOperationException(
                    $"Could not find protected method 'Load' on type {collection.GetType().FullName}");

            // Look up the protected Combine method:
            // protected virtual void Combine(esEntityCollection obj)
            var combineMethod = collection.GetType().GetMethod(
                "Combine",
                BindingFlags.NonPublic | BindingFlags.Instance);
            if (combineMethod == null)
                throw new InvalidOperationException(
                    $"Could not find protected method 'Combine' on type {collection.GetType().FullName}");

            // The entity type name is used as the table name, so the query only works where the
            // table is named after the entity and has an [Id] column.
            string entityTypeName = collection.GetEntityType().Name;

            for (int batch = 0; batch < totalBatches; batch++)
            {
                // Each batch gets at most batchSize keys; batchSize must be positive, since zero
                // makes the batch count come out wrong and a negative value breaks Take.
                var batchKeys = keyList.Skip(batch * batchSize).Take(batchSize).ToList();

                // Build IN clause
                var paramNames = new List<string>();
                var parameters = new esParameters();
                for (int i = 0; i < batchKeys.Count; i++)
                {
                    // Parameter names restart at p0 in every batch, which is fine because each
                    // batch has its own esParameters and query.
                    string paramName = $"p{i}";
                    paramNames.Add($"@{paramName}");
                    parameters.Add(paramName, batchKeys[i]);
                }

                string inClause = string.Join(", ", paramNames);
                string sql = $"SELECT * FROM [{entityTypeName}] WHERE [Id] IN ({inClause})";

                // Create a temp collection of the same type to load into,
                // then combine it into the real collection
                var tempCollection = (esEntityCollection)Activator.CreateInstance(collection.GetType());

                object result = loadMethod.Invoke(tempCollection, new object[]
                {
                    esQueryType.ByQuery,
                    sql,
                    parameters
                });

                // A non-bool or false result is treated as nothing loaded, and that batch is not
                // combined.
                bool loaded = result is bool b && b;
                if (loaded)
                {
                    combineMethod.Invoke(collection, new object[] { tempCollection });
                    anyLoaded = true;
                }
            }

            return anyLoaded;
        }
    }
}
