// This code is auto-generated!
// Any changes made directly to this file will be lost the next time it is regenerated

using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService
{
	[System.Serializable()]
	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
	[System.Runtime.Serialization.DataContractAttribute(Name="RequesterCredentials", Namespace="http://www.docservices.example/services/ContentCentral/DataContracts/2010/01/01/")]
	public class RequesterCredentials : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
	{
		[System.NonSerializedAttribute()]
		private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

		[System.Runtime.Serialization.OptionalFieldAttribute()]
		private string DomainField;

		[System.Runtime.Serialization.OptionalFieldAttribute()]
		private string PasswordField;

		[System.Runtime.Serialization.OptionalFieldAttribute()]
		private string UsernameField;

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
		public string Domain
		{
			get
			{
				return this.DomainField;
			}
			set
			{
				if ((object.ReferenceEquals(this.DomainField, value) != true))
				{
					this.DomainField = value;
					this.RaisePropertyChanged("Domain");
				}
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Password
		{
			get
			{
				return this.PasswordField;
			}
			set
			{
				if ((object.ReferenceEquals(this.PasswordField, value) != true))
				{
					this.PasswordField = value;
					this.RaisePropertyChanged("Password");
				}
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Username
		{
			get
			{
				return this.UsernameField;
			}
			set
			{
				if ((object.ReferenceEquals(this.UsernameField, value) != true))
				{
					this.UsernameField = value;
					this.RaisePropertyChanged("Username");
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

	[System.Serializable()]
	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
	[System.Runtime.Serialization.DataContractAttribute(Name="ContentDirectorRequesterCredentials", Namespace="http://www.dravobex.example/services/ContentCentral/DataContracts/2010/01/01/")]
	public class ContentDirectorRequesterCredentials : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged
	{
		[System.NonSerializedAttribute()]
		private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

		[System.Runtime.Serialization.OptionalFieldAttribute()]
		private string AuthenticationNonceField;

		[System.Runtime.Serialization.OptionalFieldAttribute()]
		private string AuthenticationTokenField;

		[System.Runtime.Serialization.OptionalFieldAttribute()]
		private System.Guid UserIdField;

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
		public string AuthenticationNonce
		{
			get
			{
				return this.AuthenticationNonceField;
			}
			set
			{
				if ((object.ReferenceEquals(this.AuthenticationNonceField, value) != true))
				{
					this.AuthenticationNonceField = value;
					this.RaisePropertyChanged("AuthenticationNonce");
				}
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string AuthenticationToken
		{
			get
			{
				return this.AuthenticationTokenField;
			}
			set
			{
				if ((object.ReferenceEquals(this.AuthenticationTokenField, value) != true))
				{
					this.AuthenticationTokenField = value;
					this.RaisePropertyChanged("AuthenticationToken");
				}
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public System.Guid UserId
		{
			get
			{
				return this.UserIdField;
			}
			set
			{
				if ((this.UserIdField.Equals(value) != true))
				{
					this.UserIdField = value;
					this.RaisePropertyChanged("UserId");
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
}
