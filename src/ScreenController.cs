using UnityEngine;
using UnityEngine.UI;

public class ScreenController : MonoBehaviour {

    public Purchaser purchaser;

    /// <summary>
    /// Each product's price goes to the Text child named after its id.
    /// </summary>
    public void setPrices()
    {
        string[] ids = { Purchaser.money_50kID, Purchaser.money_250kID, Purchaser.money_1000kID, Purchaser.train_wagonID,
            Purchaser.train_engineID, Purchaser.train_stopID, Purchaser.train_brakeID, Purchaser.no_adsID };

        foreach (string id in ids)
        {
            SFun.getChildGameObject(gameObject, id).GetComponent<Text>().text = purchaser.GetPrice(id);
        }
    }
}
