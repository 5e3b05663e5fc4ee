// Stand-in for Prime31's GameCenter plugin (iOS): the score and achievement records its events hand over.
public class GameCenterScore
{
	public string category;
	public long value;

	public override string ToString()
	{
		return "<GameCenterScore> category: " + category + ", value: " + value;
	}
}

public class GameCenterAchievement
{
	public string identifier;
	public float percentComplete;

	public override string ToString()
	{
		return "<GameCenterAchievement> identifier: " + identifier + ", percentComplete: " + percentComplete;
	}
}
