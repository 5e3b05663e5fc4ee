using UnityEngine;

// The intro cinematic: when it is over, or tapped, the game goes on to the Welcome screen.
public class CinematicIntroManager : MonoBehaviour
{
	public float duration = 1.0f;

	private bool finished;

	void Start()
	{
		GameEventManager.PlayMusic(SoundManager.MusicType.Cinematic, null);
		if (animation != null && animation.clip != null)
		{
			animation.Play();
			duration = animation.clip.length;
		}
		Invoke("OnClick", duration);
	}

	void OnClick()
	{
		if (finished)
			return;
		finished = true;
		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.WelcomeScene);
	}
}
