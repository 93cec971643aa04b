/*
 * Each test plays a fresh scene through commands and checks enemy behaviour, combat, player
 * movement, the camera and checkpoints. Tests move the player near an enemy placed at a fixed x,
 * wait for a set time, and then read positions, the Animator's AnimState integer, the HP bar's
 * fill, or counts of printed log lines. Enemy phases are told apart only by AnimState numbers and
 * by timing.
 */
using System.Linq;
using System.Text.RegularExpressions;
using FormaArcanum.EnemyActions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The enemies, combat, the player, the camera and the checkpoints, played through the example's scene and commands.</summary>
public class WorldTests : SceneTests
{
    private Vector3 At(string name) => scene[name].transform.position;
    private int AnimState(string name) => scene[name].GetComponent<Animator>().GetInteger("AnimState");
    private float HP => scene["HPBar"].GetComponent<Image>().fillAmount;
    /// <summary>
    /// Counts whole lines equal to the text, allowing a trailing \r, so a line that merely contains
    /// "Shoot" is not counted; Escape keeps any regex characters in the text literal.
    /// </summary>
    private static int Count(string text, string line) => Regex.Matches(text, "^" + Regex.Escape(line) + "\r?$", RegexOptions.Multiline).Count;

    [Fact]
    public void ThugWaitsThenChargesAtThePlayer()
    {
        // The Thug holds at x 40 in state 1 for the first half second. After 1.5 s it has moved
        // left past 39 and faces left, and 3.5 s later the HP bar shows 0.9.
        Run("goto 36 1", "wait 0.5");
        Assert.Equal(40, At("Thug").x, 2);
        Assert.Equal(1, AnimState("Thug"));
        Run("wait 1");
        Assert.True(At("Thug").x < 39);
        Assert.Equal(-1, scene["Thug"].transform.localScale.x);
        Run("wait 3.5");
        Assert.Equal(0.9f, HP, 3);
    }

    [Fact]
    public void GunmanShootsNumberOfShotsAndStopsWhenThePlayerLeaves()
    {
        // Three Shoot lines print within 1.7 s, followed by state 2; once the player is back at x
        // 30, two seconds pass without a shot.
        string log = Run("goto 57 1", "wait 0.1");
        Assert.Equal(1, AnimState("Gunman"));
        log = Run("wait 1.7");
        Assert.Equal(3, Count(log, "Shoot"));
        Assert.Equal(2, AnimState("Gunman"));
        Run("wait 0.6", "goto 30 1");
        Assert.Equal(0, Count(Run("wait 2"), "Shoot"));
    }

    [Fact]
    public void BigShieldGuardsAttacksAndTogglesItsGuard()
    {
        // The shield guards in state 2 and turns an attack aside into state 3. CanMove returns
        // control after each attack, and with the guard toggled off the hit lands at the logged
        // point.
        Run("goto 78.6 1", "wait 0.1");
        Assert.Equal(2, AnimState("BigShield"));
        Assert.Contains("Damage intercepted", Run("attack press", "attack release", "call Player CanMove"));
        Assert.Equal(3, AnimState("BigShield"));
        string log = Run("call BigShieldActions ToggleGuard", "attack press", "attack release", "call Player CanMove");
        Assert.Contains("Damage output on 1 at (79.50, 1.30)", log);
        Run("wait 2.1");
        Assert.Equal(2, AnimState("BigShield"));
    }

    [Fact]
    public void BigGuardKicksWhenNotAttackedAndParriesAnInterceptedHit()
    {
        // The guard kicks (state 3) when left alone and returns to 1 about a second later; an
        // intercepted hit sends it into state 2 and turns on its parry hitbox.
        Run("goto 98.6 1", "wait 2.5");
        Assert.Equal(3, AnimState("BigGuard"));
        Run("wait 1.1");
        Assert.Equal(1, AnimState("BigGuard"));
        Assert.Contains("Damage intercepted", Run("attack press", "attack release", "call Player CanMove"));
        Assert.Equal(2, AnimState("BigGuard"));
        Assert.True(scene["BigGuardParryHitbox"].activeSelf);
    }

    [Fact]
    public void ShieldShotgunShootsFromAfarAndTurtlesUpClose()
    {
        // From x 115 it shoots in state 2, and the bar drops to 0.75; close up it turtles in state
        // 1, and hits deal 0 damage.
        Run("goto 115 1", "wait 1.5");
        Assert.Equal(2, AnimState("ShieldShotgun"));
        Assert.Equal(0.75f, HP, 3);
        Run("goto 118.6 1", "wait 2.5");
        Assert.Equal(1, AnimState("ShieldShotgun"));
        Assert.Contains("Took 0 damage!", Run("attack press", "attack release", "call Player CanMove"));
    }

    [Fact]
    public void MenusDisplayTheTreeAndValidateTheActions()
    {
        // Carriage returns are stripped so the indented tree compares the same on any newline
        // style.
        Assert.Equal("Sequence\n   wait Leaf\n   charge Leaf\n\n", Run("menu Thug Display Tree Hierarchy").Replace("\r", ""));
        Assert.DoesNotContain("Error", Run("menu Thug Validate AI Manager"));
        // Without its charge component the Thug fails validation with exactly one error naming the
        // missing action and its owner.
        Object.Destroy(scene["ThugActions"].GetComponent<ChargeAtPlayer_LockFacing>());
        string log = Run("menu Thug Validate AI Manager");
        Assert.Single(Regex.Matches(log, "Error"));
        Assert.Contains("Error: Action charge does not exist in AI Manager of Thug!", log);
    }

    [Fact]
    public void ChargerAimsAndChargesInTurnOnceThePlayerIsInRange()
    {
        // The Charger idles in state 0 until the player is in range. It then aims in state 1 with
        // its sprite flipped, charges in state 2 past x 140, and aims again after another second.
        Run("wait 1");
        Assert.Equal(0, AnimState("Charger"));
        Run("goto 135 1", "wait 0.1");
        Assert.Equal(1, AnimState("Charger"));
        Assert.True(scene["Charger"].GetComponent<SpriteRenderer>().flipX);
        Run("wait 1");
        Assert.Equal(2, AnimState("Charger"));
        Assert.True(At("Charger").x < 140);
        Run("wait 1");
        Assert.Equal(1, AnimState("Charger"));
    }

    [Fact]
    public void GunmanFacesThePlayerAfterTheDelay()
    {
        // The Gunman still faces left after 0.3 s and turns only after 0.7 s.
        Run("goto 63 1", "wait 0.3");
        Assert.Equal(-1, scene["Gunman"].transform.localScale.x);
        Run("wait 0.4");
        Assert.Equal(1, scene["Gunman"].transform.localScale.x);
    }

    [Fact]
    public void PlayerHitsReachTheDamageDetectorsAndHurtBox()
    {
        // The crouching attack sends to the collider's root only.
        string log = Run("goto 38.6 1", "wait 0.1", "move 0 -1", "attack press", "attack release", "call Player CanMove", "move 0 0");
        // The crouching hit reports its output point and damage without activating the enemy
        // hurtbox.
        Assert.Contains("Damage output on 1 at (39.50, 0.50)", log);
        Assert.Contains("Took 1 damage!", log);
        Assert.DoesNotContain("Enemy Hurtbox activated", log);
        // Three standing attacks, each followed by CanMove, activate the hurtbox three times and
        // leave the Thug inactive.
        log = Run(Enumerable.Repeat(new[] { "attack press", "attack release", "call Player CanMove" }, 3).SelectMany(x => x).ToArray());
        Assert.Equal(3, Count(log, "Enemy Hurtbox activated"));
        Assert.False(scene["Thug"].activeSelf);
        // A crouching gunman's cover halves the damage.
        Assert.Contains("Took 0.5 damage!", Run("goto 58.6 1", "wait 2", "attack press", "attack release"));
    }

    [Fact]
    public void EnemyHitsLowerTheHPBarOncePerEnable()
    {
        // The first hit leaves 0.85, and staying in reach another 0.2 s takes no more. The menu
        // steps lower and raise the bar by 0.1.
        Run("goto 78.6 1", "wait 0.1");
        Assert.Equal(0.85f, HP, 3);
        Run("wait 0.2");
        Assert.Equal(0.85f, HP, 3);
        Run("menu Player Change HP Down");
        Assert.Equal(0.75f, HP, 3);
        Run("menu Player Change HP Up");
        Assert.Equal(0.85f, HP, 3);
    }

    [Fact]
    public void PlayerMovesJumpsCrouchesAttacksAndDashes()
    {
        // After a second of input the speed is 5 to 6, and moving left flips the scale.
        Run("move 1 0", "wait 1");
        Assert.InRange(scene["Player"].GetComponent<Rigidbody2D>().velocity.x, 5, 6);
        Run("move -1 0");
        Assert.Equal(-1, scene["Player"].transform.localScale.x);
        Run("move 0 0", "wait 2", "jump press", "wait 0.3");
        Assert.True(At("Player").y > 2);
        Run("jump release", "wait 1", "move 0 -1");
        Assert.Equal("Pelronor-Crouch", scene["Player"].GetComponent<Animator>().currentState);
        Run("move 0 0", "attack press", "attack release");
        Assert.Equal("Pelronor-Attack", scene["Player"].GetComponent<Animator>().currentState);
        // During the attack, movement input leaves x unchanged to two decimals until CanMove; a
        // dash then covers more than 2 units in 0.3 s.
        float x = At("Player").x;
        Run("move 1 0", "wait 0.5");
        Assert.Equal(x, At("Player").x, 2);
        Run("call Player CanMove", "move 0 0", "dash press", "dash release", "wait 0.3");
        Assert.True(At("Player").x > x + 2);
        // The wall detector touches the wall: no speeding up towards it.
        Run("call Player CanMove", "wait 3", "goto 198.9 1", "wait 0.1", "move 1 0", "wait 1");
        // Pushing into the wall from 198.9 leaves x unchanged.
        Assert.Equal(198.9f, At("Player").x, 2);
        Assert.False(scene["GroundLevel"].GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void CameraFollowsHoldsAtTheLastZoneAndToggles()
    {
        // The camera tracks the player at 30, holds at 160 with the player at 165, and follows
        // again at 180. With following off it stays at 180, and switching it back on lets it catch
        // up to 190.
        Run("goto 30 1", "wait 2");
        Assert.Equal(30, Camera.main.transform.position.x, 1);
        Run("goto 165 1", "wait 2");
        Assert.Equal(160, Camera.main.transform.position.x, 1);
        Run("goto 180 1", "wait 2");
        Assert.Equal(180, Camera.main.transform.position.x, 1);
        Run("call CameraFollower FollowingToggle", "goto 190 1", "wait 2");
        Assert.Equal(180, Camera.main.transform.position.x, 1);
        Run("call CameraFollower FollowingToggle", "wait 2");
        Assert.Equal(190, Camera.main.transform.position.x, 1);
        // Following from outside every zone, before any zone was left, the camera keeps to the player.
        GameScene outside = GameScene.Build();
        // In a second scene with the player placed at 165 from the start, the camera follows him
        // there.
        outside["Player"].transform.position = new Vector3(165, 1);
        new Commands(outside).Execute("wait 2");
        Assert.Equal(165, Camera.main.transform.position.x, 1);
    }

    [Fact]
    public void RespawnFadesAndMovesThePlayerToTheLastCheckpoint()
    {
        // Before any checkpoint, a respawn fades out and back in and leaves the player where he is.
        Run("call CheckPointSystem RespawnCharacter", "wait 1.1");
        Assert.False(scene["FadePanel"].GetComponent<Animator>().GetBool("Fade"));
        Assert.Equal(0, At("Player").x, 2);
        // Reaching x 150 registers the second checkpoint.
        Assert.Contains("Last registered CPO is on CheckPoint2", Run("goto 150 1", "wait 0.1"));
        // The fade is set at once; after a second the player is at (149, 1) and the fade is
        // cleared. The menu item respawns him the same way.
        Run("goto 180 1", "call CheckPointSystem RespawnCharacter");
        Assert.True(scene["FadePanel"].GetComponent<Animator>().GetBool("Fade"));
        Run("wait 1");
        Assert.Equal(new Vector3(149, 1), At("Player"));
        Assert.False(scene["FadePanel"].GetComponent<Animator>().GetBool("Fade"));
        Run("goto 60 1", "menu CheckPointSystem Respawn Character", "wait 1.1");
        Assert.Equal(149, At("Player").x, 2);
    }
}
