using System;
using System.Data;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Describes one parameter of an entity's stored procedures: the column name, the
	/// @-prefixed parameter name, its database type and its direction.
	/// </summary>
	[Serializable]
	public class DatabaseParameter
	{
		public string Name { get; set; }

		public string ParameterName { get; set; }

		public DbType NativeType { get; set; }

		public DatabaseParameterDirection Direction { get; set; }
	}
}
