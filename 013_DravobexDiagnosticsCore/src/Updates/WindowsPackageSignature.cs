/*
 * Verifies a package file's signature through WinVerifyTrust and extracts publisher data from the
 * verified signer. Verify pins the caller's file handle, builds unmanaged TrustFile and
 * SignatureSettings blocks, and calls WinVerifyTrust requesting signature index 0. It then walks
 * the provider state data to the signer's leaf certificate and the rest of its chain. The leaf's
 * subject, hashed public key and enhanced key usages, the hashed keys of the chain certificates,
 * and installer data for .msi files form the returned VerifiedPackagePublisher. A second
 * WinVerifyTrust call on the same data follows the first before the unmanaged blocks are freed and
 * the handle reference is released.
 */
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Dravobex.Diagnostics.Core.Updates;

internal sealed class WindowsPackageSignature : IPackageSignatureVerifier {
    [DllImport ( "wintrust.dll", ExactSpelling = true )]
    [DefaultDllImportSearchPaths ( DllImportSearchPath.System32 )]
    private static extern int WinVerifyTrust (
        IntPtr window,
        ref Guid action,
        ref TrustData data );

    [DllImport ( "wintrust.dll", ExactSpelling = true )]
    [DefaultDllImportSearchPaths ( DllImportSearchPath.System32 )]
    private static extern IntPtr WTHelperProvDataFromStateData ( IntPtr state );

    [DllImport ( "wintrust.dll", ExactSpelling = true )]
    [DefaultDllImportSearchPaths ( DllImportSearchPath.System32 )]
    private static extern IntPtr WTHelperGetProvSignerFromChain (
        IntPtr provider,
        uint signer,
        [MarshalAs ( UnmanagedType.Bool )] bool counterSigner,
        uint counterIndex );

    [DllImport ( "wintrust.dll", ExactSpelling = true )]
    [DefaultDllImportSearchPaths ( DllImportSearchPath.System32 )]
    private static extern IntPtr WTHelperGetProvCertFromChain (
        IntPtr signer,
        uint certificate );

    /// <summary>
    /// The action GUID, copied into a local and passed by reference to both WinVerifyTrust calls.
    /// </summary>
    private static readonly Guid GenericVerifyV2 = new ( "00AAC56B-CD44-11D0-8CC2-00C04FC295EE" );

    /// <summary>
    /// Field order and types must stay as declared because the struct is passed by reference to
    /// native code; StateData is filled by the first call and read afterwards.
    /// </summary>
    [StructLayout ( LayoutKind.Sequential )]
    private struct TrustData {
        public uint Size;
        public IntPtr PolicyCallback;
        public IntPtr SipClient;
        public uint UiChoice;
        public uint RevocationChecks;
        public uint UnionChoice;
        public IntPtr File;
        public uint StateAction;
        public IntPtr StateData;
        public IntPtr UrlReference;
        public uint ProviderFlags;
        public uint UiContext;
        public IntPtr SignatureSettings;
    }

    /// <summary>
    /// Reaches native code through an unmanaged copy that TrustData.File points to, and carries
    /// both the path and the open handle.
    /// </summary>
    [StructLayout ( LayoutKind.Sequential )]
    private struct TrustFile {
        public uint Size;
        public IntPtr Path;
        public IntPtr Handle;
        public IntPtr KnownSubject;
    }

    /// <summary>
    /// Copied to unmanaged memory before the call and read back afterwards, because VerifiedIndex
    /// is filled in during verification.
    /// </summary>
    [StructLayout ( LayoutKind.Sequential )]
    private struct SignatureSettings {
        public uint Size, Index, Flags, SecondaryCount, VerifiedIndex;
        public IntPtr CryptoPolicy;
    }

    /// <summary>
    /// Reads only the leading Size and Context fields of a provider certificate entry; Size is
    /// checked before Context is used.
    /// </summary>
    [StructLayout ( LayoutKind.Sequential )]
    private struct ProviderCertificatePrefix {
        public uint Size;
        public IntPtr Context;
    }

    public VerifiedPackagePublisher Verify ( string path, SafeFileHandle handle ) {
        // handleReferenced records whether DangerousAddRef succeeded, so the handle is released
        // only in that case; the pointers start at zero so the cleanup skips blocks that were
        // never allocated.
        bool handleReferenced = false;
        IntPtr filePath = IntPtr.Zero;
        IntPtr file = IntPtr.Zero;
        IntPtr settings = IntPtr.Zero;
        // The same struct, with only StateAction changed, is reused by the second call in the
        // inner finally.
        var data = new TrustData {
            Size = ( uint ) Marshal.SizeOf<TrustData> (),
            UiChoice = 2,
            RevocationChecks = 1,
            UnionChoice = 1,
            StateAction = 1,
            ProviderFlags = 0x00002000 | 0x00000080,
            UiContext = 1
        };
        try {
            // The added reference keeps the raw handle value given to native code valid while
            // verification runs.
            handle.DangerousAddRef ( ref handleReferenced );
            filePath = Marshal.StringToCoTaskMemUni ( path );
            var fileInfo = new TrustFile {
                Size = ( uint ) Marshal.SizeOf<TrustFile> (),
                Path = filePath,
                Handle = handle.DangerousGetHandle ()
            };
            // The block must outlive both WinVerifyTrust calls, so it is freed only in the outer
            // finally; passing false writes into fresh memory without freeing earlier contents.
            file = Marshal.AllocCoTaskMem ( Marshal.SizeOf<TrustFile> () );
            Marshal.StructureToPtr ( fileInfo, file, false );
            // Index 0 requests the first signature, and it matches the VerifiedIndex check after
            // the call.
            var signature = new SignatureSettings {
                Size = ( uint ) Marshal.SizeOf<SignatureSettings> (),
                Flags = 0x1,
                Index = 0
            };
            settings = Marshal.AllocCoTaskMem ( Marshal.SizeOf<SignatureSettings> () );
            Marshal.StructureToPtr ( signature, settings, false );
            data.File = file;
            data.SignatureSettings = settings;
            Guid action = GenericVerifyV2;
            try {
                // Any nonzero result rejects the package.
                if ( WinVerifyTrust ( new IntPtr ( -1 ), ref action, ref data ) != 0 )
                    throw new InvalidDataException ( "package_windows_trust_failed" );
                var verified = Marshal.PtrToStructure<SignatureSettings> ( settings );
                // VerifiedIndex is read back from the unmanaged block; any value other than 0 is
                // rejected.
                if ( verified.VerifiedIndex != 0 )
                    throw new InvalidDataException ( "package_signature_index_mismatch" );
                IntPtr provider = WTHelperProvDataFromStateData ( data.StateData );
                // Each helper is called only when the previous pointer is nonzero, so a missing
                // provider, signer or leaf certificate all end in the same error.
                IntPtr signer = provider == IntPtr.Zero ? IntPtr.Zero : WTHelperGetProvSignerFromChain ( provider, 0, false, 0 );
                IntPtr certificate = signer == IntPtr.Zero ? IntPtr.Zero : WTHelperGetProvCertFromChain ( signer, 0 );
                if ( certificate == IntPtr.Zero )
                    throw new InvalidDataException ( "package_verified_signer_missing" );
                var provided = Marshal.PtrToStructure<ProviderCertificatePrefix> ( certificate );
                if ( provided.Size < Marshal.SizeOf<ProviderCertificatePrefix> () || provided.Context == IntPtr.Zero )
                    throw new InvalidDataException ( "package_verified_certificate_missing" );
                // Chain position 0 is the leaf certificate; its subject, key and usages form the
                // result.
                using var certificateSelector = new System.Security.Cryptography.X509Certificates.X509Certificate2 ( provided.Context );
                var issuers = new List<string>();
                // Positions from 1 upward are the rest of the signer's chain. The loop stops at
                // the first null entry, and a non-null entry at position 17 fails, so at most 16
                // issuer keys are collected.
                for ( uint position = 1; ; position ++ ) {
                    IntPtr candidate = WTHelperGetProvCertFromChain ( signer, position );
                    if ( candidate == IntPtr.Zero ) break;
                    if ( position > 16 ) throw new InvalidDataException ( "package_signer_chain_too_long" );
                    var safePrefix = Marshal.PtrToStructure<ProviderCertificatePrefix> ( candidate );
                    if ( safePrefix.Size < Marshal.SizeOf<ProviderCertificatePrefix> () || safePrefix.Context == IntPtr.Zero )
                        throw new InvalidDataException ( "package_verified_certificate_missing" );
                    using var safeCertificate = new System.Security.Cryptography.X509Certificates.X509Certificate2 ( safePrefix.Context );
                    // Only the hash of each issuer's SubjectPublicKeyInfo is kept, in chain order.
                    issuers.Add ( Protocol.ProtocolEncoding.Hash ( safeCertificate.PublicKey.ExportSubjectPublicKeyInfo () ) );
                }
                // The OIDs from every enhanced key usage extension on the leaf are flattened into
                // one array, which is empty if there is no such extension; an OID without a value
                // aborts verification.
                string[] usages = certificateSelector.Extensions
                    .OfType<System.Security.Cryptography.X509Certificates.X509EnhancedKeyUsageExtension> ()
                    .SelectMany ( extension => extension.EnhancedKeyUsages.Cast<System.Security.Cryptography.Oid> () )
                    .Select ( oid => oid.Value ?? throw new InvalidDataException ( "package_signer_eku_invalid" ) )
                    .ToArray ();
                return new VerifiedPackagePublisher (
                    certificateSelector.Subject,
                    Protocol.ProtocolEncoding.Hash ( certificateSelector.PublicKey.ExportSubjectPublicKeyInfo () ),
                    issuers.ToArray (),
                    usages,
                    Path.GetExtension ( path ).Equals ( ".msi", StringComparison.OrdinalIgnoreCase )
                        ? WindowsInstallerPackage.Read ( path )
                        : null );
            } finally {
                // The closing call reuses the same action and data with a new StateAction, runs
                // whether verification returned or threw, and has its result ignored.
                data.StateAction = 0x00000002;
                WinVerifyTrust ( new IntPtr ( -1 ), ref action, ref data );
            }
        } finally {
            // These blocks are freed only after the inner finally's closing call, which still
            // points at them.
            if ( settings != IntPtr.Zero ) Marshal.FreeCoTaskMem ( settings );
            if ( file != IntPtr.Zero ) Marshal.FreeCoTaskMem ( file );
            if ( filePath != IntPtr.Zero ) Marshal.FreeCoTaskMem ( filePath );
            if ( handleReferenced ) handle.DangerousRelease ();
        }
    }
}
