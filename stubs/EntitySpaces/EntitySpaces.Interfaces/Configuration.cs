// Stand-in for EntitySpaces.Interfaces: the connection settings the hosts register at start-up (TheSystem.SetupEntitySpacesConnection).
using System;
using System.Collections;
using System.Collections.Generic;

namespace EntitySpaces.Interfaces
{
	/// <summary>One named connection: where the database is and which provider reaches it.</summary>
	[Serializable]
	public class esConnectionElement
	{
		public esConnectionElement()
		{
			this.ProviderMetadataKey = "esDefault";
			this.SqlAccessType = esSqlAccessType.DynamicSQL;
		}

		public string Name { get; set; }

		public string ConnectionString { get; set; }

		/// <summary>Seconds a command may run; null leaves the provider's default.</summary>
		public int? CommandTimeout { get; set; }

		public string DatabaseVersion { get; set; }

		/// <summary>The provider's assembly (and namespace), e.g. "EntitySpaces.SqlClientProvider".</summary>
		public string Provider { get; set; }

		/// <summary>The provider's class in that namespace, e.g. "DataProvider".</summary>
		public string ProviderClass { get; set; }

		/// <summary>The metadata map the provider reads table names from ("esDefault").</summary>
		public string ProviderMetadataKey { get; set; }

		public esSqlAccessType SqlAccessType { get; set; }
	}

	public class esConnectionElementCollection : IEnumerable<esConnectionElement>
	{
		private readonly List<esConnectionElement> elements = new List<esConnectionElement>();

		public void Add(esConnectionElement element)
		{
			lock (this.elements)
			{
				this.elements.Add(element);
			}
		}

		public int Count
		{
			get
			{
				lock (this.elements)
				{
					return this.elements.Count;
				}
			}
		}

		/// <summary>The element of that name (the last one added wins), or null.</summary>
		public esConnectionElement this[string name]
		{
			get
			{
				lock (this.elements)
				{
					for (int i = this.elements.Count - 1; i >= 0; i--)
					{
						if (string.Equals(this.elements[i].Name, name, StringComparison.OrdinalIgnoreCase))
							return this.elements[i];
					}
					return null;
				}
			}
		}

		public IEnumerator<esConnectionElement> GetEnumerator()
		{
			lock (this.elements)
			{
				return new List<esConnectionElement>(this.elements).GetEnumerator();
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}

	public class esConnectionInfoSettings
	{
		private readonly esConnectionElementCollection connections = new esConnectionElementCollection();

		public esConnectionElementCollection Connections
		{
			get { return this.connections; }
		}

		/// <summary>The name of the connection used where none is named.</summary>
		public string Default { get; set; }
	}

	public static class esConfigSettings
	{
		private static readonly esConnectionInfoSettings connectionInfo = new esConnectionInfoSettings();

		public static esConnectionInfoSettings ConnectionInfo
		{
			get { return connectionInfo; }
		}

		/// <summary>The connection named by ConnectionInfo.Default (the first one when Default is unset), or null.</summary>
		public static esConnectionElement DefaultConnection
		{
			get
			{
				string name = connectionInfo.Default;
				if (name != null)
					return connectionInfo.Connections[name];
				foreach (esConnectionElement element in connectionInfo.Connections)
					return element;
				return null;
			}
		}

		/// <summary>The connection of that name, or the default connection when the name is null or empty.</summary>
		internal static esConnectionElement Resolve(string name)
		{
			esConnectionElement element = string.IsNullOrEmpty(name) ? DefaultConnection : connectionInfo.Connections[name];
			if (element == null)
				throw new InvalidOperationException(string.IsNullOrEmpty(name)
					? "No EntitySpaces connection is configured: add one to esConfigSettings.ConnectionInfo.Connections."
					: "The EntitySpaces connection '" + name + "' is not configured.");
			return element;
		}
	}

	/// <summary>The connection an entity, collection or query runs on: a name, or the default connection.</summary>
	[Serializable]
	public class esConnection
	{
		/// <summary>The configured connection's name; null means the default connection.</summary>
		public string Name { get; set; }

		public esSqlAccessType SqlAccessType
		{
			get
			{
				esConnectionElement element = string.IsNullOrEmpty(this.Name) ? esConfigSettings.DefaultConnection : esConfigSettings.ConnectionInfo.Connections[this.Name];
				return element == null ? esSqlAccessType.DynamicSQL : element.SqlAccessType;
			}
		}

		/// <summary>The metadata map name of the connection ("esDefault" when none is configured).</summary>
		internal string ProviderMetadataKey
		{
			get
			{
				esConnectionElement element = string.IsNullOrEmpty(this.Name) ? esConfigSettings.DefaultConnection : esConfigSettings.ConnectionInfo.Connections[this.Name];
				return element == null || string.IsNullOrEmpty(element.ProviderMetadataKey) ? "esDefault" : element.ProviderMetadataKey;
			}
		}

		internal esConnectionElement Element
		{
			get { return esConfigSettings.Resolve(this.Name); }
		}
	}
}
