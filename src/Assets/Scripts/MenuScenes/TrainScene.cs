/*
 * Holds two NGUI item components for the move-training menu. TrainAssignedPanelMove shows the
 * gesture icon of one touch slot, choosing thumb or finger art from Tweakables.useThumbControls
 * each time it is enabled, and Disable turns the slot into a locked label. TrainAttackItem draws
 * one attack row according to its lock state, saves the seen flag when a locked attack is first
 * selected, and passes clicks to the TrainScene found in the scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrainAssignedPanelMove : MonoBehaviour
{
	public UISprite gestureSprite;
	public PlayerAttack.EPowerMoveTouchType touchType;

	void Start()
	{

	}

	void Update()
	{

	}

	/// <summary>
	/// Sprites are chosen on every enable, so a changed control setting shows the next time the
	/// panel appears. A touch type outside these four cases keeps the previous sprite.
	/// </summary>
	void OnEnable()
	{
		switch (touchType)
		{
			case PlayerAttack.EPowerMoveTouchType.DownDown:
				if( Tweakables.useThumbControls)
				{
					gestureSprite.spriteName = "iconHandsThumbs_Down";
				}
				else
				{
					gestureSprite.spriteName = "iconHandsFingers_Down";
				}
				break;
			case PlayerAttack.EPowerMoveTouchType.LeftRight:
				if(Tweakables.useThumbControls)
				{
					gestureSprite.spriteName = "iconHandsThumbs_Out";
				}
				else
				{
					gestureSprite.spriteName = "iconHandsFingers_Left";
				}
				break;
			case PlayerAttack.EPowerMoveTouchType.RightLeft:
				if(Tweakables.useThumbControls)
				{
					gestureSprite.spriteName = "iconHandsThumbs_In";
				}
				else
				{
					gestureSprite.spriteName = "iconHandsFingers_Right";
				}
				break;
			case PlayerAttack.EPowerMoveTouchType.UpUp:
				if(Tweakables.useThumbControls)
				{
					gestureSprite.spriteName = "iconHandsThumbs_Up";
				}
				else
				{
					gestureSprite.spriteName = "iconHandsFingers_Up";
				}
				break;
		}
		// Resizes the sprite to the native size of the newly chosen art.
		gestureSprite.MakePixelPerfect();
	}

	/// <summary>
	/// Turns off the first child collider so the slot ignores clicks, then puts the locked text in
	/// the first child label.
	/// </summary>
	public void Disable()
	{
		BoxCollider _collider = GetComponentInChildren<BoxCollider>();
		_collider.enabled = false;
		GetComponentInChildren<UILabel>().text = Localization.instance.Get("train_moves_panel_locked");
	}
}

public class TrainAttackItem : MonoBehaviour
{
	public UILabel AttackName;
	public UISprite gestureSprite;
	public UIImageButtonDisabled BackgroundButton;
	public GameObject newIcon;

	public PlayerAttack attack;

	void Start()
	{

	}

	/// <summary>
	/// Handles Unlocked, Locked and Secret; any other status leaves the previous visuals apart from
	/// the pixel-perfect resize.
	/// </summary>
	public void Init(PlayerAttack _attack)
	{
		attack = _attack;

		switch (attack.statusLocked)
		{
			case PlayerParameters.EStatusLocked.Unlocked:
				{
					BackgroundButton.enabled = true;
					BackgroundButton.GetComponent<BoxCollider>().enabled = true;
					BackgroundButton.normalSprite = "btMove_Up";
					BackgroundButton.pressedSprite = "btMove_Down";
					BackgroundButton.GetComponentInChildren<UISprite>().spriteName = "btMove_Up";

					// Unlocked attacks never show the new badge.
					NGUITools.Destroy(newIcon);

					//Name label
					AttackName.text = Localization.instance.Get("attack_name_" + attack.attackName);
					AttackName.color = Tweakables.trainNormalItemTextColor;

					// Only assigned attacks show a gesture icon, using the same thumb/finger
					// mapping as TrainAssignedPanelMove.
					if (attack.isAssigned)
					{
						NGUITools.SetActive(gestureSprite.gameObject, true);
						switch (attack.touchType)
						{
							case PlayerAttack.EPowerMoveTouchType.DownDown:
								if(Tweakables.useThumbControls)
								{
									gestureSprite.spriteName = "iconHandsThumbs_Down";
								}
								else
								{
									gestureSprite.spriteName = "iconHandsFingers_Down";
								}
								break;
							case PlayerAttack.EPowerMoveTouchType.LeftRight:
								if(Tweakables.useThumbControls)
								{
									gestureSprite.spriteName = "iconHandsThumbs_Out";
								}
								else
								{
									gestureSprite.spriteName = "iconHandsFingers_Left";
								}
								break;
							case PlayerAttack.EPowerMoveTouchType.RightLeft:
								if(Tweakables.useThumbControls)
								{
									gestureSprite.spriteName = "iconHandsThumbs_In";
								}
								else
								{
									gestureSprite.spriteName = "iconHandsFingers_Right";
								}
								break;
							case PlayerAttack.EPowerMoveTouchType.UpUp:
								if(Tweakables.useThumbControls)
								{
									gestureSprite.spriteName = "iconHandsThumbs_Up";
								}
								else
								{
									gestureSprite.spriteName = "iconHandsFingers_Up";
								}
								break;
						}
						gestureSprite.MakePixelPerfect();
					}
					else
					{
						NGUITools.SetActive(gestureSprite.gameObject, false);
					}

                    break;
				}
			case PlayerParameters.EStatusLocked.Locked:
				{
					BackgroundButton.enabled = true;
					BackgroundButton.GetComponent<BoxCollider>().enabled = true;
					BackgroundButton.normalSprite = "btMoveLocked_Up";
					BackgroundButton.pressedSprite = "btMoveLocked_Down";
					BackgroundButton.GetComponentInChildren<UISprite>().spriteName = "btMoveLocked_Up";

					//Name label
					AttackName.text = Localization.instance.Get("attack_name_" + attack.attackName);
					AttackName.color = Tweakables.trainNormalItemTextColor;

					// Locked attacks keep the new badge until Select sets hasBeenSeen.
					if (attack.hasBeenSeen)
					{
						NGUITools.Destroy(newIcon);
					}

					NGUITools.SetActive(gestureSprite.gameObject, false);
					break;
				}
			case PlayerParameters.EStatusLocked.Secret:
				{
					BackgroundButton.enabled = false;

					// Challenge hints take priority over chapter hints. A missing or Multi
					// challenge gets the generic text and a Standard one the tower text; any other
					// mode leaves the label text unchanged.
					Challenge challenge = ChallengesManager.instance.GetChallenge(attack.revealConditionChallenge);

					if (attack.revealConditionChallenge > 0)
					{
						if (challenge == null || challenge.mode == MenuGame.EMenuGameMode.Multi)
						{
							AttackName.text = Localization.instance.Get("train_attack_item_locked_challenge");
						}
						else if (challenge.mode == MenuGame.EMenuGameMode.Standard)
						{
							AttackName.text = Localization.instance.Get("train_attack_item_locked_challenge_tower");
						}
					}
					else if (attack.revealConditionChapter > 0)
					{
						// revealConditionChapter counts from 1 while chaptersSettings is indexed
						// from 0: a value of 3 reads entry 2.
						int requiredChapter = attack.revealConditionChapter - 1;
						Dictionary<string, object> chapterSettings = (Dictionary<string, object>)GameParameters.GetInstance().chaptersSettings[requiredChapter];
						//Set chapter name
						string chapterNameTitle = (string)chapterSettings["name"];
						string requiredChapterTitle = Localization.instance.Get("chapter_name_" + chapterNameTitle);

						// The localized string holds a format placeholder filled with the chapter
						// title.
						AttackName.text = string.Format(Localization.instance.Get("train_attack_item_locked_chapter"), requiredChapterTitle);
					}
					AttackName.effectStyle = UILabel.Effect.Outline;
					AttackName.effectColor = Color.black;
					AttackName.color = Tweakables.trainLockedItemTextColor;

					NGUITools.SetActive(gestureSprite.gameObject, false);

					BackgroundButton.GetComponent<BoxCollider>().enabled = false;

					NGUITools.Destroy(newIcon);

					//normally security as we save it when challenge is unlocked but keep here for backward compatibility.
					if (challenge != null && challenge.statusLocked == PlayerParameters.EStatusLocked.Unlocked)
					{
						// The status is now Locked, so the recursive Init takes the Locked branch
						// and cannot recurse again.
						attack.statusLocked = PlayerParameters.EStatusLocked.Locked;
						PlayerParameters.getInstance().Save();
						Init(_attack);
					}
					break;
				}
		}

		BackgroundButton.target.MakePixelPerfect();
	}

	/// <summary>
	/// Highlights the row with its pressed sprites. Secret rows only get the text colour.
	/// </summary>
	public void Select()
	{
		AttackName.color = Tweakables.trainSelectedItemTextColor;


		switch (attack.statusLocked)
		{
			case PlayerParameters.EStatusLocked.Unlocked:
				BackgroundButton.normalSprite = "btMove_Down";
				BackgroundButton.pressedSprite = "btMove_Down";
				BackgroundButton.GetComponentInChildren<UISprite>().spriteName = "btMove_Down";
				break;
			case PlayerParameters.EStatusLocked.Locked:
				BackgroundButton.normalSprite = "btMoveLocked_Down";
				BackgroundButton.pressedSprite = "btMoveLocked_Down";
				BackgroundButton.GetComponentInChildren<UISprite>().spriteName = "btMoveLocked_Down";

				// The first selection of a locked attack stores hasBeenSeen and saves at once, so
				// later Inits drop the new badge.
				if (!attack.hasBeenSeen)
				{
					attack.hasBeenSeen = true;
					PlayerParameters.getInstance().saveAttack(attack);
					PlayerParameters.getInstance().Save();
					NGUITools.Destroy(newIcon);
				}
				break;
		}

		BackgroundButton.target.MakePixelPerfect();
	}

	/// <summary>
	/// Returns early when Init has not run yet. It restores the Up sprites and the normal colour,
	/// while Secret rows keep the locked colour.
	/// </summary>
	public void Unselect()
	{
		if (attack == null)
			return;

		switch (attack.statusLocked)
		{
			case PlayerParameters.EStatusLocked.Unlocked:
				BackgroundButton.normalSprite = "btMove_Up";
				BackgroundButton.pressedSprite = "btMove_Down";
				BackgroundButton.GetComponentInChildren<UISprite>().spriteName = "btMove_Up";

				AttackName.color = Tweakables.trainNormalItemTextColor;
				break;
			case PlayerParameters.EStatusLocked.Locked:
				BackgroundButton.normalSprite = "btMoveLocked_Up";
				BackgroundButton.pressedSprite = "btMoveLocked_Down";
				BackgroundButton.GetComponentInChildren<UISprite>().spriteName = "btMoveLocked_Up";

				AttackName.color = Tweakables.trainNormalItemTextColor;
				break;
			case PlayerParameters.EStatusLocked.Secret:
				AttackName.color = Tweakables.trainLockedItemTextColor;
				break;
		}

		BackgroundButton.target.MakePixelPerfect();
	}

	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// Searches the scene for the TrainScene on every click and hands this row to it.
	/// </summary>
	public void OnClick()
	{
		TrainScene trainScene = (TrainScene)FindObjectOfType(typeof(TrainScene));
		trainScene.OnItemClicked(this);
	}
}
