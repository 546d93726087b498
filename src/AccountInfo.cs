/// <summary>
/// Plain data holder; both fields stay null until assigned.
/// </summary>
public class AccountInfo
{
	public string nickname;

	public string id;	
}
