// Stand-in for Google.Apis.Gmail.v1: the Gmail service on Google.Apis' BaseClientService, so requests go through its HTTP, auth and JSON pipeline.
using System.Collections.Generic;
using Google.Apis.Services;

namespace Google.Apis.Gmail.v1
{
    /// <summary>
    /// The Gmail REST service. The base URI is https://gmail.googleapis.com/ unless the initializer's BaseUri names
    /// another one.
    /// </summary>
    public class GmailService : BaseClientService
    {
        private readonly string _baseUri;

        public GmailService(Initializer initializer)
            : base(initializer)
        {
            _baseUri = GetEffectiveUri(BaseUriOverride, "https://gmail.googleapis.com/");
            Users = new UsersResource(this);
        }

        public override string Name => "gmail";

        public override string BaseUri => _baseUri;

        public override string BasePath => "";

        public override IList<string> Features => new string[0];

        public virtual UsersResource Users { get; }

        /// <summary>OAuth2 scopes of the Gmail API.</summary>
        public static class Scope
        {
            /// <summary>Read, compose, send and permanently delete all mail.</summary>
            public const string MailGoogleCom = "https://mail.google.com/";
        }
    }
}
