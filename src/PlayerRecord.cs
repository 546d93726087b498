/// <summary>
/// Another player as the server lists them (wanderers, allies, event rankings).
/// </summary>
public class PlayerRecord
{
	public long id;
	public string nickname;
	public UserCard leaderCard;
	public int EventPoints;
	public int EventLeaderboardRank;
}
