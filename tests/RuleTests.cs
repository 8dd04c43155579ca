/*
 * Checks the game's priority and limit rules. Each scenario calls Load again to start from the
 * same seeded layout, and position-based cases teleport the player first.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class RuleTests : Game
{
    [Fact]
    public void HookPrefersTheLockedNeckThenTheTitanRayThenTheTreeRayThenAPointAhead()
    {
        // With no lock, the hook aims at z 0 within 2 units before the titan's x.
        Run("press L", "wait 1");
        Assert.Equal(0, player.hook.flyingTargetPos.z);
        Assert.InRange(player.hook.flyingTargetPos.x, titan.transform.position.x - 2, titan.transform.position.x);

        Load();
        WaitUntil(() => player.targetEnemy);
        Run("press L", "wait 1");
        Assert.Equal(titan.neckPos.position, player.hook.flyingTargetPos);

        Load();
        // At height 12 the aim has z 5; at height 100 it falls back to 20 ahead and 4 up.
        Teleport(0, 12);
        Run("press L", "wait 1");
        Assert.Equal(5, player.hook.flyingTargetPos.z);

        Load();
        Teleport(0, 100);
        Run("press L", "wait 1");
        Assert.Equal(player.transform.position + new Vector3(20, 4), player.hook.flyingTargetPos);

        Load();
        WaitUntil(() => player.targetEnemy);
        // Locked, then lifted high: pressing the hook button switches the hook to playerHolding.
        Teleport(player.transform.position.x, 100);
        Run("press L", "wait 1", "click HookButtonDown");
        Assert.Equal(Hook.HookState.playerHolding, player.hook.this_hookState);
    }

    [Fact]
    public void SlashFlipsByTheTargetsHeightAndKillsNothingOutOfReach()
    {
        // A target 5 below flips −720 on x and one 5 above flips +720; level gives the 810 spin on
        // y. Standing 14 units short of the neck, the slash hits nothing.
        foreach ((float dy, Vector3 turn) in new[] { (-5f, new Vector3(-720, 90, 0)), (5f, new Vector3(720, 90, 0)), (0f, new Vector3(0, 810, 0)) })
        {
            Load();
            WaitUntil(() => player.targetEnemy);
            Run("press Space", "wait 2");
            Vector3 neck = titan.neckPos.position;
            Teleport(neck.x - 14, neck.y + dy);
            Run("press J", "wait 40");
            Assert.Equal(turn, player.playerTargetRotation);
            Assert.False(titan.hitted);
        }
    }

    [Fact]
    public void HitTitansCountAStreakWithinThreeSecondsAndNoLongerGrab()
    {
        Run("wait 10");
        Titan[] titans = Object.FindObjectsOfType<Titan>();
        // Two hits 60 waits apart both count, giving 2.
        titans[0].Hitted();
        Run("wait 60");
        titans[1].Hitted();
        Assert.Equal(2, canvas.killNum);

        Load();
        Run("wait 10");
        titans = Object.FindObjectsOfType<Titan>();
        // After a hit, the player passes the hand without being caught; a second hit after the
        // longer gap leaves the count at 1.
        titans[0].Hitted();
        float hand = Object.FindObjectOfType<TItanHand>().transform.position.x;
        WaitUntil(() => player.transform.position.x > hand + 2);
        Assert.False(player.catching);
        Run("wait 200");
        titans[1].Hitted();
        Assert.Equal(1, canvas.killNum);
    }

    [Fact]
    public void SlashPassesTheHandWithoutBeingCaught()
    {
        float hand = Object.FindObjectOfType<TItanHand>().transform.position.x;
        // Pressing J from 7.5 units before the hand carries the player 2 past it uncaught.
        WaitUntil(() => player.transform.position.x > hand - 7.5f);
        Run("press J");
        WaitUntil(() => player.transform.position.x > hand + 2);
        Assert.False(player.catching);
    }

    [Fact]
    public void AttackButtonFillsTheMeterAndAnEmptyMeterEndsTheGame()
    {
        // After 40 waits two attack clicks free the player; after 80 waits one click ends the game
        // instead, and restarting clears both gameOver and catching.
        WaitUntil(() => player.catching);
        Run("wait 40", "click AttackButtonDown", "wait 1");
        Assert.True(player.catching);
        Run("click AttackButtonDown", "wait 1");
        Assert.False(player.catching);

        Load();
        WaitUntil(() => player.catching);
        Run("wait 80", "click AttackButtonDown", "wait 1");
        Assert.True(canvas.gameOver && canvas.gameOverPanel.activeSelf && player.catching);
        Assert.False(canvas.buttons.activeSelf);
        Run("click ResrartButtonClick");
        Assert.False(canvas.gameOver || player.catching);
    }
}
