/*
 * Describes one attack: its input, type, timing and an animation id that may stand for a numbered
 * series of variant clips. Whenever the id is set, ProcessAnimIdRandomRange picks a random variant
 * and stores the resolved clip name in animIdUsed. For example, id "kick" with range 3 gives one
 * of "kick_01" to "kick_03", while a range of zero or less keeps the bare id. GetAnimIdList lists
 * every variant name.
 */
using UnityEngine;
using System;

public class AttackInfo
{
	public string _animId;

	public AttackInfo()
	{
		animIdRandomRange = 0;
	}

	public AttackInfo( Pawn.AttackInput attackInput_
	                  ,string animId_
	                  ,Pawn.AttackInput attackInputShort_
	                  ,int animIdRandomRange_
	                  ,Pawn.AttackType attackType_
	                  ,float counterDistance_
	                  ,float timeToPosition_
	                  )
	{
		this.attackInput		= attackInput_;
		this.animId				= animId_;
		this.attackInputShort	= attackInputShort_;
		this.animIdRandomRange	= animIdRandomRange_;
		this.attackType			= attackType_;
		this.timeToPosition		= timeToPosition_;
		this.counterDistance 	= counterDistance_;
		// This call is needed because the animId setter above ran before animIdRandomRange was
		// assigned, so animIdUsed would otherwise lack the variant suffix.
		ProcessAnimIdRandomRange();
	}
	public Pawn.AttackInput attackInput{get;set;}
	public string animId
	{
		get
		{ return _animId;}
		set
		{
			_animId = value;
			ProcessAnimIdRandomRange();
		}
	}
	public Pawn.AttackInput attackInputShort{get;set;}
	public int animIdRandomRange{get;set;}
	public Pawn.AttackType attackType{get;set;}
	public float timeToPosition{get;set;}
	public float counterDistance{get;set;}
	public string animIdUsed{get;set;}

	// Generate animation serie short id
	public void ProcessAnimIdRandomRange()
	{
		if(animIdRandomRange > 0) {
			int randomNumber = UnityEngine.Random.Range(1, animIdRandomRange + 1); // +1 because Random.Range is upper exclusive
			animIdUsed = animId + "_" + randomNumber.ToString("00");
		}else {
			animIdUsed = animId;
		}
	}

	/// <summary>
	/// Chooses the variant directly instead of at random. The index is not range-checked and is
	/// padded to two digits, so 12 gives "_12".
	/// </summary>
	public void SetAnimIdWithIndex(int index) {
		if(animIdRandomRange > 0) {
			int randomNumber = index;
			animIdUsed = animId + "_" + randomNumber.ToString("00");

		}else {
			animIdUsed = animId;
		}
	}

	public int GetRandomRangeIndex(){
		int index = 0;
		if(animIdRandomRange > 0) {
			index = UnityEngine.Random.Range(1, animIdRandomRange + 1); // +1 because Random.Range is upper exclusive
		}
		return index;
	}

	public void GetAnimIdList(out System.Collections.Generic.List<string> animIdList) {

		animIdList = new System.Collections.Generic.List<string>();
		
		// A negative range matches neither case usefully, because the loop never runs and the list
		// stays empty.
		if(animIdRandomRange == 0) {
			animIdList.Add(this.animId);
		}else {
			for( int i = 1 ; i <= this.animIdRandomRange ; i++ )
			{
				string _animIdUsed = animId + "_" + i.ToString("00");
				animIdList.Add(_animIdUsed);
				
			}
		}
	}
}
