// This code is auto-generated!
// Any changes made directly to this file will be lost the next time it is regenerated

using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ServiceModel;
using Dravobex.ContentCentral.CCWebServices.CCVersionService.DataContracts;

namespace Dravobex.ContentCentral.WebUI.CCServiceClients.CCVersionService
{
	[System.Serializable()]
	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
	[System.Runtime.Serialization.DataContractAttribute(Name="Version", Namespace="http://www.dravobex.com/services/ContentCentral/CCVersionService/DataContracts/")]
	public class Version : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
	{
		[System.NonSerializedAttribute()]
		private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

		[System.Runtime.Serialization.OptionalFieldAttribute()]
		private int BuildField;

		[System.Runtime.Serialization.OptionalFieldAttribute()]
		private int MajorField;

		[System.Runtime.Serialization.OptionalFieldAttribute()]
		private int MinorField;

		[System.Runtime.Serialization.OptionalFieldAttribute()]
		private int RevisionField;

		public System.Runtime.Serialization.ExtensionDataObject ExtensionData
		{
			get
			{
				return this.extensionDataField;
			}
			set
			{
				this.extensionDataField = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public int Build
		{
			get
			{
				return this.BuildField;
			}
			set
			{
				if ((this.BuildField.Equals(value) != true))
				{
					this.BuildField = value;
					this.RaisePropertyChanged("Build");
				}
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public int Major
		{
			get
			{
				return this.MajorField;
			}
			set
			{
				if ((this.MajorField.Equals(value) != true))
				{
					this.MajorField = value;
					this.RaisePropertyChanged("Major");
				}
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public int Minor
		{
			get
			{
				return this.MinorField;
			}
			set
			{
				if ((this.MinorField.Equals(value) != true))
				{
					this.MinorField = value;
					this.RaisePropertyChanged("Minor");
				}
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public int Revision
		{
			get
			{
				return this.RevisionField;
			}
			set
			{
				if ((this.RevisionField.Equals(value) != true))
				{
					this.RevisionField = value;
					this.RaisePropertyChanged("Revision");
				}
			}
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		protected void RaisePropertyChanged(string propertyName)
		{
			System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
			if ((propertyChanged != null))
			{
				propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
	}

	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
	[System.ServiceModel.MessageContractAttribute(WrapperName="GetVersionInfoRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/CCVersionService/", IsWrapped=true)]
	public class GetVersionInfoRequest
	{
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/CCVersionService/", Order=0)]
		public Product Product;

		public GetVersionInfoRequest()
		{
		}

		public GetVersionInfoRequest(Product Product)
		{
			this.Product = Product;
		}
	}

	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
	[System.ServiceModel.MessageContractAttribute(WrapperName="GetVersionInfoResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/CCVersionService/", IsWrapped=true)]
	public class GetVersionInfoResponse
	{
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/CCVersionService/", Order=0)]
		public Version LatestVersion;

		[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/CCVersionService/", Order=1)]
		public Version MinimumVersion;

		public GetVersionInfoResponse()
		{
		}

		public GetVersionInfoResponse(Version LatestVersion, Version MinimumVersion)
		{
			this.LatestVersion = LatestVersion;
			this.MinimumVersion = MinimumVersion;
		}
	}

	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
	public class CCVersionServiceClient : System.ServiceModel.ClientBase<ICCVersionService>, ICCVersionService
	{
		public CCVersionServiceClient()
		{
		}

		public CCVersionServiceClient(string endpointConfigurationName) : 
				base(endpointConfigurationName)
		{
		}

		public CCVersionServiceClient(string endpointConfigurationName, string remoteAddress) : 
				base(endpointConfigurationName, remoteAddress)
		{
		}

		public CCVersionServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
				base(endpointConfigurationName, remoteAddress)
		{
		}

		public CCVersionServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
				base(binding, remoteAddress)
		{
		}

		public GetVersionInfoResponse GetVersionInfo(GetVersionInfoRequest request)
		{
			return base.Channel.GetVersionInfo(request);
		}
	}
}
