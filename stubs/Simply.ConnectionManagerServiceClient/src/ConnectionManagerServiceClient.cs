// Stand-in for Simply.ConnectionManagerServiceClient (Sage 50 Canadian Edition's connection manager client): Sage 50 is a
// Windows program that is not installed here, so its connection manager service is never there to answer.
using Simply.ConnectionManagerService;

namespace Simply.ConnectionManagerServiceClient
{
	public class ConnectionManagerServiceClient
	{
		/// <summary>
		/// Asks the connection manager where the database of a company file is served. Without Sage 50 there is no
		/// connection manager, so host and port stay as they are and the answer is ServiceNotAvailable.
		/// </summary>
		public ConnectionManagerError GetConnectionInfo(string companyDataPath, ref string host, ref string port)
		{
			return ConnectionManagerError.ServiceNotAvailable;
		}
	}
}
