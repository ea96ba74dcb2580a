// Stand-in for the in-app purchase service (Unity IAP and the store behind it): the billing service can't be reached,
// so every product answers "not bought" and every purchase fails; only a test may mark a product bought.
using System;
using System.Collections.Generic;

public class Purchaser
{
    public const string kProductIDNonConsumableMusic = "channel_music";
    public const string kProductIDNonConsumableCooking = "channel_cooking";
    public const string kProductIDNonConsumableMusicPack = "channel_music_pack";
    public const string kProductIDNonConsumableCookingPack = "channel_cooking_pack";

    private static Purchaser _instance;

    public static Purchaser instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Purchaser();
            }
            return _instance;
        }
    }

    private readonly HashSet<string> bought = new HashSet<string>();

    // The purchase requests the game made, in order
    public readonly List<string> requests = new List<string>();

    // For tests only: the store answers that this product was bought. No game code calls it.
    public void MarkBoughtForTest(string product)
    {
        bought.Add(product);
    }

    private bool IsProductPurchased(string product)
    {
        return bought.Contains(product);
    }

    // The music and cooking channels are sold alone or as the pack that completes the collection; the others are
    // not for sale.
    public bool IsChannelPurchased(ChannelDAO.ChannelType type)
    {
        switch (type)
        {
            case ChannelDAO.ChannelType.Music:
                return IsProductPurchased(kProductIDNonConsumableMusic) || IsProductPurchased(kProductIDNonConsumableMusicPack);
            case ChannelDAO.ChannelType.Cocina:
                return IsProductPurchased(kProductIDNonConsumableCooking) || IsProductPurchased(kProductIDNonConsumableCookingPack);
        }
        return true;
    }

    // The store gives no price while it can't be reached
    public string GetLocalizedPriceProductByKey(string product)
    {
        return string.Empty;
    }

    public void BuyNonConsumableMusic(Action<bool> callback)
    {
        BuyProduct(IsChannelPurchased(ChannelDAO.ChannelType.Cocina) ? kProductIDNonConsumableMusicPack : kProductIDNonConsumableMusic, callback);
    }

    public void BuyNonConsumableCooking(Action<bool> callback)
    {
        BuyProduct(IsChannelPurchased(ChannelDAO.ChannelType.Music) ? kProductIDNonConsumableCookingPack : kProductIDNonConsumableCooking, callback);
    }

    // The billing service is unreachable: the request fails and the caller gets its failure callback
    private void BuyProduct(string product, Action<bool> callback)
    {
        requests.Add(product);
        UnityEngine.Debug.Log("Purchaser: purchase of " + product + " failed, the billing service is unreachable");
        if (callback != null)
        {
            callback(false);
        }
    }
}
