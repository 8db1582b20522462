/*
 * Static helpers for reward fly-in animations: building a curved three-point DOTween path, finding
 * the game window element a product should fly to, and small vector utilities. The product-source
 * lookup dispatches to the GetItemOnGameUI overloads, each of which fetches the window registered
 * as GameUI.
 */
using DG.Tweening;
using UnityEngine;

public static class GameObjectExtensions
{
    public const float DURATION = 1f;

    public static Tween FlyToPoint(this GameObject flyObject, GameObject from, GameObject to, float duration = DURATION,
                                   PathType pathType = PathType.CatmullRom, PathMode pathMode = PathMode.Full3D)
    {
        // The endpoints are Vector3 values copied into the array, so later movement of either
        // object does not change the flight.
        var path = new Vector3[3];
        path[0] = from.transform.position;
        path[2] = to.transform.position;

        int lift = path[0].y > path[2].y ? 1 : 0;
        // Mathf.Sin takes radians, so Sin(45) is about 0.851; from (0,2,0) to (4,0,5) lift is 1
        // and the middle point becomes about (1.70, 2.85, 5), always taking the target's z.
        float middleX = (path[0].x + path[2].x) * Mathf.Sin(45f) / 2f;
        float middleY = (path[0].y + path[2].y) * (lift + Mathf.Sin(45f) / 2f);
        path[1] = new Vector3(middleX, middleY, path[2].z);

        return flyObject.transform.DOPath(path, duration, pathType, pathMode);
    }

    public static GameObject GetItemOnGameUI(this SoftCurrencyType currencyType)
    {
        UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        return gameWindow.currencyController.GetCurrencyItem(currencyType).GetIcon().gameObject;
    }

    public static GameObject GetItemOnGameUI()
    {
        UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        return gameWindow.notificationsPanel.mailsNotificationElement.gameObject;
    }

    public static GameObject GetItemOnGameUI(BoosterType boosterType)
    {
        UIGameWindow gameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        // Every booster type resolves to the same level text element.
        return gameWindow.levelMatch3TextElement.gameObject;
    }

    public static GameObject GetItemOnGameUIByProductSource(this Products.ProductSource source)
    {
        if (source is Products.CurrencyPSource)
        {
            var currencySource = source as Products.CurrencyPSource;
            return GetItemOnGameUI(currencySource.CurrencyType);
        }

        if (source is Products.BoosterSource)
        {
            var boosterSource = source as Products.BoosterSource;
            return GetItemOnGameUI(boosterSource.BoosterType);
        }

        // Sources that are neither currency nor booster fly to the mail notification element.
        return GetItemOnGameUI();
    }

    public static Vector3 AddOffset(this Vector3 startPosition, AxisConstraint axis, float offset)
    {
        // Any axis value other than X, Y or Z leaves the vector unchanged.
        switch (axis)
        {
            case AxisConstraint.X:
                startPosition = new Vector3(startPosition.x + offset, startPosition.y, startPosition.z);
                break;
            case AxisConstraint.Y:
                startPosition = new Vector3(startPosition.x, startPosition.y + offset, startPosition.z);
                break;
            case AxisConstraint.Z:
                startPosition = new Vector3(startPosition.x, startPosition.y, startPosition.z + offset);
                break;
        }

        return startPosition;
    }

    public static bool ApproximatelyEqual(this Vector3 a, Vector3 b, float approximatelyDelta = 0f)
    {
        // Each component is compared inclusively, so the default delta of 0 demands exact
        // equality.
        return Mathf.Abs(a.x - b.x) <= approximatelyDelta &&
               Mathf.Abs(a.y - b.y) <= approximatelyDelta &&
               Mathf.Abs(a.z - b.z) <= approximatelyDelta;
    }
}
