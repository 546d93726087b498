/// <summary>
/// An ally request waiting in the player's inbox.
/// </summary>
public class InboxRecord
{
	public long id;
	public FriendRecord friendRecord;
}

public class MissionInstance
{
	public long id;
}
