/*
 * At scene start, activates one ending object chosen by character name: the name effectively
 * played in the current menu game, or testCharacterName when there is no menu game. Names are
 * matched against four fixed names, and any other name, null or empty falls back to genericEnding.
 * Endings not chosen keep their own active state.
 */
using System;
using UnityEngine;

public class CinematicEndingManager : MonoBehaviour 
{

	public GameObject parkerEnding;
	public GameObject dolphEnding;
	public GameObject ginaEnding;
	public GameObject sammoEnding;
	public GameObject genericEnding;

	public string testCharacterName;

	// Use this for initialization
	void Start () 
	{
		MenuGame menuGame = MenuManager.getInstance().currentMenuGame;
		if(menuGame != null) 
		{
			Debug.Log("Current character is: "+menuGame.GetEffectivelyPlayedCurrentCharacter());
			SetEndingForCharacter(menuGame.GetEffectivelyPlayedCurrentCharacter());
		}
		else
		{
			// Without a menu game, the inspector field lets the scene pick an ending when run on
			// its own.
			SetEndingForCharacter(testCharacterName);
		}
	}

	private void SetEndingForCharacter(string characterName)
	{
		GameObject endingForCharacter = GetGameObjectForCharacter(characterName);
		// Unity's bool conversion skips activation when the chosen field is unassigned or
		// destroyed.
		if(endingForCharacter)
		{
			endingForCharacter.SetActive(true);
		}
	}

	private GameObject GetGameObjectForCharacter(string characterName)
	{
		GameObject obj = null;
		if(!String.IsNullOrEmpty(characterName))
		{
			// The match is exact and case-sensitive, so "Parker" gets genericEnding.
			if(String.Equals(characterName, "parker")){
				obj = parkerEnding;
			}
			else if(String.Equals(characterName, "dolph"))
			{
				obj = dolphEnding;
			}
			else if(String.Equals(characterName, "gina"))
			{
				obj = ginaEnding;
			}
			else if(String.Equals(characterName, "sammo"))
			{
				obj = sammoEnding;
			}
			else
			{
				obj = genericEnding;
			}
		}
		else
		{
			obj = genericEnding;
		}
		return obj;
	}
}
