/*
 * Drives the seeded scene with scripted commands and checks each player action end to end. The
 * actions covered are running, jumping and boosting, hooking, slashing, killing and targeting,
 * being caught, reloading and quitting, camera follow, keeping the world around the runner, and
 * titan leg bones.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class JobTests : Game
{
    [Fact]
    public void SpaceTogglesRunningAndPlaysTheBeginClip()
    {
        Run("press Space", "wait 30");
        Assert.False(player.running);
        Run("press Space", "wait 1");
        Assert.True(player.running);
        // Count reads all output since construction, so it includes anything logged during Load as
        // well as during both presses.
        Assert.Equal(3, Count("sound gameBegin"));
    }

    [Fact]
    public void RunsRightOnTheGroundAndStandsWhenStopped()
    {
        Run("wait 30");
        float x = player.transform.position.x;
        Run("wait 30");
        Assert.True(player.grounded);
        // Expected travel is 1000 × 0.02 × 0.4 = 8 units over the 30 waits, compared to 2
        // decimals.
        Assert.Equal(x + 1000 * 0.02f * 0.4f, player.transform.position.x, 2);
        Assert.Equal(0, player.transform.position.z);
        Run("press Space", "wait 30");
        x = player.transform.position.x;
        Run("wait 30");
        // Once Space stops the run, position must not change to 3 decimals.
        Assert.Equal(x, player.transform.position.x, 3);
    }

    [Fact]
    public void AirButtonJumpsThenBoostsUntilReleased()
    {
        // The first click leaves the ground and gives an upward speed above 15; the second click,
        // below, starts the boost.
        Run("wait 10", "click AirShootingButtonDown", "wait 10");
        Assert.False(player.grounded);
        Assert.True(player.this_rigibody.velocity.y > 15);
        var audio = Object.FindObjectOfType<AudioManager>();
        Run("click AirShootingButtonDown", "wait 30");
        Assert.True(player.shootingAir && player.airTrail.emitting && audio.airShootingAudio.isPlaying);
        Assert.True(audio.airShootingAudio.volume > 0 && player.this_rigibody.velocity.x > 30);
        Run("click AirShootingButtonUp", "wait 1");
        Assert.False(player.shootingAir || player.airTrail.emitting || audio.airShootingAudio.isPlaying);
    }

    [Fact]
    public void HookFliesAnchorsPullsAndReturns()
    {
        Run("wait 10", "click AirShootingButtonDown", "wait 10", "press L", "wait 1");
        Hook hook = player.hook;
        Assert.Equal(Hook.HookState.flying, hook.this_hookState);
        WaitUntil(() => hook.this_hookState == Hook.HookState.hittingTree);
        Run("wait 2");
        // Unit vector from player to anchored hook; the player's velocity direction must match it
        // within 0.1, meaning the hook is pulling.
        Vector3 pull = (hook.transform.position - player.transform.position).normalized;
        Assert.True(Vector3.Distance(pull, player.this_rigibody.velocity.normalized) < 0.1f);
        WaitUntil(() => hook.this_hookState == Hook.HookState.playerHolding);
        Run("wait 1");
        // The line's second point must track the hook to within half a unit after it returns.
        Assert.True(Vector3.Distance(hook.transform.position, player.hookLine.GetPosition(1)) < 0.5f);
    }

    [Fact]
    public void JSlashesWithASpinThenGravityReturns()
    {
        Run("wait 5", "press J", "wait 20");
        Assert.True(player.attacking && player.attackingEnemy);
        Assert.False(player.this_rigibody.useGravity);
        Assert.Equal(1, Count("sound slash"));
        Run("wait 15");
        // 90 + 720 = 810: the base heading of 90 on y plus two full turns.
        Assert.Equal(90 + 720, player.playerTargetRotation.y);
        Run("wait 45");
        Assert.False(player.attacking);
        Assert.True(player.this_rigibody.useGravity);
    }

    [Fact]
    public void SlashesBesideALockedNeckKillTheTitanOnce()
    {
        Titan first = titan;
        Vector3 neck = first.neckPos.position;
        WaitUntil(() => player.targetEnemy);
        // Slash, attack button, then a second slash while the neck is locked; the single kill and
        // the single blood and titan sounds show the titan dies only once.
        Run("press J", "wait 6", "click AttackButtonDown", "wait 6", "press J", "wait 40");
        Assert.Equal(1, canvas.killNum);
        Assert.Contains("1", canvas.killNumText.text);
        Assert.True(first.bloodEffects[0].isPlaying && first.bloodEffects[1].isPlaying);
        Assert.False(first.body.GetComponent<Rigidbody>().isKinematic);
        Assert.Null(first.head.GetComponent<CharacterJoint>());
        // The head, its joint removed, has been flung more than one unit past where the neck was.
        Assert.True(first.head.transform.position.x > neck.x + 1);
        Assert.Equal(1, Count("sound blood"));
        Assert.Equal(1, Count("sound titan"));
        var cam = Object.FindObjectOfType<MainCam>();
        // shakeTimer is private and is read by reflection; if it is renamed or is not a float,
        // this line throws instead of failing the assert.
        Assert.True((float)typeof(MainCam).GetField("shakeTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cam) > 0);
    }

    [Fact]
    public void TitanAheadWithinReachBecomesTheTarget()
    {
        Titan first = titan;
        Assert.False(player.targetEnemy || first.neckCircleVisual.activeSelf);
        // Locking waits until the neck is within 20 units, then needs one more wait to update the
        // target and the neck circle.
        WaitUntil(() => Vector3.Distance(player.transform.position, first.neckPos.position) < 20);
        Run("wait 1");
        Assert.Same(first.neckPos.gameObject, player.targetEnemy);
        Assert.True(first.neckCircleVisual.activeSelf);
    }

    [Fact]
    public void HandCatchesAndJPressesBreakFreeWithACounterattack()
    {
        WaitUntil(() => player.catching);
        Run("wait 40");
        Assert.True(canvas.catchPanel.activeSelf);
        // The catch slider mirrors the player's catch timer, to 3 decimals.
        Assert.Equal(player.catchingTimer, canvas.catchSlider.value, 3);
        // One J press is not enough to break free; the second frees the player, hides the panel
        // and counts a kill as the counterattack.
        Run("press J", "wait 2");
        Assert.True(player.catching);
        Run("press J", "wait 40");
        Assert.False(player.catching);
        Assert.False(canvas.catchPanel.activeSelf);
        Assert.Equal(1, canvas.killNum);
    }

    [Fact]
    public void RReloadsTheSceneAndEscapeQuits()
    {
        Run("wait 30");
        Player before = player;
        Run("press R", "wait 1");
        // UnityEngine.Object converts to false once destroyed, so this shows that the reload
        // replaced the old player.
        Assert.False(before);
        Assert.True(player.transform.position.x < 1);
        Assert.Equal(0.8f, Time.timeScale);
        Run("press Escape", "wait 5");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void CameraFollowsAtItsOffsetAndLooksAhead()
    {
        var cam = Object.FindObjectOfType<MainCam>();
        Run("wait 30", "press Space", "wait 120");
        // The camera sits at the player's position plus its offset, within 0.1.
        Assert.True(Vector3.Distance(cam.transform.position, player.transform.position + cam.offset) < 0.1f);
        Assert.True(cam.lookAtPos.x > player.transform.position.x);
        Vector3 look = (cam.lookAtPos - cam.transform.position).normalized;
        // The camera's forward axis must point at lookAtPos within 0.05, and that point lies ahead
        // of the player on x.
        Assert.True(Vector3.Distance(cam.transform.rotation * Vector3.forward, look) < 0.05f);
    }

    [Fact]
    public void WorldIsKeptAroundTheRunner()
    {
        // Jump, boost for 600 waits, then check that every recycled object lies in a window around
        // the player's x.
        Run("wait 10", "click AirShootingButtonDown", "wait 10", "click AirShootingButtonDown", "wait 600");
        float x = player.transform.position.x;
        Assert.True(x > 300);
        // Windows around x: terrains from 200 behind to 300 ahead, walls from 100 behind to 400
        // ahead, trees and titans from 21 behind to 70 ahead. At least one tree and one titan must
        // be ahead, and the cloud within 5 behind.
        Assert.All(Object.FindObjectOfType<TerrainsManager>().terrains, t => Assert.InRange(t.transform.position.x, x - 200, x + 300));
        Assert.All(Object.FindObjectOfType<Walls>().walls, w => Assert.InRange(w.position.x, x - 100, x + 400));
        Assert.All(Object.FindObjectsOfType<MainTree>(), t => Assert.InRange(t.transform.position.x, x - 21, x + 70));
        Assert.All(Object.FindObjectsOfType<Titan>(), t => Assert.InRange(t.transform.position.x, x - 21, x + 70));
        Assert.Contains(Object.FindObjectsOfType<MainTree>(), t => t.transform.position.x > x);
        Assert.Contains(Object.FindObjectsOfType<Titan>(), t => t.transform.position.x > x);
        Assert.InRange(Object.FindObjectOfType<Walls>().cloud.transform.position.x, x - 5, x);
    }

    [Fact]
    public void DAndAStepTheLegsUntilReleasedAndMusclesTurnBonesToRest()
    {
        Run("press Space", "wait 1", "hold D", "wait 1");
        var bones = Object.FindObjectOfType<TitanBones>();
        Assert.True(bones.Right);
        // Holding D drives the right leg at 3 and the left at −1.5 on x; after release and 240
        // waits the right leg moves at 1.5.
        Assert.Equal(3, bones.rightLeg.velocity.x, 3);
        Assert.Equal(-1.5f, bones.leftLeg.velocity.x, 3);
        Run("release D", "wait 240");
        Assert.False(bones.Right);
        Assert.Equal(1.5f, bones.rightLeg.velocity.x, 3);
        Run("hold A", "wait 1", "release A", "wait 1");
        Assert.Equal(-1.5f, bones.leftLeg.velocity.x, 3);
        Quaternion rest = Quaternion.Euler(bones.muscles[0].restRotation);
        // Snap the left leg to identity, then require alignment with the first muscle's rest
        // rotation to rise after one wait, rise further after 120, and end above 0.999.
        bones.leftLeg.transform.rotation = Quaternion.identity;
        float before = Alignment(bones.leftLeg.rotation, rest);
        Run("wait 1");
        float after = Alignment(bones.leftLeg.rotation, rest);
        Run("wait 120");
        Assert.True(before < after && after < Alignment(bones.leftLeg.rotation, rest));
        Assert.True(Alignment(bones.leftLeg.rotation, rest) > 0.999f);
    }

    /// <summary>
    /// Absolute dot product of two unit quaternions: 1 for the same rotation, and q and −q count
    /// alike because the sign is dropped.
    /// </summary>
    static float Alignment(Quaternion a, Quaternion b) => Mathf.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w);
}
