/*
 * Shows the coin count in goldCurrent and redraws it whenever ResourcesManager reports a coin
 * change, dropping that subscription when the screen is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopScreen : MonoBehaviour
{
    public Text goldCurrent;

    void Start ()
    {
        GuiManager.instance.SetResourcesGUIText(goldCurrent, ResourcesType.Coins);
        ResourcesManager.OnCoinsChange += SetGoldText;
	}

    public void OnDestroy ()
    {
        // The event is static, so without this it would keep calling SetGoldText on a destroyed
        // screen.
        ResourcesManager.OnCoinsChange -= SetGoldText;
    }
    
    void Update ()
    {
		
	}

    private void SetGoldText()
    {
        GuiManager.instance.SetResourcesGUIText(goldCurrent, ResourcesType.Coins);
    }

    public void IncreaseGold()
    {
        // The setter raises OnCoinsChange, which redraws goldCurrent through SetGoldText before
        // the save runs.
        ResourcesManager.instance.Coins += 100;
        PlayerDataLogic.instance.SaveData();
    }
}
