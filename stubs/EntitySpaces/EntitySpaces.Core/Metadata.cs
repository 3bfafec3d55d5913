// Stand-in for EntitySpaces.Core: the base of the generated *Metadata classes and the descriptor of their child properties.
using System;
using System.Collections.Generic;
using EntitySpaces.Interfaces;

namespace EntitySpaces.Core
{
	/// <summary>Holds what a generated *Metadata class fills in: its columns and its provider maps.</summary>
	[Serializable]
	public class esMetadata
	{
		/// <summary>Builds (once) and returns the provider map of that name.</summary>
		public delegate esProviderSpecificMetadata MapToMeta(string mapName);

		protected esColumnMetadataCollection _columns;

		protected Guid _dataID = Guid.NewGuid();

		protected Dictionary<string, esProviderSpecificMetadata> _providerMetadataMaps = new Dictionary<string, esProviderSpecificMetadata>();

		/// <summary>The table or view of the default connection's metadata map.</summary>
		public string Source
		{
			get
			{
				esConnectionElement connection = esConfigSettings.DefaultConnection;
				string mapName = connection == null || string.IsNullOrEmpty(connection.ProviderMetadataKey) ? "esDefault" : connection.ProviderMetadataKey;
				return ((IMetadata)this).GetProviderMetadata(mapName).Source;
			}
		}
	}

	/// <summary>Describes a child entity or collection property of an entity (GetHierarchicalProperties).</summary>
	public class esPropertyDescriptor
	{
		private readonly object containingObject;

		private readonly string name;

		private readonly Type propertyType;

		/// <summary>An instance of the collection's item type, for a collection property.</summary>
		private readonly object trueValue;

		public esPropertyDescriptor(object containingObject, string propertyName, Type propertyType)
			: this(containingObject, propertyName, propertyType, null)
		{
		}

		public esPropertyDescriptor(object containingObject, string propertyName, Type propertyType, object trueValue)
		{
			this.containingObject = containingObject;
			this.name = propertyName;
			this.propertyType = propertyType;
			this.trueValue = trueValue;
		}
	}

	/// <summary>Something that runs on a connection (an entity).</summary>
	public interface IEntity
	{
		esConnection Connection { get; }
	}

	/// <summary>Something that runs on a connection (a collection).</summary>
	public interface IEntityCollection
	{
		esConnection Connection { get; }
	}
}
