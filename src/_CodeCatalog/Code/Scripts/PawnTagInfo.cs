/*
 * Holds one pawn's current tag: the tagged enemy, the attack input chosen for it, the touch that
 * made the tag and whether that touch was released, plus the hitables collected for a super move.
 * Setting taggedEnemy raises PawnTagUnset for the old pawn and PawnTagSet for the new one. Setting
 * the attack input reports it for the tagged enemy. The constructor subscribes to the
 * touch-release and super-move-add events that fill touchRelease and superMoveList.
 */
using UnityEngine;
using System.Collections.Generic;

public class PawnTagInfo
{
	private Hitable _taggedEnemy = null;
	private Pawn.AttackInput _taggedAttackInput = Pawn.AttackInput.None;
	private int _touchId = -1;

	public List<Hitable> superMoveList;

	public PawnTagInfo ()
	{
		superMoveList = new List<Hitable>();

		Reset();

		GameEventManager.OnTouchReleased += OnTouchReleased;
		GameEventManager.OnAddForSuperMove += OnAddForSuperMove;
		
	}

	public Hitable taggedEnemy
	{
		get { return _taggedEnemy; }
		set
		{
			if (_taggedEnemy != value)
			{
				if (_taggedEnemy)
				{
					Pawn pawn = _taggedEnemy.gameObject.GetComponent<Pawn>();
					if(pawn) {
						GameEventManager.PawnTagUnset(pawn);
					}
				}
				_taggedEnemy = value;
				if (_taggedEnemy)
				{
					Pawn pawn = _taggedEnemy.gameObject.GetComponent<Pawn>();
					if(pawn) {
						GameEventManager.PawnTagSet(pawn);
					}
				}
			}
		}		
	}

	public Pawn.AttackInput taggedAttackInput
	{
		get { return _taggedAttackInput; }
		set
		{
			_taggedAttackInput = value;
			if (_taggedEnemy)
			{
				GameEventManager.PawnTagActionChange(_taggedEnemy, (int)_taggedAttackInput);
			}
		}		
	}

	public int touchId
	{
		get { return _touchId; }
		set
		{
			// Only a change of id clears touchRelease, so assigning the same id keeps a release
			// already seen.
			if (_touchId != value)
			{
				_touchId = value;
				touchRelease = false;
			}
		}
	}

	public bool touchRelease { get; set; }

	~PawnTagInfo()
	{
		GameEventManager.OnTouchReleased -= OnTouchReleased;
		GameEventManager.OnAddForSuperMove -= OnAddForSuperMove;
	}

	public PawnTagInfo DeepClone()
	{
		// The clone gets its own list but shares the Hitable references. Because it is built
		// through the setters, it raises the same tag events and makes its own event
		// subscriptions.
		return new PawnTagInfo 
		{ 
			taggedEnemy = this.taggedEnemy,
			taggedAttackInput = this.taggedAttackInput,
			superMoveList = new List<Hitable>(this.superMoveList),
			touchId = this.touchId,
			touchRelease = this.touchRelease
		};
	}

	public void Reset()
	{
		taggedEnemy = null;
		taggedAttackInput = Pawn.AttackInput.None;
		superMoveList.Clear();
		touchId = -1;
		touchRelease = false;
	}

	public void OnTouchReleased(int touchReleaseId)
	{
		if (touchReleaseId == touchId) touchRelease = true;
	}

	public void OnAddForSuperMove(Hitable hitable)
	{
		if (superMoveList != null)
		{
			superMoveList.Add(hitable);
		}
	}
}
