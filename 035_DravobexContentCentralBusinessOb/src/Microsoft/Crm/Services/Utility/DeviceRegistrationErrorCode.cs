/*
 * Device registration error codes, numbered explicitly where the sequence has gaps.
 */
namespace Microsoft.Crm.Services.Utility {
    using System.Xml.Serialization;
    
    public enum DeviceRegistrationErrorCode {
        
        Unknown,
        
        InterfaceDisabled,
        
        /// <summary>
        /// The values 2, 5, 10 and 12 have no member; casting such a number still yields an enum
        /// value, and its ToString is just the number.
        /// </summary>
        InvalidRequestFormat = 3,
        
        UnknownClientVersion,
        
        BlankPassword = 6,
        
        MissingDeviceUserNameOrPassword,
        
        InvalidParameterSyntax,
        
        InvalidCharactersInCredentials,
        
        InternalError = 11,
        
        DeviceAlreadyExists = 13,
    }
}
