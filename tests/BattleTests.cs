using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    /// <summary>A battle as the team set-up starts it: the lead Hanano, Lilith on the bench.</summary>
    private static void Battle(Action<PlayerInfo> setup = null, int level = 1, PLAY_MODE_ENUM mode = PLAY_MODE_ENUM.play_mode_customs, string enemies = null, Difficulty_Type_Enum diff = Difficulty_Type_Enum.E_Normal)
    {
        // The BossId is only filled in customs mode and is 0 otherwise. A non-null enemies string
        // replaces the map's comma-separated enemy list, so "1" gives a single entry.
        World.StartBattle(() =>
        {
            StMap map = LocalDataService.GetStMapById(level);
            return new GameData { GameMode = mode, Difficulty = diff, CurrentLevel = level, BossId = mode == PLAY_MODE_ENUM.play_mode_customs ? map.boss : 0, Wave = map.wave, EnemyList = (enemies ?? map.enemyIDs).Split(',') };
        }, info => { UnityEngine.Random.InitState(7); if (setup != null) setup(info); });
    }

    private static PlayerController Hero { get { return (PlayerController)PlayerControllerBase.curPlayer; } }
    private static LevelManager Level { get { return LevelManager.Instance; } }
    private static string Label(string name) { return World.Find(name).GetComponent<UILabel>().text; }
    private static string Sprite(string name) { return World.Find(name).GetComponent<UISprite>().spriteName; }

    /// <summary>The wave's enemies once spawned, the first placed at x.</summary>
    private static EnemyAIData FirstEnemy(float x)
    {
        // Waits 1.1 s for the wave to spawn; the tests rely on the enemies being in Level.enemys
        // by then.
        Host.Wait(1.1f);
        EnemyAIData e = Level.enemys[0];
        e.transform.position = new Vector3(x, 0, 0);
        return e;
    }

    private static void Until(Func<bool> done)
    {
        // Runs at most 900 frames, which is 30 s at 1/30 s a frame. The check after the loop fails
        // the test if the condition never came true.
        for (int i = 0; i < 900 && !done(); i++) Host.Frame();
        Assert.True(done());
    }

    private static void KillWave()
    {
        while (Level.enemys.Count > 0)
        {
            // ToArray takes a copy because a dying enemy can leave Level.enemys while the loop
            // runs. The 1000000 damage is meant to finish any enemy in one hit.
            foreach (EnemyAIData e in Level.enemys.ToArray())
                e.GetComponent<ITakeDamage>().Damage(Hero.gameObject, 1000000, 0, DAMAGE_TYPE_ENUM.damage_type_normal, 0);
            Host.Frame();
        }
        // One more frame after the list empties; callers check the next wave or the end state
        // right after this returns.
        Host.Frame();
    }

    [Fact]
    public void TheHudShowsTheTeamLevelSkillsHpTimeAndTheRoundAndTakesFireAndJoystickApart()
    {
        Battle();
        Host.Wait(1.1f);
        string screen = Program.Screen();
        foreach (string s in new[] { "head1icon [nurse01]", "level1 \"1\"", "name \"花野\"", "head2icon [lilith_6]", "levellabel \"第1关\"",
            "skill1 [skill2_1]", "skill2 [skill2_2]", "attack [attack_Hanano]", "curhp \"500\"", "maxhp \"/500\"", "time \"00:01\"", "RoundNum [com_1]" })
            Assert.Contains(s, screen);
        // The team has two heroes, so no third head slot is built.
        Assert.Null(World.Find("head3"));
        Assert.Equal(2, Level.enemys.Count);
        // The camera's x follows the hero from the start.
        Assert.Equal(Hero.transform.position.x, Camera.main.transform.position.x);

        World.Run("press BtnAttack");
        World.Run("press JoyRight");
        Host.Wait(0.3f);
        World.Run("release JoyRight");
        float x = Hero.transform.position.x;
        // x is read before Fires runs. The next line then shows that the hero stood still while
        // firing after the joystick was released.
        Assert.True(x > 1 && Fires());
        Assert.Equal(x, Hero.transform.position.x);
        World.Run("release BtnAttack");
        Assert.False(Fires());
        World.Run("press BtnAttack");
        World.Run("press JoyLeft");
        World.Run("release BtnAttack");
        // Fires waits 0.9 s in all, and JoyLeft is still held during that time. That is why the
        // next check can expect the hero to have walked more than 2 units left.
        Assert.False(Fires());
        Assert.True(Hero.transform.position.x < x - 2);
        World.Run("release JoyLeft");
        x = Hero.transform.position.x;
        Host.Wait(0.5f);
        Assert.Equal(x, Hero.transform.position.x);
        Assert.Empty(Host.Errors);
    }

    /// <summary>Whether the hero shoots in the next 0.6 s, once the bullets of the last 0.3 s are gone.</summary>
    private static bool Fires()
    {
        Host.Wait(0.3f);
        // 18 frames at 1/30 s each make the 0.6 s window.
        for (int i = 0; i < 18; i++, Host.Frame())
            if (Host.Roots.Any(r => r.name.Contains("NormalBullet"))) return true;
        return false;
    }

    [Fact]
    public void TheJoystickJumpAndSlideMoveTheHero()
    {
        Battle();
        Transform hero = Hero.transform;
        World.Run("press JoyRight");
        Host.Wait(1);
        World.Run("release JoyRight");
        Assert.InRange(hero.position.x, 3.8f, 4.4f);
        // A yaw of 90 means the hero faces right; a yaw of 270 means it faces left.
        Assert.Equal(90, hero.localEulerAngles.y, 1);
        float x = hero.position.x;
        Host.Wait(0.5f);
        Assert.Equal(x, hero.position.x);
        // A click only turns the hero. x stays the reference, so the dash later is measured from
        // the spot where the hero stopped.
        World.Run("click JoyLeft");
        Assert.Equal(270, hero.localEulerAngles.y, 1);
        World.Run("click BtnJump");
        Host.Wait(0.3f);
        Assert.True(hero.position.y > 1);
        Host.Wait(1.5f);
        Assert.Equal(0, hero.position.y, 2);
        World.Run("click BtnDash");
        Host.Wait(0.5f);
        // The dash goes the way the hero faces, which is left after the click, so it moves 2.8 to
        // 3.5 units back.
        Assert.InRange(hero.position.x, x - 3.5f, x - 2.8f);
    }

    [Fact]
    public void HoldingFireShootsTheFirstEnemyAlongTheFacingATouchingOneToo()
    {
        Battle(enemies: "1");
        EnemyAIData near = FirstEnemy(0.2f), far = Level.enemys[1];
        // The far enemy stands 4 units along the facing with its damage component switched off.
        // Its HP check below shows that only the touching enemy was shot.
        far.transform.position = new Vector3(4, 0, 0);
        ((Behaviour)far.GetComponent<ITakeDamage>()).enabled = false;
        Hero.WuDi(10);
        World.Run("press BtnAttack");
        Until(() => near.DataHp <= 0);
        World.Run("release BtnAttack");
        Assert.Equal(far.DataMaxHp, far.DataHp);
        string[] fonts = World.Find("FontCreate").transform.Cast<Transform>().Select(t => t.name + t.GetComponent<UILabel>().text).ToArray();
        // Each hit shows a damage number of 21.
        Assert.Contains("number21", fonts);
        int hp = near.DataHp;
        // Every hit did 21, so the combo count is the HP lost divided by 21. For example, 84 HP
        // lost gives a ComboMax of 4.
        Assert.Equal((near.DataMaxHp - hp) / 21, Level.GetResultData().ComboMax);
        Host.Wait(2);
        Assert.Equal(hp, near.DataHp);
        // Two seconds after the fire stops the HP has not changed, and the floating damage numbers
        // have all been removed.
        Assert.Empty(World.Find("FontCreate").transform.Cast<Transform>());
    }

    [Fact]
    public void SpecialFireAndTheSkillWithItsCooldown()
    {
        Battle(enemies: "1");
        EnemyAIData enemy = FirstEnemy(2.5f);
        // A dodge of -1000 makes every hit land, and a critical of 0 rules out critical hits, so
        // the skill's damage is exactly 42.
        enemy.DataDodge = -1000;
        Hero.DataCritical = 0;
        Hero.WuDi(100);
        World.Run("click BtnSkill1");
        Assert.Equal(enemy.DataMaxHp - 42, enemy.DataHp);
        // The second click comes at once and does nothing, because skill 1 is still cooling down.
        World.Run("click BtnSkill1");
        Assert.Equal(enemy.DataMaxHp - 42, enemy.DataHp);
        Animator animator = Hero.GetComponent<Animator>();
        World.Run("click BtnSkill2");
        Assert.Equal("skill", animator.state);
        Host.Wait(1);
        Assert.Equal("28", Label("timelabel"));
        Assert.InRange(World.Find("mask").GetComponent<UISprite>().fillAmount, 0.9f, 0.97f);
        // The animator is set back to idle so that a click during the cooldown can be told apart
        // by the state staying idle.
        animator.Play("idle");
        World.Run("click BtnSkill2");
        Assert.Equal("idle", animator.state);
        Host.Wait(29);
        // After 30 s in all the cooldown label is empty, and the next click plays the skill again.
        Assert.Equal("", Label("timelabel"));
        World.Run("click BtnSkill2");
        Assert.Equal("skill", animator.state);
    }

    [Fact]
    public void InvincibilityAndHpCostTwentyDiamondsElseThePromptPausesTheGame()
    {
        Battle(info => info.diamond = 40);
        Hero.DataHp = 100;
        World.Run("click BtnHp");
        // BtnHp spends 20 of the 40 diamonds and adds 100 HP: 100 becomes 200.
        Assert.Equal(200, Hero.DataHp);
        World.Run("click BtnWudi");
        Hero.Damage(Hero.gameObject, 1000, 1000, DAMAGE_TYPE_ENUM.damage_type_normal, 0);
        Assert.Equal(200, Hero.DataHp);
        // BtnWudi takes the other 20 diamonds, which leaves 0.
        Assert.Equal(0, LocalDataService.GetPlayerInfo().diamond);
        Host.Wait(5.1f);
        Hero.Damage(Hero.gameObject, 100, 1000, DAMAGE_TYPE_ENUM.damage_type_normal, 0);
        // After 5.1 s the protection has ended, and the 100 damage takes 90 HP.
        Assert.Equal(200 - 90, Hero.DataHp);

        World.Run("click BtnHp");
        Assert.NotNull(World.Find("messagelb"));
        // With no diamonds the prompt opens and the game stops with a timeScale of 0. OK closes it
        // again, spends nothing and leaves the HP as it was.
        Assert.Equal(0, Time.timeScale);
        World.Run("click OkBtn");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, Level.playerInfo.diamond);
        Assert.Equal(110, Hero.DataHp);
    }

    [Fact]
    public void PauseSwitchesMusicAndResumesBackGoesToTheMenuRestartCostsNineStamina()
    {
        Battle(info => info.sp = 20);
        World.Run("click BtnPause");
        Assert.Equal(Game_State_Enum.S_Pause, Level.GameState);
        Assert.Equal(0, Time.timeScale);
        World.Run("click BtnMusic");
        Assert.False(LocalDataService.GetPlayerInfo().music);
        Assert.Equal(-3, World.Find("music").transform.localPosition.x);
        Assert.Equal(115, World.Find("sound").transform.localPosition.x);
        World.Run("click BtnResume");
        Assert.Equal(Game_State_Enum.S_Running, Level.GameState);
        Assert.Null(World.Find("pause"));
        World.Run("click BtnPause");
        World.Run("click BtnRestart");
        // A restart takes 9 of the 20 stamina and puts timeScale back to 1 before the Loading
        // scene.
        Assert.Equal(11, LocalDataService.GetPlayerInfo().sp);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Shooting2D", Loading.NextScene);
        Assert.Equal("Loading", Application.loadedLevelName);

        // The static world carries over, so a second battle checks that going back to the menu
        // also undoes the pause's timeScale of 0.
        Battle();
        World.Run("click BtnPause");
        World.Run("click BtnBack");
        Assert.Equal("UI", Loading.NextScene);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void HoldingABenchHeadAndReleasingOnItSwitchesHero()
    {
        Battle();
        World.Run("press JoyRight");
        Host.Wait(0.5f);
        World.Run("release JoyRight");
        Vector3 at = Hero.transform.position;
        World.Run("press head2");
        World.Run("release head2");
        Assert.Equal(Player_Type_Enum.player_type_Lilith, Hero.playerType);
        Assert.Equal(Player_Type_Enum.player_type_Lilith, Level.MPlayerType);
        // The new hero takes the old hero's x, and the old hero's object is removed.
        Assert.Equal(at.x, Hero.transform.position.x);
        Assert.Null(World.Find("Hanano"));
        Assert.Equal("lilith_6", Sprite("head1icon"));
        Assert.Equal("nurse01", Sprite("head2icon"));
        Assert.Equal("skill3_1", Sprite("skill1"));
        // The team's character ids swap places along with the head icons.
        Assert.Equal(3, Level.playerInfo.character1id);
        Assert.Equal(2, Level.playerInfo.character2id);
    }

    [Fact]
    public void TheDownedLeadMakesWayForTheNextLivingHeroAndALostTeamEndsTheRun()
    {
        Battle();
        Hero.Damage(Hero.gameObject, 100000, 1000, DAMAGE_TYPE_ENUM.damage_type_normal, 0);
        Assert.Equal(Player_Type_Enum.player_type_Lilith, Hero.playerType);
        // When the lead falls, the bench hero takes over at full HP.
        Assert.Equal("500", Label("curhp"));
        // A downed hero can't be switched back in, either by the method or by the head button.
        Assert.False(Level.ChangePeople(Player_Type_Enum.player_type_Hanano));
        World.Run("press head2");
        World.Run("release head2");
        Assert.Equal(Player_Type_Enum.player_type_Lilith, Hero.playerType);
        Hero.DataHp = 30;
        // The remaining 30 HP is left to the enemies; the run ends in S_Over and input is turned
        // off.
        Until(() => Level.GameState == Game_State_Enum.S_Over);
        Assert.False(Level.CanInput);
        Host.Wait(2);
        Assert.Equal("DEFEAT", Label("title1"));
    }

    [Fact]
    public void HitDamageAndCriticalRules()
    {
        // These values pin down the formulas: 80 against 10 gives 70 accuracy, 30 against 40 gives
        // 21 attack, and attack never drops below 1, even at 1 against 500.
        Assert.Equal(70, GeneralFunction.GetRealAccuracy(80, 10));
        Assert.Equal(21, GeneralFunction.GetRealAttack(30, 40));
        Assert.Equal(1, GeneralFunction.GetRealAttack(1, 500));
        // A hit chance of 0 never hits and a hit chance of 100 always hits, over 50 tries each.
        Assert.DoesNotContain(true, Enumerable.Range(0, 50).Select(i => GeneralFunction.CheckHit(0)));
        Assert.True(Enumerable.Range(0, 50).All(i => GeneralFunction.CheckHit(100)));

        Battle();
        // With 5 as the third argument the blow misses and the HP stays at 500.
        Hero.Damage(Hero.gameObject, 100, 5, DAMAGE_TYPE_ENUM.damage_type_normal, 0);
        Assert.Equal(500, Hero.DataHp);
        Hero.Damage(Hero.gameObject, 100, 1000, DAMAGE_TYPE_ENUM.damage_type_normal, 100);
        // With 1000 as the third argument and 100 as the last, the blow lands as a critical for
        // 181, and the HP label follows.
        Assert.Equal(500 - 181, Hero.DataHp);
        Assert.Equal("319", Label("curhp"));
        string[] fonts = World.Find("FontCreate").transform.Cast<Transform>().Select(t => t.name + t.GetComponent<UILabel>().text).ToArray();
        // One floating text per blow, in order: the miss, then the critical.
        Assert.Equal(new[] { "missmiss", "crit181" }, fonts);
    }

    [Fact]
    public void EnemiesPatrolTurnAtWallsFindTheHeroByTheSideRaysAndChase()
    {
        Battle(enemies: "1");
        EnemyAIData enemy = FirstEnemy(13.5f);
        EnemyControll control = enemy.GetComponent<EnemyControll>();
        Hero.transform.position = new Vector3(-13, 0, 0);
        // The enemy is set to head right from 13.5. Within two frames its right-side ray reports
        // the wall, and it turns left.
        control.MDirectionNotRotate = Enemy_Direction.enemy_dir_right;
        Host.Frame();
        Host.Frame();
        Assert.True(control.m_ColliderRight);
        Assert.Equal(Enemy_Direction.enemy_dir_left, control.MDirection);
        Assert.Equal(270, enemy.transform.localEulerAngles.y, 1);
        Host.Wait(3);
        Assert.True(enemy.transform.position.x < 13);
        Hero.transform.position = new Vector3(enemy.transform.position.x - 5, 0, 0);
        Host.Wait(1);
        // With the hero 5 units off, the enemy walks up to a distance of 2.5 to 3.6 units within a
        // second and stays in its walk state.
        Assert.InRange(enemy.transform.position.x - Hero.transform.position.x, 2.5f, 3.6f);
        Assert.Equal("walk", enemy.GetComponent<Animator>().state);
        Hero.transform.position = new Vector3(enemy.transform.position.x - 12, 0, 0);
        Host.Wait(0.2f);
        // At 12 units the hero is out of sight, and the enemy goes idle within 0.2 s.
        Assert.Equal("idle", enemy.GetComponent<Animator>().state);
    }

    [Fact]
    public void EnemiesAttackInRangeReactToHitsDieAndLeaveTheWave()
    {
        Battle(enemies: "1");
        EnemyAIData enemy = FirstEnemy(2), other = Level.enemys[1];
        ((Behaviour)other.GetComponent<ITakeDamage>()).enabled = false;
        // Accuracy 1000 with critical 0 makes every enemy hit land for exactly 18.
        enemy.DataAccuracy = 1000;
        enemy.DataCritical = 0;
        Animator animator = enemy.GetComponent<Animator>();
        Until(() => animator.state == "attack");
        Host.Wait(0.3f);
        // The blow falls between 0.3 s and 0.5 s into the attack state.
        Assert.Equal(500, Hero.DataHp);
        Host.Wait(0.2f);
        Assert.Equal(500 - 18, Hero.DataHp);
        Until(() => animator.state != "attack");
        Until(() => animator.state == "attack");
        // The hero moves away during the next attack, so that attack misses and the HP stays at
        // 482.
        Hero.transform.position = new Vector3(-5, 0, 0);
        Host.Wait(0.5f);
        Assert.Equal(500 - 18, Hero.DataHp);
        Host.Wait(1.1f);
        enemy.DataDodge = -1000;
        enemy.GetComponent<ITakeDamage>().Damage(Hero.gameObject, 10, 0, DAMAGE_TYPE_ENUM.damage_type_normal, 0);
        Assert.Equal("hurt", enemy.GetComponent<Animator>().state);
        enemy.GetComponent<ITakeDamage>().Damage(Hero.gameObject, 100000, 0, DAMAGE_TYPE_ENUM.damage_type_normal, 0);
        // A dead enemy moves to the Object layer at once and is destroyed within 0.2 s; the
        // comparison with null is the check for a destroyed object.
        Assert.Equal(LayerMask.NameToLayer("Object"), enemy.gameObject.layer);
        Host.Wait(0.2f);
        Assert.True(enemy == null);
        Assert.NotNull(World.Find("Effect_EnemyDeath(Clone)"));
        Assert.NotNull(World.Find("Effect_Blood(Clone)"));
        Assert.Equal(new[] { other }, Level.enemys);

        Battle(enemies: "3");
        enemy = FirstEnemy(4);
        ((Behaviour)Level.enemys[1].GetComponent<ITakeDamage>()).enabled = false;
        enemy.DataAccuracy = 1000;
        enemy.DataCritical = 0;
        // Enemy type 3 shoots: the bullet appears first, and the hit costs 21 HP.
        Until(() => World.Find("EnemyBullet(Clone)") != null);
        Until(() => Hero.DataHp == 500 - 21);

        // Seven hits in a row each start the hurt reaction again; from the eighth on it plays on.
        Battle(enemies: "2");
        enemy = FirstEnemy(13.5f);
        enemy.DataDodge = -1000;
        animator = enemy.GetComponent<Animator>();
        for (int i = 0; i < 8; i++)
        {
            Host.Frame();
            enemy.GetComponent<ITakeDamage>().Damage(Hero.gameObject, 1, 0, DAMAGE_TYPE_ENUM.damage_type_normal, 0);
            // A normalized time of 0 means the hurt clip has just been restarted.
            Assert.Equal(i < 7, animator.GetCurrentAnimatorStateInfo(0).normalizedTime == 0);
        }
    }

    [Fact]
    public void TheSkillsClipSpawnsTheEffectsLilithLocksTheMoveAndShakesTheCamera()
    {
        // Ids 1 and 4 make a team of three; the head3 slot is used further down.
        Battle(info => { info.character1id = 1; info.character3id = 4; });
        Hero.WuDi(100);
        World.Run("click BtnSkill2");
        Host.Wait(1.1f);
        foreach (int k in new[] { 1, 2, 3, 4 }) Assert.NotNull(World.Find("KellySkillEffect" + k + "(Clone)"));
        Host.Wait(1.5f);
        // The skill's effects don't all end together: effect 4 is gone by 2.6 s and effect 1 by
        // 4.1 s.
        Assert.Null(World.Find("KellySkillEffect4(Clone)"));
        Host.Wait(1.5f);
        Assert.Null(World.Find("KellySkillEffect1(Clone)"));

        Host.Wait(26);
        World.Run("press head2");
        World.Run("release head2");
        Hero.WuDi(100);
        float x = Hero.transform.position.x;
        World.Run("click BtnSkill2");
        Host.Wait(0.2f);
        Assert.NotNull(World.Find("LilithSkillEffect1(Clone)"));
        // During Lilith's skill the camera shakes, seen as a y that is not 0.
        Assert.NotEqual(0, Camera.main.transform.position.y);
        World.Run("press JoyRight");
        Host.Wait(0.5f);
        // The joystick is held, yet for the first 0.5 s the hero doesn't move.
        Assert.Equal(x, Hero.transform.position.x, 2);
        Host.Wait(0.4f);
        // By 0.9 s the third effect hangs under the hero's transform.
        Assert.Equal(Hero.transform, World.Find("LilithSkillEffect3(Clone)").transform.parent);
        Host.Wait(0.5f);
        World.Run("release JoyRight");
        Assert.True(Hero.transform.position.x > x + 1);
        Host.Wait(2);
        Assert.Null(World.Find("LilithSkillEffect1(Clone)"));
        Assert.Null(World.Find("LilithSkillEffect3(Clone)"));
        // Once the skill ends the effects are gone and the camera's y is back at 0.
        Assert.Equal(0, Camera.main.transform.position.y);

        Host.Wait(27);
        World.Run("press head3");
        World.Run("release head3");
        World.Run("click BtnSkill2");
        Host.Wait(0.7f);
        // The third hero's skill puts 40 arrows at the scene root, and all of them are gone 3.1 s
        // later.
        Assert.Equal(40, Host.Roots.Count(r => r.name == "arrow(Clone)"));
        Host.Wait(3.1f);
        Assert.Equal(0, Host.Roots.Count(r => r.name == "arrow(Clone)"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WavesFollowEachOtherToTheBossAndTheWin()
    {
        Battle(enemies: "1");
        Host.Wait(1.1f);
        // Attack, defense and max HP of enemy type 1 on level 1.
        Assert.Equal(new[] { 20, 40, 85 }, new[] { Level.enemys[0].DataAttack, Level.enemys[0].DataDefense, Level.enemys[0].DataMaxHp });
        KillWave();
        Assert.Equal(2, Level.currentBoCount);
        Assert.Equal("com_2", Sprite("RoundNum"));
        Host.Wait(1.1f);
        Assert.Equal(3, Level.enemys.Count);
        KillWave();
        Assert.NotNull(World.Find("final"));
        Host.Wait(1.1f);
        Assert.Equal(5, Level.enemys.Count);
        Assert.Equal("钢铁巨兽", Label("namelabel"));
        Assert.Equal(new[] { 39, 52, 306 }, new[] { Level.BossData.DataAttack, Level.BossData.DataDefense, Level.BossData.DataMaxHp });
        // 153 of the boss's 306 HP gives "50%".
        Level.BossData.Damage(153);
        Assert.Equal("50%", Label("bosshprate"));
        // The other enemies are removed by Destroy alone; while the boss lives the battle keeps
        // running.
        foreach (EnemyAIData e in Level.enemys.Where(e => e != Level.BossData).ToArray()) UnityEngine.Object.Destroy(e.gameObject);
        Host.Frame();
        Assert.Equal(Game_State_Enum.S_Running, Level.GameState);
        KillWave();
        Assert.Null(World.Find("boss"));
        Assert.Equal(Game_State_Enum.S_Win, Level.GameState);
        // The result records full HP and the play time as whole seconds since the level loaded.
        Assert.Equal(new[] { 500, (int)Time.timeSinceLevelLoad }, new[] { Level.GetResultData().Hp, Level.GetResultData().PlayTime });
        Host.Wait(2);
        Assert.NotNull(World.Find("MainGameResultPanel"));
    }

    [Fact]
    public void TheLevelOneTeamWinsStageOneFiringTurningWithBothSkillsAndSwitchingWhenLow()
    {
        Battle();
        World.Run("press BtnAttack");
        // Each turn takes about 1.5 s: a short step in alternating directions, both skills, and a
        // switch to the bench hero below 200 HP. The loop is capped at 100 turns.
        for (int turn = 0; turn < 100 && Level.GameState == Game_State_Enum.S_Running; turn++)
        {
            string joy = turn % 2 == 0 ? "JoyLeft" : "JoyRight";
            World.Run("press " + joy);
            Host.Wait(0.1f);
            World.Run("release " + joy);
            World.Run("click BtnSkill1");
            World.Run("click BtnSkill2");
            if (Hero.DataHp < 200) { World.Run("press head2"); World.Run("release head2"); }
            Host.Wait(1.4f);
        }
        Host.Wait(2);
        Assert.Equal("VICTORY", Label("title1"));
    }

    [Fact]
    public void AnEndlessRunGoesOnFloorAfterFloorWithoutABoss()
    {
        Battle(level: 5, mode: PLAY_MODE_ENUM.play_mode_endless, diff: Difficulty_Type_Enum.E_Hell, enemies: "1");
        // Clearing every wave of the floor moves the endless run to floor 6 and starts the wave
        // count again at 1.
        for (int i = 0; i < Level.allBoCount; i++) { Host.Wait(1.1f); KillWave(); }
        Assert.Equal(6, Level.MCurrentLevel);
        Assert.Equal(1, Level.currentBoCount);
        Assert.Equal("第6波", Label("levellabel"));
        Host.Wait(1.1f);
        Assert.Equal(2, Level.enemys.Count);
        // This works out to (80 + 180) * 4 = 1040.
        Assert.Equal((80 + 5 * 36) * 4, Level.enemys[0].DataMaxHp);
        Assert.Null(Level.BossData);
        Assert.Equal(Game_State_Enum.S_Running, Level.GameState);
    }

    [Fact]
    public void ThePackWeaponDropsIsTakenInHandAndRunsOut()
    {
        Battle();
        Hero.WuDi(100);
        // The drop is random, so it is tried up to 30 times; the seed of 7 makes the result repeat
        // between runs.
        for (int i = 0; i < 30 && World.Find("drop") == null; i++) Level.TryDropWeapon(new Vector3(3, 1, 0));
        Assert.NotNull(World.Find("drop"));
        // The calls are cleared so that the Purchase check below only sees this test's calls.
        AndroidActivity.Calls.Clear();
        World.Run("press JoyRight");
        // Walking right for 0.6 s reaches the drop at x = 3 and picks it up.
        Host.Wait(0.6f);
        World.Run("release JoyRight");
        WeaponData pack = Level.MWeaponBackpack.GetPackWeaponId(Player_Type_Enum.player_type_Hanano);
        Assert.True(pack.NeedCheck);
        Assert.Equal(14, pack.WeaponId);
        Assert.Equal("weapon15", Sprite("changeweapon"));
        Host.Wait(1);
        World.Run("click BtnWeapon");
        Host.Frame();
        Assert.Equal(1, pack.NowWhere);
        Assert.NotNull(World.Find("equip"));
        // The weapon held in hand runs for 14 s. Once it runs out the button offers a purchase and
        // leaves the weapon in the pack.
        Assert.Equal("00:14", Label("equipTime"));
        Host.Wait(15);
        Assert.Equal(0, pack.NowWhere);
        Assert.NotNull(World.Find("buy"));
        World.Run("click BtnWeapon");
        Assert.Equal(0, pack.NowWhere);
        Assert.Contains("Purchase(8)", AndroidActivity.Calls);
        Host.Wait(9);
        // Nine seconds later the pack slot is cleared and the icon goes blank.
        Assert.False(pack.NeedCheck);
        Assert.Equal("", Sprite("changeweapon"));
        for (int i = 0; i < 30; i++) Level.TryDropWeapon(new Vector3(3, 1, 0));
        // A new drop is picked up by putting the hero on top of it. The run is then won with the
        // pack weapon in hand, and no errors are logged.
        Hero.transform.position = World.Find("drop").transform.position;
        Host.Wait(1);
        Assert.True(pack.NeedCheck);
        while (Level.GameState == Game_State_Enum.S_Running)
        {
            Host.Wait(1.1f);
            KillWave();
        }
        Host.Wait(25);
        Assert.Equal(Game_State_Enum.S_Win, Level.GameState);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TutorialStepsFiveToNineTeachTheButtonsAndStep24TheSwitch()
    {
        Battle(info => info.guidestep = 4);
        // At tutorial step 4 the attack button is hidden at the start.
        Assert.Null(World.Find("attackBtn"));
        foreach (string step in new[] { "step5", "step6", "step7", "step8", "step9" })
        {
            // Each step's button shows up within 100 frames, and the game stays paused until it is
            // clicked.
            for (int i = 0; i < 100 && World.Find(step + "event") == null; i++) Host.Frame();
            Assert.Equal(Game_State_Enum.S_Pause, Level.GameState);
            World.Run("click " + step + "event");
        }
        Assert.NotNull(World.Find("skillBtn"));
        Assert.True(Hero.transform.position.x > 0.5f);
        Assert.Equal("skill", Hero.GetComponent<Animator>().state);
        // After step 9 the skill button is shown, the hero has moved and used the skill, and the
        // step is saved as 9.
        Assert.Equal(9, LocalDataService.GetPlayerInfo().guidestep);

        Battle(info => info.guidestep = 23, level: 2);
        Host.Wait(1.1f);
        KillWave();
        Assert.NotNull(World.Find("step24"));
        // Clearing the first wave of level 2 at step 23 shows step 24 and pauses the game. About a
        // second later play goes on with Lilith as the hero, and step 24 is saved.
        Assert.Equal(Game_State_Enum.S_Pause, Level.GameState);
        Host.Wait(1.2f);
        Assert.Equal(Game_State_Enum.S_Running, Level.GameState);
        Assert.Equal(Player_Type_Enum.player_type_Lilith, Hero.playerType);
        Assert.Equal(24, LocalDataService.GetPlayerInfo().guidestep);
    }
}
