// Stand-in for the maker's managed task dialog (Autodesk.Windows.TaskDialog and its callback
// types) and its hideable-dialog settings (Autodesk.Internal.Windows): shows a plain Windows
// Forms dialog and returns what the user pressed; the callback it is given runs while it is shown.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Autodesk.Internal.Windows
{
    public class HideableDialogSettings
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Category { get; set; }
        public string Application { get; set; }
        public string Preview { get; set; }
        public int Result { get; set; }
    }

    public class HideableDialogSettingsDictionary : Dictionary<string, HideableDialogSettings>
    {
        public void Add(HideableDialogSettings settings)
        {
            this[settings.Id] = settings;
        }
    }
}

namespace Autodesk.Windows
{
    // Values as the Windows task dialog numbers them.
    public enum TaskDialogNotification
    {
        Created = 0,
        ButtonClicked = 2,
        HyperlinkClicked = 3,
        Destroyed = 5,
        RadioButtonClicked = 6,
        VerificationClicked = 8,
        ExpandoButtonClicked = 10
    }

    [Flags]
    public enum TaskDialogCommonButtons
    {
        None = 0, OK = 1, Yes = 2, No = 4, Cancel = 8, Retry = 16, Close = 32
    }

    public class TaskDialogButton
    {
        public TaskDialogButton(int id, string text)
        {
            Id = id;
            Text = text;
        }

        public int Id { get; }
        public string Text { get; }
    }

    public class TaskDialogCallbackArgs
    {
        public TaskDialogNotification Notification { get; internal set; }
        // The button or radio button clicked, 1 when the verification check box was checked.
        public int ButtonId { get; internal set; }
    }

    public delegate bool TaskDialogCallback(ActiveTaskDialog taskDialog, TaskDialogCallbackArgs args, object callbackData);

    // The shown dialog, as its callback sees it.
    public class ActiveTaskDialog
    {
        private readonly TaskDialog.DialogForm form;

        internal ActiveTaskDialog(TaskDialog.DialogForm form)
        {
            this.form = form;
        }

        public void SetContent(string content) => form.Content.Text = content;
        public void SetMainInstruction(string text) => form.Instruction.Text = text;
        public void SetButtonEnabled(int buttonId, bool enable) => form.Buttons[buttonId].Enabled = enable;

        public void ClickVerification(bool checkedState, bool setKeyboardFocus)
        {
            form.Verification.Checked = checkedState;
            if (setKeyboardFocus)
                form.Verification.Focus();
        }
    }

    public class TaskDialog
    {
        public static string DefaultWindowTitle { get; set; }
        public static Icon DefaultWindowIcon { get; set; }
        public static Autodesk.Internal.Windows.HideableDialogSettingsDictionary HideableDialogSettingsDictionary { get; } = new Autodesk.Internal.Windows.HideableDialogSettingsDictionary();

        public string WindowTitle { get; set; }
        public string MainInstruction { get; set; }
        public string ContentText { get; set; }
        public string ExpandedText { get; set; }
        public string CollapsedControlText { get; set; }
        public bool ExpandedByDefault { get; set; }
        public string VerificationText { get; set; }
        public bool VerificationFlagChecked { get; set; }
        public string InfoTipText { get; set; }
        public string ActionLinkText { get; set; }
        public string HelpLinkText { get; set; }
        public bool FrameShadow { get; set; }
        public Icon MainIcon { get; set; }
        public Icon FooterIcon { get; set; }
        public bool ShowFooterIcon { get; set; }
        public List<TaskDialogButton> Buttons { get; } = new List<TaskDialogButton>();
        public List<TaskDialogButton> RadioButtons { get; } = new List<TaskDialogButton>();
        public TaskDialogCommonButtons CommonButtons { get; set; }
        public int DefaultButton { get; set; }
        public bool AllowDialogCancellation { get; set; }
        public TaskDialogCallback Callback { get; set; }
        public object CallbackData { get; set; }
        // After Show: the radio button chosen (0 when none).
        public int RadioButtonResult { get; private set; }

        private static readonly (TaskDialogCommonButtons Flag, int Id)[] CommonIds =
        {
            (TaskDialogCommonButtons.OK, 1), (TaskDialogCommonButtons.Yes, 6), (TaskDialogCommonButtons.No, 7),
            (TaskDialogCommonButtons.Cancel, 2), (TaskDialogCommonButtons.Retry, 4), (TaskDialogCommonButtons.Close, 8)
        };

        // Shows the dialog modally over owner; returns the id of the button pressed (2 when cancelled).
        public int Show(IntPtr owner)
        {
            using (DialogForm form = new DialogForm(this))
            {
                form.ShowDialog(owner == IntPtr.Zero ? null : new Owner(owner));
                RadioButtonResult = form.Radio;
                VerificationFlagChecked = form.Verification.Checked;
                return form.Result;
            }
        }

        private class Owner : IWin32Window
        {
            public Owner(IntPtr handle) => Handle = handle;
            public IntPtr Handle { get; }
        }

        internal class DialogForm : Form
        {
            internal readonly Label Instruction = new Label { AutoSize = true, Font = new Font(SystemFonts.MessageBoxFont.FontFamily, 11f) };
            internal readonly Label Content = new Label { AutoSize = true };
            internal readonly CheckBox Verification = new CheckBox { AutoSize = true };
            internal readonly Dictionary<int, Button> Buttons = new Dictionary<int, Button>();
            /// <summary>
            /// Stays 2 when the form is closed by its title-bar button, and no ButtonClicked
            /// notification is sent for that close, so the callback cannot keep the dialog open.
            /// The Windows task dialog reports such a close to its callback as a click of the
            /// cancel id.
            /// </summary>
            internal int Result = 2;
            internal int Radio;
            private readonly TaskDialog dialog;
            private readonly ActiveTaskDialog active;

            internal DialogForm(TaskDialog dialog)
            {
                this.dialog = dialog;
                active = new ActiveTaskDialog(this);
                Text = dialog.WindowTitle ?? DefaultWindowTitle;
                Icon icon = dialog.MainIcon ?? DefaultWindowIcon;
                if (icon != null)
                    Icon = icon;
                ShowIcon = icon != null;
                FormBorderStyle = FormBorderStyle.FixedDialog;
                MinimizeBox = MaximizeBox = false;
                // No CancelButton is assigned, so Escape does not close this form, while the
                // Windows task dialog closes on Escape when cancellation is allowed.
                ControlBox = dialog.AllowDialogCancellation || (dialog.CommonButtons & TaskDialogCommonButtons.Cancel) != 0;
                AutoSize = true;
                AutoSizeMode = AutoSizeMode.GrowAndShrink;
                StartPosition = FormStartPosition.CenterParent;
                FlowLayoutPanel body = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true, Padding = new Padding(10) };
                Controls.Add(body);
                if (dialog.MainIcon != null)
                    body.Controls.Add(new PictureBox { Image = dialog.MainIcon.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize });
                Instruction.Text = dialog.MainInstruction;
                Content.Text = dialog.ContentText;
                body.Controls.Add(Instruction);
                body.Controls.Add(Content);
                if (dialog.InfoTipText != null)
                    new ToolTip().SetToolTip(Content, dialog.InfoTipText);
                if (!string.IsNullOrEmpty(dialog.ExpandedText))
                {
                    Label expanded = new Label { AutoSize = true, Text = dialog.ExpandedText, Visible = dialog.ExpandedByDefault };
                    CheckBox expando = new CheckBox { AutoSize = true, Text = dialog.CollapsedControlText ?? "Details", Checked = dialog.ExpandedByDefault };
                    expando.CheckedChanged += (s, a) => { expanded.Visible = expando.Checked; Notify(TaskDialogNotification.ExpandoButtonClicked, expando.Checked ? 1 : 0); };
                    body.Controls.Add(expando);
                    body.Controls.Add(expanded);
                }
                foreach (TaskDialogButton radio in dialog.RadioButtons)
                {
                    RadioButton r = new RadioButton { AutoSize = true, Text = radio.Text, Checked = Radio == 0 };
                    if (r.Checked)
                        Radio = radio.Id;
                    r.CheckedChanged += (s, a) => { if (r.Checked) { Radio = radio.Id; Notify(TaskDialogNotification.RadioButtonClicked, radio.Id); } };
                    body.Controls.Add(r);
                }
                FlowLayoutPanel row = new FlowLayoutPanel { WrapContents = false, AutoSize = true };
                foreach (TaskDialogButton button in dialog.Buttons)
                    AddButton(row, button.Id, button.Text);
                foreach ((TaskDialogCommonButtons flag, int id) in CommonIds)
                    if ((dialog.CommonButtons & flag) != 0)
                        AddButton(row, id, flag.ToString());
                if (Buttons.Count == 0)
                    AddButton(row, 1, TaskDialogCommonButtons.OK.ToString());
                body.Controls.Add(row);
                if (dialog.VerificationText != null)
                {
                    Verification.Text = dialog.VerificationText;
                    Verification.Checked = dialog.VerificationFlagChecked;
                    Verification.CheckedChanged += (s, a) => Notify(TaskDialogNotification.VerificationClicked, Verification.Checked ? 1 : 0);
                    body.Controls.Add(Verification);
                }
                foreach (string link in new[] { dialog.ActionLinkText, dialog.HelpLinkText })
                    if (link != null)
                    {
                        LinkLabel label = new LinkLabel { AutoSize = true, Text = link };
                        label.LinkClicked += (s, a) => Notify(TaskDialogNotification.HyperlinkClicked, 0);
                        body.Controls.Add(label);
                    }
                if (dialog.FooterIcon != null && dialog.ShowFooterIcon)
                    body.Controls.Add(new PictureBox { Image = dialog.FooterIcon.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize });
                // When DefaultButton is 0 or names no button, no button is made the default here,
                // whereas the Windows task dialog then makes the first custom button the default.
                if (Buttons.TryGetValue(dialog.DefaultButton, out Button accept))
                    AcceptButton = accept;
            }

            private void AddButton(FlowLayoutPanel row, int id, string text)
            {
                Button button = new Button { Text = text, AutoSize = true };
                button.Click += (s, a) =>
                {
                    if (!Notify(TaskDialogNotification.ButtonClicked, id))
                    {
                        Result = id;
                        Close();
                    }
                };
                Buttons[id] = button;
                row.Controls.Add(button);
            }

            private bool Notify(TaskDialogNotification notification, int buttonId)
            {
                TaskDialogCallbackArgs args = new TaskDialogCallbackArgs { Notification = notification, ButtonId = buttonId };
                return dialog.Callback != null && dialog.Callback(active, args, dialog.CallbackData);
            }

            protected override void OnShown(EventArgs e)
            {
                base.OnShown(e);
                // Created is sent only after the form is first shown, whereas the Windows task
                // dialog sends it before the dialog is displayed.
                Notify(TaskDialogNotification.Created, 0);
            }

            protected override void OnFormClosed(FormClosedEventArgs e)
            {
                Notify(TaskDialogNotification.Destroyed, 0);
                base.OnFormClosed(e);
            }
        }
    }
}
