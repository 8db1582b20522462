using System;
using System.Collections.Generic;

/// <summary>
/// Holds the promoted-game banners that the "more games" panel shows. The list starts empty: this
/// version of the game requests no banner list, so the panel shows none.
/// </summary>
public class BannerController : MonoSingleton<BannerController>
{
    [Serializable]
    public class Banner
    {
        public string imageUrl;
    }

    [Serializable]
    public class BannersData
    {
        public List<Banner> availableBanners = new List<Banner>();
    }

    public BannersData data = new BannersData();

    protected override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);
    }
}
