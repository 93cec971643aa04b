/*
 * The world half of the scene: the project's layers and layer matrix, the floor (x -20 to 250)
 * and a wall (x 200), the player (x 0), the camera and its two zones (x -20 to 160 and 170 to
 * 250, a gap between), the HUD, the checkpoints (x 25 and 150) and the enemies, one at a time
 * along the floor: Thug 40, Gunman 60, BigShield 80, BigGuard 100, ShieldShotgun 120, Charger 140.
 * Every enemy but the Charger faces left, towards where the player comes from.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using AI.Actions;
using Entity.Damage;
using FormaArcanum;
using FormaArcanum.EnemyActions;
using FormaArcanum.EnemyAI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class GameScene
{
    /// <summary>
    /// These are fixed layer numbers, used for the layer names, for the collision matrix and for
    /// each object's layer.
    /// </summary>
    public const int Floor = 6, CameraZone = 7, PlayerLayer = 8, EnemyAttack = 9, EnemyDetect = 10;

    /// <summary>The world's objects that move or switch, for the show command.</summary>
    public readonly List<GameObject> shown = new List<GameObject>();

    /// <summary>
    /// The enemies stand at x 40 to 140 in steps of 20, all between the two checkpoints.
    /// </summary>
    partial void BuildWorld()
    {
        // Project settings: the layers, and a matrix where camera zones see only the camera
        // follower, and enemy hitboxes and detection ranges see only the player.
        LayerMask.layerNames[Floor] = "Floor";
        LayerMask.layerNames[CameraZone] = "CameraZone";
        LayerMask.layerNames[PlayerLayer] = "Player";
        LayerMask.layerNames[EnemyAttack] = "EnemyAttack";
        LayerMask.layerNames[EnemyDetect] = "EnemyDetect";
        // In IgnoreLayerCollision, true turns a pair off. For example, EnemyAttack against Floor
        // is off because Floor is not PlayerLayer, while EnemyAttack against PlayerLayer stays on.
        // The three rows set the shared pairs the same way whichever row sets them, and
        // EnemyAttack and EnemyDetect also ignore their own layers.
        for (int layer = 0; layer < 32; layer++)
        {
            Physics2D.IgnoreLayerCollision(CameraZone, layer, layer != CameraZone);
            Physics2D.IgnoreLayerCollision(EnemyAttack, layer, layer != PlayerLayer);
            Physics2D.IgnoreLayerCollision(EnemyDetect, layer, layer != PlayerLayer);
        }

        // The level: the floor's top is at y = 0.
        Box(Make("Floor", 115, -0.5f), 270, 1, false).gameObject.layer = Floor;
        // The wall is 6 high and centred at y 3, so it stands from the floor top at 0 up to 6 and
        // blocks both bodies and movement.
        Box(Make("Wall", 200, 3), 1, 6, false).gameObject.layer = Floor;
        // Both zones are 20 high and centred at y 5, covering y -5 to 15. They are triggers on the
        // CameraZone layer, which by the matrix only the follower touches.
        Box(Make("CameraZone1", 70, 5), 180, 20, true).gameObject.layer = CameraZone;
        Box(Make("CameraZone2", 210, 5), 80, 20, true).gameObject.layer = CameraZone;

        // The HUD: the HP bar, and the fade panel that the checkpoint system fades.
        GameObject hud = Make("HUD", 0, 0);
        // Show prints this image's fillAmount as the HP bar.
        Set(Make("FieldStats", 0, 0, hud).AddComponent<UI_FieldStats>(), "hpBar", Make("HPBar", 0, 0, hud).AddComponent<Image>());
        // This animator is handed to the CheckPointSystem below, and Show also prints its state.
        Animator fade = Make("FadePanel", 0, 0, hud).AddComponent<Animator>();

        // CameraManager eases its rig onto the followed point; the camera sits back from the rig.
        GameObject rig = Make("CameraRig", 0, 1);
        rig.AddComponent<CameraManager>();
        GameObject camera = Make("Main Camera", 0, 0, rig);
        // The rig starts at (0, 1), so the camera begins at (0, 1, -10).
        camera.transform.localPosition = new Vector3(0, 0, -10);
        // The MainCamera tag is what lets Camera.main, which Show prints, find this camera.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        BuildPlayer();

        Set(Make("CheckPointSystem", 0, 0).AddComponent<CheckPointSystem>(), "animator", fade);
        CheckPoint("CheckPoint1", 25);
        CheckPoint("CheckPoint2", 150);

        BuildThug(40);
        BuildGunman(60);
        BuildBigShield(80);
        BuildBigGuard(100);
        BuildShieldShotgun(120);
        BuildCharger(140);
    }

    private void BuildPlayer()
    {
        // At y 1 with a 2-high box, the player's bottom rests on the floor top at y 0. Each enemy
        // is built the same way.
        GameObject player = Make("Player", 0, 1);
        player.tag = "Player";
        player.layer = PlayerLayer;
        Rigidbody2D body = player.AddComponent<Rigidbody2D>();
        body.drag = 3;
        Box(player, 1, 2, false);
        Animator anim = player.AddComponent<Animator>();
        // The clip names matter because AttackClips compares the current state against them.
        anim.Play("Pelronor-Idle");
        CharaMove move = player.AddComponent<CharaMove>();
        Set(move, "mainRB", body);
        Set(move, "maxSpeed", 6f);
        Set(move, "acceleration", 60f);
        Set(move, "jumpStr", 8f);
        Set(move, "dashStr", 12f);
        Set(move, "anim", anim);
        Set(player.AddComponent<CharaStats>(), "maxHP", 100f);
        player.AddComponent<PlayerPosition>();
        // The order of `shown` is the order of Show's lines, so the player comes first.
        shown.Add(player);

        // The feet marker, seen only in the editor.
        GameObject ground = Make("GroundLevel", 0, -1, player);
        Set(ground.AddComponent<HideSpriteInPlay>(), "sr", ground.AddComponent<SpriteRenderer>());
        Set(move, "groundLevel", ground.transform);

        // The floor detector is 0.8 wide, narrower than the 1-wide body, and sits at the feet. The
        // wall detector at x 0.6 sits just past the body's half width of 0.5, on the front side.
        Set(Box(Make("FloorDetector", 0, -1, player), 0.8f, 0.2f, true).gameObject.AddComponent<FloorDetector>(), "charMove", move);
        Set(Box(Make("WallDetector", 0.6f, 0.2f, player), 0.2f, 1.2f, true).gameObject.AddComponent<WallDetector>(), "charMove", move);

        // The attack clips' hitboxes: the standing one sends to the collider's own object and its
        // hurtbox, the crouching one to the collider's root.
        GameObject attack = Make("AttackHitbox", 0.8f, 0.3f, player);
        Box(attack, 1, 0.6f, true).gameObject.AddComponent<Pelronor_AttackHitbox>().damageValue = 1;
        GameObject crouchAttack = Make("CrouchAttackHitbox", 0.8f, -0.5f, player);
        Box(crouchAttack, 1, 0.6f, true).gameObject.AddComponent<PelronorAttack>().damageValue = 1;
        AttackClips clips = player.AddComponent<AttackClips>();
        clips.anim = anim;
        clips.move = move;
        clips.attack = attack;
        clips.crouchAttack = crouchAttack;
        // Both hitboxes start off. AttackClips then switches each on or off from the animator
        // state every physics step.
        attack.SetActive(false);
        crouchAttack.SetActive(false);
        shown.Add(attack);
        shown.Add(crouchAttack);

        // On the CameraZone layer the follower is seen only by the zones, which FollowChara also
        // lists by name.
        GameObject follower = Make("CameraFollower", 0, 0, player);
        follower.layer = CameraZone;
        Box(follower, 0.2f, 0.2f, true);
        FollowChara follow = follower.AddComponent<FollowChara>();
        Set(follow, "followSpeed", 0.1f);
        Set(follow, "colliderNames", new[] { "CameraZone1", "CameraZone2" });
        Set(follower.AddComponent<RequestCameraFollow>(), "followerScript", follow);
    }

    private void CheckPoint(string name, float x)
    {
        // Each checkpoint is a 2 by 2 trigger. Its respawn point is one unit behind it, so the two
        // points fall at x 24 and 149.
        GameObject point = Make(name, x, 1);
        Box(point, 2, 2, true);
        Set(point.AddComponent<CheckPointObject>(), "respawnLocation", Make(name + "Respawn", -1, 0, point).transform);
    }

    // Enemies

    private void BuildThug(float x)
    {
        // The thug has 3 HP. Taking damage sets its animation state to 3.
        GameObject thug = Enemy("Thug", x, 3);
        Temp_DirectionalEntityDamageDetectorInterceptable damage = thug.AddComponent<Temp_DirectionalEntityDamageDetectorInterceptable>();
        Set(thug.AddComponent<Enemy_HurtBox>(), "targetEnemy", thug.GetComponent<Enemy_Base>());
        AnimStateInterface state = thug.GetComponent<AnimStateInterface>();
        damage.onTakeDamage.AddListener(() => state.SetAnimState(3));
        PelronorDetector detector = Detector(thug);
        // The charge clip is longer than a blow.
        GameObject hitbox = Hitbox(thug, "Hitbox", 10, 0);
        // This overrides the 0.3 seconds set in Hitbox. The hitbox is still off, so the value is
        // read when it is first switched on.
        hitbox.GetComponent<HitboxClip>().seconds = 1;
        // Passing the detector makes Actions add a "wait" action ahead of the charge.
        GameObject actions = Actions(thug, thug.AddComponent<ThugAI>(), detector);
        ChargeAtPlayer_LockFacing charge = Action<ChargeAtPlayer_LockFacing>(actions, "charge");
        charge.chargePower = 20;
        Set(charge, "mainTransform", thug.transform);
        On(charge, "onStartCharge", () => state.SetAnimState(1));
        // One event both sets state 2 and switches the hitbox on. HitboxClip then turns it off one
        // second later.
        On(charge, "ChargeMoment", () => state.SetAnimState(2), () => hitbox.SetActive(true));
        On(charge, "onStopCharge", () => state.SetAnimState(0));
    }

    private void BuildGunman(float x)
    {
        // The gunman has no hitbox. Its damage reaches the player through the shoot action, and
        // AutoFaceTarget turns it toward the detected player after a 0.5-second delay.
        GameObject gunman = Enemy("Gunman", x, 3);
        Temp_DirectionalEntityDamageDetectorInterceptable damage = gunman.AddComponent<Temp_DirectionalEntityDamageDetectorInterceptable>();
        Set(gunman.AddComponent<Enemy_HurtBox>(), "targetEnemy", gunman.GetComponent<Enemy_Base>());
        AnimStateInterface state = gunman.GetComponent<AnimStateInterface>();
        PelronorDetector detector = Detector(gunman);
        AutoFaceTarget face = gunman.AddComponent<AutoFaceTarget>();
        Set(face, "_playerDetector", detector);
        face.changeDirectionDelay = 0.5f;
        GameObject actions = Actions(gunman, gunman.AddComponent<GunmanAI>(), detector);
        // Standing up leaves cover; crouching behind it halves the damage taken.
        On(Action<InstantAction>(actions, "stand"), "onExecuteAction", () => state.SetAnimState(1), damage.DisableDamageIntercept);
        On(Action<InstantAction>(actions, "crouch"), "onExecuteAction", () => state.SetAnimState(2), () => damage.EnableDamageIntercept(0.5f));
        ShootPlayer shoot = Action<ShootPlayer>(actions, "shoot");
        shoot.numberOfShots = 3;
        shoot.delayPerShot = 0.5f;
        Set(shoot, "playerDetector", detector);
    }

    private void BuildBigShield(float x)
    {
        // The shield enemies use DirectionalDamageVar1 on the Enemy_Base, not the interceptable
        // detector that the thug, the gunman and the ShieldShotgun use.
        GameObject shield = Enemy("BigShield", x, 4);
        Set(shield.AddComponent<DirectionalDamageVar1>(), "enemyBase", shield.GetComponent<Enemy_Base>());
        AnimStateInterface state = shield.GetComponent<AnimStateInterface>();
        PelronorDetector detector = Detector(shield);
        GameObject hitbox = Hitbox(shield, "Hitbox", 15, 0.3f);
        // A null detector means no "wait" action. The standby action holds the detector itself.
        GameObject actions = Actions(shield, shield.AddComponent<BigShieldAI>(), null);
        BigShieldWaiting standby = Action<BigShieldWaiting>(actions, "standby");
        Set(standby, "playerDetector", detector);
        On(standby, "onGuard", () => state.SetAnimState(3));
        AttackThenStandby attack = Action<AttackThenStandby>(actions, "attack then wait");
        attack.waitTime = 2;
        // The attack sets state 2 and turns on the 15-damage hitbox. Its guard shares state 3 with
        // the standby action.
        On(attack, "onAttack", () => state.SetAnimState(2), () => hitbox.SetActive(true));
        On(attack, "onGuard", () => state.SetAnimState(3));
    }

    private void BuildBigGuard(float x)
    {
        GameObject guard = Enemy("BigGuard", x, 4);
        Set(guard.AddComponent<DirectionalDamageVar1>(), "enemyBase", guard.GetComponent<Enemy_Base>());
        AnimStateInterface state = guard.GetComponent<AnimStateInterface>();
        PelronorDetector detector = Detector(guard);
        // The parry and kick hitboxes sit at the same x, with the parry at chest height (0.3) and
        // the kick low (-0.5).
        GameObject parryHitbox = Hitbox(guard, "ParryHitbox", 20, 0.3f);
        GameObject kickHitbox = Hitbox(guard, "KickHitbox", 10, -0.5f);
        GameObject actions = Actions(guard, guard.AddComponent<BigGuardAI>(), detector);
        WaitForAttackV2 parryWait = Action<WaitForAttackV2>(actions, "parry wait");
        parryWait.waitTime = 2;
        // The guard's own root transform is given as the damage interceptor.
        Set(parryWait, "damageInterceptorObject", guard.transform);
        On(parryWait, "waitStartEvent", () => state.SetAnimState(1));
        On(Action<InstantAction>(actions, "parry"), "onExecuteAction", () => state.SetAnimState(2), () => parryHitbox.SetActive(true));
        AttackThenStandby kick = Action<AttackThenStandby>(actions, "kick");
        kick.waitTime = 1;
        On(kick, "onAttack", () => state.SetAnimState(3), () => kickHitbox.SetActive(true));
    }

    private void BuildShieldShotgun(float x)
    {
        GameObject shotgun = Enemy("ShieldShotgun", x, 4);
        Temp_DirectionalEntityDamageDetectorInterceptable damage = shotgun.AddComponent<Temp_DirectionalEntityDamageDetectorInterceptable>();
        AnimStateInterface state = shotgun.GetComponent<AnimStateInterface>();
        damage.onTakeDamage.AddListener(() => state.SetAnimState(4));
        PelronorDetector detector = Detector(shotgun);
        // The shot reaches farther than a blow.
        GameObject hitbox = Hitbox(shotgun, "Hitbox", 25, 0);
        // The enemy's scale is -1, so local x 3 lands at x 117. A width of 5 then covers x 114.5
        // to 119.5, ahead of the enemy.
        hitbox.transform.localPosition = new Vector3(3, 0);
        hitbox.GetComponent<BoxCollider2D>().size = new Vector2(5, 1.5f);
        GameObject actions = Actions(shotgun, shotgun.AddComponent<ShieldShotgunAI>(), detector);
        Turtle turtle = Action<Turtle>(actions, "turtle");
        // Both this and the prepare action use a distance of 3.
        turtle.triggerDistance = 3;
        Set(turtle, "playerDetector", detector);
        On(turtle, "onStartTurtling", () => state.SetAnimState(1));
        On(turtle, "onStopTurtling", () => state.SetAnimState(0));
        ShieldShotgunPrepareAttack prepare = Action<ShieldShotgunPrepareAttack>(actions, "prepare attack");
        prepare.turtlingTriggerDistance = 3;
        prepare.attackWaitDuration = 1;
        Set(prepare, "playerDetector", detector);
        AttackThenStandby fire = Action<AttackThenStandby>(actions, "shotgun then reload");
        fire.waitTime = 2;
        On(fire, "onAttack", () => state.SetAnimState(2), () => hitbox.SetActive(true));
        On(fire, "onGuard", () => state.SetAnimState(3));
    }

    private void BuildCharger(float x)
    {
        // Built without Enemy, the charger keeps scale 1 and faces right. It carries its own
        // Enemy_Charger with 3 HP.
        GameObject charger = Make("Charger", x, 1);
        charger.tag = "Enemy";
        Rigidbody2D body = charger.AddComponent<Rigidbody2D>();
        body.drag = 3;
        Box(charger, 1, 2, false);
        Enemy_Charger enemy = charger.AddComponent<Enemy_Charger>();
        Set(enemy, "maxHP", 3f);
        Set(enemy, "sr", charger.AddComponent<SpriteRenderer>());
        Set(enemy, "rb", body);
        Set(enemy, "anim", charger.AddComponent<Animator>());
        Set(enemy, "aimTime", 1f);
        Set(enemy, "chargeTime", 1f);
        Set(enemy, "chargeSpeed", 300f);
        Set(charger.AddComponent<Enemy_HurtBox>(), "targetEnemy", enemy);
        // Only this range sits on EnemyDetect, so by the matrix it meets only the player. The
        // detectors made by Detector stay on the default layer.
        GameObject range = Make("ChargerRange", 0, 0, charger);
        range.layer = EnemyDetect;
        Box(range, 12, 4, true);
        Set(range.AddComponent<Enemy_DetectRange>(), "enemyBase", enemy);
        shown.Add(charger);
    }

    /// <summary>An enemy's root: body, solid Enemy-tagged collider, sprite, animator and its
    /// AnimStateInterface, and Enemy_Base; it faces left.</summary>
    private GameObject Enemy(string name, float x, float maxHP)
    {
        GameObject enemy = Make(name, x, 1);
        enemy.tag = "Enemy";
        // The negative x scale also mirrors every child, so a part at local x 0.8 ends up at world
        // x - 0.8.
        enemy.transform.localScale = new Vector3(-1, 1, 1);
        enemy.AddComponent<Rigidbody2D>().drag = 3;
        Box(enemy, 1, 2, false);
        enemy.AddComponent<SpriteRenderer>();
        Set(enemy.AddComponent<AnimStateInterface>(), "anim", enemy.AddComponent<Animator>());
        Set(enemy.AddComponent<Enemy_Base>(), "maxHP", maxHP);
        shown.Add(enemy);
        return enemy;
    }

    private PelronorDetector Detector(GameObject enemy)
    {
        // This is a 12 by 4 trigger centred on the enemy, covering x ±6 around it and y -1 to 3.
        GameObject detector = Make(enemy.name + "Detector", 0, 0, enemy);
        Box(detector, 12, 4, true);
        return detector.AddComponent<PelronorDetector>();
    }

    /// <summary>An attack hitbox in front of the enemy, off until its events switch it on.</summary>
    private GameObject Hitbox(GameObject enemy, string part, float damage, float y)
    {
        GameObject hitbox = Make(enemy.name + part, 0.8f, y, enemy);
        hitbox.layer = EnemyAttack;
        Box(hitbox, 0.6f, 1.5f, true);
        Set(hitbox.AddComponent<EnemyAttack_Base>(), "damage", damage);
        // The 0.3 seconds is set before the hitbox is switched off, so it starts inactive with its
        // duration ready.
        hitbox.AddComponent<HitboxClip>().seconds = 0.3f;
        hitbox.SetActive(false);
        // Each hitbox is listed in `shown` after its enemy, so Show prints it under its owner.
        shown.Add(hitbox);
        return hitbox;
    }

    /// <summary>The enemy's actions object, with a "wait" for the player when a detector is given.</summary>
    private GameObject Actions(GameObject enemy, AI.BehaviourTreeAIManager manager, PelronorDetector waitFor)
    {
        GameObject actions = Make(enemy.name + "Actions", 0, 0, enemy);
        actions.AddComponent<ActionSource>();
        // All actions are components on this one object, which the manager is pointed at.
        Set(manager, "actionsObject", actions);
        manager.allowValidate = true;
        // The "wait" action is added first, so it comes before any action the caller adds
        // afterwards.
        if (waitFor != null) Set(Action<WaitForPlayer>(actions, "wait"), "playerDetector", waitFor);
        return actions;
    }

    private static T Action<T>(GameObject actions, string name) where T : EnemyAction
    {
        T action = actions.AddComponent<T>();
        // The name set here is the label the action is given.
        action.actionName = name;
        return action;
    }

    /// <summary>
    /// The collider is returned so that callers can chain `.gameObject` to set the layer or add
    /// components.
    /// </summary>
    private static BoxCollider2D Box(GameObject go, float width, float height, bool trigger)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>Wires a UnityEvent field, as the inspector's event list does.</summary>
    private static void On(object target, string field, params UnityAction[] calls)
    {
        // A new event replaces whatever the field held. Its listeners run in the order given, for
        // example the state change before the hitbox.
        UnityEvent unityEvent = new UnityEvent();
        foreach (UnityAction call in calls) unityEvent.AddListener(call);
        Set(target, field, unityEvent);
    }
}

/// <summary>Stands for the player's attack and dash clips: the hitbox of the attack playing is on
/// until the clip's end event calls CanMove, and then the controller goes back to idle or crouch.</summary>
public class AttackClips : MonoBehaviour
{
    /// <summary>
    /// The field is looked up once and read through reflection, because canMove is private to
    /// CharaMove.
    /// </summary>
    private static readonly FieldInfo canMove = typeof(CharaMove).GetField("canMove", BindingFlags.Instance | BindingFlags.NonPublic);
    public Animator anim;
    public CharaMove move;
    public GameObject attack, crouchAttack;

    private void FixedUpdate()
    {
        bool ended = (bool)canMove.GetValue(move);
        // Suppose an attack clip ends and sets canMove: the state goes back to Idle, and the lines
        // below then switch the attack hitbox off in the same step.
        if (ended && (anim.currentState == "Pelronor-Attack" || anim.currentState == "Pelronor-Dash")) anim.Play("Pelronor-Idle");
        if (ended && anim.currentState == "Pelronor-CrouchAttack") anim.Play("Pelronor-Crouch");
        attack.SetActive(anim.currentState == "Pelronor-Attack");
        crouchAttack.SetActive(anim.currentState == "Pelronor-CrouchAttack");
    }
}

/// <summary>Stands for an enemy's attack clip: the hitbox it switched on goes off after some
/// seconds.</summary>
public class HitboxClip : MonoBehaviour
{
    /// <summary>
    /// This is 0.3 seconds for every enemy hitbox except the thug's, which is 1.
    /// </summary>
    public float seconds;

    /// <summary>
    /// The countdown restarts each time the hitbox is enabled. Unity stops a coroutine when its
    /// object is deactivated.
    /// </summary>
    private void OnEnable() => StartCoroutine(Off());

    private IEnumerator Off()
    {
        // WaitForSeconds counts scaled game time.
        yield return new WaitForSeconds(seconds);
        gameObject.SetActive(false);
    }
}
