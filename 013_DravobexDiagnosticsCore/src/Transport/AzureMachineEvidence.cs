/*
 * Checks the machine's firmware table for a fixed ASCII marker and, when it is found, reads
 * identity and signed evidence from the instance metadata endpoint at 169.254.169.254.
 * ReadSelectionAsync reads the RSMB firmware table and returns null if the marker is absent.
 * Otherwise it fetches compute metadata and passes the JSON to ParseSelection, which requires the
 * public cloud environment and returns lowercased machine and subscription ids. ReadAsync
 * separately fetches an attested document for a numeric nonce, checks that its pkcs7 signature
 * field is canonical base64 within size bounds, and returns the raw response bytes. Both requests
 * share one HttpClient, which is built in the constructor and released by Dispose.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace Dravobex.Diagnostics.Core.Transport;

internal sealed class AzureMachineEvidence : IDisposable {
    /// <summary>
    /// Single client shared by both metadata requests; it is owned by this instance and disposed
    /// only in Dispose.
    /// </summary>
    private readonly HttpClient http;

    [DllImport ( "kernel32.dll", SetLastError = true )]
    private static extern uint GetSystemFirmwareTable (
        uint provider, uint tableId, [Out] byte[]? buffer, uint size );

    public AzureMachineEvidence () {
        // Proxy, redirects, cookies, default credentials and decompression are all off, so the
        // request goes straight to the given address and the body arrives as sent; the later empty
        // ContentEncoding check relies on decompression being off.
        var client = new HttpClient ( new HttpClientHandler {
            UseProxy = false,
            AllowAutoRedirect = false,
            UseCookies = false,
            UseDefaultCredentials = false,
            AutomaticDecompression = System.Net.DecompressionMethods.None,
            MaxConnectionsPerServer = 1
        } );
        client.Timeout = TimeSpan.FromSeconds ( 5 );
        // 49_152 bytes is 48 KiB; because responses are read with ResponseContentRead, a larger
        // body makes the send fail instead of being buffered.
        client.MaxResponseContentBufferSize = 49_152;
        http = client;
    }

    internal async Task<AzurePlatformSelection?> ReadSelectionAsync (
        CancellationToken token ) {
        const uint RSMB = 0x52534D42;
        // The first call, with a null buffer and size 0, only asks for the table size; sizes below
        // 8 or above 1 MiB (1_048_576) are rejected before any allocation.
        uint needed = GetSystemFirmwareTable ( RSMB, 0, null, 0 );
        if ( needed < 8 || needed > 1_048_576 )
            throw new InvalidDataException ( "platform_detection_unavailable" );
        byte[] buffer = new byte[ ( int ) needed ];
        // The second call fills the buffer; a byte count different from the first call's is
        // reported with the last Win32 error.
        if ( GetSystemFirmwareTable ( RSMB, 0, buffer, needed ) != needed )
            throw new Win32Exception ( Marshal.GetLastWin32Error () );
        // The marker may appear anywhere in the raw table bytes; no match returns null instead of
        // throwing, so the caller can treat the platform as not matched.
        if ( buffer.AsSpan ().IndexOf ( Encoding.ASCII.GetBytes ( "7783-7084-3265-9085-8269-3286-77" ) ) < 0 )
            return null;
        using var request = new HttpRequestMessage (
            HttpMethod.Get,
            "http://169.254.169.254/metadata/instance/compute?api-version=2025-04-07" );
        request.Headers.Add ( "Metadata", "true" );
        using var response = await http.SendAsync (
            request, HttpCompletionOption.ResponseContentRead, token );
        // A status other than 200, a media type other than application/json, or any
        // Content-Encoding is reported as unavailable, with the status code attached.
        if ( response.StatusCode != System.Net.HttpStatusCode.OK ||
            response.Content.Headers.ContentType?.MediaType != "application/json" ||
            response.Content.Headers.ContentEncoding.Count != 0 )
            throw new HttpRequestException ( "platform_selection_unavailable",
                null,
                response.StatusCode );
        return ParseSelection ( await response.Content
            .ReadAsByteArrayAsync ( token ) );
    }

    /// <summary>
    /// A missing property makes GetProperty throw. The environment check ignores case, so any
    /// casing of AzurePublicCloud passes. Both ids must pass RequireId before they are lowercased,
    /// so an id written in uppercase hex comes back in lowercase.
    /// </summary>
    internal static AzurePlatformSelection ParseSelection ( byte[] bytes ) {
        JsonElement root = Protocol.ProtocolEncoding
            .ReadStrict<JsonElement> ( bytes );
        if ( !string.Equals (
            root.GetProperty ( "azEnvironment" ).GetString (),
            "AzurePublicCloud",
            StringComparison.OrdinalIgnoreCase ) )
            throw new InvalidDataException ( "platform_environment_mismatch" );
        string machine = root.GetProperty ( "vmId" ).GetString ()!;
        string subscription = root.GetProperty ( "subscriptionId" ).GetString ()!;
        Protocol.ProtocolEncoding.RequireId ( machine );
        Protocol.ProtocolEncoding.RequireId ( subscription );
        return new AzurePlatformSelection (
            machine.ToLowerInvariant (),
            subscription.ToLowerInvariant () );
    }

    public async Task<byte[]> ReadAsync (
        string nonce, CancellationToken token ) {
        // The nonce must be exactly ten ASCII digits: "0123456789" passes, while "12345" or
        // "01234abcde" throws before any request is made.
        if ( nonce.Length != 10 || nonce.Any ( c => c is < '0' or > '9' ) )
            throw new InvalidDataException ( "invalid_platform_nonce" );
        using var request = new HttpRequestMessage (
            HttpMethod.Get,
            "http://169.254.169.254/metadata/attested/document?api-version=2025-04-07&nonce=" + nonce );
        request.Headers.Add ( "Metadata", "true" );
        using var response = await http.SendAsync (
            request,
            HttpCompletionOption.ResponseContentRead,
            token );
        if ( response.StatusCode != System.Net.HttpStatusCode.OK ||
            response.Content.Headers.ContentType?.MediaType != "application/json" ||
            response.Content.Headers.ContentEncoding.Count != 0 )
            throw new HttpRequestException (
                "platform_evidence_unavailable",
                null,
                response.StatusCode );
        byte[] bytes = await response.Content
            .ReadAsByteArrayAsync ( token );
        AzureEvidenceDocument document = Protocol.ProtocolEncoding
            .ReadStrict<AzureEvidenceDocument> ( bytes );
        // 32_768 bytes encode to 4 × ⌈32768/3⌉ = 4 × 10_923 = 43_692 base64 characters, so this
        // string limit matches the decoded limit checked below; 4 is the shortest non-empty base64
        // string.
        if ( document.Encoding != "pkcs7" ||
            document.Signature.Length is < 4 or > 43_692 )
            throw new InvalidDataException ( "invalid_platform_document" );
        byte[] cms;
        try { cms = Convert.FromBase64String ( document.Signature ); }
        catch ( FormatException )
        { throw new InvalidDataException ( "invalid_platform_document" ); }
        // Re-encoding and comparing rejects any non-canonical form, such as whitespace, which
        // FromBase64String would otherwise ignore.
        if ( cms.Length is < 1 or > 32_768 ||
            Convert.ToBase64String ( cms ) != document.Signature )
            throw new InvalidDataException ( "invalid_platform_document" );
        // The unparsed response bytes are returned, so the caller receives exactly what the
        // endpoint sent.
        return bytes;
    }

    public void Dispose () {
        http.Dispose ();
    }
}
