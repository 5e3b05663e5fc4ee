/*
 * Changes the profile's coins, a character lock, a floor best score and a crown, relaunches on the
 * same profile file, and checks that each value came back; the crown is checked only after a
 * second of frames.
 */
using UnityEngine;
using Xunit;

public class ProfileTests
{
	[Fact]
	public void MoneyAnUnlockABestScoreAndACrownLastAcrossARestart()
	{
		Play.ToWelcome();
		int coins = Play.Profile.getMoneyCoin();
		Play.Profile.addMoneyCoin(250);
		Play.Profile.getCharacter("gina").statusLocked = PlayerParameters.EStatusLocked.Unlocked;
		Play.Profile.setBestScoreForFloor(1234, 1, "parker", true);
		Play.Profile.Save();
		OnlineScoreManager.instance.ObtainedCrownOnFloor(1);

		Play.Relaunch();
		Assert.Equal(coins + 250, Play.Profile.getMoneyCoin());
		Assert.Equal(PlayerParameters.EStatusLocked.Unlocked, Play.Profile.getCharacter("gina").statusLocked);
		Assert.Equal(1234, Play.Profile.getBestScoreSoloForFloor(1));
		Play.Wait(1f);
		Assert.True(OnlineScoreManager.instance.DoIHaveCrownOnFloor(1));
	}
}
