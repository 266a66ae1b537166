// Stand-in for the Prime31 Etcetera Android plugin: the review prompt only logs.
using UnityEngine;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		public static void askForReviewNow(string title, string message, bool useSystemDialog)
		{
			Debug.Log("EtceteraAndroid review prompt: " + title + " / " + message);
		}
	}
}
