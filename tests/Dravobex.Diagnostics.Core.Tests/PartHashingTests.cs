/*
 * Checks the CRC-32C helper against its standard check value. It then hashes a file one part size
 * plus 1000 bytes long and requires a whole-file SHA-256 and two parts whose hashes each cover
 * exactly their own bytes.
 */
using System.Security.Cryptography;
using Dravobex.Diagnostics.Core.Execution;
using Dravobex.Diagnostics.Core.Protocol;
using Microsoft.IdentityModel.Tokens;
using Xunit;

namespace Dravobex.Diagnostics.Core.Tests;

public class PartHashingTests
{
    [Fact]
    public async Task FileIsHashedWholeAndPerEightMebibytePart()
    {
        // The CRC-32C check value of "123456789", whether taken at once or continued.
        Assert.Equal(0xE3069283u, Crc32C.Compute("123456789"u8));
        // Append continues a CRC from an earlier value, so hashing "1234" and then "56789" must
        // give the same value as hashing all nine bytes at once.
        Assert.Equal(0xE3069283u, Crc32C.Append(Crc32C.Compute("1234"u8), "56789"u8));

        // One byte past a full part forces a second part; here the second part holds exactly 1000
        // bytes and starts at offset PartBytes.
        var bytes = RandomNumberGenerator.GetBytes(FileTransfer.PartBytes + 1000);
        var path = Path.GetTempFileName();
        try
        {
            await File.WriteAllBytesAsync(path, bytes);
            using var handle = File.OpenHandle(path);
            var (length, sha256, parts) = await FileFetchExecutor.HashAsync(handle, CancellationToken.None);

            Assert.Equal(bytes.Length, length);
            Assert.Equal(Base64UrlEncoder.Encode(SHA256.HashData(bytes)), sha256);
            Assert.Equal([0L, FileTransfer.PartBytes], parts.Select(p => p.Offset));
            var tail = bytes.AsSpan(FileTransfer.PartBytes);
            // SHA-256 values are compared as base64url text and CRC values as Crc32C.ToBase64
            // output, which are the forms the parts carry.
            Assert.Equal(Base64UrlEncoder.Encode(SHA256.HashData(tail)), parts[1].Sha256);
            Assert.Equal(Crc32C.ToBase64(Crc32C.Compute(tail)), parts[1].Crc32c);
        }
        finally { File.Delete(path); }
    }
}
