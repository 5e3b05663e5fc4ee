using UnityEngine;
using Xunit;

public class ProfileTests
{
	[Fact]
	public void MoneyAnUnlockAndABestScoreLastAcrossARestart()
	{
		Play.ToWelcome();
		int coins = Play.Profile.getMoneyCoin();
		Play.Profile.addMoneyCoin(250);
		Play.Profile.getCharacter("gina").statusLocked = PlayerParameters.EStatusLocked.Unlocked;
		Play.Profile.setBestScoreForFloor(1234, 1, "parker", true);
		Play.Profile.Save();

		Play.Relaunch();
		Assert.Equal(coins + 250, Play.Profile.getMoneyCoin());
		Assert.Equal(PlayerParameters.EStatusLocked.Unlocked, Play.Profile.getCharacter("gina").statusLocked);
		Assert.Equal(1234, Play.Profile.getBestScoreSoloForFloor(1));
	}
}
