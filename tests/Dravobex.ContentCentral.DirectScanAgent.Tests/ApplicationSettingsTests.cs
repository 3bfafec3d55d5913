/*
 * Round-trips ApplicationSettings through ApplicationSettingsXmlFilePersistor, using separate
 * persistor instances for the save and the load.
 */
using System;
using System.IO;
using Dravobex.ContentCentral.DirectScanAgent.Domain;
using Xunit;

namespace Dravobex.ContentCentral.DirectScanAgent.Tests
{
    public class ApplicationSettingsTests
    {
        [Fact]
        public void Settings_come_back_as_they_were_saved()
        {
            // The random directory is not created beforehand, so Save has to create it.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "ApplicationSettings.xml");
            ApplicationSettings settings = new ApplicationSettings { Port = 54994, DoNotShowInformationalBalloonTips = true };
            settings.TrustedOrigins.Add("https://cc.example.test");
            settings.TrustedOrigins.Add("http://localhost:8080");

            new ApplicationSettingsXmlFilePersistor(path).Save(settings);
            ApplicationSettings loaded = new ApplicationSettingsXmlFilePersistor(path).Load();

            Assert.Equal(54994, loaded.Port);
            Assert.True(loaded.DoNotShowInformationalBalloonTips);
            // Assert.Equal compares the two collections element by element, so the order of the
            // trusted origins must survive too.
            Assert.Equal(settings.TrustedOrigins, loaded.TrustedOrigins);
        }
    }
}
