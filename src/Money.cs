/*
 * Click handlers for the currency display; each one selects the Comfort shop and opens the shop
 * detail scene.
 */
using UnityEngine;

public class Money : MonoBehaviour
{
    public void OnClickCoins()
    {
        MenuManager.getInstance().selectedShopType = MenuManager.EShopType.Comfort;
        MenuManager.getInstance().GoToScene(MenuManager.EMenuState.ShopDetailScene);
    }

    public void OnClickFistos()
    {
        MenuManager.getInstance().selectedShopType = MenuManager.EShopType.Comfort;
        MenuManager.getInstance().GoToScene(MenuManager.EMenuState.ShopDetailScene);
    }
}
