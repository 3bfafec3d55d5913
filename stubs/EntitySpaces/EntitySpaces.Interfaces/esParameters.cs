// Stand-in for EntitySpaces.Interfaces: named parameters for raw SQL and for the SQL the stand-in generates.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace EntitySpaces.Interfaces
{
	[Serializable]
	public class esParameter
	{
		public esParameter(string name, object value)
		{
			this.Name = name;
			this.Value = value;
		}

		/// <summary>The name, given without the leading '@'.</summary>
		public string Name { get; set; }

		public object Value { get; set; }

		/// <summary>Set when the value alone does not tell the database type (a null binary, say).</summary>
		public DbType? DbType { get; set; }
	}

	[Serializable]
	public class esParameters : IEnumerable<esParameter>
	{
		private readonly List<esParameter> parameters = new List<esParameter>();

		public esParameter Add(string name, object value)
		{
			esParameter parameter = new esParameter(name, value);
			this.parameters.Add(parameter);
			return parameter;
		}

		internal int Count
		{
			get { return this.parameters.Count; }
		}

		public esParameter this[string name]
		{
			get
			{
				string wanted = name.TrimStart('@');
				foreach (esParameter parameter in this.parameters)
				{
					if (string.Equals(parameter.Name.TrimStart('@'), wanted, StringComparison.OrdinalIgnoreCase))
						return parameter;
				}
				return null;
			}
		}

		public IEnumerator<esParameter> GetEnumerator()
		{
			return this.parameters.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.parameters.GetEnumerator();
		}
	}
}
