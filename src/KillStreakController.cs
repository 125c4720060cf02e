/*
 * Shows kill-streak announcements. CheckForStreak maps a kill count to one of six tiers and
 * TryStart queues it. The entry at the front of queuedAnnouncement is the one on screen: it scales
 * in with a bounce, is held, scales out, and then the next entry starts. The isDebug setting
 * replaces real announcements with an endless cycle through every tier.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class KillStreakController : MonoBehaviour {
    /// <summary>
    /// Set by the first instance to wake up; CheckForStreak reaches the announcer through it.
    /// </summary>
    public static KillStreakController _current;
    public GameObject prefab;
    public Image image;
    public Text text;
    public AudioSource audiosrc;

    [SerializeField]
    private float transitionDuration;
    [SerializeField]
    private float duration;

    public Sprite[] sprites = new Sprite[6];
    public AudioClip[] clips = new AudioClip[6];
    public string[] streakText;

    public bool isDebug;

    List<KillStreakInfo> queuedAnnouncement = new List<KillStreakInfo>();

    void Awake()
    {
        if(_current == null)
        {
            _current = this;
        }
    }

    void Start()
    {
        if(isDebug)
        {
            ImageSequence(null, 0, false);
        }
    }
    /// <summary>
    /// Only counts of 5, 10, 15, 20, 25 and 50 produce an announcement; any other count returns
    /// without doing anything.
    /// </summary>
    public static void CheckForStreak(string nama, int killCount, bool isMaster, int team = 0)
    {
        if(killCount < 5)
        {
            return;
        }
        if(killCount % 5 > 0)
        {
            return;
        }

        int arrayIndex = 0;
        if (killCount <= 25)
        {
            // Integer division already drops any fraction, so for example 20 kills gives 4 - 1 =
            // index 3.
            arrayIndex = Mathf.FloorToInt((killCount / 5)) - 1;
        }
        else if (killCount == 50)
        {
            arrayIndex = 5;
        }
        else
        {
            return;
        }
        if(!_current.isDebug)
            _current.TryStart(nama, arrayIndex, isMaster, team);
    }

    public void TryStart(string nama, int streakIndex, bool isMaster, int team = 0)
    {
        queuedAnnouncement.Add(new KillStreakInfo(nama, streakIndex, isMaster, team));

        // A count of 1 after the add means the queue was empty, so nothing is on screen and this
        // entry starts now; otherwise it waits for OnAnnouncementEnd.
        if (queuedAnnouncement.Count <= 1)
        {
            KillStreakAnnouncementStart(nama, streakIndex, isMaster, team);
        }
    }

    public void KillStreakAnnouncementStart(string nama, int streakIndex, bool isMaster, int team = 0)
    {
        image.sprite = sprites[streakIndex];
        if(streakIndex == 5)
        {
            text.text = "50 kills";
        } else
        {
            // Indices 0 to 4 stand for 5 to 25 kills; for example index 2 shows "15 kills".
            text.text = ((streakIndex + 1) * 5) + " kills";
        }
        
        BattleController._current.logTxtMgr.ActivateTxt(KillLogType.streak, nama, streakText[streakIndex], isMaster, team, 0);
        // Starting from zero scale lets the bounce grow the popup from nothing.
        prefab.transform.localScale = Vector3.zero;
        prefab.SetActive(true);
        LeanTween.scale(prefab, Vector3.one, transitionDuration).setEaseOutBounce().setOnComplete(()=> {
            AnnouncementMain();
        });
    }

    public void AnnouncementMain()
    {
        // The popup is held for 0.2 s less than duration before it scales out.
        LeanTween.delayedCall(duration - 0.2f, ()=> {
            OnAnnouncementEnd();
        });
    }

    public void OnAnnouncementEnd()
    {
        prefab.transform.localScale = Vector3.one;
        LeanTween.scale(prefab, Vector3.zero, transitionDuration).setEaseInElastic().setOnComplete(()=> {
            prefab.SetActive(false);

            // Index 1 is the next waiting entry. It starts once the head has shrunk, before the head
            // is removed, so the queue never looks empty while items remain.
            if (queuedAnnouncement.Count > 1)
            {
                KillStreakAnnouncementStart(queuedAnnouncement[1].nama, queuedAnnouncement[1].idx, queuedAnnouncement[1].isMaster, queuedAnnouncement[1].team);
            }
            queuedAnnouncement.RemoveAt(0);
        });
    }

    /// <summary>
    /// Debug loop: it shows one tier, waits, then moves to the next index and wraps to 0 after the
    /// last sprite. The wait of duration + 2 × transitionDuration is 0.2 s longer than scaling in,
    /// holding and scaling out.
    /// </summary>
    public void ImageSequence(string nama, int idx, bool isMaster)
    {
        KillStreakAnnouncementStart(nama, idx, isMaster, 0);
        LeanTween.delayedCall(duration + 2 * transitionDuration, ()=> {
            if (idx + 1 < sprites.Length)
            {
                ImageSequence(nama, idx + 1, isMaster);
            }
            else
            {
                ImageSequence(nama, 0, isMaster);
            }

        });
    }

}

/// <summary>
/// Holds the arguments of one queued announcement until its turn comes.
/// </summary>
public class KillStreakInfo
{
    public string nama;
    public int idx;
    public bool isMaster;
    public int team;
    public KillStreakInfo(string nama, int idx, bool isMaster, int team)
    {
        this.nama = nama;
        this.idx = idx;
        this.isMaster = isMaster;
        this.team = team;
    }
}
