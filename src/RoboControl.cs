/*
 * Controls one robo in battle, for both the local player (isMaster) and remote players. InitRobo
 * builds the model, weapon, effects and three attack controllers, and for the master the targeting
 * previews; it also fills the stamina costs. FixedUpdate and LateUpdate do nothing until it sets
 * initDone. Remote robos walk by directions queued in movDirs and consumed in FixedUpdate. The
 * master sends attack, skill and dash requests through GameControl.client, and attacks execute
 * through SetAtt, ConfirmCharSkillSuccess and Dash. moveRange holds the ground position that
 * walking, dashing, move updates and respawns all write back into the transform.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class RoboControl : MonoBehaviour
{
    public RoboObjectControl roboObj;

    /// <summary>
    /// health is a fraction of the robo's max hp (see UpdateHealth), so zero or below means
    /// destroyed.
    /// </summary>
    public bool isDestroyed {
        get { return health <= 0; }
    }

    public Animator animator;

    /// <summary>
    /// movDir is written through the dir property; currDir is the direction remote robos are
    /// currently walking in.
    /// </summary>
    public Vector2 movDir, currDir;
    private Vector3 dirAtk; //store attack direction to prevent unwanted rotation when character moves after starting an attack

    //INIT
    public string id, code;
    public int currTrail;
    public string nama;
    public PetController pet;
    public Color color1, color2, color3;
    public int roboIdx, weaponIdx, petIdx, skinIdx, weaponSkinIdx, petSkinIdx;
    public int avatar, emoji;

    /// <summary>
    /// Walk speed factor; it is the speed-up threshold in spdMulActive and is replaced by queued
    /// values for remote robos.
    /// </summary>
    public float speedMultiplier = 1f;
    public float lastRespawn;

    /// <summary>
    /// While set, LateUpdate keeps the model turned to the attack direction.
    /// </summary>
    private bool isAtt = false;

    private bool isBlink;

    public bool initDone = false;
    public bool isMaster;

    //STATUS EFFECTS
    public bool isWalk, isFirst;
    public bool isBushHide;

    //INTERCEPT
    public bool isDash;

    public GameObject weaponPrefab;

    /// <summary>
    /// Fraction between 0 and 1 of the robo's hp, e.g. 300 of 600 hp gives 0.5.
    /// </summary>
    public float health;

    public MovementSystem moveSystem;

    //STAMINA
    public int maxStamina, stamina;
    /// <summary>
    /// Time stamina was last set; currStamina counts regeneration from here.
    /// </summary>
    public float lastStaminaUsed;
    /// <summary>
    /// Stamina cost per action. Attack indices 0 to 2 are cast to CharAction to look up their cost.
    /// </summary>
    public Dictionary<CharAction, int> staminaCost = new Dictionary<CharAction, int>();

    public float specialCooldown; //cooldown duration of the charSkill
    public float specialAttackGauge;

    public float lastSpecial = 0;
    public float lastShot = 0;
    /// <summary>
    /// End time of the blink shown by LateUpdate, set by IsInvul and extended by hits.
    /// </summary>
    private float hitExpiration = 0;
    private float lastBlink = 0;

    public float dashDistance = 20f;

    public float walkStart;
    public float curSpeed;
    private Vector3 previousPosition;
    private Vector2 lastDir;
    private int sendCount;
    private float calcDir;
    /// <summary>
    /// Ground position that movement restarts from each step and that dashes, move updates and
    /// respawns overwrite.
    /// </summary>
    public Vector3 moveRange;

    public int currStamina {
        get {
            // Regeneration is worked out on read, not stored. For example, stamina 40, 10 s since
            // last use and a regen time of 2 give 40 + 5 = 45, capped at maxStamina; the int cast
            // truncates, so 9.9 s gives 4. The setter clamps only the top and restarts the regen
            // clock, so subtracting from currStamina folds the regenerated points in.
            return Mathf.Min(stamina + (int)((Time.time - lastStaminaUsed) / GameControl.staminaRegenTime), maxStamina);
        }
        set {
            if (value > maxStamina) {
                stamina = maxStamina;
            } else {
                stamina = value;
            }
            lastStaminaUsed = Time.time;
        }
    }

    private BulletInfoControl pelor;
    private SpecialAttackControl specialCtrl;

    public GameObject[] targetingRenderer;
    public TargetingControl[] targetingScript;

    public GameObject indicator;
    private int indicatorIdx = -1;

    public Vector3 serverPosition;

    /// <summary>
    /// One counter per PowerUpType value, all starting at zero.
    /// </summary>
    public List<int> PUPickCount;
    public int teamIdx;

    public List<Debuff> debuffs;
    public List<Buff> buffs;

    private ParticleSystem.EmissionModule runEmit;

    public IAttackController[] attacks; //array to store all the attack controllers of this robo (e.g. normal attack, skill attack(s))

    public void InitRobo(int roboIdx, int roboSkinIdx, int weaponIdx, int weaponSkinIdx, int petIdx, int petSkinIdx, bool master = false, bool isInvul = true)
    {
        // Only the master robo owns a MovementSystem; it is created if missing and cleared on each
        // init.
        if (master)
        {
            if (moveSystem == null)
            {
                moveSystem = gameObject.AddComponent<MovementSystem>();
            }
            moveSystem.Clear();
        }

        PUPickCount = new List<int>();

        buffs = new List<Buff>();
        debuffs = new List<Debuff>();

        foreach (PowerUpType i in System.Enum.GetValues(typeof(PowerUpType))) //init powerup pick count
        {
            PUPickCount.Add(0);
        }

        // Destroy is deferred to the end of the frame, so old children still exist here. The new
        // model is therefore moved to sibling index 0 before GetChild(0) reads it.
        for (int t = transform.childCount-1; t >= 0; t--) { //destroy all existing children
            Destroy(transform.GetChild(t).gameObject);
        }

        // A fresh dash controller with default duration, used by Dash.
        dashControl = new DashController(this, false, -1);

        attackAvailable = true;

        moveRange = Vector3.zero;
        transform.position = Vector3.zero;
        transform.eulerAngles = Vector3.zero;
        isMaster = master;

        Robo rd = RoboList.roboData.robos[roboIdx];

        this.roboIdx = roboIdx;

        this.code = rd.code;
        this.skinIdx = roboSkinIdx;

        RoboSkin rds = rd.roboSkins[skinIdx];

        Debug.Log(roboIdx + " " + code);

        // Stamina starts full; assigning currStamina also resets the regeneration clock.
        maxStamina = stamina = rd.stamina;
        currStamina = stamina;

        this.petIdx = petIdx;
        this.petSkinIdx = petSkinIdx;

        currProj = 0;

        // Resource key is the robo code, plus "_" and the skin id unless the skin id is "0"; e.g.
        // code C with skin 3 gives "C_3".
        GameObject model = Instantiate(ResourceManager._current.roboSkin[code + (rds.id == "0" ? "" : "_" + rds.id)], transform);
        ResourceManager._current.InitRoboAnimator(model);

        buffFXContainer = ResourceManager._current.CreateBuffContainer(transform);

        model.transform.SetSiblingIndex(0);
        model.SetActive(true);
        animator = transform.GetChild(0).GetComponent<Animator>();
        roboObj = transform.GetChild(0).GetComponent<RoboObjectControl>();

        roboObj.enabled = true;

        roboObj.speed = RoboList.roboData.robos[roboIdx].speed;

        // Only entry 0 of pucukPos comes from robo data here; Shoot and SetTargetingLine index it
        // by currProj.
        roboObj.pucukPos[0] = new Vector3(rd.pucukx[0], 0, rd.pucukz[0]);

        // A skin accessory replaces any accessory already on the model.
        if (rds.acc != null)
        {
            if (roboObj.Acc != null)
            {
                roboObj.Acc.DestroyAcc();
            }
            AccessoryControl acc = Instantiate(ResourceManager._current.charAcc[rds.acc]).GetComponent<AccessoryControl>();
            acc.InitAcc(roboObj.transform);
        }

        this.weaponIdx = weaponIdx;
        this.weaponSkinIdx = weaponSkinIdx;

        Weapon w = WeaponList.weaponData.weapons[this.weaponIdx];
        WeaponSkin ws = w.weaponSkins[this.weaponSkinIdx];

        // Weapon preview key follows the same rule: the weapon id, plus "_" and the skin id unless
        // that is "0".
        weaponPrefab = Instantiate(ResourceManager._current.weaponPreviewPrefabs[w.id + (ws.id == "0" ? "" : "_" + ws.id)], transform);
        WeaponPositioning wp = weaponPrefab.GetComponent<WeaponPositioning>();

        weaponPrefab.transform.SetParent(roboObj.weaponSlot);

        wp.InitWeaponPos();

        // Animator controller is built from the weapon's animator together with the model and
        // weapon skill overrides.
        animator.runtimeAnimatorController = ResourceManager._current.GetAnim(w.animator, true, roboObj.animOverride, roboObj.characterSkill, wp.weaponSkill);

        if (wp.buffState != null)
        {
            roboObj.animOverride[wp.buffState.name] = wp.buffState.anim;
        }

        weaponPrefab.SetActive(true);

        // Fx Slash
        if (w.type == WeaponType.melee)
        {
            // Melee weapons get the default slash effect, except one weapon id that uses a
            // skin-specific effect name ending in "_S".
            string fxName = "DefaultSlash";
            if(w.id == "WM005") {
                fxName = w.id + (ws.id == "0" ? "" : "_" + ws.id) + "_S";
            }
            roboObj.slashFx = Instantiate(ResourceManager._current.slashFX[fxName], roboObj.slashFxContainer.transform);
        }
        // Fx With Animation Skill Char
        if (RoboList.roboData.robos[roboIdx].activeskill.fxName != null)
        {
            roboObj.charSkillFx = Instantiate(ResourceManager._current.skillFx[RoboList.roboData.robos[roboIdx].activeskill.fxName], roboObj.transform);
        }
        // Fx With Animation Skill Weapon
        if (w.activeskill.fxName != null)
        {
            roboObj.wpSkillFx = Instantiate(ResourceManager._current.skillFx[w.activeskill.fxName], roboObj.transform);
        }

        // Must run before the targeting loop below, which sizes its arrays from attacks.
        InitAttackControllers();

        roboObj.meshRenderer.material.SetColor("_Color1", color1);
        roboObj.meshRenderer.material.SetColor("_Color2", color2);

        roboObj.hairRenderer.material.SetColor("_Color1", color3);


        dir = new Vector2();


        pelor = BattleController._current.pnlBullet.GetComponent<BulletInfoControl>();

        speedMultiplier = GameControl.speedNormalMultiplier;
        lastShot = 0;

        if (isMaster)
        {
            // Integer division, so a maxStamina of 95 passes 9.
            pelor.SetBatesPelor(maxStamina / 10);
            pelor.fillMain.GetComponent<Image>().fillAmount = (float) currStamina / maxStamina;

            foreach (GameObject o in BattleController._current.pnlBullet.GetComponent<BulletInfoControl>().pelor2)
            {
                o.transform.GetChild(0).gameObject.SetActive(true);
            }

            // One targeting preview per attack slot, instantiated under this robo and hidden until
            // SetTargetingLine shows it.
            targetingRenderer = new GameObject[attacks.Length];
            targetingScript = new TargetingControl[attacks.Length];

            for (int i = 0; i < attacks.Length; i++)
            {
                Debug.Log("ini attak ke "+i);
                IAttackController a = attacks[i];
                if (targetingScript[i] == null)
                {
                    if (targetingRenderer[i] == null)
                    {
                        targetingRenderer[i] = Instantiate(ResourceManager._current.targetingPrefab, transform);
                    }
                    targetingRenderer[i].SetActive(false);
                    // The TargetingControl sits on the first child of the targeting prefab.
                    targetingScript[i] = targetingRenderer[i].transform.GetChild(0).GetComponent<TargetingControl>();
                }

                if (isMaster)
                {
                    Debug.Log("wepon type " + w.type);
                }
                if (targetingScript[i].gameObject.activeSelf)
                {
                    targetingRenderer[i].SetActive(false);
                }
                // Slot 0 preview: ranged weapons get a bomb area or a line whose count is
                // atkAmount for spread weapons; melee gets a sweep or a circle depending on
                // useDir.
                if (a is RangedAttackController)
                {
                    if (w.type == WeaponType.bomb)
                    {
                        targetingScript[i].InitTargeting(TargetingType.bomb, w.distance, w.radius, w.atkAmount);
                    }
                    else
                    {
                        targetingScript[i].InitTargeting(TargetingType.line, w.distance, 1, w.subtype == SkillSubType.spread ? w.atkAmount : 1);
                    }
                }
                else if (a is MeleeAttackControl)
                {
                    if (isMaster)
                    {
                        Debug.Log("mele");
                    }
                    if (((MeleeAttackControl)a).useDir)
                    {
                        targetingScript[i].InitTargeting(TargetingType.sweep, w.distance, w.radius, 1);
                    }
                    else
                    {
                        targetingScript[i].InitTargeting(TargetingType.circle, w.distance, 1, 1);
                    }
                }
                else if (a is SpecialAttackControl)
                {
                    if (isMaster)
                    {
                        Debug.Log("skill " + i);
                    }
                    // Slot 2 is configured from the weapon's active skill by weapon type; weapon
                    // types not listed in the switch leave this preview uninitialised.
                    if (i == 2)
                    {
                        switch (w.type)
                        {
                            case WeaponType.bomb:
                                if (w.activeskill.type == SkillType.area)
                                {
                                    targetingScript[i].InitTargeting(TargetingType.circle, w.activeskill.distance, w.activeskill.radius, w.activeskill.atkAmount);
                                }
                                else
                                {
                                    targetingScript[i].InitTargeting(TargetingType.bomb, w.activeskill.distance, w.activeskill.radius, w.activeskill.atkAmount);
                                }
                                break;
                            case WeaponType.special:
                                targetingScript[i].InitTargeting(TargetingType.line, w.activeskill.distance, 1, 1);
                                break;
                            case WeaponType.melee:
                                if (w.activeskill.type == SkillType.dashattack || w.activeskill.type == SkillType.range) {
                                    targetingScript[i].InitTargeting(TargetingType.line, w.activeskill.distance, 1, 1);
                                } else if (w.activeskill.type == SkillType.jumpattack) {
                                    targetingScript[i].InitTargeting(TargetingType.bomb, w.activeskill.distance, w.activeskill.radius, 1);
                                } else {
                                    // The int cast truncates the radius, e.g. 2.5 becomes 2.
                                    targetingScript[i].InitTargeting(TargetingType.circle, w.activeskill.distance, (int) w.activeskill.radius, 1);
                                }
                                break;
                            case WeaponType.shuriken:
                                targetingScript[i].InitTargeting(TargetingType.line, w.activeskill.distance, 1, w.activeskill.atkAmount);
                                break;
                        }
                    }
                    else
                    {
                        // Slot 1 is configured from the robo's own active skill.
                        if (rd.activeskill.type == SkillType.dashattack || rd.activeskill.type == SkillType.range)
                        {
                            targetingScript[i].InitTargeting(TargetingType.line, rd.activeskill.distance, 1, rd.activeskill.atkAmount);
                        }
                        else if (rd.activeskill.type == SkillType.jumpattack)
                        {
                            targetingScript[i].InitTargeting(TargetingType.bomb, rd.activeskill.distance, rd.activeskill.radius, 1);
                        }
                        else
                        {
                            targetingScript[i].InitTargeting(TargetingType.circle, rd.activeskill.distance, (int) rd.activeskill.radius, 1);
                        }
                    }
                    
                }
                else
                {
                    targetingScript[i].InitTargeting(TargetingType.line, w.distance, 1, 1);
                }
            }
        }

        // New or reset robos start with the 3 s blink window from IsInvul.
        if(isInvul) {
            IsInvul();
        }

        // Cached emission module; setting rateOverTime on it later changes the step effect's
        // particle system.
        runEmit = roboObj.stepEffect.emission;

        initDone = true;

        // The weapon's costs are set on every init, so a re-init with another weapon takes its
        // costs; the fixed ones are only added when missing.
        staminaCost[CharAction.attack] = WeaponList.weaponData.weapons[weaponIdx].cost;
        // The fixed dash and char-skill costs are only added when missing, so a re-init leaves
        // them as they are.
        if (!staminaCost.ContainsKey(CharAction.dash))
            staminaCost.Add(CharAction.dash, 30);
        if (!staminaCost.ContainsKey(CharAction.skillChar))
            staminaCost.Add(CharAction.skillChar, 0);
        staminaCost[CharAction.skillWeapon] = WeaponList.weaponData.weapons[weaponIdx].activeskill.staminacost;
    }

    /// <summary>
    /// Initializes the attack control classes.
    /// </summary>
    public void InitAttackControllers() {
        // Slot order must match the attack index sent with attacks, because Attack indexes this
        // array with it.
        attacks = new IAttackController[3]; //there is 1 normal attack and 2 skills (char skills and weapon skills)
        
        if (WeaponList.weaponData.weapons[weaponIdx].type == WeaponType.melee) {
            attacks[0] = new MeleeAttackControl(this); //attack
        } else {
            attacks[0] = new RangedAttackController(this); //attack
        }
        attacks[1] = GetSpecialAttackControl(RoboList.GetRobo(code).activeskill, 1); //skill char
        attacks[2] = GetSpecialAttackControl(WeaponList.weaponData.weapons[weaponIdx].activeskill, 2); //skill weapon
    }

    /// <summary>
    /// Get SpecialAttackControl class based on the skill type.
    /// </summary>
    private SpecialAttackControl GetSpecialAttackControl(RoboSkill skill, int index) {
        // Every special slot gets the same constant name and false flag; only the skill type and
        // slot index differ.
        return new SpecialAttackControl(this, "name", skill.type, false, index);
    }

    /// <summary>
    /// True only above the normal multiplier, so slows do not count as a speed-up.
    /// </summary>
    public bool spdMulActive => speedMultiplier > GameControl.speedNormalMultiplier;

    public void IsInvul() {
        // Blink window of 3 s from now; UpdateHealth only ever extends it.
        hitExpiration = Time.time + 3;
    }

    private int moveCount = 0;
    int stopCounter;
    int hideCounter;
    private void FixedUpdate()
    {
        if (initDone && !isDestroyed && BattleController.matchStart)
        {
            // Remote robos take one queued direction every PACKET_SEND_INTERVAL ticks and walk
            // with it on every tick. For example, an interval of 3 lets each queued direction
            // drive three ticks.
            if (isMaster == false)
            {
                moveCount++;
                if (moveCount >= MovementSystem.PACKET_SEND_INTERVAL)
                {
                    moveCount = 0;
                    CheckMovDir();
                }

                RoboMovement(currDir);
            }
            else
            {
                // If the master stays at the same position for over 1 s while dashing, isDash is
                // cleared so StartDash no longer refuses new dashes.
                if (isDash)
                {
                    if (transform.position == dashStuckPos)
                    {
                        dashStuckDur += Time.fixedDeltaTime;
                        if (dashStuckDur > 1)
                        {
                            isDash = false;
                            dashStuckDur = 0; //reset 
                            dashStuckPos = Vector3.zero;
                        }
                    }
                    else
                    {
                        dashStuckDur = 0; //reset 
                        dashStuckPos = transform.position;
                    }
                }
            }

            // hideCounter counts bush entries only while hidden, so it restarts from 0 as soon as
            // the robo is out of a bush.
            if (!isBushHide)
            {
                hideCounter = 0;
            }
        }
    }

    private void LateUpdate()
    {
        if (initDone && !isDestroyed)
        {
            //keep the character turned towards the attack direction while attacking
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Attack") ||
                animator.GetNextAnimatorStateInfo(0).IsName("Attack") ||
                (isAtt && roboObj.waist != null)
                ) {
                // attackSetDir adds the waist's extra turn; isAtt is cleared once the current
                // state is no longer Attack, ending the hold after the transition.
                SetRotationEuler(dirAtk + (attackSetDir ? roboObj.waistExtraTurn : Vector3.zero));
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Attack")) {
                    isAtt = false;
                }
            }

            // Alternates between a grey add-color and black every 0.2 s while hitExpiration is in
            // the future, e.g. about 15 toggles over IsInvul's 3 s.
            if (Time.time < hitExpiration && Time.time - lastBlink > .2f)
            {
                lastBlink = Time.time;
                if (!isBlink)
                {
                    isBlink = true;
                    roboObj.meshRenderer.material.SetColor("_ColorAdd", new Color(.5f, .5f, .5f, 1));
                    roboObj.hairRenderer.material.SetColor("_ColorAdd", new Color(.5f, .5f, .5f, 1));
                }
                else
                {
                    isBlink = false;
                    roboObj.meshRenderer.material.SetColor("_ColorAdd", Color.black);
                    roboObj.hairRenderer.material.SetColor("_ColorAdd", Color.black);
                }
            }
            // Restores the normal colour if the window ended in the lit phase.
            if (Time.time > hitExpiration && isBlink)
            {
                isBlink = false;
                roboObj.meshRenderer.material.SetColor("_ColorAdd", Color.black);
                roboObj.hairRenderer.material.SetColor("_ColorAdd", Color.black);
            }
        }
    }

    public List<MovementStat> movDirs = new List<MovementStat>();

    public void CheckMovDir()
    {
        // The queue is first in, first out and carries a speed multiplier with each direction. It
        // is not read during a dash, and an empty queue stops the robo.
        if (!isDash)
        {
            if (movDirs.Count > 0)
            {
                currDir = movDirs[0].dir;
                speedMultiplier = movDirs[0].spdMul;
                movDirs.RemoveAt(0);
            }
            else
            {
                currDir = Vector2.zero;
            }
        }
    }

    public void ChangeDir(Vector2 dir)
    {
        // Goes through the dir property, which ignores unchanged values.
        this.dir = dir;
    }

    public bool isStunned
    {
        get
        {
            // Stunned while any debuff in the list has the stun type.
            for (int i = 0; i < debuffs.Count; i++)
            {
                if (debuffs[i].type == DebuffType.stun) {
                    return true;
                }
            }
            return false;
        }
    }

    public void RoboMovement(Vector2 movDir)
    {
        if (movDir.sqrMagnitude != 0)
        {
            isWalk = true;

            // Each step restarts from moveRange, so the transform matches the last computed ground
            // position.
            transform.position = moveRange;

            // Step length and rounding. For example, speed 10, fixedDeltaTime 0.02, multiplier 1
            // and movementSpd 1 give 0.2 per tick; movDir (0.6, 0.8) then adds 0.12 to x and 0.16
            // to z, each rounded to three decimals.
            float moveRate = roboObj.speed * Time.fixedDeltaTime * speedMultiplier * GameControl.movementSpd;
            float newX = (float) System.Math.Round(transform.position.x + movDir.x * moveRate, 3);
            float newZ = (float) System.Math.Round(transform.position.z + movDir.y * moveRate, 3);
            // Walk animation speed is the power-up multiplier while spdMulActive, otherwise the
            // normal multiplier.
            animator.SetFloat("isWalk", spdMulActive ? GameControl.speedPUMultiplier : GameControl.speedNormalMultiplier);

            if (roboObj.Acc != null)
            {
                roboObj.Acc.AccWalkAnim(spdMulActive ? GameControl.speedPUMultiplier : GameControl.speedNormalMultiplier);
            }

            roboObj.waist.transform.localEulerAngles = Vector3.zero;

            runEmit.rateOverTime = 10;

            // Atan2(x, y) measures yaw from +Z, so (1,0) gives 90 and (0,1) gives 0.
            SetRotationEuler(new Vector3(0, (float) System.Math.Round(Mathf.Rad2Deg * Mathf.Atan2(movDir.x, movDir.y), 3), 0));

            // Clamps to the arena borders, e.g. x 55 with maxBorderX 50 becomes 50.
            newX = Mathf.Max(Mathf.Min(newX, GameControl.maxBorderX), -GameControl.maxBorderX);
            newZ = Mathf.Max(Mathf.Min(newZ, GameControl.maxBorderZ), -GameControl.maxBorderZ);

            int gridIdx = Grid.GetGridIndex(new Vector2(newX, newZ) + (movDir * RoboList.GetRobo(code).collider));
            // Each neighbouring wall cell pushes the position out in turn, and each check uses the
            // position already corrected by the previous one.
            int[] surroundingGrids = Grid.GetSurroundingGrids(new Vector2(newX, newZ));
            for (int i = 0; i < surroundingGrids.Length; i++)
            {
                if (WallAndBush.IsWall(surroundingGrids[i]))
                {
                    collide = TembokUtil.CheckCollision(new Vector2(newX, newZ), RoboList.GetRobo(code).collider, surroundingGrids[i]);
                    if (collide.isCollide)
                    {
                        newX = collide.newpos.x;
                        newZ = collide.newpos.y;
                    }
                }
            }

            moveRange = new Vector3(newX, 0, newZ);
            transform.position = moveRange;

            int gridIndex = Grid.GetGridIndex(new Vector2(newX, newZ));
            int bushId = WallAndBush.GetBushIdAtGrid(gridIndex);
            // Bush enter and exit fire only on a change of bush id (the grid holds the id, and a
            // bush may span several cells), not on every tick spent inside.
            if (bushId != -1)
            {
                if (lastBushId != bushId)
                {
                    // lastBushId is set before BushCollision on entry and cleared only after it on
                    // exit, because BushCollision returns at once when lastBushId is -1.
                    lastBushId = bushId;
                    BushCollision(bushId, true);
                }
            }
            else
            {
                if (lastBushId != -1)
                {
                    BushCollision(lastBushId, false);
                    lastBushId = -1;
                }
            }
        }
        else if (movDir.sqrMagnitude == 0)
        {
            // Remote robos need five zero-direction ticks in a row before stopping, so a short gap
            // in queued directions does not stop the walk animation.
            if (!isMaster && stopCounter < 5)
            {
                stopCounter++;
                return;
            }
            // Only the first stopped tick resets the animation and effects.
            if (!isWalk)
                return;

            stopCounter = 0;
            isWalk = false;
            moveCount = 0;

            animator.SetFloat("isWalk", 0);

            if (roboObj.Acc != null)
            {
                roboObj.Acc.AccWalkAnim(0);
            }

            //robot berhenti. partikel hilang
            runEmit.rateOverTime = 0;
        }
    }

    /// <summary>
    /// Same border clamp and wall push-out as RoboMovement, but only reported. For example, x 55
    /// with maxBorderX 50 returns x 50 with isCollide true; the robo is not moved.
    /// </summary>
    public CollisionStat CheckCollisionWithWalls(Vector3 targetPos)
    {
        float posX = targetPos.x;
        float posZ = targetPos.z;
        bool isCollide = false;
        if (posX > GameControl.maxBorderX)
        {
            isCollide = true;
            posX = GameControl.maxBorderX;
        }
        if (posX < -GameControl.maxBorderX)
        {
            isCollide = true;
            posX = -GameControl.maxBorderX;
        }
        if (posZ > GameControl.maxBorderZ)
        {
            isCollide = true;
            posZ = GameControl.maxBorderZ;
        }
        if (posZ < -GameControl.maxBorderZ)
        {
            isCollide = true;
            posZ = -GameControl.maxBorderZ;
        }

        int gridIdx = Grid.GetGridIndex(new Vector2(posX, posZ) + (movDir * RoboList.GetRobo(code).collider));
        int[] surroundingGrids = Grid.GetSurroundingGrids(new Vector2(posX, posZ));
        for (int i = 0; i < surroundingGrids.Length; i++)
        {
            if (WallAndBush.IsWall(surroundingGrids[i]))
            {
                collide = TembokUtil.CheckCollision(new Vector2(posX, posZ), RoboList.GetRobo(code).collider, surroundingGrids[i]);
                if (collide.isCollide)
                {
                    isCollide = collide.isCollide;
                    posX = collide.newpos.x;
                    posZ = collide.newpos.y;
                }
            }
        }
        return new CollisionStat()
        {
            isCollide = isCollide,
            newpos = new Vector2(posX, posZ)
        };
    }

    /// <summary>
    /// Shared scratch result for the wall checks in RoboMovement and CheckCollisionWithWalls.
    /// </summary>
    CollisionStat collide;

    public Vector2 dir
    {
        get { return movDir; }
        set
        {
            if (movDir == value)
                return;

            movDir = value;
        }
    }

    #region ATTACKS

    /// <summary>
    /// Stores the attack info data to confirm later (when attack finish waiting on server's side).
    /// </summary>
    private AttackInputData attackInfo;
    private AttackInputData attackInfoReceived; //same but for the server's side

    private float waistY;
    private float movementAngle;

    float attStart;

    bool attackSetDir;

    public void ConfirmSetAtt(bool isAttack, Vector2 dir, float mag = -1, bool setDir = true, int index = 0)
    {
        if (isStunned || health <= 0)
            return;

        // The request is stored even when a later check rejects it.
        attackInfo = new AttackInputData(isAttack, dir, mag, setDir, index);

        if (!BattleController.matchStart)
            return;

        // Attacks are limited to one per 0.5 s from attStart. While attackAvailable is false, a
        // call after 0.5 s only sets it back to true and returns. For example, with an attack at t
        // 10, a call at 10.3 is refused, one at 10.6 re-enables, and one at 10.7 proceeds.
        if (!attackAvailable)
        {
            if (Time.time - attStart >= .5f)
                attackAvailable = true;
            return;
        }
        else if (Time.time - attStart < .5f)
        {
            return;
        }

        // Slot 1 (the char skill) also needs its action button's cooldown to be finished.
        if (index == 1 && BattleController._current.battleUI.actionButtons[index].cooldown.isCd)
        {
            //show skill charge not enough message
            BattleController._current.pnlReloadText.transform.GetChild(0).GetComponent<Text>().text = "Skill Charge is not enough";
            BattleController._current.pnlReloadText.transform.GetChild(0).gameObject.SetActive(true);
            return;
        }
        // For example, currStamina 20 against a cost of 30 is refused, and the bar shows 30 /
        // maxStamina as the amount required.
        if (currStamina - staminaCost[(CharAction)index] < 0)
        {
            //show Chakra not enough message
            BattleController._current.pnlReloadText.transform.GetChild(0).GetComponent<Text>().text = "Out of Chakra";
            BattleController._current.pnlReloadText.transform.GetChild(0).gameObject.SetActive(true);
            pelor.ShowRequired((float) staminaCost[(CharAction)index] / maxStamina);
            return;
        }

        // No new attack while the Attack state is playing.
        if (animator != null)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
            {
                return;
            }
        }

        // The 0.5 s window starts here for master and remote robos alike.
        attStart = Time.time;

        if (isMaster)
        {
            // Without setDir, the direction comes from the model's yaw, e.g. yaw 90 gives (1, 0).
            if (!setDir)
            {
                attackInfo.dir = new Vector2(Mathf.Sin(Mathf.Deg2Rad * roboObj.transform.eulerAngles.y), Mathf.Cos(Mathf.Deg2Rad * roboObj.transform.eulerAngles.y));
            }
            SendAttack(attackInfo);
        }

        // The char skill's cooldown restarts as soon as it is requested.
        if (index == 1)
        {
            BattleController._current.battleUI.actionButtons[index].cooldown.ResetCooldown();
        }
    }

    public void SendAttack(AttackInputData info) {
        if (info.isAttack && !isStunned && health > 0) {
            if (!info.setDir) {
                info.dir = new Vector2(Mathf.Sin(Mathf.Deg2Rad * roboObj.transform.eulerAngles.y), Mathf.Cos(Mathf.Deg2Rad * roboObj.transform.eulerAngles.y));
            }
            // The angle is converted from the direction by MovementSystem.DirToRot.
            float attackAngle = MovementSystem.DirToRot(info.dir);

            // Wire format is "angle,setDir(1/0),mag,index", the numbers written alike on every device.
            GameControl.client.Send("roboDirAtk", attackAngle.ToString(CultureInfo.InvariantCulture) + "," + (info.setDir ? 1 : 0) + "," + info.mag.ToString(CultureInfo.InvariantCulture) + "," + info.index);
        }
    }

    public void DoCharskill(Vector2 dir, float mag = -1, bool setDir = true)
    {
        // Only the master sends; the message carries angle, setDir and magnitude but no slot
        // index.
        if (isMaster && !isStunned && health > 0)
        {
            if (!setDir)
            {
                dir = new Vector2(Mathf.Sin(Mathf.Deg2Rad * roboObj.transform.eulerAngles.y), Mathf.Cos(Mathf.Deg2Rad * roboObj.transform.eulerAngles.y));
            }
            float attackAngle = MovementSystem.DirToRot(dir);
            GameControl.client.Send("robocharskill", attackAngle.ToString(CultureInfo.InvariantCulture) + "," + (setDir ? 1 : 0) + "," + mag.ToString(CultureInfo.InvariantCulture));
        }
    }

    public bool isSkill = false;

    /// <summary>
    /// To be executed when the server proccessed (and approve) the attack.
    /// </summary>
    public void ConfirmCharSkillSuccess(bool isAttack, Vector2 dir, Vector2 pos, bool setDir = true)
    {
        // Unlike SetAtt, this starts no coroutines, so attackAvailable stays false until
        // ConfirmSetAtt's 0.5 s check restores it, and isSkill stays set.
        isSkill = true;
        if (isMaster)
        {
            Debug.Log("RES");
        }
        attackSetDir = setDir;
        attackStartPos = pos;
        attackAvailable = false;
        isAtt = isAttack;
        animator.SetTrigger("charSkill");

        if (isAttack)
        {
            // Keeps the model's current rotation and replaces the yaw only when setDir is set.
            dirAtk = roboObj.transform.eulerAngles;
            if (setDir)
            {
                dirAtk.y = (float) System.Math.Round(Mathf.Rad2Deg * Mathf.Atan2(dir.x, dir.y), 3);
            }
        }
    }

    public void ApplyBuff(int type, float duration)
    {
        Buff b = new Buff(type, duration);
        buffs.Add(b);
        // Buff type 8 switches to the buff animation state, zeroes the weight of animator layer 1
        // and turns the weapon skill FX on; any other type resets all three.
        if (type == 8)
        {
            animator.SetBool("isBuff", true);
            animator.SetLayerWeight(1, 0);
            roboObj.ToggleWeaponSkillFX(1);
        }
        else
        {
            animator.SetBool("isBuff", false);
            animator.SetLayerWeight(1, 1);
            roboObj.ToggleWeaponSkillFX(0);
        }

        // The buff's enum name is the key into ResourceManager's buff effect list.
        SetBuffEffect(b.type.ToString(), true);
    }

    public void RemoveBuff(Buff buff)
    {
        Debug.Log("REMOVE BUFF IN PROGRESS");
        if (buffs.Contains(buff))
        {
            buffs.Remove(buff);
        }
        // The buff animation state is reset whichever buff is removed.
        animator.SetBool("isBuff", false);
        animator.SetLayerWeight(1, 1);
        roboObj.ToggleWeaponSkillFX(0);

        SetBuffEffect(buff.type.ToString(), false);
    }

    public void RemoveAllBuffs()
    {
        // Goes backwards because RemoveBuff removes from the list being walked.
        for (int i = buffs.Count - 1; i >= 0; i--)
        {
            RemoveBuff(buffs[i]);
        }
    }

    public IEnumerator ApplyDebuff(int type, float duration, float value)
    {
        // Debuffs are ignored once the robo has no health or outside a match.
        if (health > 0 && BattleController.matchStart)
        {
            Debuff debuff = new Debuff(type, duration);
            debuffs.Add(debuff);
            BattleController._current.playerHP[id].DebuffUI((DebuffType)type);

            // Debuff type 2 sets the walk multiplier to value; RemoveDebuff resets the multiplier
            // only for DebuffType.slow.
            if (type == 2)
            {
                speedMultiplier = value;
            }
            else if (type == 1 && isMaster)
            { //stun
                // The zero vector takes RoboMovement's stop path, and the master skips the
                // five-tick wait.
                RoboMovement(Vector3.zero);
            }

            SetBuffEffect(debuff.type.ToString(), true);

            // Duration is in milliseconds, e.g. 1500 waits 1.5 s.
            yield return new WaitForSeconds(duration / 1000);
            RemoveDebuff(debuff);
        }
    }

    public void RemoveDebuff(Debuff debuff)
    {
        Debug.Log("remove debuf " + debuff.type);
        SetBuffEffect(debuff.type.ToString(), false);
        // The Contains check lets this run after RemoveAllDebuffs has already removed the debuff,
        // but the effect and status display are still reset.
        if (debuffs.Contains(debuff))
        {
            debuffs.Remove(debuff);
        }

        if (debuff.type == DebuffType.slow)
        {
            speedMultiplier = GameControl.speedNormalMultiplier;
        }
        // The status display is hidden even if other debuffs remain.
        BattleController._current.playerHP[id].HideStatusDisplay();
    }

    public void RemoveAllDebuffs()
    {
        for (int i = debuffs.Count - 1; i >= 0; i--)
        {
            RemoveDebuff(debuffs[i]);
        }
        BattleController._current.playerHP[id].HideStatusDisplay();
    }

    public void AddCharSkillCharge(float val) {
        if (isMaster) {
            // Only the master changes its char-skill button (slot 1) cooldown.
            BattleController._current.battleUI.actionButtons[1].cooldown.ModifyCooldown(val);
        }
    }

    /// <summary>
    /// Its children are indexed by ResourceManager.GetBuffEffectIndex.
    /// </summary>
    public GameObject buffFXContainer;

    /// <summary>
    /// Reset all the active buff effects (active particle system)
    /// </summary>
    public void ResetBuffFx()
    {
        foreach(Transform o in buffFXContainer.transform)
        {
            o.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Will instanciate a buff effect visual around the robot.
    /// </summary>
    /// <param name="name">The name of the buff to instanciate. Must be listed under ResourceManager Buffs list.</param>
    /// <param name="isActive">To activate or deactivate the buff?</param>
    public void SetBuffEffect(string name, bool isActive)
    {
        int index = ResourceManager._current.GetBuffEffectIndex(name);

        if (isActive)
            buffFXContainer.transform.GetChild(index).gameObject.SetActive(true);
        else
        {
            // Turning an effect off stops its particles through ParticleControl rather than
            // deactivating the object.
            buffFXContainer.transform.GetChild(index).GetComponent<ParticleControl>().StopParticle();
        }
        
    }
    #endregion

    /// <summary>
    /// Position and time used by FixedUpdate to notice a dash that has stopped moving.
    /// </summary>
    private Vector3 dashStuckPos = Vector3.zero;
    private float dashStuckDur = 0;

    public bool destReach = true; //intercept dest

    #region ATTACK

    /// <summary>
    /// Boolean to tell if the client is available to send another attack to server (to avoid attack spam).
    /// </summary>
    public bool attackAvailable = true;

    public void SetAtkLimit()
    {
    }

    IEnumerator StartAttack()
    {
        // The attack runs 20 ms after SetAtt, so the animator trigger and the executed attack
        // share the stored attackInfoReceived.
        yield return new WaitForSeconds(0.020f);
        Attack();
    }

    IEnumerator AttackDone()
    {
        // After 0.36 s another attack may be sent, subject to ConfirmSetAtt's own 0.5 s window,
        // and the skill flag is cleared.
        yield return new WaitForSeconds(0.360f);
        attackAvailable = true;
        if (isSkill)
        {
            isSkill = false;
        }
    }

    public void SetAtt(bool isAttack, Vector2 dir, Vector2 pos, bool setDir = true, int attackIndex = 0, float magnitude = -1)
    {
        if (isStunned || health <= 0)
            return;
        attackSetDir = setDir;
        attackStartPos = pos;
        attackAvailable = false;
        isAtt = isAttack;
        // The received data always has setDir true; the direction was already resolved when it was
        // sent.
        attackInfoReceived = new AttackInputData(isAttack, dir, magnitude, true, attackIndex);
        // Any slot above 0 is a skill; isSkill changes projectile scale in Shoot and skips the
        // dash effect in DashController.
        if (attackIndex > 0) {
            isSkill = true;
        }
        animator.SetInteger("attackIndex", attackIndex);
        animator.SetTrigger("isAttack");
        


        if (isAttack)
        {
            dirAtk = roboObj.transform.eulerAngles;
            if (setDir)
            {
                dirAtk.y = (float) System.Math.Round(Mathf.Rad2Deg * Mathf.Atan2(dir.x, dir.y), 3);
            }
        }

        // Both coroutines run independently: the attack fires at 20 ms and the lock lifts at 360
        // ms.
        StartCoroutine(StartAttack());
        StartCoroutine(AttackDone());
    }

    private int currProj, currBullet;

    public void AttackUpgrade(int proj, int bullet)
    {
        // currProj selects both the active weapon object and the pucukPos entry used by Shoot.
        currProj = proj;
        currBullet = bullet;
        for (int i = 0; i < roboObj.weapon.Length; i++)
        {
            roboObj.weapon[i].SetActive(false);
        }
        roboObj.weapon[currProj].SetActive(true);
    }

    public void Shoot()
    {
        string charskill = string.Empty;
        Vector2 shootStart = Vector2.zero;
        // The muzzle offset pucukPos[currProj] is rotated in the XZ plane by 270 minus the yaw,
        // e.g. yaw 0 gives 270 and yaw 90 gives 180.
        float angle = (dirAtk.y - 270) * -1;
        // For the char-skill slot, currProj becomes 2 and a projectile name is chosen by robo
        // code; other codes keep an empty name.
        if (attackInfoReceived.index == 1) //charskill
        {
            currProj = 2;
            switch (code)
            {
                case "R001":
                    charskill = "RasenShuriken";
                    break;
                case "R004":
                    charskill = "LightningProjectile";
                    break;
                case "R005":
                    charskill = "DarkFire";
                    break;
                case "R008":
                    charskill = "WS001";
                    break;
                default:
                    break;
            }
        }
        else
        {
            currProj = 0;
        }
        // The master works out the start from its own position; remote robos use the position
        // received in SetAtt.
        if (isMaster)
        {
            shootStart = new Vector2((float) System.Math.Round(transform.position.x + (roboObj.pucukPos[currProj].x * Mathf.Cos(angle * Mathf.Deg2Rad) - roboObj.pucukPos[currProj].z * Mathf.Sin(angle * Mathf.Deg2Rad)), 5),
                 (float) System.Math.Round(transform.position.z + (roboObj.pucukPos[currProj].x * Mathf.Sin(angle * Mathf.Deg2Rad) + roboObj.pucukPos[currProj].z * Mathf.Cos(angle * Mathf.Deg2Rad)), 5));
        }
        else
        {
            shootStart = attackStartPos;
        }
        Debug.Log("index attack "+attackInfoReceived.index);
        // Distance, lifetime and magnitude all come from the attack slot of the received attack.
        var b = ResourceManager._current.GetProjectileShoot(this, shootStart, GetAtkDistance(attackInfoReceived.index), GetProjectileLife(attackInfoReceived.index), dirAtk.y, charskill, attackInfoReceived.mag);
        // Projectiles are scaled to the skill size while isSkill is set, otherwise to the normal
        // size.
        if (isSkill)
        {
            b.transform.localScale = Vector3.one * b.skillSize;
        }
        else
        {
            b.transform.localScale = Vector3.one * b.normalSize;
        }
    }

    #region attack utility functions

    /// <summary>
    /// Gets the attack distance (of specific attack index).
    /// </summary>
    public float GetAtkDistance(int idx) {
        switch (idx)
        {
            case 0:
                return WeaponList.weaponData.weapons[weaponIdx].distance;
            case 1:
                return RoboList.roboData.robos[roboIdx].activeskill.distance;
            case 2:
                return WeaponList.weaponData.weapons[weaponIdx].activeskill.distance;
        }
        // Any other slot index gives 0.
        return 0;
    }

    /// <summary>
    /// Gets the projectile life / duration (of specific attack index).
    /// </summary>
    public float GetProjectileLife(int idx) {
        switch (idx)
        {
            case 0:
                return WeaponList.weaponData.weapons[weaponIdx].duration;
            case 1:
                return RoboList.roboData.robos[roboIdx].activeskill.duration;
            case 2:
                return WeaponList.weaponData.weapons[weaponIdx].activeskill.duration;
        }
        // Any other slot index gives 0; DashAttackController treats these values as milliseconds.
        return 0;
    }

    #endregion

    public void MultiShoot(Vector2 startPos, Vector3 dir, float magnitude = -1)
    {
        // Yaw from a 3D direction using x and z, e.g. (1,0,0) gives 90.
        float dirAtk = (float) System.Math.Round(Mathf.Rad2Deg * Mathf.Atan2(dir.x, dir.z), 3);
        string charskill = string.Empty;
        // For the char-skill slot the projectile name is fixed, whatever the robo code.
        if (attackInfoReceived.index == 1) //skill char
        {
            currProj = 2;
            charskill = "WS001";
        }
        ResourceManager._current.GetProjectileShoot(this, startPos, GetAtkDistance(attackInfoReceived.index), GetProjectileLife(attackInfoReceived.index), dirAtk, charskill, magnitude);
    }

    /// <summary>
    /// Executes the received attack with its attack controller.
    /// </summary>
    public void Attack()
    {
        // attackInfoReceived is set by SetAtt, so this runs the controller of the slot the server
        // sent.
        attacks[attackInfoReceived.index].Attack(attackInfoReceived);
    }

    public int GetCurrProj()
    {
        return currProj;
    }

    public void SetTargetingLine(Vector2 dir, int index = 0, float mag = -1)
    {
        targetingDir = dir;
        bodySize = new Vector3(4, 5, 5);
        headSize = new Vector3(2.045f, 1.7f, 2);
        float dirAtk = (float) System.Math.Round(Mathf.Rad2Deg * Mathf.Atan2(dir.x, dir.y), 3);
        float angle = (dirAtk - 270) * -1;
        // Same muzzle rotation as Shoot but without the robo position, giving an offset relative
        // to the robo.
        Vector2 shootStart = new Vector2((float) System.Math.Round((roboObj.pucukPos[currProj].x * Mathf.Cos(angle * Mathf.Deg2Rad) - roboObj.pucukPos[currProj].z * Mathf.Sin(angle * Mathf.Deg2Rad)), 5),
             (float) System.Math.Round((roboObj.pucukPos[currProj].x * Mathf.Sin(angle * Mathf.Deg2Rad) + roboObj.pucukPos[currProj].z * Mathf.Cos(angle * Mathf.Deg2Rad)), 5));
        targetingScript[index].UpdateTargeting(dir, shootStart, mag);
        var actionButton = BattleController._current.battleUI.actionButtons[index];
        // The preview is marked low-stamina while the slot costs more than currStamina.
        if (currStamina < staminaCost[(CharAction)index])
        {
            targetingScript[index].lowStamina = true;
        }
        else
        {
            targetingScript[index].lowStamina = false;
            actionButton.attackDisabled.SetActive(false);
        }

        if (!targetingRenderer[index].activeSelf)
        {
            targetingRenderer[index].SetActive(true);
        }
    }

    public void DisableTargetingLine(int attackIndex)
    {
        targetingRenderer[attackIndex].SetActive(false);
    }

    public void DisableAllTargeting()
    {
        for (int i = 0; i < targetingRenderer.Length; i++)
        {
            targetingRenderer[i].SetActive(false);
        }
    }

    public void SetRotationEuler(Vector3 rotation) {
        // Rotates the model child, not the root, so moveRange and the root transform keep their
        // own orientation.
        roboObj.transform.localEulerAngles = rotation;
    }

    private Vector3 rotation;

    #endregion

    #region move

    public void OnMove(Vector3 position)
    {
    }

    public void OnMoveReceived(Vector3 position, float rot) {
        SetRotationEuler(new Vector3(0, rot, 0));
        roboObj.waist.transform.localEulerAngles = Vector3.zero;
        // Both branches snap to the received position; remote robos also start the walk animation.
        if (isMaster)
        {
            syncMovement = true;
            moveRange = position;
            transform.position = moveRange;
        }
        else
        {
            transform.position = moveRange = position; //move slowly later

            isWalk = true;
            animator.SetFloat("isWalk",1);
        }
    }
    private bool syncMovement;

    public void SendDash()
    {
        //kirim ke server jika ada trigger dash

        if (!isMaster)
        {
            return;
        }
        // Stamina is only checked here, not deducted.
        if (currStamina < staminaCost[CharAction.dash])
        {
            BattleController._current.pnlReloadText.transform.GetChild(0).GetComponent<Text>().text = "Out of Chakra";
            BattleController._current.pnlReloadText.transform.GetChild(0).gameObject.SetActive(true);
            //cannot dash
            pelor.ShowRequired((float) staminaCost[CharAction.dash] / maxStamina);
            return;
        }

        GameControl.client.Send("playerDash", string.Empty);
    }

    DashController dashControl;

    /// <summary>
    /// Simulates the dash movement from server.
    /// </summary>
    public void Dash(Vector2 dir)
    {
        if (isMaster)
            Debug.Log("dash master");
        // Uses the default distance and the duration set in InitRobo.
        dashControl.StartDash(dir);
    }

    GameObject flinchObj;

    float disHealth;

    public void UpdateHealth(float currentHP, WeaponType wpId = WeaponType.shuriken)
    {
        // Every update extends the blink to at least 0.2 s from now.
        hitExpiration = Mathf.Max(hitExpiration, Time.time + .2f);
        // Health is compared as fractions. For example, with 600 hp and health 0.75, a currentHP
        // of 300 gives 0.5, which is lower, so the hit effect plays.
        if (health > (currentHP / RoboList.GetRobo(code).hp))
        {
            flinchObj = ResourceManager._current.GetHitEffect((int) wpId);
            if (flinchObj != null)
            {
                flinchObj.transform.position = transform.position + new Vector3(Random.Range(-1f, 1f), Random.Range(1.5f, 3.5f), -1);
                flinchObj.SetActive(true);
                flinchObj.transform.SetParent(transform);
            }
            // For the master, the blood overlay jumps to full and fades over 1 s; any previous
            // fade is cancelled by its stored id.
            if (isMaster)
            {
                BattleController._current.bloodHitScreen.alpha = 1;
                if (bloodscreenTweenId != -1)
                {
                    LeanTween.cancel(BattleController._current.bloodHitScreen.gameObject, bloodscreenTweenId);
                }
                bloodscreenTweenId = LeanTween.alphaCanvas(BattleController._current.bloodHitScreen, 0, 1).id;
            }
        }

        health = currentHP / RoboList.GetRobo(code).hp;
    }

    /// <summary>
    /// Sets the speed multiplier on this robo (slow, stun, and speed up) and modifies its particle system emissions.
    /// </summary>
    /// <param name="spdmul"></param>
    public void SetSpeedMultiplier(float spdmul)
    {
        var psTrail = roboObj.psTrail.emission;
        var psSparkle = roboObj.psSparkle.emission;

        // Only the master stores the value; remote robos take their multiplier from the movement
        // queue.
        if (isMaster)
        {
            speedMultiplier = spdmul;
        }

        if (roboObj != null)
        {
            // Any value other than normal, higher or lower, swaps the step effect for trail and
            // sparkle particles.
            if (spdmul != GameControl.speedNormalMultiplier)
            {
                //ini dash
                roboObj.stepEffect.gameObject.SetActive(false);
                psTrail.rateOverDistance = 3;
                psSparkle.rateOverDistance = .5f;
            }
            else
            {
                roboObj.stepEffect.gameObject.SetActive(true);
                psTrail.rateOverDistance = 0;
                psSparkle.rateOverDistance = 0;
            }
        }
    }

    public void BackToIdle()
    {
        var psTrail = roboObj.psTrail.emission;
        var psSparkle = roboObj.psSparkle.emission;
        psTrail.rateOverDistance = 0;
        psSparkle.rateOverDistance = 0;
        runEmit.rateOverTime = 0;

        isWalk = false;
        animator.SetFloat("isWalk", 0);

        if (roboObj.Acc != null)
        {
            roboObj.Acc.AccWalkAnim(0);
        }
    }

    public void Respawn(Vector3 newPos, Vector3 euler, float newHP)
    {
        // Only a robo with no health respawns. Its old health is at most 0, so the UpdateHealth
        // call below shows no hit effect.
        if (health <= 0)
        {
            lastRespawn = Time.time;
            if (isMaster)
            {
                // The master's camera field of view is tweened to 10 over one second, and its
                // movement queue is cleared.
                LeanTween.value(Camera.main.fieldOfView, 10f, 1f).setOnUpdate((float val) =>
                {
                    Camera.main.fieldOfView = val;
                }).setEaseOutQuart();
                moveSystem.Clear();
            }
            gameObject.SetActive(true);
            IsInvul();
            transform.position = moveRange = newPos;
            SetRotationEuler(euler);
            UpdateHealth(newHP);
            if (pet != null)
            {
                pet.ReInit();
            }
            if (BattleController._current.playerHP.ContainsKey(id))
            {
                BattleController._current.playerHP[id].gameObject.SetActive(true);
                BattleController._current.playerHP[id].nameControl.gameObject.SetActive(true);
            }
        }
    }
    #endregion

    /// <summary>
    /// Id of the bush the robo stands in, or -1 outside any bush.
    /// </summary>
    public int lastBushId = -1;

    /// <summary>
    /// Controls the bush collision of this robo
    /// </summary>
    /// <param name="bushId"></param>
    /// <param name="collide"></param>
    public void BushCollision(int bushId, bool collide)
    {
        // Does nothing when lastBushId is -1, which is why RoboMovement orders its updates around
        // this call.
        if (!BattleController._current.inGame || lastBushId == -1)
            return;

        GameObject[] bushes = BushList.GetBushes(bushId, BattleController._current.bushContainer);

        // Entering a bush halves model and hair alpha; leaving sets them back to 1.
        if (collide && !isBushHide) //collide and is not hidden (this robo just got inside the bush gameObject collider)
        {
            isBushHide = true;
            
            roboObj.hairRenderer.material.SetFloat("_Alpha", 0.5f);
            roboObj.meshRenderer.material.SetFloat("_Alpha", 0.5f);
        }
        else if (isBushHide && !collide) //this robo just exit the bush
        {
            isBushHide = false;

            roboObj.hairRenderer.material.SetFloat("_Alpha", 1f);
            roboObj.meshRenderer.material.SetFloat("_Alpha", 1f);
        }

        // On entry the layer is the one named after the bush id, e.g. bush 3 uses layer "3"; on
        // exit it is "Default".
        int whatLayer = LayerMask.NameToLayer(collide ? bushId.ToString() : "Default");

        if (isMaster)
        {
            // The hide camera renders only the bush layer and is on while hidden. On exit,
            // lastBushId still holds the bush just left, so the loop finds the players inside it.
            GameControl._current.hideBushCamView.cullingMask = 1 << whatLayer;
            GameControl._current.hideBushCamView.enabled = isBushHide;
            foreach(RoboControl ro in BattleController._current.players.Values)
            {
                if (ro != this && ro.lastBushId == this.lastBushId)
                {
                    HPBarControl hp = BattleController._current.playerHP[ro.id];
                    // Another player's bars show only if they are hidden in the local player's bush
                    // while the local player is in it too; leaving the bush hides them again.
                    float alpha = ro.isBushHide && collide ? 1 : 0;
                    hp.nameCanvasGroup.alpha = alpha;
                    hp.canvasGroup.alpha = alpha;
                }
            }
        }
        else
        {
            // For remote robos, the bars hide while the robo is in a bush the local robo is not
            // in. The model, weapon and, for the last killer, the revenge marker move to the bush
            // layer.
            HPBarControl hp = BattleController._current.playerHP[id];
            float alpha = isBushHide && BattleController._current.myRobo.lastBushId != this.lastBushId ? 0 : 1;
            hp.nameCanvasGroup.alpha = alpha;
            hp.canvasGroup.alpha = alpha;

            BattleController._current.ChangeObjLayer(roboObj.gameObject, whatLayer, true);
            BattleController._current.ChangeObjLayer(roboObj.weaponSlot.gameObject, whatLayer, true);
            if (id == BattleController._current.lastKiller)
            {
                BattleController._current.ChangeObjLayer(BattleController._current.revengeMarker, whatLayer, true);
            }
        }
        

        // Buff effects are hidden while hidden in a bush, but only when any buff or debuff is
        // active.
        if(buffs.Count > 0 || debuffs.Count > 0)
        {
            buffFXContainer.SetActive(!isBushHide);
        }

        if (pet != null)
        {
            pet.anim.gameObject.SetActive(!isBushHide);
        }

        // Counts bush changes while hidden. For example, entering bush A gives 1, and stepping
        // straight into a touching bush B gives 2. FixedUpdate resets the count once out of a
        // bush.
        if (isBushHide)
        {
            hideCounter++;
            BattleController._current.ToggleHideInBush(this, hideCounter, bushes);
        }
    }

    private Vector2 targetingDir; //where the targeting prefab looks at
    private Vector3 bodySize; //prefab body oject size
    private Vector3 headSize; //prefab head object size

    /// <summary>
    /// Set by SetAtt and ConfirmCharSkillSuccess; Shoot uses it for remote robos.
    /// </summary>
    private Vector2 attackStartPos; //posisi player ketika menembak

    private float shootStartWidth;
    private float shootEndWidth;
    private float shootDir;

    /// <summary>
    /// LeanTween id of the running blood overlay fade, or -1 before any hit.
    /// </summary>
    int bloodscreenTweenId = -1;
}

/// <summary>
/// Represents the attack action (to be executed) later.
/// Consists of is attack (true or false), direction, magnitude, and action index (of course).
/// </summary>
public struct AttackInputData
{
    public bool isAttack;

    public Vector2 dir;
    /// <summary>
    /// -1 means no magnitude was given; DashAttackController then uses 1.
    /// </summary>
    public float mag;

    public bool setDir; //setDir is boolean to set the direction or to just shoot looking forward

    public int index; //0 = normal attack; 1 = skill char; 2 = skill weapon

    public AttackInputData(bool isAttack, Vector2 dir, float magnitude, bool setDir, int index) {
        this.isAttack = isAttack;
        this.dir = dir;
        this.mag = magnitude;
        this.setDir = setDir;
        this.index = index;
    }
}
