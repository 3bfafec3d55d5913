using System.Data;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Direction of a DatabaseParameter, with the ADO.NET value it stands for.
	/// </summary>
	public enum DatabaseParameterDirection
	{
		Input = ParameterDirection.Input
	}
}
