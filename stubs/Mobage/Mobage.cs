// Plain stand-in of the Mobage profanity-check service this project calls.
using System.Collections.Generic;

namespace Mobage
{
	public enum SimpleAPIStatus { Success }

	public class Error { }

	public static class Profanity
	{
		public delegate void checkProfanity_onCompleteCallback(SimpleAPIStatus status, Error error, bool isValid);

		// Lower-case words a text may not contain, anywhere, in any case.
		public static List<string> words = new List<string> { "fuck", "shit", "bitch", "bastard", "asshole", "cunt" };

		public static void checkProfanity(string text, checkProfanity_onCompleteCallback onComplete)
		{
			string lower = text.ToLowerInvariant();
			onComplete(SimpleAPIStatus.Success, null, !words.Exists(w => lower.Contains(w)));
		}
	}
}
