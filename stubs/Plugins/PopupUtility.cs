// Stands in for the native alert dialog: the host shows it through onOpen and answers with Answer.
using System;

public static class PopupUtility {
	public enum RESULT {
		NONE,
		YES,
		CANCEL,
		OTHER
	}

	// Set by the host: receives (title, message, yes button text).
	public static Action<string, string, string>	onOpen;

	private static RESULT	mResult	= RESULT.NONE;

	public static void OpenPopupWindow(string title, string message, string yes) {
		mResult = RESULT.NONE;
		if (onOpen != null) {
			onOpen (title, message, yes);
		}
	}

	// Called by the host when the player answers the dialog.
	public static void Answer(RESULT result) {
		mResult = result;
	}

	// NONE until the host answers, then that answer once.
	public static RESULT getResult() {
		RESULT result = mResult;
		mResult = RESULT.NONE;
		return result;
	}
}
