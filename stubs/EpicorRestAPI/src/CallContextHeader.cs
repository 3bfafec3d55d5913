// Stand-in for EpicorRestAPI.CallContextHeader: the call context the server returns and the next call sends back.
namespace EpicorRestAPI
{
	public class CallContextHeader
	{
		/// <summary>The context JSON from the last reply; empty until a call has been made.</summary>
		public string Context { get; set; }
	}
}
