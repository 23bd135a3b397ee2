/*
 * Drives the part's task dialog API through Module1, using dialog structs that live on the test's
 * stack. Each test follows the order NewTaskDialog, setters, DoModal, then DeleteTaskDialog. A
 * test answers the shown form with User.WhenShown before calling DoModal, whose modal loop lets
 * the answer run. Further tests cover the active dialog context used from a callback, default
 * title and icon, the shared hideable dialog settings, the verification handler, and module start
 * and unload. ModuleStartsAndUnloadsOnce changes DefaultDomainStarted and sets it back to true
 * before it ends.
 */
extern alias part;
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;
using Module1 = part::Module1;
using AdTaskDialog = part::AdTaskDialog;
using AdActiveTaskDialog = part::AdActiveTaskDialog;
using AdHideableDialogSettingsDictionary = part::AdHideableDialogSettingsDictionary;
using AdTaskDialogVerificationHandler = part::AdTaskDialogVerificationHandler;
using _TASKDIALOG_BUTTON = part::_TASKDIALOG_BUTTON;

public unsafe class TaskDialogTests
{
    /// <summary>
    /// Matches the native callback's parameters; the test marshals it to a function pointer.
    /// </summary>
    private delegate void Callback(AdTaskDialog* dialog, uint notification, ulong wParam, long lParam);

    /// <summary>
    /// Depth-first search by type and exact text; returns null when nothing matches.
    /// </summary>
    private static T Find<T>(Control parent, string text) where T : Control
    {
        foreach (Control c in parent.Controls)
        {
            if (c is T t && c.Text == text)
                return t;
            T inner = Find<T>(c, text);
            if (inner != null)
                return inner;
        }
        return null;
    }

    // The dialog stays where it was made (its implementation keeps its address).
    private static void NewDialog(AdTaskDialog* dialog, string title, params string[] buttons)
    {
        Module1.NewTaskDialog(dialog);
        fixed (char* t = title, content = "content", verification = "Always")
        {
            // A null title sets no title, so the default window title applies.
            if (title != null)
                Module1.SetWindowTitle(dialog, t);
            Module1.SetContent(dialog, content);
            Module1.SetVerificationFlagText(dialog, verification);
        }
        // Custom button ids count up from 101, so "Save" and "Discard" become 101 and 102.
        _TASKDIALOG_BUTTON* b = stackalloc _TASKDIALOG_BUTTON[buttons.Length];
        for (int i = 0; i < buttons.Length; i++)
        {
            b[i].nButtonID = 101 + i;
            b[i].pszButtonText = (char*) Marshal.StringToHGlobalUni(buttons[i]);
        }
        Module1.SetCustomButtons(dialog, b, buttons.Length);
    }

    [Fact]
    public void DialogReturnsPressedButtonVerificationAndRadioChoice()
    {
        AdTaskDialog dialog;
        NewDialog(&dialog, "job13", "Save", "Discard");
        _TASKDIALOG_BUTTON* radio = stackalloc _TASKDIALOG_BUTTON[2];
        radio[0].nButtonID = 201;
        radio[0].pszButtonText = (char*) Marshal.StringToHGlobalUni("Sheet");
        radio[1].nButtonID = 202;
        radio[1].pszButtonText = (char*) Marshal.StringToHGlobalUni("Model");
        // Radio choices with their own ids, so the choice result can be told apart from the
        // pressed button.
        Module1.SetButtons(&dialog, radio, 2);
        Module1.SetCommonButtons(&dialog, 8);
        string content = null;
        User.WhenShown("job13", form =>
        {
            content = Find<Label>(form, "content")?.Text;
            Find<RadioButton>(form, "Model").Checked = true;
            Find<CheckBox>(form, "Always").Checked = true;
            Find<Button>(form, "Discard").PerformClick();
        });
        bool verified;
        int choice;
        // Returns 102, the id of Discard. The out parameters carry the ticked verification box and
        // choice 202, the id of the "Model" radio.
        Assert.Equal(102, Module1.DoModal(&dialog, null, &verified, &choice));
        Assert.Equal("content", content);
        Assert.True(verified);
        Assert.Equal(202, choice);
        Assert.Equal("Cancel", new string(Module1.GetCommonButtonLabel(&dialog)));
        Module1.DeleteTaskDialog(&dialog);
        // After deletion, the first eight bytes of the struct read as zero.
        Assert.Equal(0L, *(long*) &dialog);
    }

    [Fact]
    public void CallbackChangesTheShownDialog()
    {
        AdTaskDialog dialog;
        NewDialog(&dialog, "job14", "Save", "Discard");
        int clicks = 0;
        Callback callback = (d, notification, wParam, lParam) =>
        {
            AdActiveTaskDialog context;
            // Initialized on each notification; it only changes a dialog that is currently shown.
            Module1.NewTaskDialogContext(&context);
            if (notification == 0)
                fixed (char* content = "changed", instruction = "new instruction")
                {
                    Assert.True(Module1.SetActiveContent(&context, content));
                    Assert.True(Module1.SetActiveMainInstruction(&context, instruction));
                    Module1.SetActiveButtonEnabled(&context, 101, false);
                    Module1.SetActiveVerificationFlagChecked(&context, true, false);
                }
            else if (notification == 2 && clicks++ == 0)
                Module1.SetReturnValue(d, 1); // keeps the dialog open
        };
        // The delegate's function pointer goes in as callback data. GC.KeepAlive keeps the
        // delegate reachable until DoModal returns.
        Module1.SetCallbackData(&dialog, (long) Marshal.GetFunctionPointerForDelegate(callback));
        bool saveEnabled = true, changed = false;
        User.WhenShown("job14", form =>
        {
            changed = Find<Label>(form, "changed") != null && Find<Label>(form, "new instruction") != null;
            saveEnabled = Find<Button>(form, "Save").Enabled;
            Find<Button>(form, "Discard").PerformClick();
            Find<Button>(form, "Discard").PerformClick();
        });
        bool verified;
        int choice;
        Assert.Equal(102, Module1.DoModal(&dialog, null, &verified, &choice));
        GC.KeepAlive(callback);
        Assert.True(changed);
        // The callback disabled button 101, Save.
        Assert.False(saveEnabled);
        // Checked by the callback, although the answer never ticked the box.
        Assert.True(verified);
        Assert.Equal(2, clicks);
        Module1.DeleteTaskDialog(&dialog);
    }

    [Fact]
    public void ContextWithoutShownDialogChangesNothing()
    {
        AdActiveTaskDialog context;
        Module1.NewTaskDialogContext(&context);
        fixed (char* text = "x")
        {
            // With no dialog shown, both setters return false.
            Assert.False(Module1.SetActiveContent(&context, text));
            Assert.False(Module1.SetActiveMainInstruction(&context, text));
        }
    }

    [Fact]
    public void DialogWithoutTitleOrIconShowsTheDefaults()
    {
        Icon icon = SystemIcons.Warning;
        fixed (char* title = "job15")
            Assert.Equal(1, Module1.SetDefaultWindowTitle(title));
        Assert.Equal(1, Module1.SetDefaultWindowIcon((part::HICON__*) icon.Handle));
        AdTaskDialog dialog;
        NewDialog(&dialog, null, "OK");
        bool showsIcon = false;
        User.WhenShown("job15", form =>
        {
            // The form must show the icon whose handle was set as the default.
            showsIcon = form.ShowIcon && form.Icon.Handle == icon.Handle;
            Find<Button>(form, "OK").PerformClick();
        });
        // The two-argument overload still returns the pressed button's id, 101 for OK.
        Assert.Equal(101, Module1.DoModal(&dialog, null));
        Assert.True(showsIcon);
        Module1.DeleteTaskDialog(&dialog);
    }

    [Fact]
    public void HideableDialogSettingsKeepTheirValues()
    {
        AdHideableDialogSettingsDictionary* settings = Module1.GetHideableDialogSettings();
        // Every call returns the same pointer, so all callers share one dictionary.
        Assert.True(settings == Module1.GetHideableDialogSettings());
        fixed (char* id = "job16", title = "Title", unknown = "unknown", empty = "")
        {
            Assert.True(Module1.AddHideableDialog(settings, id, title, null, null, null));
            Assert.True(Module1.HasHideableDialog(settings, id));
            Assert.True(Module1.SetHideableDialogResult(settings, id, 6));
            Assert.Equal(6, Module1.GetHideableDialogResult(settings, id));
            Assert.True(Module1.SetHideableDialogCategory(settings, id, title));
            var entry = Autodesk.Windows.TaskDialog.HideableDialogSettingsDictionary["job16"];
            // The category was set to the same text as the title. Application and preview stay
            // null because null was passed.
            Assert.Equal(new[] { "Title", "Title", null, null }, new[] { entry.Title, entry.Category, entry.Application, entry.Preview });

            Assert.False(Module1.HasHideableDialog(settings, unknown));
            // An unknown id reads as result 0, and its setters return false.
            Assert.Equal(0, Module1.GetHideableDialogResult(settings, unknown));
            Assert.False(Module1.SetHideableDialogResult(settings, unknown, 1));
            Assert.False(Module1.SetHideableDialogPreview(settings, unknown, title));
            // An empty id is rejected and never added.
            Assert.False(Module1.AddHideableDialog(settings, empty, title, null, null, null));
            Assert.False(Module1.HasHideableDialog(settings, empty));
        }
    }

    [Fact]
    public void VerificationHandlerIsKept()
    {
        AdTaskDialogVerificationHandler handler;
        Module1.AdSetTaskDialogVerificationHandler(&handler);
        // The pointer is kept as given and returned unchanged.
        Assert.True(&handler == Module1.AdGetTaskDialogVerificationHandler());
        // Resets the handler, so no later code sees this stack address.
        Module1.AdSetTaskDialogVerificationHandler(null);
    }

    [Fact]
    public void ModuleStartsAndUnloadsOnce()
    {
        Assert.Equal(1, Module1.moduleInitialized);
        Assert.True(Module1.LoaderReady && Module1.DefaultDomainStarted);
        // DomainUnload must be among the handlers registered with the uninitializer.
        Assert.Contains(part::b.ModuleUninitializer._ModuleUninitializer.Cast<EventHandler>(), h => h.Method.Name == "DomainUnload");

        // The first unload clears both exit lists and DefaultDomainStarted.
        Module1.DomainUnload(null, EventArgs.Empty);
        Assert.True(Module1.ExitListBegin == null && Module1.__onexitbegin_app_domain == null && !Module1.DefaultDomainStarted);
        Module1.DefaultDomainStarted = true;
        // With the flag set back to true, a second unload leaves it true, so the unload work runs
        // only once.
        Module1.DomainUnload(null, EventArgs.Empty);
        Assert.True(Module1.DefaultDomainStarted);
    }

    [Fact]
    public void FailingStartRaisesModuleLoadExceptionWithTheStagesMessage()
    {
        // The same message check as in the bridge tests, run against this part's assembly.
        Assert.Equal("The C++ module failed to load while attempting to initialize the default appdomain.\n", FailingStart.Message(typeof(Module1).Assembly));
    }
}
