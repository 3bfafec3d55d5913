using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{

	/// <summary>
	/// This is the typed query used by ExternalApplication and its collection.
	/// </summary>
	[Serializable]
	public class ExternalApplicationQuery : esExternalApplicationQuery
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="ExternalApplicationQuery"/> class.
		/// </summary>
		public ExternalApplicationQuery()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ExternalApplicationQuery"/> class.
		/// </summary>
		/// <param name="joinAlias">The join alias.</param>
		public ExternalApplicationQuery(string joinAlias)
		{
			// The alias names this query's table when it is used in joins.
			this.es.JoinAlias = joinAlias;
		}
		#endregion
	}
}
