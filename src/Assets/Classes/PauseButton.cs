/*
 * Keeps the pause button hidden until the ready screen ends or a tutorial unfreezes the game. It
 * hides the button again on a tutorial freeze, when a player pawn reaches zero hp, or once every
 * enemy of the final wave is dead. Each change of visibility is broadcast through the static
 * OnPauseButtonActive event with the new state.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour 
{
	public delegate void PauseButtonEvent( bool param );
	public static event PauseButtonEvent OnPauseButtonActive;
	
	private void Start()
	{
		// Hidden from the start; only OnReadyScreenEnd, through either of its two subscriptions,
		// shows it.
		NGUITools.SetActive( gameObject, false );
		GameEventManager.OnReadyScreenEnd += new GameEventManager.GameEvent( OnReadyScreenEnd );
		GameEventManager.OnHpZero += new GameEventManager.GameObjectEvent( OnPawnDead );
		GameEventManager.OnTutoFreezeGame += new GameEventManager.GameEvent( OnTutoFreezeGame );
		GameEventManager.OnTutoUnfreezeGame += new GameEventManager.GameEvent( OnReadyScreenEnd ); // Yes, this is right : TutoUnfreeze = ReadyScreenEnd;
	}
	
	private void OnDestroy()
	{
		// Removing with a newly built delegate works because delegates wrapping the same target
		// and method compare equal.
		GameEventManager.OnReadyScreenEnd -= new GameEventManager.GameEvent( OnReadyScreenEnd );
		GameEventManager.OnHpZero -= new GameEventManager.GameObjectEvent( OnPawnDead );
		GameEventManager.OnTutoFreezeGame -= new GameEventManager.GameEvent( OnTutoFreezeGame );
		GameEventManager.OnTutoUnfreezeGame -= new GameEventManager.GameEvent( OnReadyScreenEnd ); // Yes, this is right : TutoUnfreeze = ReadyScreenEnd;
	}
	
	private void OnReadyScreenEnd()
	{
		NGUITools.SetActive( gameObject, true );
	
		if( OnPauseButtonActive != null )
			OnPauseButtonActive( true );
	}
	
	private void OnTutoFreezeGame()
	{
		NGUITools.SetActive( gameObject, false );
	
		if( OnPauseButtonActive != null )
			OnPauseButtonActive( false );
	}
	
	private void OnPawnDead( GameObject pawnObject )
	{	
		Pawn pawn = pawnObject.GetComponent<Pawn>();
		
		if( !pawn.isEnemy )
		{
			NGUITools.SetActive( gameObject, false );
			
			if( OnPauseButtonActive != null )
				OnPauseButtonActive( false );
		}
		else if( FightManager.GetInstance().currentWave == PawnManager.GetInstance().currentRoundInfo.waveInfoList.Count )
		{
			// Enemy deaths only matter on the last wave, when currentWave equals the wave list's
			// count; then the button hides only if no enemy has hp above zero.
			bool hasNotLostEveryEnemy = false;

			foreach( Pawn enemy in PawnManager.GetInstance().enemyPawns )
			{
				if( enemy.hp > 0 ) 
				{
					hasNotLostEveryEnemy = true;
				}
			}
			
			if( !hasNotLostEveryEnemy )
			{
				NGUITools.SetActive( gameObject, false );
				
				if( OnPauseButtonActive != null )
					OnPauseButtonActive( false );
			}
		}
	}
}
