/*
 * Enumerates Windows Installer products related to the diagnostics upgrade code and reports each
 * one as advertised, or as installed with its version. Read does the enumeration through msi.dll,
 * and ReadProperty fetches single product properties for it. RunHelperAsync runs Read as a helper
 * process: it accepts only {} on standard input and writes the JSON result to standard output.
 * InspectAsync gets registrations through PackageSignatureProcess and condenses them into one
 * registration string.
 */
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;

namespace Dravobex.Diagnostics.Core.Updates;

public static class WindowsInstallerRegistration {
    [DllImport ( "msi.dll", ExactSpelling = true, CharSet = CharSet.Unicode )]
    [DefaultDllImportSearchPaths ( DllImportSearchPath.System32 )]
    private static extern uint MsiEnumRelatedProductsW (
        string upgradeCode,
        uint reserved,
        uint index,
        StringBuilder productCode );

    [DllImport ( "msi.dll", ExactSpelling = true, CharSet = CharSet.Unicode )]
    [DefaultDllImportSearchPaths ( DllImportSearchPath.System32 )]
    private static extern uint MsiGetProductInfoExW (
        string productCode,
        string? userSid,
        uint context,
        string property,
        StringBuilder value,
        ref uint length );

    /// <summary>
    /// Zero registrations give not-installed, exactly one gives that product's State, and two or
    /// more give multiple-registrations; the full array is returned in every case.
    /// </summary>
    public static async Task<DiagnosticsInstallationStatus> InspectAsync (
        CancellationToken token ) {
        RegisteredDiagnosticsProduct[] registrations =
            await new PackageSignatureProcess ()
                .ReadInstallationAsync ( token );
        return new DiagnosticsInstallationStatus (
            registrations.Length switch {
                0 => "not-installed",
                1 => registrations [ 0 ].State,
                _ => "multiple-registrations"
            },
            registrations );
    }

    internal static RegisteredDiagnosticsProduct[] Read () {
        var registrations = new List<RegisteredDiagnosticsProduct>();
        // Indexes are requested from 0 upward until the call returns status 259; any other nonzero
        // status fails the whole read.
        for ( uint index = 0; ; index++ ) {
            // Capacity 39 holds a braced GUID of 38 characters plus the terminator.
            var product = new StringBuilder ( 39 );
            uint status = MsiEnumRelatedProductsW (
                WindowsInstallerPackage.DiagnosticsFamily
                    .ToString ( "B" ).ToUpperInvariant (),
                0,
                index,
                product );
            if ( status == 259 ) break;
            // A product returned at index 32 means there are more than 32 related products, and
            // that is rejected, so only indexes 0 to 31 are accepted.
            if ( status != 0 || index >= 32 )
                throw new InvalidDataException (
                    "installation_registration_unavailable" );
            string productCode = product.ToString ();
            // Each returned code must be a braced GUID that is not all zeros.
            if ( !Guid.TryParseExact ( productCode, "B", out var parsed ) ||
                parsed == Guid.Empty )
                throw new InvalidDataException (
                    "installation_registration_invalid" );
            // The product may be gone between enumeration and this query; that case yields null
            // and the product is skipped.
            string? state = ReadProperty ( productCode, "State", true );
            if ( state == null ) continue;
            if ( state == "1" )
                registrations.Add ( new RegisteredDiagnosticsProduct (
                    productCode, "advertised", null ) );
            else if ( state == "5" ) {
                string? version = ReadProperty ( productCode, "VersionString" );
                if ( !Version.TryParse ( version, out _ ) )
                    throw new InvalidDataException (
                        "installation_registration_invalid" );
                registrations.Add ( new RegisteredDiagnosticsProduct (
                    productCode, "installed", version ) );
            } else throw new InvalidDataException (
                "installation_registration_invalid" );
        }
        // Sorting by product code, ignoring case, makes the output order independent of
        // enumeration order.
        return registrations
            .OrderBy ( product => product.ProductCode,
                StringComparer.OrdinalIgnoreCase )
            .ToArray ();
    }

    private static string? ReadProperty (
        string productCode,
        string property,
        bool allowMissingProduct = false ) {
        // length carries the 128-character capacity into the call; any nonzero status or an empty
        // value throws.
        var value = new StringBuilder ( 128 );
        uint length = ( uint ) value.Capacity;
        uint status = MsiGetProductInfoExW (
            productCode, null, 4, property, value, ref length );
        // Status 1605 is tolerated only when the caller allows a missing product, and then null is
        // returned; otherwise it throws like any other nonzero status.
        if ( status == 1605 && allowMissingProduct ) return null;
        if ( status != 0 || length == 0 )
            throw new InvalidDataException (
                "installation_registration_unavailable" );
        return value.ToString ();
    }

    public static async Task<int> RunHelperAsync () {
        try {
            // A ten-second deadline bounds the input read.
            using var deadline =
                new CancellationTokenSource ( TimeSpan.FromSeconds ( 10 ) );
            byte[] request = await PackageSignatureHelper.ReadBoundedAsync (
                    Console.OpenStandardInput (), 2, deadline.Token );
            // The request must be exactly the two bytes {}; anything else is rejected before Read
            // runs.
            if ( !request.AsSpan ().SequenceEqual ( "{}"u8 ) )
                throw new InvalidDataException ( "installation_request_invalid" );
            await Console.OpenStandardOutput ().WriteAsync (
                JsonSerializer.SerializeToUtf8Bytes ( Read () ) );
            return 0;
        } catch {
            return 3;
        }
    }
}
