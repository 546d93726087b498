/*
 * Wraps the Android Twitter plugin in coroutines that wait on its asynchronous events. The
 * waitingOn counter is raised before each plugin call and lowered by each event handler. Login,
 * SendTweet and Logout poll each frame until it returns to zero. The failure handlers set hadError
 * or cancelled, and SendTweet reads them to choose its outcome popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using Prime31;

public class TwitterUtility : Singleton<TwitterUtility>
{
	const string consumerKey = "YOUR_TWITTER_CONSUMER_KEY";
	const string consumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";
	
	int waitingOn;
	string hadError = null;
	bool cancelled;
	
	public TwitterUtility ()
	{
		TwitterAndroidManager.loginDidSucceedEvent += loginDidSucceedEvent;
		TwitterAndroidManager.loginDidFailEvent += loginDidFailEvent;
		TwitterAndroidManager.requestSucceededEvent += postSucceededEvent;
		TwitterAndroidManager.requestFailedEvent += postFailedEvent;
		TwitterAndroidManager.twitterInitializedEvent += twitterInitializedEvent;

		// Counting init as pending makes every coroutine wait for twitterInitializedEvent before
		// touching the plugin.
		waitingOn ++;
		TwitterAndroid.init (consumerKey, consumerSecret);

	}

	public IEnumerator SendTweet (string message, bool allowEdits = false) {
		cancelled = false;
		// Tries at most twice; a failed post that was not cancelled logs out and retries with a
		// fresh login.
		for (var t = 0; t < 2; t++)
		{
			yield return StartCoroutine (Login ());
			// Stops silently when login was cancelled or failed, so no popup is shown.
			if (!TwitterAndroid.isLoggedIn ()) {
				yield break;
			}

			waitingOn ++;
			hadError = null;
			var dict = new Dictionary<string, string> {{ "status", message }};
			TwitterAndroid.performRequest ("post", "1.1/statuses/update.json", dict);
			// Waits for either postSucceededEvent or postFailedEvent to lower the counter.
			while (waitingOn > 0) {
				yield return 0;
			}
			
			if (hadError == null || cancelled)
			{
				break;
			}
			
			// Logging out makes the next attempt's Login show the dialog again instead of
			// returning early.
			TwitterAndroid.logout ();
		}

		// The popup reflects only the last attempt; a cancellation shows nothing.
		if (hadError != null)
		{
			PopupManager.ShowPopup(PopupDataModel.Ok("Failed", "We were unable to send your tweet. Please try again later."));
		} 
		else if (!cancelled)
		{
			PopupManager.ShowPopup(PopupDataModel.Ok("Success!", "Your message has been sent."));
		} 

	}

	public IEnumerator Login () {
		cancelled = false;
		while (waitingOn > 0)
		{
			yield return 0;
		}

		// Returns at once when a session exists, so no dialog is shown.
		if (TwitterAndroid.isLoggedIn ()) {
			yield break;
		}
		
		waitingOn ++;
		TwitterAndroid.showLoginDialog ();
		while (waitingOn > 0) {
			yield return 0;
		}
	}
	
	public IEnumerator Logout () {
		while (waitingOn > 0)
		{
			yield return 0;
		}
		TwitterAndroid.logout ();
	}


	void loginDidSucceedEvent (string username) {
		Debug.Log ("loginDidSucceedEvent.  username: " + username);
		waitingOn --;
	}
	
	
	void postSucceededEvent (object response) {
		Debug.Log ("postSucceededEvent");
		Utils.logObject (response);
		waitingOn --;
	}
	
	
	void twitterInitializedEvent () {
		Debug.Log ("twitterInitializedEvent");
		waitingOn --;
	}

	void loginDidFailEvent (string error) {
		Debug.Log ("loginDidFailEvent. error: " + error);
		// A "cancelled" message counts as a user cancel, not an error, so no failure popup
		// follows.
		if (error == "cancelled")
		{
			cancelled = true;
		} 
		else 
		{
			hadError = error;
		}
		waitingOn --;
	}
	
	
	void postFailedEvent (string error) {
		Debug.Log ("requestFailedEvent. error: " + error);
		hadError = error;
		waitingOn --;
	}

}
