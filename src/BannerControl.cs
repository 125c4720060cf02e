using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class BannerControl : MonoBehaviour
{
    float dur = 0;
    public Image imgBanner;
    public List<Sprite> banners;
    int bannerId;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        dur += Time.deltaTime;
        // Switches banner every 5 seconds; the modulo wraps back to the first banner, and an empty
        // list would fail here.
        if (dur > 5)
        {
            dur = 0;
            bannerId++;
            imgBanner.sprite = banners[bannerId % banners.Count];
        }
    }
}
