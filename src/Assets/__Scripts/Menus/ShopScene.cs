/*
 * Shop category menu. Each category button stores its choice in MenuManager and opens the shared
 * detail scene, the skins button opens its own scene, and back returns to the main menu.
 */
using UnityEngine;

public class ShopScene : MenuScene
{	
	private bool wasJustEnabled = false;
	
	void Start ()
	{
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		wasJustEnabled = true;
	}
	
	void Update ()
	{
		if(wasJustEnabled)
		{
			wasJustEnabled = false;
		}
	}
	
	/// <summary>
	/// Moving to the detail scene slides down and every other destination slides up, which pairs
	/// with the detail scene's Up when it leaves.
	/// </summary>
	public override MenuScene.ETransitionDirection GetTransitionDirection (MenuManager.EMenuState destScreen)
	{
		switch (destScreen)
		{
		case MenuManager.EMenuState.ShopDetailScene:
			return MenuScene.ETransitionDirection.Down;
		default:
			return MenuScene.ETransitionDirection.Up;
		}
	}
	
	/// <summary>
	/// The category must be set before GoToScene, because ShopDetailScene.OnEnable reads it.
	/// </summary>
	public void OnItems()
	{
		MenuManager.getInstance().selectedShopType = MenuManager.EShopType.Boosters;
		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.ShopDetailScene);
	}
	
	public void OnPerks()
	{
		MenuManager.getInstance().selectedShopType = MenuManager.EShopType.Perks;
		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.ShopDetailScene);
	}
	
	public void OnComfort()
	{
		MenuManager.getInstance().selectedShopType = MenuManager.EShopType.Comfort;
		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.ShopDetailScene);
	}
	
	public void OnSkins()
	{
		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.SkinsScene);
	}
	
	public void OnCheatPacks()
	{
		MenuManager.getInstance().selectedShopType = MenuManager.EShopType.CheatPacks;
		MenuManager.getInstance().GoToScene(MenuManager.EMenuState.ShopDetailScene);
	}
	
	public override void OnBack()
	{
		GoToMainScene();
	}
}
