/*
 * Starts the program from a settings file that points at a gateway server on a local port and
 * checks the login screen. GatewayFixture starts that server, writes the file and deletes it when
 * the fixture is disposed. Derived fixtures pass their own settings sections, and other classes in
 * this collection reuse it. Each StartTests test starts a fresh program, signs in through the
 * login form and disposes the main form in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PribeNex;
using Xunit;

namespace PribeNex.Tests.Start
{
    /// <summary>The gateway stand-in on a free local port, and a settings file pointing at it with the given sections.</summary>
    public class GatewayFixture : IDisposable
    {
        public GatewayServer.Gateway Gateway = new GatewayServer.Gateway();
        /// <summary>
        /// Settings keeps the exact text that was written, so a test can restore the file after a
        /// screen has saved changes into it.
        /// </summary>
        public string ConfigFile, Settings;

        /// <summary>
        /// The default sections turn logging off and give no pinpad connection.
        /// </summary>
        public GatewayFixture() : this("<General><Log>N</Log></General><PinPad><PinPadConnection>NONE</PinPadConnection></PinPad>")
        {
        }

        protected GatewayFixture(string sections)
        {
            // Port 0 is passed to Start, and the URLs below are built from the server's resulting
            // BaseUrl and Port. For that reason the server has to start before the file is
            // written.
            Gateway.Start(0);
            // GetType() gives the runtime type, so CheckFixture on port 5000 writes
            // PribeNexCheckFixture5000.cfg in the temp folder, and fixtures never share a file.
            ConfigFile = Path.Combine(Path.GetTempPath(), "PribeNex" + GetType().Name + Gateway.Port + ".cfg");
            Settings = "<Settings><TaldeTo><TransURL>" + Gateway.BaseUrl + "/</TransURL><StatsURL>" + Gateway.BaseUrl + "/</StatsURL></TaldeTo>" +
                sections + "</Settings>";
            File.WriteAllText(ConfigFile, Settings);
        }

        public void Dispose()
        {
            Gateway.Stop();
            File.Delete(ConfigFile);
        }
    }

    /// <summary>
    /// xUnit runs the tests of one collection one after another, so classes that start the program
    /// never overlap.
    /// </summary>
    [Collection("PribeNex screens")]
    public class StartTests : IClassFixture<GatewayFixture>
    {
        private readonly GatewayFixture fixture;

        public StartTests(GatewayFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>Starts the program as Main does and shows its first screen, the login.</summary>
        private cGlobal StartToLogin(out frmLogin login)
        {
            // Program.Start does not show anything by itself, so the main form and then the first
            // screen are shown by hand.
            cGlobal global = Program.Start(fixture.ConfigFile);
            global.MainForm.Show();
            Assert.True(global.ShowForm(0, global.FirstForm));
            login = (frmLogin)global.Instantiated_Forms["FRMLOGIN"];
            return global;
        }

        [Fact]
        public void Login_lands_on_point_of_sale_with_the_sites_payment_buttons()
        {
            cGlobal global = StartToLogin(out frmLogin login);
            try
            {
                login.txtUsername.Text = "clerk";
                login.txtPassword.Text = "Clerk#2024";

                // Login returns false when refused, and the label's text then explains the failed
                // assertion.
                Assert.True(login.Login(), login.lblError.Text);

                Assert.Equal("FRMPOINTOFSALE", global.Current_Embedded_Form_Name);
                Assert.Equal("2001", global.Current_Site_Id);
                Assert.True(global.Current_Site.surcharge_active);
                var pos = (frmPointOfSale)global.Instantiated_Forms["FRMPOINTOFSALE"];
                Assert.Equal(ePaymentMethod.CreditCard, pos.CurrentPaymentMethod);
                // Set 0 holds the credit card buttons and set 1 holds the check buttons.
                var credit = pos.PaymentMethodButtonSet.TransTypeButtonSets[0];
                Assert.True(credit.PaymentMethodButtonEnabled);
                // The clerk may sell but not force or credit: those buttons are not offered.
                Assert.True(credit.FindByButtonText("Sale").TransTypeButton.Visible);
                // A button the clerk may not use is never created, so the lookup returns null
                // rather than a hidden button.
                Assert.Null(credit.FindByButtonText("Force"));
                Assert.Null(credit.FindByButtonText("Credit"));
                // The site has a check route, so checks are offered too.
                Assert.True(pos.PaymentMethodButtonSet.TransTypeButtonSets[1].PaymentMethodButtonEnabled);
            }
            finally
            {
                global.MainForm.Dispose();
            }
        }

        [Fact]
        public void Wrong_password_is_refused_with_the_gateways_message()
        {
            cGlobal global = StartToLogin(out frmLogin login);
            try
            {
                login.txtUsername.Text = "clerk";
                login.txtPassword.Text = "wrong";

                Assert.False(login.Login());

                Assert.Equal("FRMLOGIN", global.Current_Embedded_Form_Name);
                // A refused login loads no sites.
                Assert.Empty(global.Sites);
                Assert.False(string.IsNullOrWhiteSpace(login.lblError.Text));
            }
            finally
            {
                global.MainForm.Dispose();
            }
        }

        [Fact]
        public void A_user_of_two_clients_gets_the_sites_of_both_and_starts_on_the_default_site()
        {
            cGlobal global = StartToLogin(out frmLogin login);
            try
            {
                login.txtUsername.Text = "manager";
                login.txtPassword.Text = "Manager#2024";

                Assert.True(login.Login(), login.lblError.Text);

                // The keys are sorted before comparing, so the assertion does not depend on
                // dictionary order.
                Assert.Equal(new[] { "2001", "2002", "2101" }, global.Sites.Keys.OrderBy(k => k).ToArray());
                Assert.Equal("2001", global.Current_Site_Id);
                // The site chooser gets one entry for each of the three sites.
                Assert.Equal(3, global.MainForm.cmbSite.Items.Count);
            }
            finally
            {
                global.MainForm.Dispose();
            }
        }
    }
}
