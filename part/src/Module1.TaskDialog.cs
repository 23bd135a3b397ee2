/*
 * Connects native task-dialog objects to a managed TaskDialog. Each AdTaskDialogImp holds, in
 * m_dialog, a GCHandle to its TaskDialog as an integer; ConstructTaskDialogImp allocates the
 * handle and DestructTaskDialogImp frees it. The Set...Imp methods get the imp pointer as a long,
 * reach the dialog through ToTaskDialog and copy native strings, icons and flags into its
 * properties. ShowTaskDialog shows the dialog, and while the application's callback runs,
 * shownTaskDialog marks the dialog so that an active-dialog context built then can act on it,
 * through the managed active dialog or by window messages.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using Autodesk.Windows;

internal partial class Module1
{
	// The task dialog whose callback is running; a context made meanwhile acts on it.
	internal static unsafe AdTaskDialogImp* shownTaskDialog;

	/// <summary>
	/// Stored and returned as is by the Get/Set pair at the end; this file never dereferences it.
	/// </summary>
	internal static unsafe AdTaskDialogVerificationHandler* verificationHandler;

	internal static unsafe TaskDialog ToTaskDialog(long t)
	{
		// t is the AdTaskDialogImp pointer, cast to long; valid only between
		// ConstructTaskDialogImp and DestructTaskDialogImp.
		return (TaskDialog) GCHandle.FromIntPtr(new IntPtr(((AdTaskDialogImp*) t)->m_dialog)).Target;
	}

	internal static unsafe AdTaskDialogImp* ConstructTaskDialogImp(AdTaskDialogImp* t, AdTaskDialog* owner)
	{
		*t = default(AdTaskDialogImp);
		// This handle keeps the TaskDialog reachable until DestructTaskDialogImp frees it.
		t->m_dialog = (long) GCHandle.ToIntPtr(GCHandle.Alloc(new TaskDialog()));
		InitActiveDialogHandle(&t->m_activeDialog);
		t->m_owner = owner;
		return t;
	}

	internal static unsafe void DestructTaskDialogImp(AdTaskDialogImp* t)
	{
		// After this, m_dialog names a freed handle, so no Set...Imp, show or label call may
		// follow for this imp.
		GCHandle.FromIntPtr(new IntPtr(t->m_dialog)).Free();
		FreeActiveDialogHandle(&t->m_activeDialog);
		// Releases the buffer that GetCommonButtonLabelImp fills.
		FreeString(&t->m_commonButtonLabel);
	}

	internal static unsafe void SetDefaultButtonImp(long t, int index)
	{
		ToTaskDialog(t).DefaultButton = index;
	}

	// Content from a XAML resource dictionary: the text of the entry keyed pszDictKey, each
	// {key} in it replaced by its value.
	internal static unsafe int SetContentFromXamlImp(long t, char* pszXamlFile, char* pszDictKey, TASKDIALOG_KEYVALUE* pKeyValues, int nKeyValues)
	{
		XmlDocument document = new XmlDocument();
		document.Load(new string(pszXamlFile));
		XmlNamespaceManager names = new XmlNamespaceManager(document.NameTable);
		names.AddNamespace("x", "http://schemas.microsoft.com/winfx/2006/xaml");
		// Only direct children of the root element are searched, and the first child whose x:Key
		// equals the key is used.
		XmlNode entry = document.DocumentElement.SelectSingleNode("*[@x:Key='" + new string(pszDictKey) + "']", names);
		if (entry == null)
		{
			// A missing key returns 0 and leaves ContentText as it was.
			return 0;
		}
		string content = entry.InnerText;
		for (int i = 0; i < nKeyValues; i++)
		{
			// Example: entry text "Open {file}?" with the pair file/a.dwg gives "Open a.dwg?".
			// Pairs apply in array order, so a value that contains a later pair's {key} is
			// replaced as well.
			content = content.Replace("{" + new string(pKeyValues[i].pszKey) + "}", new string(pKeyValues[i].pszValue));
		}
		ToTaskDialog(t).ContentText = content;
		return 1;
	}

	internal static unsafe int SetFrameShadowStateImp(long t, int val)
	{
		ToTaskDialog(t).FrameShadow = val != 0;
		return 1;
	}

	internal static unsafe int SetInfoTipTextContentImp(long t, char* pszVal)
	{
		ToTaskDialog(t).InfoTipText = new string(pszVal);
		return 1;
	}

	internal static unsafe int SetButtonActionLinkContentImp(long t, char* pszVal)
	{
		ToTaskDialog(t).ActionLinkText = new string(pszVal);
		return 1;
	}

	internal static unsafe int SetButtonHelpLinkContentImp(long t, char* pszVal)
	{
		ToTaskDialog(t).HelpLinkText = new string(pszVal);
		return 1;
	}

	internal static unsafe int SetVerificationFlagCheckedImp(long t, int bVerification)
	{
		ToTaskDialog(t).VerificationFlagChecked = bVerification != 0;
		return 1;
	}

	internal static unsafe int SetCollapsedControlTextImp(long t, char* pszVal)
	{
		ToTaskDialog(t).CollapsedControlText = new string(pszVal);
		return 1;
	}

	internal static unsafe int SetVerificationFlagTextImp(long t, char* pszVal)
	{
		ToTaskDialog(t).VerificationText = new string(pszVal);
		return 1;
	}

	internal static unsafe int SetMainIconImp(long t, HICON__* hIcon)
	{
		ToTaskDialog(t).MainIcon = System.Drawing.Icon.FromHandle(new IntPtr(hIcon));
		return 1;
	}

	internal static unsafe int SetMainIconFromExtractIconImp(long t, char* pszVal)
	{
		ToTaskDialog(t).MainIcon = System.Drawing.Icon.ExtractAssociatedIcon(new string(pszVal));
		return 1;
	}

	internal static unsafe int SetMainIconFromAssociatedSignatureFileImp(long t, char* pszVal)
	{
		// Like the next method, this loads the icon associated with the file at the path, by the
		// same route as SetMainIconFromExtractIconImp.
		return SetMainIconFromExtractIconImp(t, pszVal);
	}

	internal static unsafe int SetMainIconFromSignedFileImp(long t, char* pszVal)
	{
		return SetMainIconFromExtractIconImp(t, pszVal);
	}

	internal static unsafe int SetMainInstructionImp(long t, char* pszVal)
	{
		ToTaskDialog(t).MainInstruction = new string(pszVal);
		return 1;
	}

	internal static unsafe int SetWindowTitleImp(long t, char* pszVal)
	{
		ToTaskDialog(t).WindowTitle = new string(pszVal);
		return 1;
	}

	internal static unsafe int SetContentImp(long t, char* pszVal)
	{
		ToTaskDialog(t).ContentText = new string(pszVal);
		return 1;
	}

	internal static unsafe int SetExpandedInformationImp(long t, char* pszVal)
	{
		ToTaskDialog(t).ExpandedText = new string(pszVal);
		return 1;
	}

	internal static unsafe int SetFooterIconStateImp(long t, int val)
	{
		ToTaskDialog(t).ShowFooterIcon = val != 0;
		return 1;
	}

	// The custom buttons: pushed, DoModal returns their id.
	internal static unsafe int SetCustomButtonsImp(long t, _TASKDIALOG_BUTTON* pButtons, int nButtons)
	{
		return AddButtons(ToTaskDialog(t).Buttons, pButtons, nButtons);
	}

	// The radio buttons: the one chosen is DoModal's radio result.
	internal static unsafe int SetButtonsImp(long t, _TASKDIALOG_BUTTON* pButtons, int nButtons)
	{
		return AddButtons(ToTaskDialog(t).RadioButtons, pButtons, nButtons);
	}

	internal static unsafe int AddButtons(System.Collections.Generic.List<TaskDialogButton> buttons, _TASKDIALOG_BUTTON* pButtons, int nButtons)
	{
		// Clearing first makes each call replace the list rather than extend it; nButtons of 0
		// leaves the list empty.
		buttons.Clear();
		for (int i = 0; i < nButtons; i++)
		{
			buttons.Add(new TaskDialogButton(pButtons[i].nButtonID, new string(pButtons[i].pszButtonText)));
		}
		return 1;
	}

	internal static unsafe int SetMainIconFromResourceImp(long t, char* val, HINSTANCE__* hInstance)
	{
		HICON__* hIcon = LoadIconW(hInstance, val);
		// A failed load returns 0 and leaves the current main icon in place.
		return hIcon == null ? 0 : SetMainIconImp(t, hIcon);
	}

	internal static unsafe int SetMainIconFromResourceImp(long t, char* val)
	{
		return SetMainIconFromResourceImp(t, val, null);
	}

	internal static unsafe int SetFooterIconFromResourceImp(long t, char* val, HINSTANCE__* hInstance)
	{
		HICON__* hIcon = LoadIconW(hInstance, val);
		if (hIcon == null)
		{
			return 0;
		}
		ToTaskDialog(t).FooterIcon = System.Drawing.Icon.FromHandle(new IntPtr(hIcon));
		return 1;
	}

	internal static unsafe int SetFooterIconFromResourceImp(long t, char* val)
	{
		return SetFooterIconFromResourceImp(t, val, null);
	}

	internal static unsafe int SetReturnValueImp(long t, int nId)
	{
		((AdTaskDialogImp*) t)->m_returnValue = nId;
		return 1;
	}

	internal static unsafe int SetCommonButtonsImp(long t, int nId)
	{
		// The int is cast straight to the enum, so any combination of bits passes through
		// unchecked.
		ToTaskDialog(t).CommonButtons = (TaskDialogCommonButtons) nId;
		return 1;
	}

	// Task dialog flags (Windows' values): allow cancellation, expanded by default, verification checked.
	internal static unsafe int SetFlagsImp(long t, uint nVal)
	{
		TaskDialog dialog = ToTaskDialog(t);
		// Example: nVal 0x108 allows cancellation and checks the verification box but leaves
		// ExpandedByDefault false.
		dialog.AllowDialogCancellation = (nVal & 0x8u) != 0;
		dialog.ExpandedByDefault = (nVal & 0x80u) != 0;
		// A clear 0x100 bit does not uncheck the box; only setting the flag is done here.
		if ((nVal & 0x100u) != 0)
		{
			dialog.VerificationFlagChecked = true;
		}
		return 1;
	}

	internal static unsafe int SetCallbackDataImp(long t, long pCallbackData)
	{
		((AdTaskDialogImp*) t)->m_callback = pCallbackData;
		return 1;
	}

	internal static unsafe int DoModalImp(long t, HWND__* hParent)
	{
		return ShowTaskDialog((AdTaskDialogImp*) t, hParent, null, null, null);
	}

	internal static unsafe int DoModalImp(long t, HWND__* hParent, bool* bVerificationFlagChecked, int* nRadioButtonResult)
	{
		return ShowTaskDialog((AdTaskDialogImp*) t, hParent, bVerificationFlagChecked, nRadioButtonResult, null);
	}

	internal static unsafe int ShowTaskDialog(AdTaskDialogImp* t, HWND__* hParent, bool* bVerificationFlagChecked, int* nRadioButtonResult, bool* bExtraCheckBoxChecked)
	{
		TaskDialog dialog = ToTaskDialog((long) t);
		dialog.Callback = new TaskDialogCallback(TaskDialogCallbackXp);
		// The imp pointer is the callback data, so a callback can find its way back to the native
		// object.
		dialog.CallbackData = (long) t;
		int result = dialog.Show(new IntPtr(hParent));
		// Both out pointers are optional; a null one is simply not written.
		if (bVerificationFlagChecked != null)
		{
			*bVerificationFlagChecked = dialog.VerificationFlagChecked;
		}
		if (nRadioButtonResult != null)
		{
			*nRadioButtonResult = dialog.RadioButtonResult;
		}
		return result;
	}

	internal static unsafe char* GetCommonButtonLabelImp(long t)
	{
		AdTaskDialogImp* pImp = (AdTaskDialogImp*) t;
		string label = ToTaskDialog(t).CommonButtons.ToString();
		fixed (char* chars = label)
		{
			std.wstring value = default(std.wstring);
			value._Myval._Bx._Ptr = chars;
			// The view borrows the pinned characters and is valid only inside the fixed block,
			// which is why the returned pointer comes from m_commonButtonLabel.
			value._Myval._Mysize = value._Myval._Myres = (ulong) label.Length;
			AssignString(&pImp->m_commonButtonLabel, &value);
		}
		return pImp->m_commonButtonLabel._Myval._Bx._Ptr;
	}

	// The managed dialog's callback: the shown dialog is the active one while the handling runs.
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool HandleTaskDialogCallback(AdTaskDialogImp* t, ActiveTaskDialog dlg, TaskDialogCallbackArgs args)
	{
		// The active dialog is set before the handling and cleared in finally, so it does not
		// outlive the callback even when the callback throws.
		AssignActiveDialog(&t->m_activeDialog, dlg);
		try
		{
			// On this path no window handle is passed, the button id goes as wParam and lParam is
			// 0.
			return HandleTaskDialogCallback((long) t, null, (uint) args.Notification, (ulong) args.ButtonId, 0L);
		}
		finally
		{
			AssignActiveDialog(&t->m_activeDialog, null);
		}
	}

	// Both paths: calls the application's callback with the dialog, the notification and its
	// parameters; true (the callback's SetReturnValue) keeps the dialog open.
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool HandleTaskDialogCallback(long lpRefData, HWND__* hwnd, uint msg, ulong wParam, long lParam)
	{
		AdTaskDialogImp* t = (AdTaskDialogImp*) lpRefData;
		// The previous value is restored in finally, so a dialog shown from inside another
		// dialog's callback hands the outer one back when it returns.
		AdTaskDialogImp* outer = shownTaskDialog;
		t->m_hwnd = hwnd;
		// Reset so that a callback that never calls SetReturnValueImp yields false.
		t->m_returnValue = 0;
		shownTaskDialog = t;
		try
		{
			if (t->m_callback != 0L)
			{
				((delegate* unmanaged[Cdecl]<AdTaskDialog*, uint, ulong, long, void>) t->m_callback)(t->m_owner, msg, wParam, lParam);
			}
		}
		finally
		{
			shownTaskDialog = outer;
		}
		return t->m_returnValue != 0;
	}

	internal static unsafe AdImpActiveTaskDialog* ConstructActiveTaskDialogImp(AdImpActiveTaskDialog* t, AdActiveTaskDialog* owner)
	{
		InitActiveDialogHandle(&t->m_dialog);
		t->m_hwnd = null;
		if (shownTaskDialog != null)
		{
			// The context copies the shown dialog's active handle and window only at construction;
			// one built outside any callback keeps both empty, and the SetActive...Imp methods
			// then do nothing or return false.
			AssignActiveDialog(&t->m_dialog, ToActiveDialog(&shownTaskDialog->m_activeDialog));
			t->m_hwnd = shownTaskDialog->m_hwnd;
		}
		return t;
	}

	// The Set... on the shown dialog: through the managed dialog, or by the comctl32 dialog's
	// messages (TDM_SET_ELEMENT_TEXT, TDM_ENABLE_BUTTON, TDM_CLICK_VERIFICATION).
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SetActiveContentImp(long t, char* content)
	{
		AdImpActiveTaskDialog* pImp = (AdImpActiveTaskDialog*) t;
		ActiveTaskDialog dlg = GetActiveDialog(&pImp->m_dialog);
		// The managed active dialog wins; the window message is the fallback; with neither, false.
		if (dlg != null)
		{
			dlg.SetContent(new string(content));
			return true;
		}
		if (pImp->m_hwnd != null)
		{
			// 1132 is TDM_SET_ELEMENT_TEXT and wParam 0 selects the content element.
			SendMessageW(pImp->m_hwnd, 1132u, 0ul, (long) content);
			return true;
		}
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool SetActiveMainInstructionImp(long t, char* mainInstruction)
	{
		AdImpActiveTaskDialog* pImp = (AdImpActiveTaskDialog*) t;
		ActiveTaskDialog dlg = GetActiveDialog(&pImp->m_dialog);
		if (dlg != null)
		{
			dlg.SetMainInstruction(new string(mainInstruction));
			return true;
		}
		if (pImp->m_hwnd != null)
		{
			// wParam 3 selects the main instruction element of TDM_SET_ELEMENT_TEXT.
			SendMessageW(pImp->m_hwnd, 1132u, 3ul, (long) mainInstruction);
			return true;
		}
		return false;
	}

	internal static unsafe void SetActiveButtonEnabledImp(long t, int buttonId, bool enable)
	{
		AdImpActiveTaskDialog* pImp = (AdImpActiveTaskDialog*) t;
		ActiveTaskDialog dlg = GetActiveDialog(&pImp->m_dialog);
		if (dlg != null)
		{
			dlg.SetButtonEnabled(buttonId, enable);
		}
		else if (pImp->m_hwnd != null)
		{
			// 1135 is TDM_ENABLE_BUTTON, with lParam 1 to enable and 0 to disable.
			SendMessageW(pImp->m_hwnd, 1135u, (ulong) buttonId, enable ? 1L : 0L);
		}
	}

	internal static unsafe void SetActiveVerificationFlagCheckedImp(long t, bool checkedState, bool setKeyboardFocusToCheckBox)
	{
		AdImpActiveTaskDialog* pImp = (AdImpActiveTaskDialog*) t;
		ActiveTaskDialog dlg = GetActiveDialog(&pImp->m_dialog);
		if (dlg != null)
		{
			dlg.ClickVerification(checkedState, setKeyboardFocusToCheckBox);
		}
		else if (pImp->m_hwnd != null)
		{
			// 1137 is TDM_CLICK_VERIFICATION: wParam sets the checked state, lParam whether the
			// box takes keyboard focus.
			SendMessageW(pImp->m_hwnd, 1137u, checkedState ? 1ul : 0ul, setKeyboardFocusToCheckBox ? 1L : 0L);
		}
	}

	internal static unsafe AdHideableDialogSettingsDictionary* ConstructHideableDialogSettingsDictionary(AdHideableDialogSettingsDictionary* t)
	{
		// The dictionary lives in this 8-byte block; t keeps only the pointer to it.
		AdImpHideableDialogSettingsDictionary* pImp = (AdImpHideableDialogSettingsDictionary*) @new(8ul);
		InitDictionaryHandle(&pImp->m_dictionary);
		t->m_pImp = pImp;
		return t;
	}

	internal static unsafe AdTaskDialogVerificationHandler* GetTaskDialogVerificationHandler()
	{
		return verificationHandler;
	}

	internal static unsafe void SetTaskDialogVerificationHandler(AdTaskDialogVerificationHandler* pVerification)
	{
		verificationHandler = pVerification;
	}
}
