// Plain stand-in for the app store's billing service: it answers unpaid unless a test has called
// TestPays(true). A paid purchase gives a receipt for the game's server.
namespace AppStore
{
	public static class Billing
	{
		private static bool pays;
		private static int count;

		public static void TestPays(bool paying)
		{
			pays = paying;
		}

		/// <summary>
		/// The receipt of a paid purchase, or null when it was not paid.
		/// </summary>
		public static string Purchase(string productId)
		{
			return pays ? "paid:" + productId + ":" + ++count : null;
		}
	}
}
