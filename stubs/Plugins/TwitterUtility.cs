// Stands in for the native share sheet: the text to share is handed to the host through onTweet.
using System;

public static class TwitterUtility {
	// Set by the host: receives the text to share.
	public static Action<string>	onTweet;

	public static void tweet(string text) {
		if (onTweet != null) {
			onTweet (text);
		}
	}
}
