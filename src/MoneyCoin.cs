using UnityEngine;

public class MoneyCoin : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void OnClickMoney()
    {
        MenuManager.getInstance().selectedShopType = MenuManager.EShopType.Comfort;
        MenuManager.getInstance().GoToScene(MenuManager.EMenuState.ShopDetailScene);
    }
}
