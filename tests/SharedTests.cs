/*
 * Checks that settings written to a file come back after being changed in memory, and that a file
 * name gives its editor content type.
 */
using System.IO;
using Xunit;

namespace PowerShellSE.Tests
{
    public class SharedTests
    {
        [Fact]
        public void SettingsAreSavedAndLoadedBack()
        {
            TestLog.Ensure();
            // The settings file sits in a subfolder that does not exist yet, inside a fresh temp
            // folder.
            string path = Path.Combine(Directory.CreateTempSubdirectory().FullName, "PowerShell SE", "settings.txt");
            Settings.SetProperty(Settings.Property.FontSize, 20.5);
            Settings.SetProperty(Settings.Property.MatchCase, true);
            Settings.Save(path);

            // Changing both values before Load shows that the asserted values come from the file.
            Settings.SetProperty(Settings.Property.FontSize, 9.0);
            Settings.SetProperty(Settings.Property.MatchCase, false);
            Settings.Load(path);

            Assert.Equal(20.5, Settings.GetProperty<double>(Settings.Property.FontSize));
            Assert.True(Settings.GetProperty<bool>(Settings.Property.MatchCase));
        }

        [Fact]
        public void AFileNameGivesItsContentType()
        {
            // A null name counts as a PowerShell script, the extension is compared without regard
            // to case, and unknown extensions such as .txt and .exe give "text".
            Assert.Equal("PowerShell", Lib.GetContentTypeName("a.ps1"));
            Assert.Equal("PowerShell", Lib.GetContentTypeName("a.psm1"));
            Assert.Equal("PowerShell", Lib.GetContentTypeName(null));
            Assert.Equal("Xml", Lib.GetContentTypeName("a.XML"));
            Assert.Equal("Xaml", Lib.GetContentTypeName("a.xaml"));
            Assert.Equal("Ps1Xml", Lib.GetContentTypeName("a.ps1xml"));
            Assert.Equal("text", Lib.GetContentTypeName("a.txt"));
            Assert.Equal("text", Lib.GetContentTypeName(typeof(SharedTests).Assembly.Location.Replace(".dll", ".exe")));
        }
    }
}
