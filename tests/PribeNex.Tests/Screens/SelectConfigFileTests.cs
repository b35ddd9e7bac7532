/*
 * Checks that the configuration-file screen, given a user-specific name, writes the running
 * settings to that name plus .cfg, confirms it in one message and records the file for the next
 * start. The registry value it changes is read first and written back in finally, and the screen
 * helpers come from RecentTrxTests by static import.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using PribeNex;
using VeldaTo;
using PribeNex.Tests.Start;
using Xunit;
using static PribeNex.Tests.ScreensTrx.RecentTrxTests;

namespace PribeNex.Tests.ScreensTrx
{
    [Collection("PribeNex screens")]
    public class SelectConfigFileTests : IClassFixture<GatewayFixture>
    {
        private readonly GatewayFixture fixture;

        public SelectConfigFileTests(GatewayFixture fixture)
        {
            this.fixture = fixture;
            // xunit's AppDomain has no entry assembly under Mono, and the screen takes the program's folder from it:
            // an empty program beside PribeNex.exe, run once, stands as the entry assembly.
            if (Assembly.GetEntryAssembly() != null) return;
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EntryStub.exe");
            new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters { GenerateExecutable = true, OutputAssembly = exe }, "static class P { static void Main() { } }");
            AppDomain.CurrentDomain.ExecuteAssembly(exe);
        }

        [Fact]
        public void Save_writes_the_settings_to_a_new_file_that_the_registry_names_for_the_next_start()
        {
            // Registry.GetValue returns null when the key itself is missing, hence the ?? "" when
            // it is written back.
            string named = (string)Registry.GetValue(Program.ConfigFileRegistryKey, "cfgpath", "");
            // Named without extension; the assertions expect the screen to add .cfg.
            string file = Path.Combine(Path.GetTempPath(), "PribeNexStore" + fixture.Gateway.Port);
            cGlobal global = Program.Start(fixture.ConfigFile);
            try
            {
                PosScreenTest.SignIn(global);
                Assert.True(global.ShowForm(0, "frmSelectConfigFile"));
                var screen = (frmSelectConfigFile)global.Instantiated_Forms["FRMSELECTCONFIGFILE"];

                Find<RadioButton>(screen, "radUserSpecific").Checked = true;
                Find<TextBox>(screen, "txtUserSpecificFilename").Text = file;
                var said = Answer(d => d.Close());
                Find<Button>(screen, "btnSave").PerformClick();

                Assert.Contains("saved to " + file + ".cfg", ((frmDialog)Assert.Single(said)).lblMessage.Text);
                Assert.Contains("<TransURL>" + fixture.Gateway.BaseUrl, File.ReadAllText(file + ".cfg"));
                // Both the name the program will start with and the current one must now be the
                // new file.
                Assert.Equal(new[] { file + ".cfg", file + ".cfg" }, new[] { Program.ConfigFilename(), cUtilities.CurrentConfigFilename });
                Assert.Equal("FRMPOINTOFSALE", global.Current_Embedded_Form_Name);
            }
            finally
            {
                Registry.SetValue(Program.ConfigFileRegistryKey, "cfgpath", named ?? "");
                global.MainForm.Dispose();
                File.Delete(file + ".cfg");
            }
        }
    }
}
