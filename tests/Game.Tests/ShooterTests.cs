/*
 * Plays the shooter mini-game through its scenes and components. A full round runs from the
 * shooter home to a victory that pays 100 chips, and the enemy's AI is shown to walk beyond 15
 * units and to stand and fire within them. Bullets hurt only the other side, the round ends once
 * on death, and the bullet pool reuses a returned bullet before growing. A separate check runs the
 * FSM builder's nested states, conditions, updates and events. Positions are set by hand and time
 * is advanced with wait commands, so each assert depends on the timing just before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FSM;
using Gamekit2D;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ShooterTests : HostTest
{
    [Fact]
    public void ARoundFromTheShooterHomeEndsInVictoryWithChips()
    {
        Start("ShooterHomeScene");
        long chips = GameData.mGameData.getChips();
        // Holding RightButton moves the player right while the enemy walks left toward it.
        Run("click PlayButton", "press RightButton", "wait 0.5");
        Assert.True(Find("Player").transform.position.x > 0);
        Assert.True(Find("Enemy").transform.position.x < 25);
        Assert.Equal("Walk", Get<Animator>("Enemy").currentState);

        // After about 3 s of closing in the enemy must be shooting, and both health sliders must
        // be partly down but above zero.
        Run("wait 2.8", "release RightButton", "press ShootButton", "wait 1");
        Assert.Equal("Shoot", Get<Animator>("Enemy").currentState);
        Assert.InRange(Get<Slider>("EnemyHealth").value, 0.1f, 0.9f);
        Assert.InRange(Get<Slider>("PlayerHealth").value, 0.1f, 0.9f);

        Run("wait 1.5", "release ShootButton");
        Assert.Equal("VICTORY!", Get<Text>("Header").text);
        // Winning pays 100 chips, which are saved and then shown on the shooter home after
        // returning.
        Assert.Equal("100", Get<Text>("WinChips").text);
        Assert.Equal(chips + 100, GameData.mGameData.getChips());

        Run("click HomeButton", "click PlayButton");
        Assert.Equal((chips + 100).ToString(), Get<Text>("ChipsText").text);
        Run("click BackButton");
        Assert.Equal("ShooterHomeScene", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Counts the bullets currently out of the pool.
    /// </summary>
    static int Fired(BulletPool pool) => pool.pool.Count(b => !b.inPool);

    [Fact]
    public void TheEnemyWalksOnlyWhileThePlayerIsMoreThan15AwayAndFiresWithin()
    {
        Start("ShooterGameScene");
        Transform player = Find("Player").transform, enemy = Find("Enemy").transform;
        AICharacter ai = enemy.GetComponent<AICharacter>();
        // With the player far off, the enemy must walk; after 1 s it is near x = 20 and has not
        // fired.
        player.position = new Vector3(-100, 0, 0);
        Run("wait 1");
        Assert.InRange(enemy.position.x, 19f, 21f);
        Assert.Equal("Walk", enemy.GetComponent<Animator>().currentState);
        Assert.Equal(0, Fired(ai.bulletPool));

        // 14.5 units is within 15, so the enemy must stop where it stands, switch to Shoot and
        // fire bullets that fall, with negative y velocity.
        player.position = new Vector3(enemy.position.x - 14.5f, 0, 0);
        float x = enemy.position.x;
        Run("wait 1");
        Assert.Equal(x, enemy.position.x);
        Assert.Equal("Shoot", enemy.GetComponent<Animator>().currentState);
        Assert.True(Fired(ai.bulletPool) > 0);
        Assert.All(ai.bulletPool.pool.Where(b => !b.inPool), b => Assert.True(b.rigidbody2D.velocity.y < 0));

        // Sixteen units away is beyond 15 again, so the enemy must walk, here toward greater x.
        player.position = new Vector3(x + 16, 0, 0);
        Run("wait 0.1");
        Assert.True(enemy.position.x > x);
        Assert.Equal("Walk", enemy.GetComponent<Animator>().currentState);
    }

    [Fact]
    public void PlayerBulletsHurtTheEnemyAndItsDeathEndsTheRoundOnce()
    {
        Start("ShooterGameScene");
        AICharacter enemy = Get<AICharacter>("Enemy");
        PlayerMovement player = Get<PlayerMovement>("Player");
        int ends = 0;
        enemy.mGameOver.EndGame += () => ends++;
        long chips = GameData.mGameData.getChips();

        // A trigger that is no bullet (a zone) over both characters hurts neither.
        GameObject zone = new GameObject("Zone");
        BoxCollider2D box = zone.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        // A 1000 by 1000 trigger covers both characters; it must raise no exception and take no
        // health from either.
        box.size = new Vector2(1000, 1000);
        Run("wait 0.1");
        UnityEngine.Object.Destroy(zone);
        Assert.DoesNotContain(Output, l => l.StartsWith("EXCEPTION"));
        Assert.Equal((100f, 100f), (enemy.mHealth, player.mHealth));

        // A player bullet at the enemy takes 20: 100 becomes 80, and the slider shows 80 / 100 =
        // 0.8.
        player.bulletPool.Pop(enemy.transform.position);
        Run("wait 0.1");
        Assert.Equal(80f, enemy.mHealth);
        Assert.Equal(0.8f, Get<Slider>("EnemyHealth").value, 3);
        // The enemy's own bullet must not hurt the enemy.
        enemy.bulletPool.Pop(enemy.transform.position);
        Run("wait 0.1");
        Assert.Equal(80f, enemy.mHealth);

        // Four more hits of 20 bring the enemy to 0. The later player death must not fire EndGame
        // a second time, so the result stays VICTORY with 100 chips paid once.
        for (int i = 0; i < 6; i++) { player.bulletPool.Pop(enemy.transform.position); Run("wait 0.1"); }
        for (int i = 0; i < 12; i++) { enemy.bulletPool.Pop(player.transform.position); Run("wait 0.1"); }
        Assert.True(player.mHealth <= 0);
        Assert.Equal(1, ends);
        Assert.True(enemy.mGameOver.gameOver);
        Assert.Equal("VICTORY!", Get<Text>("Header").text);
        Assert.Equal("Die", enemy.GetComponent<Animator>().currentState);
        Assert.Equal(chips + 100, GameData.mGameData.getChips());
    }

    [Fact]
    public void ThePoolReusesAReturnedBulletBeforeMakingANewOne()
    {
        Start("ShooterGameScene");
        BulletPool pool = Get<PlayerMovement>("Player").bulletPool;
        int made = pool.pool.Count;
        BulletObject first = pool.Pop(Vector2.zero);
        // A returned bullet is deactivated and marked as in the pool.
        first.ReturnToPool();
        Assert.False(first.instance.activeSelf);

        // The next Pop must give back that same bullet and move it to the position asked for.
        Assert.Same(first, pool.Pop(new Vector2(4, 4)));
        Assert.Equal(new Vector3(4, 4, 0), first.instance.transform.position);
        // Taking every other pooled bullet leaves the pool size unchanged; only one more Pop adds
        // a new bullet.
        for (int i = 1; i < made; i++) pool.Pop(Vector2.zero);
        Assert.Equal(made, pool.pool.Count);
        pool.Pop(Vector2.zero);
        Assert.Equal(made + 1, pool.pool.Count);
    }

    class Scored : EventArgs { public int points; }

    [Fact]
    public void TheStateMachineRunsEnterExitConditionsAndEventsOfTheActiveState()
    {
        // The README's example.
        var log = new List<string>();
        bool loaded = false;
        // Loading changes to Playing through its condition on Parent, and entering Playing moves
        // it to its child Running. Running handles updates, a plain Pause event and a typed Score
        // event.
        IState machine = new StateMachineBuilder()
            .State("Loading")
                .Enter(s => log.Add("enter Loading"))
                .Exit(s => log.Add("exit Loading"))
                .Condition(() => loaded, s => s.Parent.ChangeState("Playing"))
                .Event("Pause", s => log.Add("Loading paused"))
            .End()
            .State("Playing")
                .Enter(s => { log.Add("enter Playing"); s.ChangeState("Running"); })
                .State("Running")
                    .Enter(s => log.Add("enter Running"))
                    .Exit(s => log.Add("exit Running"))
                    .Update((s, dt) => log.Add("run " + dt))
                    .Event("Pause", s => log.Add("Running paused"))
                    .Event<Scored>("Score", (s, e) => log.Add("scored " + e.points))
                .End()
            .End()
            .Build();

        machine.ChangeState("Loading");
        // The condition is false, so the first update only runs the Enter of Loading.
        machine.Update(0.5f);
        Assert.Equal(new[] { "enter Loading" }, log);

        loaded = true;
        // Once the condition holds on update, Loading exits and Playing enters, and the Enter of
        // Playing goes straight into Running.
        machine.Update(0.5f);
        Assert.Equal(new[] { "enter Loading", "exit Loading", "enter Playing", "enter Running" }, log);

        log.Clear();
        machine.Update(0.5f);
        machine.TriggerEvent("Pause");
        machine.TriggerEvent("Score", new Scored { points = 3 });
        machine.ChangeState("Loading");
        // Update and both events reach the active child Running; changing back to Loading runs the
        // Exit of Running before the Enter of Loading.
        Assert.Equal(new[] { "run 0.5", "Running paused", "scored 3", "exit Running", "enter Loading" }, log);
    }
}
