// Stand-in for EntitySpaces.Interfaces: the contract between the entities and the data provider a host registers.
using System;
using System.Data;

namespace EntitySpaces.Interfaces
{
	/// <summary>Hands out the data provider a connection names (EntitySpaces.LoaderMT.esDataProviderFactory).</summary>
	public interface IDataProviderFactory
	{
		IDataProvider GetDataProvider(string providerName, string providerClass);
	}

	/// <summary>Runs requests against one kind of database.</summary>
	public interface IDataProvider
	{
		/// <summary>Runs the request's dynamic query, SQL text or stored procedure, or loads the whole table.</summary>
		DataTable FillDataTable(esDataRequest request);

		object ExecuteScalar(esDataRequest request);

		int ExecuteNonQuery(esDataRequest request);

		IDataReader ExecuteReader(esDataRequest request);

		/// <summary>Writes the request's row by its state (INSERT, UPDATE or DELETE) and reads back what the database set.</summary>
		void SaveRow(esDataRequest request);
	}

	/// <summary>One piece of work for a data provider.</summary>
	public class esDataRequest
	{
		public esConnectionElement Connection { get; set; }

		/// <summary>Set to run a dynamic query.</summary>
		public esDynamicQuery DynamicQuery { get; set; }

		/// <summary>Set to run SQL text or a stored procedure.</summary>
		public string QueryText { get; set; }

		public esQueryType QueryType { get; set; }

		public esParameters Parameters { get; set; }

		/// <summary>The table's columns, for LoadAll and SaveRow.</summary>
		public esColumnMetadataCollection Columns { get; set; }

		/// <summary>The table's names and SQL types, for LoadAll and SaveRow.</summary>
		public esProviderSpecificMetadata ProviderMetadata { get; set; }

		/// <summary>The row SaveRow writes.</summary>
		public DataRow Row { get; set; }
	}

	public static class esProviderFactory
	{
		/// <summary>Set once by the host, e.g. to new EntitySpaces.LoaderMT.esDataProviderFactory().</summary>
		public static IDataProviderFactory Factory { get; set; }

		internal static IDataProvider GetDataProvider(esConnectionElement connection)
		{
			IDataProviderFactory factory = Factory;
			if (factory == null)
				throw new InvalidOperationException("esProviderFactory.Factory is not set.");
			return factory.GetDataProvider(connection.Provider, connection.ProviderClass);
		}
	}
}
