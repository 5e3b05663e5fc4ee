/// <summary>
/// The parts of the score of the last move, sent with GameEventManager.LastScoreChanged.
/// </summary>
public class ScoreElements
{
	public int baseScore;
	public int comboStreak;
	public int attackBonus;
	public int damage;
	public int lastMoveScore;
	public string attackName;

	public ScoreElements(int _baseScore, int _comboStreak, int _attackBonus, int _damage, int _lastMoveScore, string _attackName)
	{
		baseScore = _baseScore;
		comboStreak = _comboStreak;
		attackBonus = _attackBonus;
		damage = _damage;
		lastMoveScore = _lastMoveScore;
		attackName = _attackName;
	}
}
