// The application's use of the part module: task dialogs, their default title, hideable-dialog settings.
extern alias part;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AdHideableDialogSettingsDictionary = part::AdHideableDialogSettingsDictionary;
using AdTaskDialog = part::AdTaskDialog;
using Module1 = part::Module1;
using _TASKDIALOG_BUTTON = part::_TASKDIALOG_BUTTON;

internal static partial class Commands
{
    // taskdialog <title> <instruction> <content> <buttons a,b,...> <verification text> [radio a,b,...]
    // Buttons get ids 101, 102 ..., radio buttons 201, 202 ...; prints what the user chose.
    public static unsafe int taskdialog(string[] args)
    {
        if (args.Length < 5)
        {
            Console.WriteLine("usage: taskdialog <title> <instruction> <content> <buttons a,b,...> <verification text> [radio a,b,...]");
            return 2;
        }
        AdTaskDialog dialog;
        Module1.NewTaskDialog(&dialog);
        fixed (char* title = args[0], instruction = args[1], content = args[2], verification = args[4])
        {
            Module1.SetWindowTitle(&dialog, title);
            Module1.SetMainInstruction(&dialog, instruction);
            Module1.SetContent(&dialog, content);
            Module1.SetVerificationFlagText(&dialog, verification);
        }
        SetButtons(&dialog, args[3], 101, false);
        if (args.Length > 5)
            SetButtons(&dialog, args[5], 201, true);
        bool verified;
        int radio;
        int button = Module1.DoModal(&dialog, null, &verified, &radio);
        Module1.DeleteTaskDialog(&dialog);
        Console.WriteLine($"button {button}, verification {verified}, radio {radio}");
        return 0;
    }

    private static unsafe void SetButtons(AdTaskDialog* dialog, string list, int firstId, bool radio)
    {
        string[] texts = list.Split(',');
        _TASKDIALOG_BUTTON* buttons = stackalloc _TASKDIALOG_BUTTON[texts.Length];
        IntPtr[] strings = new IntPtr[texts.Length];
        for (int i = 0; i < texts.Length; i++)
        {
            strings[i] = Marshal.StringToHGlobalUni(texts[i]);
            buttons[i].nButtonID = firstId + i;
            buttons[i].pszButtonText = (char*) strings[i];
        }
        if (radio)
            Module1.SetButtons(dialog, buttons, texts.Length);
        else
            Module1.SetCustomButtons(dialog, buttons, texts.Length);
        foreach (IntPtr s in strings)
            Marshal.FreeHGlobal(s);
    }

    private unsafe delegate void TaskDialogCallback(AdTaskDialog* dialog, uint notification, ulong wParam, long lParam);

    // title <default title> <instruction>: a dialog without its own title shows the default;
    // prints the title of the window shown.
    public static unsafe int title(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("usage: title <default title> <instruction>");
            return 2;
        }
        AdTaskDialog dialog;
        Module1.NewTaskDialog(&dialog);
        fixed (char* defaultTitle = args[0], instruction = args[1])
        {
            Module1.SetDefaultWindowTitle(defaultTitle);
            Module1.SetMainInstruction(&dialog, instruction);
        }
        string shown = null;
        TaskDialogCallback callback = (d, notification, w, l) =>
        {
            if (notification == 0)
                shown = Application.OpenForms[Application.OpenForms.Count - 1].Text;
        };
        Module1.SetCallbackData(&dialog, (long) Marshal.GetFunctionPointerForDelegate(callback));
        int button = Module1.DoModal(&dialog, null);
        Module1.DeleteTaskDialog(&dialog);
        GC.KeepAlive(callback);
        Console.WriteLine($"button {button}, title shown \"{shown}\"");
        return 0;
    }

    // settings add <id> [title category application preview] | set <id> <result> | get <id> ...
    // Each verb may follow the last: settings add a T C A P set a 6 get a
    public static unsafe int settings(string[] args)
    {
        AdHideableDialogSettingsDictionary* dictionary = Module1.GetHideableDialogSettings();
        for (int i = 0; i + 1 < args.Length;)
        {
            string verb = args[i], name = args[i + 1];
            i += 2;
            fixed (char* id = name)
            {
                if (verb == "add")
                {
                    string[] v = new string[4];
                    for (int k = 0; k < 4 && i < args.Length && !IsVerb(args[i]); k++)
                        v[k] = args[i++];
                    fixed (char* a = v[0], b = v[1], c = v[2], d = v[3])
                        Console.WriteLine($"add {name}: {Module1.AddHideableDialog(dictionary, id, a, b, c, d)}");
                }
                else if (verb == "set" && i < args.Length)
                {
                    int result = int.Parse(args[i++]);
                    Console.WriteLine($"set {name} {result}: {Module1.SetHideableDialogResult(dictionary, id, result)}");
                }
                else if (verb == "get")
                    Console.WriteLine($"get {name}: has {Module1.HasHideableDialog(dictionary, id)}, result {Module1.GetHideableDialogResult(dictionary, id)}");
                else
                {
                    Console.WriteLine("usage: settings add <id> [title category application preview] | set <id> <result> | get <id> ...");
                    return 2;
                }
            }
        }
        return 0;
    }

    private static bool IsVerb(string s) => s == "add" || s == "set" || s == "get";
}
