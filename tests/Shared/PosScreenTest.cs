using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PribeNex.Tests
{
    /// <summary>
    /// The point-of-sale screen with a pin pad chosen in the program's settings: the program starts on a settings file
    /// pointing at the gateway stand-in, the clerk signs in, enters the amount of a sale, and the result comes back to
    /// the screen (status on the embedded line).
    /// </summary>
    public abstract class PosScreenTest : IDisposable
    {
        protected readonly GatewayServer.Gateway gateway = new GatewayServer.Gateway();
        protected readonly string config;
        protected cGlobal global;
        protected frmPointOfSale pos;

        protected PosScreenTest()
        {
            gateway.Start(0);
            config = Path.Combine(Path.GetTempPath(), "PribeNex" + GetType().Name + gateway.Port + ".cfg");
        }

        /// <summary>The pin pad part of the settings (&lt;PinPad&gt;, and &lt;POSVPN&gt; for the relay).</summary>
        protected abstract string PinPadSettings { get; }

        public virtual void Dispose()
        {
            global?.hardware?.Disconnect();
            global?.MainForm.Dispose();
            gateway.Stop();
            File.Delete(config);
        }

        protected void StartSale(string amount)
        {
            File.WriteAllText(config, "<Settings><TaldeTo><TransURL>" + gateway.BaseUrl + "/</TransURL><StatsURL>" + gateway.BaseUrl + "/</StatsURL></TaldeTo>"
                + "<General><Log>N</Log><update_status_mode>L</update_status_mode></General>" + PinPadSettings + "</Settings>");
            global = Program.Start(config);
            SignIn(global);
            pos = (frmPointOfSale)global.Instantiated_Forms["FRMPOINTOFSALE"];
            pos.FindTransTypeButtonByText("Sale").PerformClick();
            pos.txtAmount.Text = amount;
            pos.test_to_enable_submit();
        }

        /// <summary>
        /// Shows the started program's login screen and signs the user in, as the user would; beforeLogin runs while
        /// the login screen is up.
        /// </summary>
        public static void SignIn(cGlobal global, string user = "clerk", string password = "Clerk#2024", Action beforeLogin = null)
        {
            CloseUnansweredDialogs(global);
            global.MainForm.Show();
            global.ShowForm(0, global.FirstForm);
            beforeLogin?.Invoke();
            var login = (frmLogin)global.Instantiated_Forms["FRMLOGIN"];
            login.txtUsername.Text = user;
            login.txtPassword.Text = password;
            Assert.True(login.Login(), login.lblError.Text);
        }

        /// <summary>
        /// A modal dialog that no step of the test answers would hold the whole run: after half a minute it is
        /// closed, and the test fails with its text when the program's window is disposed.
        /// </summary>
        private static void CloseUnansweredDialogs(cGlobal global)
        {
            var since = new Dictionary<Form, DateTime>();
            var unanswered = new List<string>();
            var timer = new System.Windows.Forms.Timer { Interval = 1000 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                {
                    if (!since.ContainsKey(f)) since[f] = DateTime.Now;
                    else if (DateTime.Now - since[f] > TimeSpan.FromSeconds(30))
                    {
                        unanswered.Add(f.GetType().Name + ": " + string.Join(" ", Texts(f)));
                        f.Close();
                    }
                }
            };
            timer.Start();
            global.MainForm.Disposed += (s, e) =>
            {
                timer.Dispose();
                Assert.True(unanswered.Count == 0, "Unanswered dialog " + string.Join(" | ", unanswered));
            };
        }

        private static IEnumerable<string> Texts(Control c) =>
            new[] { c.Text }.Concat(c.Controls.Cast<Control>().SelectMany(Texts)).Where(t => !string.IsNullOrWhiteSpace(t));

        protected string ErrorLine => ((Label)typeof(frmPointOfSale).GetField("lblError", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pos)).Text;

        /// <summary>Lets the screen take the device's replies until the condition holds.</summary>
        protected void Pump(Func<bool> done)
        {
            for (int t = 0; t < 20000 && !done(); t += 20) { Application.DoEvents(); Thread.Sleep(20); }
            Assert.True(done(), ErrorLine);
        }

        protected string Receipt => string.Join("\n", global.ReceiptText);

        protected void Cancel() =>
            typeof(frmPointOfSale).GetMethod("btnCancel_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pos, new object[] { null, EventArgs.Empty });
    }
}
