/*
 * Shows a sequence of news popups. Init downloads each news image in turn behind the loading
 * overlay and then opens the panel on the first item. Each press of the close button either moves
 * to the next image and link or, on the last item, closes the panel. currentNews is the shared
 * index that drives the image, the link target and the button label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewsControl : MonoBehaviour
{
    public int currentNews;
    public GameObject pnlNews;
    public Image newsImage;
    public Button newsButton;
    public GameObject closeButton;

    public List<News> news = new List<News>();

    public void Init()
    {
        if (news != null)
        {
            StartCoroutine(LoadImage());
        }
    }

    IEnumerator LoadImage()
    {
        GameControl._current.loadingOverlay.SetActive(true);
        foreach (var item in news)
        {
            // Images load one after another. Each sprite uses the full texture with its pivot at
            // the bottom-left corner.
            WWW www = new WWW(item.imglink);
            yield return www;
            item.img = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
        }

        // This needs at least one news item once loading ends.
        newsImage.sprite = news[0].img;
        newsButton.onClick.AddListener(() => { GoToURL(news[0].urllink); });
        currentNews = 0;
        OpenPnlNews();
        GameControl._current.loadingOverlay.SetActive(false);
    }

    public void OpenPnlNews()
    {
        BlurImageEffectScript._current.OpenPopUp(false);
        BlurImageEffectScript._current.BringToFront(pnlNews);
        GameControl._current.activePanels.Insert(0, pnlNews);

        pnlNews.SetActive(true);

        // The label reads CLOSE only on the last item. With three items, indices 0 and 1 show NEXT
        // and index 2 shows CLOSE.
        if (currentNews + 1 == news.Count)
        {
            closeButton.transform.GetChild(0).GetComponent<Text>().text = "CLOSE";
        }
        else
        {
            closeButton.transform.GetChild(0).GetComponent<Text>().text = "NEXT";
        }
    }

    public void ClosePnlNews()
    {
        if (currentNews + 1 == news.Count)
        {
            BlurImageEffectScript._current.ClosePopUp(pnlNews, pnlNews.GetComponent<ImageCloseAnimation>().animationTime);
            pnlNews.GetComponent<ImageCloseAnimation>().CloseAnimation();
            GameControl._current.ClosePanel(pnlNews);
        }
        else
        {
            currentNews++;
            newsImage.sprite = news[currentNews].img;

            newsButton.onClick.RemoveAllListeners();
            // The lambda reads currentNews at click time, so it opens the link of whichever item
            // is showing then.
            newsButton.onClick.AddListener(() => { GoToURL(news[currentNews].urllink); });

            if (currentNews + 1 == news.Count)
            {
                closeButton.transform.GetChild(0).GetComponent<Text>().text = "CLOSE";
            }
        }
    }

    public void GoToURL(string urllink)
    {
        Application.OpenURL(urllink);
    }

}

[System.Serializable]
public class News
{
    public int id;
    public string imglink;
    public string urllink;
    public Sprite img;
}
