// Stand-in for Sustainsys.Saml2's CommandResult: what a SAML command asks of the HTTP response, and the signed-in principal.
using System;
using System.Net;
using System.Security.Claims;

namespace Sustainsys.Saml2.WebSso
{
    public class CommandResult
    {
        public CommandResult()
        {
            HttpStatusCode = HttpStatusCode.OK;
        }

        public HttpStatusCode HttpStatusCode { get; set; }

        public Uri Location { get; set; }

        public ClaimsPrincipal Principal { get; set; }
    }
}
