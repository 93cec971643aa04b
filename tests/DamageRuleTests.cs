/*
 * Tests how directional damage is split between a guard and its enemy, and how the interceptable
 * detector cuts damage. BuildGuard and BuildDetector build each scene from a reset engine. Hits
 * are given as world points placed at small offsets, so that each lands in one quadrant around the
 * guard or the sprite, whose facing a negative x scale flips. Whether a hit was stopped is read
 * from the intercept counter, from whether a one-HP enemy survives, or from the damage figure in
 * the logged Took message.
 */
using UnityEngine;
using Xunit;

public class DamageRuleTests
{
    // ---- DirectionalDamageVar1: the enemy at the origin faces by its scale, the guard sits at
    // (10, 0) with scale 1; hit offsets are measured from the guard. ----

    int intercepted;

    (DirectionalDamageVar1, Enemy_Base) BuildGuard(float enemyScaleX, float maxHP)
    {
        Engine.Reset();
        DirectionalDamageVar1 guard = null;
        Enemy_Base enemy = null;
        Engine.Load(() =>
        {
            GameObject body = new GameObject("enemy");
            // A negative x scale turns the enemy to face left, which swaps front and back for the
            // guard's direction checks.
            body.transform.localScale = new Vector3(enemyScaleX, 1, 1);
            enemy = body.AddComponent<Enemy_Base>();
            GameScene.Set(enemy, "maxHP", maxHP);
            GameObject shield = new GameObject("guard");
            shield.transform.localPosition = new Vector3(10, 0);
            guard = shield.AddComponent<DirectionalDamageVar1>();
            GameScene.Set(guard, "enemyBase", enemy);
        });
        // Counts into the field intercepted; xUnit makes a new instance of the test class for each
        // test case, so the count starts at zero every time.
        guard.RegisterActionToDamageInterceptEvent(() => intercepted++);
        return (guard, enemy);
    }

    [Theory]
    [InlineData(Direction.All, -1, -1, 1, true)]
    [InlineData(Direction.FrontUp, 1, 1, 1, true)]
    [InlineData(Direction.FrontUp, 1, -1, 1, false)]
    [InlineData(Direction.FrontDown, 1, -1, 1, true)]
    [InlineData(Direction.BackUp, -1, 1, 1, true)]
    [InlineData(Direction.BackDown, -1, -1, 1, true)]
    [InlineData(Direction.BackDown, 1, -1, 1, false)]
    [InlineData(Direction.Up, -1, 0, 1, true)]     // zero y counts as up
    [InlineData(Direction.Down, 1, 0, 1, false)]
    [InlineData(Direction.Down, -1, -1, 1, true)]
    [InlineData(Direction.Front, 0, -1, 1, true)]  // zero x counts as front
    [InlineData(Direction.Back, 1, 0, -1, true)]   // the enemy faces left: +x is behind it
    [InlineData(Direction.Front, -1, 0, -1, true)]
    [InlineData(Direction.Front, 1, 0, -1, false)]
    [InlineData(Direction.None, 1, 1, 1, false)]
    public void Var1_BlocksHitsInTheGuardedDirection_OthersHitTheEnemy(Direction guarded, float dx, float dy, float enemyScaleX, bool blocked)
    {
        (DirectionalDamageVar1 guard, Enemy_Base enemy) = BuildGuard(enemyScaleX, 1);
        // Here a blocked hit leaves the one-HP enemy alive, while an unblocked hit passes whole
        // and kills it.
        guard.EnableDamageIntercept(0.5f, guarded);

        // Example: dx 1 and dy -1 give the point (11, -1), front and below for a right-facing
        // enemy, so FrontDown blocks it and FrontUp does not.
        guard.TakeDamage(1, new Vector2(10 + dx, dy));

        Assert.Equal(blocked ? 1 : 0, intercepted);
        Assert.Equal(blocked, enemy.gameObject.activeSelf); // an unblocked hit of 1 kills an enemy of 1 HP
    }

    [Fact]
    public void Var1_DropsHitsWhileInactive_PassesFullDamageToTheEnemy_DeathDeactivates()
    {
        (DirectionalDamageVar1 guard, Enemy_Base enemy) = BuildGuard(1, 2);
        int onTakeDamage = 0;
        guard.onTakeDamage.AddListener(() => onTakeDamage++);

        // Before EnableDamageIntercept the guard drops hits: 5 damage would kill a 2 HP enemy, yet
        // it lives.
        guard.TakeDamage(5, new Vector2(11, 1));
        Assert.True(enemy.gameObject.activeSelf);

        guard.EnableDamageIntercept(0.9f, Direction.Back);
        // (11, 1) is front and above for a right-facing enemy, so the Back guard does not block it
        // and the enemy takes the whole 1 damage.
        guard.TakeDamage(1, new Vector2(11, 1));
        Assert.True(enemy.gameObject.activeSelf); // 1 of 2 HP taken, not reduced by the share
        guard.TakeDamage(1, new Vector2(11, 1));
        Assert.False(enemy.gameObject.activeSelf);
        Assert.Equal(0, intercepted);
        // Neither the intercept event nor the guard's onTakeDamage fires for a hit that is dropped
        // or passed to the enemy.
        Assert.Equal(0, onTakeDamage);
    }

    // ---- The interceptable detector: a sprite at (5, 5), facing by its own scale. ----

    static Temp_DirectionalEntityDamageDetectorInterceptable BuildDetector(float scaleX)
    {
        Engine.Reset();
        Temp_DirectionalEntityDamageDetectorInterceptable detector = null;
        Engine.Load(() =>
        {
            GameObject go = new GameObject("player");
            go.transform.localPosition = new Vector3(5, 5);
            go.transform.localScale = new Vector3(scaleX, 1, 1);
            go.AddComponent<SpriteRenderer>();
            detector = go.AddComponent<Temp_DirectionalEntityDamageDetectorInterceptable>();
        });
        return detector;
    }

    /// <summary>
    /// Builds the text that the detector logs for a hit, so an assertion can check how much damage
    /// got through.
    /// </summary>
    static string Took(float damage) => "Took " + damage + " damage!";

    [Fact]
    public void Interceptable_CutsDamageByTheClampedShare_FiresTheEvent_AlwaysInvokesOnTakeDamage()
    {
        Temp_DirectionalEntityDamageDetectorInterceptable detector = BuildDetector(1);
        int intercepts = 0, taken = 0;
        System.Action count = () => intercepts++;
        detector.RegisterActionToDamageInterceptEvent(count);
        detector.onTakeDamage.AddListener(() => taken++);
        Vector2 anywhere = new Vector2(0, 0);

        // With no intercept the full 10 is taken, the intercept event stays silent and
        // onTakeDamage fires once.
        Assert.Contains(Took(10), Log.Capture(() => detector.TakeDamage(10, anywhere)));
        Assert.Equal((0, 1), (intercepts, taken));

        detector.EnableDamageIntercept(0.75f); // Direction.All
        // With a share of 0.75, 10 × (1 − 0.75) = 2.5 is taken.
        Assert.Contains(Took(2.5f), Log.Capture(() => detector.TakeDamage(10, anywhere)));
        Assert.Equal((1, 2), (intercepts, taken));

        // A share above 1 is clamped to 1 and 0 is taken; a share below 0 is clamped to 0 and 10
        // is taken. Both still raise the intercept event, giving three in all.
        detector.EnableDamageIntercept(3f);
        Assert.Contains(Took(0), Log.Capture(() => detector.TakeDamage(10, anywhere)));
        detector.EnableDamageIntercept(-1f);
        Assert.Contains(Took(10), Log.Capture(() => detector.TakeDamage(10, anywhere)));
        Assert.Equal((3, 4), (intercepts, taken));

        // After disabling, hits go through whole and the intercept event is not raised.
        detector.DisableDamageIntercept();
        Assert.Contains(Took(10), Log.Capture(() => detector.TakeDamage(10, anywhere)));
        Assert.Equal(3, intercepts);

        detector.EnableDamageIntercept(0.5f);
        // The unregistered action is no longer called, although the intercept is still active.
        detector.UnregisterActionToDamageInterceptEvent(count);
        detector.TakeDamage(10, anywhere);
        Assert.Equal(3, intercepts);
    }

    [Theory]
    [InlineData(Direction.Back, -1, 1, 1, true)]    // offsets from the sprite's centre (5, 5)
    [InlineData(Direction.Back, -1, 1, -1, false)]  // facing left, -x is in front
    [InlineData(Direction.Front, -1, 1, -1, true)]
    [InlineData(Direction.FrontUp, 0, 0, 1, true)]
    [InlineData(Direction.FrontDown, 1, -1, 1, true)]
    [InlineData(Direction.BackUp, -1, 1, 1, true)]
    [InlineData(Direction.BackDown, -1, 1, 1, false)]
    [InlineData(Direction.Up, 1, -1, 1, false)]
    [InlineData(Direction.Down, 1, -1, 1, true)]
    [InlineData(Direction.None, 1, 1, 1, false)]
    public void Interceptable_InterceptsOnlyHitsFromTheGuardedDirection(Direction guarded, float dx, float dy, float scaleX, bool cut)
    {
        // A share of 0.5 cuts a guarded hit from 10 to 5, and any other hit is taken whole; a hit
        // exactly at the centre counts as both front and up.
        Temp_DirectionalEntityDamageDetectorInterceptable detector = BuildDetector(scaleX);
        detector.EnableDamageIntercept(0.5f, guarded);

        string log = Log.Capture(() => detector.TakeDamage(10, new Vector2(5 + dx, 5 + dy)));

        Assert.Contains(Took(cut ? 5 : 10), log);
    }
}
