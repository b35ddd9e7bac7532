/*
 * Hosts a security settings page of option checkboxes in an embeddable form. It registers its
 * controls for resizing when built and lays them out again on each resize; the continue handler
 * logs, then passes navigation to the shared global object.
 */
using System;

using System.Windows.Forms;
using NorlaZa;

using TaldeTo;

namespace PribeNex {
    public partial class frmSecurity : PribeNex.frmEmbeddableForm {
        // *************** Form/Object Lifetime Handling ***************
        public frmSecurity(cGlobal global) {
            InitializeComponent();
            this.Global = global;
            this.centered_controls.Add("BTNCONTINUE");
            // Must run after InitializeComponent so the control tree it walks already exists.
            this.Initialize_Form_Resizing_Controls(this.Controls);
        }
        // ************ End Form/Object Lifetime Handling **************

        // *********************  Form Events **************************
        private void frmSecurity_Resize(object sender, EventArgs e) {
            this.Resize_Form_Controls(false);
        }
        // ******************* End Form Events **************************
        
        private void btnContinue_Click(object sender, EventArgs e) {
            cUtilities.Log("Coming from frmSecurity", false, false);
            this.Global.ShowForm(52, "frmRecentTrx");
        }
    }
}
