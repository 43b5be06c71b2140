/*
 * Runs the ruby shop. It registers itself with GooglePlay while it is alive and requests product
 * data for the listed identifiers on Start. Each buy button purchases one consumable product by
 * index and, on success, adds the matching ruby amount and refreshes the shop UI. The back button
 * restores the previous game state and then destroys both the shop parent and this object.
 */
using UnityEngine;
using System.Collections.Generic;

public class IABManager : MonoBehaviour
{
	public GameObject GameShopParent;
	public UILabel[] itemPrice;

	void Awake()
	{
		// OnDestroy clears this registration, so GooglePlay.InAppManager refers to a shop only
		// while one exists.
		GooglePlay.InAppManager = this;
	}

	void OnDestroy()
	{
		GooglePlay.InAppManager = null;
		GameShopParent = null;
		for (int i = 0; i < itemPrice.Length; i++)
			itemPrice[i] = null;
		itemPrice = null;
	}

	void Start()
	{
		IAP.requestProductData(iosProductIds, androidSkus, (List<IAPProduct> productListReqt) =>
		{
		});
	}

	

	string[] androidSkus = new string[]
	{
		"gn_01",        // 0 - 테스트
        "gn_30",     // 1- 30개
        "gn_70",     // 2 - 70개
        "gn_150",    // 3 - 150개
        "gn_400",     // 4 - 400개
        "gn_850",     // 5 - 850개
	};
	
	//id for ios products
	string[] iosProductIds = new string[]
	{
		"anotherProduct", "tt", "testProduct", "sevenDays", "oneMonthSubsciber" };

    /// <summary>
    /// Each BuyRuby method reads one fixed index here, so reordering the entries changes which
    /// product grants which ruby amount.
    /// </summary>
    string[] productList = new string[] { 
		"gn_01",        // 0 - 테스트
        "gn_30",     // 1- 30개
        "gn_70",     // 2 - 70개
        "gn_150",    // 3 - 150개
        "gn_400",     // 4 - 400개
        "gn_850",     // 5 - 850개
    };

    /// <summary>
    /// Toggles mute from the current volume: a volume above 0.5 goes to 0, anything else goes to 1.
    /// Unlike the room and costume shop sound buttons, it leaves GameData.isSoundOn unchanged.
    /// </summary>
    public void ClickSound()
    {
        AudioListener.volume = (AudioListener.volume > 0.5f) ? 0 : 1;
    }

    public void ClickAchievement()
    {
        GooglePlay.Google.ShowAchievement();
    }

    public void ClickBackButton()
    {
        GamePlay.GameManager.BackGameState();
		CloseShopScene();
    }

	void CloseShopScene()
	{
		Destroy(GameShopParent);
		Destroy(gameObject);
	}

    public void BuyRuby_10()
    {
        // Rubies are granted only inside the callback and only when the purchase reports success,
        // so a purchase that reports false changes nothing.
        IAP.purchaseConsumableProduct(productList[0], (bool didSucceed) =>
        {
            if (didSucceed)
            {
                UserData.Ruby += 10;
                GamePlay.Shop.UpdateUI();
            }
        });
    }

    public void BuyRuby_30()
    {
        IAP.purchaseConsumableProduct(productList[1], (bool didSucceed) =>
        {
            if (didSucceed)
            {
                UserData.Ruby += 30;
                GamePlay.Shop.UpdateUI();
            }
        });
    }

    public void BuyRuby_70()
    {
        IAP.purchaseConsumableProduct(productList[2], (bool didSucceed) =>
        {
            if (didSucceed)
            {
                UserData.Ruby += 70;
                GamePlay.Shop.UpdateUI();
            }
        });
    }

    public void BuyRuby_150()
    {
        IAP.purchaseConsumableProduct(productList[3], (bool didSucceed) =>
        {
            if (didSucceed)
            {
                UserData.Ruby += 150;
                GamePlay.Shop.UpdateUI();
            }
        });
    }

    public void BuyRuby_400()
    {
        IAP.purchaseConsumableProduct(productList[4], (bool didSucceed) =>
        {
            if (didSucceed)
            {
                UserData.Ruby += 400;
                GamePlay.Shop.UpdateUI();
            }
        });
    }

    public void BuyRuby_850()
    {
        IAP.purchaseConsumableProduct(productList[5], (bool didSucceed) =>
        {
            if (didSucceed)
            {
                UserData.Ruby += 850;
                GamePlay.Shop.UpdateUI();
            }
        });
    }
}
