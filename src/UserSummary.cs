/*
 * Fills one scoreboard row from a player's match data: score, character, weapon and pet card
 * icons, kill, death and assist counts, the rank badge, and which action buttons show.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserSummary : MonoBehaviour
{
    public string id;
    public Text pts;
    public Image charIcon;
    public Text username;
    public Image weaponIcon;
    public Image petIcon;
    public RankBadgeControl rankBadge;

    public Text score, kill, dead, assist;
    public Button viewBtn;
    public Button addFriendBtn;

    void Start()
    {

    }

    void Update()
    {

    }

    public void Init(UserMatchData u)
    {
        // id is the battle player key, used for skin lookups and the own-robot check.
        id = u.id;
        pts.text = u.score.ToString();
        // Skin indices come from the live battle players; a player who has already left shows the
        // default skins.
        charIcon.sprite = ResourceManager._current.GetEndItemCardIcon(RoboList.roboData.robos[u.character].code, (BattleController._current.players.ContainsKey(u.id) ? BattleController._current.players[u.id].skinIdx : 0));
        charIcon.preserveAspect = true;
        username.text = u.username;
        weaponIcon.sprite = ResourceManager._current.GetItemCardIcon(WeaponList.weaponData.weapons[u.weapon].id, (BattleController._current.players.ContainsKey(u.id) ? BattleController._current.players[u.id].weaponSkinIdx : 0));
        // A pet of -1 means none, hiding the pet icon and skipping its lookup.
        petIcon.gameObject.SetActive(u.pet != -1);
        if (u.pet != -1)
        {
            petIcon.sprite = ResourceManager._current.GetItemCardIcon(PetList.petData.pets[u.pet].id, (BattleController._current.players.ContainsKey(u.id) ? BattleController._current.players[u.id].petSkinIdx : 0));
        }

        score.text = u.score.ToString();
        kill.text = u.killCount.ToString();
        dead.text = u.deathCount.ToString();
        assist.text = u.assistCount.ToString();


        // Both buttons start visible; the player's own row hides both, and a player already in the
        // friend list, keyed by account userId rather than battle id, hides only add-friend.
        // Players missing from the battle players keep both.
        viewBtn.gameObject.SetActive(true);
        addFriendBtn.gameObject.SetActive(true);
        if (BattleController._current.players.ContainsKey(id))
        {
            if (BattleController._current.players[id] == BattleController._current.myRobo)
            {
                viewBtn.gameObject.SetActive(false);
                addFriendBtn.gameObject.SetActive(false);
            }
            else
            {
                if (GameControl.myUserData.friend.ContainsKey(u.userId))
                {
                    addFriendBtn.gameObject.SetActive(false);
                }
            }
        }
        rankBadge.RefreshBadge(u.rank);
    }

}
