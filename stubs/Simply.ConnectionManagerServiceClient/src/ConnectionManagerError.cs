// Stand-in for Simply.ConnectionManagerServiceClient (Sage 50 Canadian Edition's connection manager client): the result codes.
namespace Simply.ConnectionManagerService
{
	/// <summary>
	/// The answer of the connection manager to a connection-information request. None means the host and port of the
	/// company database were given.
	/// </summary>
	public enum ConnectionManagerError
	{
		None = 0,
		ServiceNotAvailable = 1
	}
}
