/*
 * Records purchases in PlayerPrefs. Money packs add to a running money total, other products save
 * an owned flag under their enum name, and a set no-ads flag turns off the plugin's ads.
 */
using UnityEngine;
using Dordevel;

public class Buyer : MonoBehaviour {

    /// <summary>
    /// Saves under the product's name whether it is owned.
    /// </summary>
    public void InitPrefs(Enums.BuyProduct product, bool bought)
    {
        PlayerPrefs.SetInt(product.ToString(), bought ? 1 : 0);
    }

    /// <summary>
    /// After a failed store init the last saved state stands.
    /// </summary>
    public void InitAd(bool noAds, bool initFailed = false)
    {
        if (initFailed)
        {
            // Example: with NoAds saved as 1 earlier, a failed init still disables ads; with
            // nothing saved, GetInt gives 0 and ads stay on.
            noAds = PlayerPrefs.GetInt(Enums.BuyProduct.NoAds.ToString()) == 1;
        }
        else
        {
            InitPrefs(Enums.BuyProduct.NoAds, noAds);
        }

        if (noAds)
        {
            DordevelLocator.getPlugin().DisableAds();
        }
    }

    public void BuyPurchase(Enums.BuyProduct product)
    {
        switch (product) {
            case Enums.BuyProduct.Money50K:
                AddMoney(50000);
                break;
            case Enums.BuyProduct.Money250K:
                AddMoney(250000);
                break;
            case Enums.BuyProduct.Money1000K:
                AddMoney(1000000);
                break;
            default:
                InitPrefs(product, true);
                break;
        }
    }

    private void AddMoney(int amount)
    {
        // A missing money key reads as 0, so a first 50K purchase stores 50000.
        PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + amount);
    }
}
