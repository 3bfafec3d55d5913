using System;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{

	/// <summary>
	/// This is the typed query for the session table.
	/// </summary>
	[Serializable]
	public class FolderPropertiesSessionQuery : esFolderPropertiesSessionQuery
	{
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="FolderPropertiesSessionQuery"/> class.
		/// </summary>
		public FolderPropertiesSessionQuery()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FolderPropertiesSessionQuery"/> class.
		/// </summary>
		/// <param name="joinAlias">The join alias.</param>
		public FolderPropertiesSessionQuery(string joinAlias)
		{
			// The alias names the session table when this query takes part in a join.
			this.es.JoinAlias = joinAlias;
		}
		#endregion
	}
}
