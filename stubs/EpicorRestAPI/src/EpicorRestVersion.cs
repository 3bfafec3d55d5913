// Stand-in for EpicorRestAPI.EpicorRestVersion: which REST API generation the calls address.
namespace EpicorRestAPI
{
	public enum EpicorRestVersion
	{
		V1,
		V2
	}
}
