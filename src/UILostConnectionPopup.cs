/*
 * Opens the simple popup for connection, purchase, memory, platform and lives notices. Each method
 * passes the caller's callback to OpenPopup with a localized message and the same OK label from
 * the Predef table; most messages come from Predef, some from Common.
 */
using System;

public class UILostConnectionPopup : UISimplePopupWindow
{
	public void OpenPopupSomethingWentWrong(Action<PopupCallbackParameters> callback)
	{
		// Shows the same message key as OpenPopupCheckConnectionFB.
		this.OpenPopup(callback, Language.Get("LostConnectionPopup.CheckConnectionFB", "Predef"), Language.Get("LostConnectionPopup.Ok", "Predef"));
	}

	public void OpenPopupCheckConnectionFB(Action<PopupCallbackParameters> callback)
	{
		this.OpenPopup(callback, Language.Get("LostConnectionPopup.CheckConnectionFB", "Predef"), Language.Get("LostConnectionPopup.Ok", "Predef"));
	}

	public void OpenPopupWaitForIAPInitialized(Action<PopupCallbackParameters> callback)
	{
		this.OpenPopup(callback, Language.Get("LostConnectionPopup.IAPInitFailed", "Predef"), Language.Get("LostConnectionPopup.Ok", "Predef"));
	}


	public void OpenPopupIAPValidationError(Action<PopupCallbackParameters> callback)
	{
		this.OpenPopup(callback, Language.Get("LostConnectionPopup.IAPValidation", "Predef"), Language.Get("LostConnectionPopup.Ok", "Predef"));
	}

	public void OpenPopupIAPSuccessful(Action<PopupCallbackParameters> callback)
	{
		// A success notice reuses this popup; only its message is read from the Common table.
		this.OpenPopup(callback, Language.Get("CommonPopup.IAPSuccessful", "Common"), Language.Get("LostConnectionPopup.Ok", "Predef"));
	}

	public void OpenPopupInsufficientMemory(Action<PopupCallbackParameters> callback)
	{
		this.OpenPopup(callback, Language.Get("InsufficientMemory.Text", "Predef"), Language.Get("LostConnectionPopup.Ok", "Predef"));
	}

    public void OpenPopupCheckGC(Action<PopupCallbackParameters> callback)
    {
        // The GC and GP checks differ only in their Common message keys.
        this.OpenPopup(callback, Language.Get("CheckGC.Text", "Common"), Language.Get("LostConnectionPopup.Ok", "Predef"));
    }

    public void OpenPopupCheckGP(Action<PopupCallbackParameters> callback)
    {
        this.OpenPopup(callback, Language.Get("CheckGP.Text", "Common"), Language.Get("LostConnectionPopup.Ok", "Predef"));
    }

    public void OpenPopupYouHaveMaxLifes(Action<PopupCallbackParameters> callback)
    {
        // The lives notice text comes from the Common LivesPopup.Text1 key.
        this.OpenPopup(callback, Language.Get("LivesPopup.Text1", "Common"), Language.Get("LostConnectionPopup.Ok", "Predef"));
    }
}
