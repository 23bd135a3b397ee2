using System;
using System.Linq;
using System.Windows.Forms;

// Plays the user of the dialogs that the parts show.
internal static class User
{
    // Answers the dialog titled title once it is shown: a timer of the test's thread finds its form.
    public static void WhenShown(string title, Action<Form> answer)
    {
        Timer timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == title);
            if (form != null)
            {
                timer.Dispose();
                form.BeginInvoke(new Action(() => answer(form))); // after the form's Shown
            }
        };
        timer.Start();
    }
}
