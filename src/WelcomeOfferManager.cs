/// <summary>
/// Asks the feature data whether the welcome offer feature is enabled.
/// </summary>
public static class WelcomeOfferManager
{
	public static bool IsFeatureEnabledInDB()
	{
		return FeatureDataModel.IsFeatureEnabledInDB(Features.welcomeOffer);
	}
}
