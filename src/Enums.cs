/// <summary>
/// Products for sale; Buyer saves owned ones under these names.
/// </summary>
public class Enums
{
    public enum BuyProduct
    {
        NoAds,
        TrainEngine,
        TrainStop,
        TrainBrake,
        TrainWagon,
        Money50K,
        Money250K,
        Money1000K
    }
}
