/// <summary>
/// A player's profile screen; its model names the profile shown.
/// </summary>
public class PlayerProfileController : SceneController
{
	public class Model : SceneDataModel
	{
		public UserProfile profile;
	}
}
