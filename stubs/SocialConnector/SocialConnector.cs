// Stand-in for the native share plug-in (the phone's share sheet): prints what it would share.
public static class SocialConnector {
	public static void ImageShare(string text, string url) {
		System.Console.WriteLine("share " + text + " " + url);
	}
}
