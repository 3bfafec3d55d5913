/*
 * Defines a serializable fault payload that carries an error code of type CCWebServiceFaults, a
 * message and details as public data members.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101
{
    #region CCWebServiceFaultException
	[DataContract()]
	public class CCWebServiceFaultException
	{
		#region Private Fields
		[DataMember()]
		public CCWebServiceFaults errorcode;
		[DataMember()]
		public string message;
		[DataMember()]
		public string details;
		#endregion
	}
	#endregion
}
