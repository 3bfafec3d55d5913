using System;
using Dravobex.ContentCentral.ClaudeConnect;
using Xunit;

namespace Dravobex.ContentCentral.ClaudeConnect.Tests
{
    public class ConnectorProtocolTests
    {
        [Fact]
        public void Placeholder() { Assert.True(ConnectorProtocol.IsSupportedCallback(new Uri("http://127.0.0.1:5555/callback"))); }
    }
}
