// Stand-in for EntitySpaces.LoaderMT: loads the provider class a connection names and shares one instance per class across threads.
using System;
using System.Collections.Concurrent;
using System.Reflection;
using EntitySpaces.Interfaces;
using EntitySpaces.LoaderProvider;

namespace EntitySpaces.LoaderMT
{
	public class esDataProviderFactory : IDataProviderFactory
	{
		/// <summary>The provider "providerName.providerClass" from the assembly providerName (e.g. EntitySpaces.SqlClientProvider.DataProvider).</summary>
		public IDataProvider GetDataProvider(string providerName, string providerClass)
		{
			return esProviderCache.Get(providerName, providerClass);
		}
	}
}

namespace EntitySpaces.LoaderProvider
{
	/// <summary>One provider instance per provider class, shared by all threads.</summary>
	internal static class esProviderCache
	{
		private static readonly ConcurrentDictionary<string, IDataProvider> providers = new ConcurrentDictionary<string, IDataProvider>();

		internal static IDataProvider Get(string providerName, string providerClass)
		{
			return providers.GetOrAdd(providerName + "." + providerClass, delegate { return EntitySpaces.Loader.esProviderLoader.Create(providerName, providerClass); });
		}
	}
}

namespace EntitySpaces.Loader
{
	internal static class esProviderLoader
	{
		internal static IDataProvider Create(string providerName, string providerClass)
		{
			if (string.IsNullOrEmpty(providerName) || string.IsNullOrEmpty(providerClass))
				throw new InvalidOperationException("The connection names no data provider (Provider and ProviderClass).");
			Assembly assembly = Assembly.Load(providerName);
			Type type = assembly.GetType(providerName + "." + providerClass, true);
			return (IDataProvider)Activator.CreateInstance(type);
		}
	}
}
