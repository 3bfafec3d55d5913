/*
 * Calls the integration service's entry point with an unknown switch while console output goes to
 * a StringWriter, then checks that the help printed lists -AuthSage50 and does not mention
 * "standalone". The original console writer is restored in finally, so the swap ends even if the
 * call throws.
 */
using System;
using System.IO;
using Dravobex.ContentCentral.IntegrationService;
using Xunit;

public class ProgramTests
{
    [Fact]
    public void AnUnknownSwitchPrintsTheHelpAndEnds()
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            typeof(IntegrationService).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "-nosuchswitch" } });
        }
        finally
        {
            Console.SetOut(console);
        }

        Assert.Contains("-AuthSage50", output.ToString());
        Assert.DoesNotContain("standalone", output.ToString());
    }
}
