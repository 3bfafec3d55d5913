// Stand-in for EntitySpaces.Core: the state of one hierarchical save.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using EntitySpaces.Interfaces;

namespace EntitySpaces.LoadSave
{
	/// <summary>Remembers what one Save call has reached, so that parents and children that refer to each other are saved once.</summary>
	internal sealed class esSaveContext
	{
		private readonly HashSet<object> reached = new HashSet<object>(ReferenceComparer.Instance);

		internal esSaveContext(esSqlAccessType sqlAccessType)
		{
			this.SqlAccessType = sqlAccessType;
		}

		internal esSqlAccessType SqlAccessType { get; private set; }

		/// <summary>True the first time an object is reached.</summary>
		internal bool Enter(object item)
		{
			return this.reached.Add(item);
		}

		private sealed class ReferenceComparer : IEqualityComparer<object>
		{
			internal static readonly ReferenceComparer Instance = new ReferenceComparer();

			public new bool Equals(object x, object y)
			{
				return ReferenceEquals(x, y);
			}

			public int GetHashCode(object obj)
			{
				return RuntimeHelpers.GetHashCode(obj);
			}
		}
	}
}
