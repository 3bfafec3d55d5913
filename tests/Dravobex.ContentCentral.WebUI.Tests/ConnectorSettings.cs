using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.WebUI.Tests
{
	/// <summary>
	/// Holds the connector's machine-protected settings file (service.config under the common application-data
	/// folder, which Mono fixes at /usr/share: the path the web application reads, since it takes no other) with the
	/// tests' own bridge key, and puts back what was there.
	/// </summary>
	internal sealed class ConnectorSettings : IDisposable
	{
		public static readonly string FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
			"Dravobex", "ContentCentral", "ClaudeConnect", "service.config");

		public readonly byte[] BridgeKey = new byte[32];

		private readonly byte[] before;

		public ConnectorSettings()
		{
			before = File.Exists(FilePath) ? File.ReadAllBytes(FilePath) : null;
			new RNGCryptoServiceProvider().GetBytes(BridgeKey);
			string json = JsonConvert.SerializeObject(new
			{
				PublicApplicationUrl = "https://contentcentral.example.test/",
				BridgeKey = Convert.ToBase64String(BridgeKey),
				ListenPort = 47123
			});
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllBytes(FilePath, ProtectedData.Protect(Encoding.UTF8.GetBytes(json),
				Encoding.UTF8.GetBytes("ContentCentral.ClaudeConnect.v1"), DataProtectionScope.LocalMachine));
		}

		public void Dispose()
		{
			if (before == null)
				File.Delete(FilePath);
			else
				File.WriteAllBytes(FilePath, before);
		}
	}
}
