using System.Collections.Generic;

/// <summary>
/// The ally requests the server last sent.
/// </summary>
public class InboxManager : Singleton<InboxManager>
{
	public List<InboxRecord> inbox = new List<InboxRecord>();

	public void Invalidate()
	{
		SessionManager.instance.GetInbox(null);
	}
}
