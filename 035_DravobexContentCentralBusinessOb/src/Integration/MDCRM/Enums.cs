using System.Runtime.Serialization;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Runtime.Serialization.Json;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.WebServiceClient;
using Microsoft.Xrm.Sdk.Query;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.MDCRM {
	[DataContract()]
	[GeneratedCodeAttribute("CrmSvcUtil", "6.1.0001.0117")]
	public enum SdkMessageProcessingStepState
	{
					
		[EnumMember()]
		Enabled = 0,
					
		[EnumMember()]
		Disabled = 1,
	}
	
	[DataContract()]
	[GeneratedCodeAttribute("CrmSvcUtil", "6.1.0001.0117")]
	public enum ServiceAppointmentState
	{
					
		[EnumMember()]
		Open = 0,
					
		[EnumMember()]
		Closed = 1,
					
		[EnumMember()]
		Canceled = 2,
					
		[EnumMember()]
		Scheduled = 3,
	}
	
	[DataContract()]
	[GeneratedCodeAttribute("CrmSvcUtil", "6.1.0001.0117")]
	public enum SharePointDocumentLocationState
	{
					
		[EnumMember()]
		Active = 0,
					
		[EnumMember()]
		Inactive = 1,
	}
	
	[DataContract()]
	[GeneratedCodeAttribute("CrmSvcUtil", "6.1.0001.0117")]
	public enum SharePointSiteState
	{
					
		[EnumMember()]
		Active = 0,
					
		[EnumMember()]
		Inactive = 1,
	}
	
	[DataContract()]
	[GeneratedCodeAttribute("CrmSvcUtil", "6.1.0001.0117")]
	public enum SocialActivityState
	{
					
		[EnumMember()]
		Open = 0,
					
		[EnumMember()]
		Completed = 1,
					
		[EnumMember()]
		Canceled = 2,
	}
	
	[DataContract()]
	[GeneratedCodeAttribute("CrmSvcUtil", "6.1.0001.0117")]
	public enum SocialProfileState
	{
					
		[EnumMember()]
		Active = 0,
					
		[EnumMember()]
		Inactive = 1,
	}
	
	[DataContract()]
	[GeneratedCodeAttribute("CrmSvcUtil", "6.1.0001.0117")]
	public enum TaskState
	{
					
		[EnumMember()]
		Open = 0,
					
		[EnumMember()]
		Completed = 1,
					
		[EnumMember()]
		Canceled = 2,
	}
	
	[DataContract()]
	[GeneratedCodeAttribute("CrmSvcUtil", "6.1.0001.0117")]
	public enum TransactionCurrencyState
	{
					
		[EnumMember()]
		Active = 0,
					
		[EnumMember()]
		Inactive = 1,
	}

	[DataContract()]
	[GeneratedCodeAttribute("CrmSvcUtil", "6.1.0001.0117")]
	public enum TransformationMappingState
	{
					
		[EnumMember()]
		Active = 0,
	}

	[DataContract()]
	[GeneratedCodeAttribute("CrmSvcUtil", "6.1.0001.0117")]
	public enum UoMScheduleState
	{
					
		[EnumMember()]
		Active = 0,
					
		[EnumMember()]
		Inactive = 1,
	}
	
	[DataContract()]
	[GeneratedCodeAttribute("CrmSvcUtil", "6.1.0001.0117")]
	public enum UserQueryState
	{
					
		[EnumMember()]
		Active = 0,
					
		[EnumMember()]
		Inactive = 1,
	}
	
	[DataContract()]
	[GeneratedCodeAttribute("CrmSvcUtil", "6.1.0001.0117")]
	public enum WorkflowState
	{
					
		[EnumMember()]
		Draft = 0,
					
		[EnumMember()]
		Activated = 1,
	}
	
	[DataContract()]
	[GeneratedCodeAttribute("CrmSvcUtil", "6.1.0001.0117")]
	public enum msdyn_PostAlbumState
	{
					
		[EnumMember()]
		Active = 0,
					
		[EnumMember()]
		Inactive = 1,
	}
	
	[DataContract()]
	[GeneratedCodeAttribute("CrmSvcUtil", "6.1.0001.0117")]
	public enum msdyn_PostConfigState
	{
					
		[EnumMember()]
		Active = 0,
					
		[EnumMember()]
		Inactive = 1,
	}
	
	[DataContract()]
	[GeneratedCodeAttribute("CrmSvcUtil", "6.1.0001.0117")]
	public enum msdyn_PostRuleConfigState
	{
					
		[EnumMember()]
		Active = 0,
					
		[EnumMember()]
		Inactive = 1,
	}
	
	[DataContract()]
	[GeneratedCodeAttribute("CrmSvcUtil", "6.1.0001.0117")]
	public enum msdyn_wallsavedqueryState
	{
					
		[EnumMember()]
		Active = 0,
					
		[EnumMember()]
		Inactive = 1,
	}
	
	[DataContract()]
	[GeneratedCodeAttribute("CrmSvcUtil", "6.1.0001.0117")]
	public enum msdyn_wallsavedqueryusersettingsState
	{
					
		[EnumMember()]
		Active = 0,
					
		[EnumMember()]
		Inactive = 1,
	}
}
