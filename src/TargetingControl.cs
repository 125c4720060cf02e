/*
 * Draws the aiming indicator for an attack under targetingContainer. InitTargeting picks the shape
 * from TargetingType and instantiates its prefabs, and UpdateTargeting then turns dragPoint toward
 * the aim each frame and, for bombs, moves the landing circle to the aimed spot, pulling it back
 * to the first wall a physics line trace hits. The colour properties tint every part created, and
 * they and UpdateTargeting read main, so InitTargeting must run before any of them.
 */
using UnityEngine;

public class TargetingControl : MonoBehaviour
{
    [Header("values")]
    public GameObject dragPoint;
    public Transform targetingContainer;

    /// <summary>
    /// Cached tint returned by targetingColor; it starts red, so setting lowStamina to false on an
    /// indicator never tinted turns it white.
    /// </summary>
    private Color TargetingColor = Color.red;

    private GameObject main;
    private GameObject head;
    private GameObject[] subs;

    private Vector3 mainDirection;

    private float maxRange;

    private TargetingType type;
    private float atkRange;

    private bool LowStamina;

    public void InitTargeting(TargetingType type, float atkRange, float param = 1, int targetCount = 1)
    {
        // Zero or negative counts fall back to a single target.
        if (targetCount <= 0)
            targetCount = 1;

        this.type = type;
        this.atkRange = atkRange;

        switch (type)
        {
            case TargetingType.line:
                SetTargetingLine(targetCount);
                break;
            case TargetingType.circle:
                SetTargetingCircle(param);
                break;
            case TargetingType.sweep:
                SetTargetingSweep(param);
                break;
            case TargetingType.bomb:
                SetTargetingBomb(param, targetCount);
                break;
        }
    }

    public void SetTargetingLine(int count) // optsional count params for multi shot
    {
        main = Instantiate(ResourceManager._current.GetTargetingPrefab("body"), targetingContainer);

        head = Instantiate(ResourceManager._current.GetTargetingPrefab("head"), main.transform);

        main.transform.localEulerAngles = new Vector3(0, 0, -180f);

        main.transform.localScale = new Vector3(4, 5, 5);
        head.transform.localScale = new Vector3(2.045f, 1.7f, 2f);
        head.transform.localPosition = new Vector3(0, -4.86f, 0);

        // Multi-shot hides the single arrow and adds count small arrows fanned by SpreadAngle:
        // count 3 reads 0, -30, 30 and turns them to -180, -210 and -150 degrees about Z.
        if (count > 1)
        {
            main.SetActive(false);
            head.SetActive(false);

            subs = new GameObject[count];

            float[] spreadAngle = SpreadAngle.spreadAngle[count - 2];

            for (int i = 0; i < count; i++)
            {
                subs[i] = Instantiate(ResourceManager._current.GetTargetingPrefab("small"), targetingContainer);

                subs[i].transform.localEulerAngles = (spreadAngle[i] - 180f) * Vector3.forward;

                subs[i].transform.localScale = new Vector3(4, 5, 5);
            }
        }
    }

    public void SetTargetingCircle(float radius = 1f)
    {
        main = Instantiate(ResourceManager._current.GetTargetingPrefab("circle"), targetingContainer);

        main.transform.localEulerAngles = new Vector3(0, 0, -180f);

        // Scale is 0.75 per unit of radius: radius 2 gives a scale of 1.5.
        main.transform.localScale = Vector3.one * 0.75f * radius;
    }

    public void SetTargetingSweep(float radius = -1f)
    {
        main = Instantiate(ResourceManager._current.GetTargetingPrefab("sweep"), targetingContainer);

        main.transform.localEulerAngles = new Vector3(0, 0, -90f);

        main.transform.localScale = Vector3.one * 4f;
    }

    public void SetTargetingBomb(float radius = 1f, int count = 1)
    {
        main = Instantiate(ResourceManager._current.GetTargetingPrefab("body"), targetingContainer);

        head = Instantiate(ResourceManager._current.GetTargetingPrefab("circleBomb"), main.transform);

        main.transform.localEulerAngles = new Vector3(0, 0, -180f);
        // The body sprite is hidden, so it acts only as a pivot, turned 180 degrees, for the
        // circle.
        main.GetComponent<SpriteRenderer>().enabled = false;

        main.transform.localScale = Vector3.one;

        head.transform.localScale = Vector3.one * radius;
        // Pushes the circle past the pivot by the body's height plus half the circle: radius 2
        // gives y = -(1 + 2 / 2) = -2.
        head.transform.localPosition = new Vector3(0, -(main.transform.localScale.y + head.transform.localScale.y / 2f), 0);

        // When count is above 1, main is left inactive; UpdateTargeting reads that to move the
        // subs instead of head.
        if (count > 1)
        {

            main.SetActive(false);
            head.SetActive(false);

            subs = new GameObject[count];

            float[] spreadAngle = SpreadAngle.spreadAngle[count - 2];

            for (int i = 0; i < count; i++)
            {
                subs[i] = Instantiate(ResourceManager._current.GetTargetingPrefab("body"), targetingContainer);

                Instantiate(ResourceManager._current.GetTargetingPrefab("circleBomb"), subs[i].transform);

                subs[i].transform.localEulerAngles = new Vector3(0, 0, (spreadAngle[i] - 180f));

                subs[i].transform.localScale = Vector3.one;

                subs[i].GetComponent<SpriteRenderer>().enabled = false;

                subs[i].transform.GetChild(0).transform.localScale = Vector3.one * radius;
                // Child 0 is the circle just instantiated; UpdateTargeting addresses it by that
                // index.
                subs[i].transform.GetChild(0).transform.localPosition = new Vector3(0, -(subs[i].transform.localScale.y + subs[i].transform.GetChild(0).transform.localScale.y / 2f), 0);
            }
        }
    }

    public void UpdateTargeting(Vector2 dir, Vector2 posisiPucuk, float mag = -1f)
    {
        dir = dir.normalized;

        // Atan2(x, y) measures from +Y toward +X, so dir (1, 0) gives 90 degrees and a Z rotation
        // of -90; bombs leave dragPoint as it is.
        if (type != TargetingType.bomb)
            dragPoint.transform.eulerAngles = new Vector3(90, 0, Mathf.Atan2(dir.x, dir.y) * Mathf.Rad2Deg * -1);

        // A negative mag updates only the direction.
        if (mag < 0)
            return;

        if (type == TargetingType.circle)
        {
            main.transform.localPosition = Vector3.zero;
        }

        if (type == TargetingType.bomb)
        {
            // Landing offset from the player robot in world XZ: dir (0, 1), mag 0.5 and atkRange
            // 10 put it 5 units ahead on Z.
            Vector2 tujuan = dir * (mag * atkRange);

            Vector2 posisiSaya = new Vector2(BattleController._current.myRobo.transform.position.x, BattleController._current.myRobo.transform.position.z);


            Vector2 targetPos = tujuan + posisiSaya;

            int index = Grid.GetGridIndex(targetPos);

            CollisionStat cs = Grid.LineTraceToTarget(posisiSaya, targetPos);

            // On a hit tujuan becomes the world hit point, so the collided branches below subtract
            // posisiSaya to turn it back into an offset; without a hit tujuan is already an offset
            // and posisiPucuk is added to it.
            if (cs.isCollide)
                tujuan = cs.newpos;

            if (main.activeSelf)
            {
                // Negating cancels main's 180-degree Z turn, which maps local (x, y) to (-x, -y).
                if (cs.isCollide)
                    head.transform.localPosition = (tujuan - posisiSaya) * -1f;
                else
                    head.transform.localPosition = (tujuan + posisiPucuk) * -1f;
            }
            else if (!main.activeSelf)
            {
                for (int i = 0; i < subs.Length; i++)
                {
                    if (cs.isCollide)
                        subs[i].transform.GetChild(0).transform.localPosition = (tujuan - posisiSaya) * -1f;
                    else
                        subs[i].transform.GetChild(0).transform.localPosition = (tujuan + posisiPucuk) * -1f;
                }
            }
        }
    }

    public Color targetingColor
    {
        set
        {
            // Skips all writes when main already shows this colour; otherwise it tints main, head,
            // each sub and every child of a sub, then caches the value for the getter.
            if (main.GetComponent<SpriteRenderer>().color != value)
            {
                if (main.GetComponent<SpriteRenderer>() != null)
                    main.GetComponent<SpriteRenderer>().color = value;

                if (head != null && head.GetComponent<SpriteRenderer>() != null)
                    head.GetComponent<SpriteRenderer>().color = value;

                if (subs != null)
                    for (int i = 0; i < subs.Length; i++)
                    {
                        if (subs[i].GetComponent<SpriteRenderer>() != null)
                            subs[i].GetComponent<SpriteRenderer>().color = value;

                        for (int c = 0; c < subs[i].transform.childCount; c++)
                        {
                            if (subs[i].transform.GetChild(c).GetComponent<SpriteRenderer>() != null)
                                subs[i].transform.GetChild(c).GetComponent<SpriteRenderer>().color = value;
                        }
                    }
                TargetingColor = value;
            }
        }
        get
        {
            return TargetingColor;
        }
    }

    public bool lowStamina
    {
        set
        {
            // True forces red; false only replaces red with white at 0.7 alpha, so any other tint
            // set meanwhile is kept.
            if (value)
            {
                if (targetingColor != Color.red)
                    targetingColor = Color.red;
            }
            else if (targetingColor == Color.red)
                targetingColor = Color.white * new Color(1, 1, 1, .7f);
            LowStamina = value;
        }
        get
        {
            return LowStamina;
        }
    }
}
