/*
 * Runs one session from setup to online and checks the top bar. The OnlineReady callback waits
 * until Harness.Online, and a callback registered after that runs at once. The bar then shows the
 * nickname, the rank, the xp fill and the recharged energy. It redraws on a fresh login, redraws
 * energy only on its own timer, and slides with Show and Hide.
 */
using UnityEngine;
using Xunit;

public class StartTest
{
	[Fact]
	public void StartGoesOnlineAndTopBarShowsThePlayer()
	{
		// 150 xp lies a quarter of the way from rank 2 (100) to rank 3 (300); 20 energy stored 610 s
		// ago recharges 2 points at 300 s each.
		Harness.Setup(@"{""profile"":{""nickname"":""Zed"",""stats"":{""xp"":150},""energy"":20,""energyTime"":"
			+ (TimeUtility.UnixTs - 610000) + "}}");
		GameObject bar = new GameObject("TopBar");
		bar.AddComponent<UIPanel>();
		TopBarController top = bar.AddComponent<TopBarController>();
		top.nicknameLabel = Harness.Child<UILabel>(bar, "Nickname");
		top.rankLabel = Harness.Label(bar, "Rank", "Rank {0}");
		top.energyLabel = Harness.Label(bar, "Energy", "{0}/{1}");
		top.xpBar = Harness.Child<UIFilledSprite>(bar, "XpBar");
		top.enBar = Harness.Child<UIFilledSprite>(bar, "EnergyBar");
		bool ran = false;
		// Going online has not happened yet, so the callback must stay queued.
		InitializationManager.instance.ExecuteOnState(InitializationManager.State.OnlineReady, () => ran = true);
		Assert.False(ran);

		Harness.Online();

		Assert.True(ran);
		Assert.NotNull(DataModel.current);
		Assert.Equal("Zed", top.nicknameLabel.text);
		Assert.Equal("Rank 2", top.rankLabel.text);
		Assert.Equal(0.25f, top.xpBar.fillAmount, 3);
		// 20 stored plus 2 recharged gives 22 of a 60 cap; the fill on the next line is the same
		// ratio.
		Assert.Equal("22/60", top.energyLabel.text);
		Assert.Equal(22f / 60, top.enBar.fillAmount, 3);
		Assert.Equal("1001", (string)Harness.Server.State["deviceIds"][0]);
		// The state is already reached, so this callback runs during the call and resets the flag.
		InitializationManager.instance.ExecuteOnState(InitializationManager.State.OnlineReady, () => ran = false);
		Assert.False(ran);

		// The profile's Updated redraws the bar; energy alone is redrawn every 10 s; Show and Hide slide it.
		Harness.Server.State["profile"]["nickname"] = "Ann";
		// Login re-reads the server profile edited above, and one frame later the label shows the
		// new nickname.
		SessionManager.instance.Login(null);
		Host.Frame();
		Assert.Equal("Ann", top.nicknameLabel.text);
		UserProfileManager.instance.UserProfile.energy = 40;
		Host.Frames(50);
		// The stored 40 is not drawn yet at 50 frames; after 60 more frames the redraw shows 42,
		// the 40 plus the same 2 recharged points.
		Assert.Equal("22/60", top.energyLabel.text);
		Host.Frames(60);
		Assert.Equal("42/60", top.energyLabel.text);
		top.Show();
		Host.Frames(11);
		Assert.Equal(-100f, bar.transform.localPosition.y, 3);
		top.Hide();
		Host.Frames(11);
		Assert.Equal(0f, bar.transform.localPosition.y, 3);
		Assert.Empty(Host.exceptions);
	}
}
