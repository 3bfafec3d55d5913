/*
 * Holds the OAuth2 mail settings of a capture job and reads and writes them as attributes of one
 * oauth2Settings element through IXmlSerializable. The client secret is stored in memory and in
 * XML only in encrypted form. The ClientSecret property encrypts on set and decrypts on get using
 * the class's constant pass phrase and init vector, while ReadXml and WriteXml copy the encrypted
 * text unchanged. FromXml returns default settings for null or empty input.
 */
using Dravobex.NetExt.Security.Cryptography;
using System;
using System.Xml.Serialization;

namespace Dravobex.ContentCentral.BusinessObjects
{
    #region class CaptureJobOAuth2Settings
    [XmlRoot(ElementName = "oauth2Settings")]
    public class CaptureJobOAuth2Settings : IXmlSerializable
    {
        #region Constructors
        public CaptureJobOAuth2Settings()
        {
        }
        #endregion // Constructors

        #region Statics
        public static CaptureJobOAuth2Settings FromXml(string xml)
        {
            if (!string.IsNullOrEmpty(xml))
            {
                return Xml.DeserializeXml<CaptureJobOAuth2Settings>(xml);
            }
            else
            {
                return new CaptureJobOAuth2Settings();
            }
        }
        #endregion // Statics

        #region Methods
        public string ToXml()
        {
            return Xml.SerializePlainXml(this);
        }
        /// <summary>
        /// IXmlSerializable implementations return null here; no schema is offered.
        /// </summary>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }
        /// <summary>
        /// Convert.ToInt32 and Convert.ToBoolean return 0 and false for a missing attribute, and
        /// throw on unparsable text; missing string attributes become null. ReadStartElement runs
        /// last to step past the element's start tag.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            reader.MoveToContent();
            this.Provider = Convert.ToInt32(reader.GetAttribute("provider"));
            this.DirectoryId = reader.GetAttribute("directoryId");
            this.ApplicationId = reader.GetAttribute("applicationId");
            this._clientSecretEncrypted = reader.GetAttribute("clientSecret");
            this.UserName = reader.GetAttribute("userName");
            this.DeleteEmailAfterCapture = Convert.ToBoolean(reader.GetAttribute("deleteEmailAfterCapture"));
            this.AccessToken = reader.GetAttribute("accessToken");
            this.RefreshToken = reader.GetAttribute("refreshToken");
            reader.ReadStartElement();
        }
        /// <summary>
        /// The serializer writes the element itself, so only attributes are written. Provider is
        /// written as integer text and the flag as "True" or "False", both of which ReadXml
        /// converts back.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteAttributeString("provider", this.Provider.ToString());
            writer.WriteAttributeString("directoryId", this.DirectoryId);
            writer.WriteAttributeString("applicationId", this.ApplicationId);
            writer.WriteAttributeString("clientSecret", this._clientSecretEncrypted);
            writer.WriteAttributeString("userName", this.UserName);
            writer.WriteAttributeString("deleteEmailAfterCapture", this.DeleteEmailAfterCapture.ToString());
            writer.WriteAttributeString("accessToken", this.AccessToken);
            writer.WriteAttributeString("refreshToken", this.RefreshToken);
        }
        #endregion // Methods

        #region Fields
        private const string passPhrase = "{00000000-0000-0000-0000-000000000000}";
        private const string initVector = "{00000000-0000-}";
        /// <summary>
        /// Encrypted client secret text, copied as-is to and from the clientSecret attribute.
        /// </summary>
        private string _clientSecretEncrypted;
        #endregion // Fields

        #region Properties
        public int Provider { get; set; }
        /// <summary>
        /// A plain cast, so a Provider value with no matching enum member still converts without
        /// error.
        /// </summary>
        public OAuth2ProviderType ProviderEnum
        {
            get
            {
                return (OAuth2ProviderType)this.Provider;
            }
        }
        public string DirectoryId { get; set; }
        public string ApplicationId { get; set; }
        public string ClientSecret
        {
            get
            {
                // Decrypts on every read; nothing holds the plain text.
                return RijndaelEnhancedFips.QuickDecrypt(this._clientSecretEncrypted, passPhrase, initVector);
            }
            set
            {
                this._clientSecretEncrypted = RijndaelEnhancedFips.QuickEncrypt(value, passPhrase, initVector);
            }
        }
        public string UserName { get; set; }
        public bool DeleteEmailAfterCapture { get; set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        #endregion // Properties
    }
    #endregion // class CaptureJobOAuth2Settings
}
