// Stand-in for System.Security's X509Certificate2UI, which throws NotImplementedException under
// Mono: Windows Forms dialogs that show a certificate and let the user pick certificates from a
// collection. Only the members the bridge module (b) calls.
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace System.Security.Cryptography.X509Certificates
{
    public static class X509Certificate2UI
    {
        public static void DisplayCertificate(X509Certificate2 certificate)
        {
            DisplayCertificate(certificate, IntPtr.Zero);
        }

        // Subject, issuer, validity and thumbprint, with an OK button.
        public static void DisplayCertificate(X509Certificate2 certificate, IntPtr hwndParent)
        {
            // A read-only text box of five fields takes the place of the Windows certificate
            // viewer, and a null certificate fails here with NullReferenceException, not the
            // ArgumentNullException the library throws.
            TextBox text = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, Text = string.Join(Environment.NewLine,
                "Subject: " + certificate.Subject, "Issuer: " + certificate.Issuer, "Valid from: " + certificate.NotBefore,
                "Valid to: " + certificate.NotAfter, "Thumbprint: " + certificate.Thumbprint) };
            using (Form form = NewDialog("Certificate", text, new Button { Text = "OK", DialogResult = DialogResult.OK }))
                form.ShowDialog(Control.FromHandle(hwndParent));
        }

        // The certificates (subject, issuer, expiry) under the title and message; returns the chosen
        // ones, an empty collection when cancelled.
        public static X509Certificate2Collection SelectFromCollection(X509Certificate2Collection certificates, string title, string message,
            X509SelectionFlag selectionFlag, IntPtr hwndParent)
        {
            X509Certificate2[] all = certificates.Cast<X509Certificate2>().ToArray();
            ListBox list = new ListBox { Dock = DockStyle.Fill, SelectionMode = selectionFlag == X509SelectionFlag.MultiSelection ? SelectionMode.MultiExtended : SelectionMode.One };
            list.Items.AddRange(all.Select(c => (object) (c.GetNameInfo(X509NameType.SimpleName, false) + " | " + c.GetNameInfo(X509NameType.SimpleName, true) + " | " + c.NotAfter.ToShortDateString())).ToArray());
            if (all.Length > 0)
                list.SelectedIndex = 0;
            X509Certificate2Collection chosen = new X509Certificate2Collection();
            using (Form form = NewDialog(title, list, new Button { Text = "OK", DialogResult = DialogResult.OK }, new Button { Text = "Cancel", DialogResult = DialogResult.Cancel }))
            {
                form.Controls.Add(new Label { Text = message, Dock = DockStyle.Top, AutoSize = true });
                if (form.ShowDialog(Control.FromHandle(hwndParent)) == DialogResult.OK)
                    foreach (int i in list.SelectedIndices)
                        chosen.Add(all[i]);
            }
            return chosen;
        }

        private static Form NewDialog(string title, Control body, params Button[] buttons)
        {
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            panel.Controls.AddRange(buttons.Reverse().ToArray());
            Form form = new Form { Text = title, Size = new Size(480, 260), StartPosition = FormStartPosition.CenterParent, AcceptButton = buttons[0], CancelButton = buttons.Last() };
            form.Controls.Add(body);
            form.Controls.Add(panel);
            return form;
        }
    }
}
