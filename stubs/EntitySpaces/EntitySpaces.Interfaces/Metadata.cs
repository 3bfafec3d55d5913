// Stand-in for EntitySpaces.Interfaces: the column and table metadata that the generated *Metadata classes fill in.
using System;
using System.Collections;
using System.Collections.Generic;

namespace EntitySpaces.Interfaces
{
	/// <summary>What an entity, collection or query knows about its table.</summary>
	public interface IMetadata
	{
		esColumnMetadataCollection Columns { get; }

		Guid DataID { get; }

		bool MultiProviderMode { get; }

		/// <summary>The table names, stored procedure names and SQL types for one provider map ("esDefault").</summary>
		esProviderSpecificMetadata GetProviderMetadata(string mapName);
	}

	[Serializable]
	public class esColumnMetadata
	{
		public esColumnMetadata(string name, int ordinal, Type type, esSystemType esType)
		{
			this.Name = name;
			this.Ordinal = ordinal;
			this.Type = type;
			this.esType = esType;
			this.PropertyName = name;
		}

		/// <summary>The column name in the table.</summary>
		public string Name { get; private set; }

		public int Ordinal { get; private set; }

		public Type Type { get; private set; }

		public esSystemType esType { get; private set; }

		public string PropertyName { get; set; }

		public int NumericPrecision { get; set; }

		public int NumericScale { get; set; }

		/// <summary>Characters the column holds; -1 for (max).</summary>
		public long CharacterMaxLength { get; set; }

		/// <summary>The table gives the column a default, so an INSERT leaves it out while it is null and reads it back.</summary>
		public bool HasDefault { get; set; }

		/// <summary>The default's SQL text, e.g. "(newid())".</summary>
		public string Default { get; set; }

		public bool IsNullable { get; set; }

		public bool IsInPrimaryKey { get; set; }

		/// <summary>An identity column: never written, read back after an INSERT.</summary>
		public bool IsAutoIncrement { get; set; }

		/// <summary>A computed column: never written, read back after an INSERT.</summary>
		public bool IsComputed { get; set; }
	}

	[Serializable]
	public class esColumnMetadataCollection : IEnumerable<esColumnMetadata>
	{
		private readonly List<esColumnMetadata> columns = new List<esColumnMetadata>();

		public void Add(esColumnMetadata column)
		{
			this.columns.Add(column);
		}

		public int Count
		{
			get { return this.columns.Count; }
		}

		/// <summary>The column of that name, or null.</summary>
		public esColumnMetadata this[string columnName]
		{
			get { return this.FindByColumnName(columnName); }
		}

		public esColumnMetadata FindByColumnName(string columnName)
		{
			foreach (esColumnMetadata column in this.columns)
			{
				if (column.Name == columnName)
					return column;
			}
			return null;
		}

		public esColumnMetadata FindByPropertyName(string propertyName)
		{
			foreach (esColumnMetadata column in this.columns)
			{
				if (column.PropertyName == propertyName)
					return column;
			}
			return null;
		}

		public IEnumerator<esColumnMetadata> GetEnumerator()
		{
			return this.columns.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.columns.GetEnumerator();
		}
	}

	/// <summary>The database type of a column ("uniqueidentifier", "nvarchar"...) and the CLR type it maps to.</summary>
	[Serializable]
	public class esTypeMap
	{
		public esTypeMap(string nativeType, string systemType)
		{
			this.NativeType = nativeType;
			this.SystemType = systemType;
		}

		public string NativeType { get; private set; }

		public string SystemType { get; private set; }
	}

	/// <summary>Table and stored procedure names and the type map of one provider map.</summary>
	[Serializable]
	public class esProviderSpecificMetadata
	{
		private readonly Dictionary<string, esTypeMap> typeMaps = new Dictionary<string, esTypeMap>();

		public void AddTypeMap(string columnName, esTypeMap typeMap)
		{
			this.typeMaps[columnName] = typeMap;
		}

		/// <summary>The type map of a column, or null.</summary>
		internal esTypeMap GetTypeMap(string columnName)
		{
			esTypeMap typeMap;
			return this.typeMaps.TryGetValue(columnName, out typeMap) ? typeMap : null;
		}

		/// <summary>The table or view that loads read from.</summary>
		public string Source { get; set; }

		/// <summary>The table that saves write to.</summary>
		public string Destination { get; set; }

		public string spInsert { get; set; }

		public string spUpdate { get; set; }

		public string spDelete { get; set; }

		public string spLoadAll { get; set; }

		public string spLoadByPrimaryKey { get; set; }
	}
}
