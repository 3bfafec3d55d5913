/*
 * Holds the provider settings for an EntitySpaces SQL connection as plain strings. Each setting
 * starts from a built-in default and can be overwritten freely, with null included. Nothing in
 * this class validates or converts the values, so a caller that needs a number or a version must
 * parse the text itself.
 */
namespace Dravobex.ContentCentral.ConfigurationManager
{
   public class EntitySpacesConnectionInfo
   {
      private string name = DefaultName;
      private string providerMetadataKey = DefaultProviderMetadataKey;
      private string sqlAccessType = DefaultSqlAccessType;
      private string provider = DefaultProvider;
      private string providerClass = DefaultProviderClass;
      private string databaseVersion = DefaultDatabaseVersion;
      private string commandTimeout = DefaultCommandTimeout;

      /// <summary>
      /// These defaults sit below the fields that use them, which works because constants are
      /// compile-time values. DatabaseVersion and CommandTimeout are kept as text, not numbers.
      /// </summary>
      private const string DefaultName = "SQL";
      private const string DefaultProviderMetadataKey = "esDefault";
      private const string DefaultSqlAccessType = "DynamicSQL";
      private const string DefaultProvider = "EntitySpaces.SqlClientProvider";
      private const string DefaultProviderClass = "DataProvider";
      private const string DefaultDatabaseVersion = "2005";
      private const string DefaultCommandTimeout = "120";

      public EntitySpacesConnectionInfo()
      {
      }

      public string Name { get { return name; } set { name = value; } }
      public string ProviderMetadataKey { get { return providerMetadataKey; } set { providerMetadataKey = value; } }
      public string SqlAccessType { get { return sqlAccessType; } set { sqlAccessType = value; } }
      public string Provider { get { return provider; } set { provider = value; } }
      public string ProviderClass { get { return providerClass; } set { providerClass = value; } }
      public string DatabaseVersion { get { return databaseVersion; } set { databaseVersion = value; } }
      public string CommandTimeout { get { return commandTimeout; } set { commandTimeout = value; } }
   }
}
