/*
 * Builds the shooter mini game's two scenes. Each builder first calls HomeScene.BuildPersistent
 * and ends by activating its roots with Make.Activate once every reference is wired. The home
 * scene is a canvas with a title and a play button handed to HomeScreenShotter. The game scene
 * uses a canvas for panels, bars and controls and a separate World root for the characters and
 * bullet pools. Character and Pool create each side's object and bullet prefab, and Build links
 * both sides to the one ShooterGameOver panel.
 */
using Gamekit2D;
using UnityEngine;
using UnityEngine.UI;

/// <summary>ShooterHomeScene: the shooter mini game's home screen and its play button.</summary>
public static class ShooterHomeScene
{
    public static void Build()
    {
        HomeScene.BuildPersistent();
        GameObject canvas = Make.Root("Canvas", typeof(Canvas), typeof(HomeScreenShotter));
        HomeScene.Text("Title", canvas.transform, "Shooter", StyledText.FontSize.headerFontSize);
        canvas.GetComponent<HomeScreenShotter>().mPlayButton =
            HomeScene.Button("PlayButton", canvas.transform, "Play", StyledButton.ButtonType.PositiveButton);
        Make.Activate(canvas);
    }
}

/// <summary>
/// ShooterGameScene: the player (bottom, x 0) with the left, right and shoot buttons, the enemy (top, x 25)
/// with its behaviour tree, a bullet pool per side, health bars, the game over panel and the back button.
/// Characters walk along x; bullets fly along y. Animator rules: the player fires while Shoot is true
/// (walking too); the enemy fires only while it stands (Walk false, Shoot true).
/// </summary>
public static class ShooterGameScene
{
    /// <summary>A bullet prefab (an inactive root, so only its pooled copies wake) and the pool that copies it.</summary>
    static BulletPool Pool(string name, Transform parent, BulletType type, float damage)
    {
        // The prefab is named after its side, not after the name argument, which names only the
        // pool object. Its box is a 0.5 by 0.5 trigger, so it reports overlaps rather than
        // colliding physically.
        GameObject prefab = Make.Root(type == BulletType.PlayerBullet ? "Bullet" : "EnemyBullet",
            typeof(Bullet), typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(BoxCollider2D));
        Bullet bullet = prefab.GetComponent<Bullet>();
        bullet.mBulletType = type;
        bullet.mDamange = damage;
        prefab.GetComponent<SpriteRenderer>().sprite = Make.Art("Bullet");
        BoxCollider2D box = prefab.GetComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(0.5f, 0.5f);
        // Only the player's prefab is registered under "Bullet" in Resources, so loading "Bullet"
        // by name gives the player's bullet.
        if (type == BulletType.PlayerBullet) Resources.Register("Bullet", prefab);
        BulletPool pool = Make.Obj(name, parent, typeof(BulletPool)).GetComponent<BulletPool>();
        pool.prefab = prefab;
        // Both pools start with initialPoolCount 3. Damage is 20 for the player's bullets and 10
        // for the enemy's.
        pool.initialPoolCount = 3;
        return pool;
    }

    /// <summary>A character at x, y with its body, animator (Die first), sprite, box, spawn points and script.</summary>
    static T Character<T>(string name, Transform parent, float x, float y, float aim) where T : MonoBehaviour
    {
        GameObject go = Make.Obj(name, parent, typeof(Rigidbody2D), typeof(Animator), typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(T));
        go.transform.position = new Vector3(x, y, 0);
        go.GetComponent<SpriteRenderer>().sprite = Make.Art(name);
        go.GetComponent<BoxCollider2D>().size = new Vector2(2, 2);
        // Die is added here, before Build adds Shoot and Walk, so it is each animator's first
        // rule.
        go.GetComponent<Animator>().AddRule("Die", true, "Die");
        T script = go.GetComponent<T>();
        // The two spawn points sit half a unit either side of the centre at height aim: 1.5 above
        // the player (aim 1.5) and 1.5 below the enemy (aim -1.5). Make.Set stores them in the
        // script's fields of those names.
        Transform left = Make.Obj("LeftSpawnPoint", go.transform).transform, right = Make.Obj("RightSpawnPoint", go.transform).transform;
        left.localPosition = new Vector3(-0.5f, aim, 0);
        right.localPosition = new Vector3(0.5f, aim, 0);
        Make.Set(script, "m_CurrentBulletLeftSpawnPoint", left);
        Make.Set(script, "m_CurrentBulletRightSpawnPoint", right);
        return script;
    }

    static Slider HealthBar(string name, Transform parent)
    {
        Slider bar = Make.Obj(name, parent, typeof(Slider)).GetComponent<Slider>();
        // A bar starts full, at 1.
        bar.value = 1;
        return bar;
    }

    static ButtonCustomScript Control(string name, Transform parent, ButtonType type)
    {
        ButtonCustomScript button = Make.Obj(name, parent, typeof(Image), typeof(ButtonCustomScript)).GetComponent<ButtonCustomScript>();
        button.mButtonType = type;
        return button;
    }

    public static void Build()
    {
        HomeScene.BuildPersistent();
        GameObject canvas = Make.Root("Canvas", typeof(Canvas));
        Transform c = canvas.transform;
        GameObject panel = Make.Obj("GamePanel", c, typeof(GamePanelShotter));
        GamePanelShotter game = panel.GetComponent<GamePanelShotter>();
        game.mBackButton = HomeScene.Button("BackButton", panel.transform, null, StyledButton.ButtonType.Back);
        game.mChipsInfo = HomeScene.Text("ChipsText", panel.transform, "");

        // The game over panel is anchored 800 units up and left inactive; nothing in this builder
        // activates it.
        GameObject overObject = Make.Obj("GameOverPanel", c, typeof(Image), typeof(ShooterGameOver));
        ((RectTransform)overObject.transform).anchoredPosition = new Vector2(0, 800);
        overObject.SetActive(false);
        ShooterGameOver over = overObject.GetComponent<ShooterGameOver>();
        Transform o = overObject.transform;
        over.mHeaderText = HomeScene.Text("Header", o, "", StyledText.FontSize.headerFontSize);
        over.mHeaderImage = Make.Image("HeaderImage", o);
        over.mWinSprite = Make.Art("Win");
        over.mLoseSprite = Make.Art("Lose");
        over.mWinText = HomeScene.Text("WinChips", o, "0");
        over.mScreenManager = HomeScene.Screens(c);
        // The Home button's click calls ChangeSceneToHomeScene on the game over script.
        HomeScene.Button("HomeButton", o, "Home").onClick.AddListener(over.ChangeSceneToHomeScene);

        GameObject world = Make.Root("World");
        Transform w = world.transform;
        // The player starts at the origin and the enemy at (25, 8). A speed of 0.2 against 0.1
        // gives the player twice the enemy's value, and both sides' bullets use a speed of 10.
        PlayerMovement player = Character<PlayerMovement>("Player", w, 0, 0, 1.5f);
        player.mSpeed = 0.2f;
        player.bulletSpeed = 10;
        player.bulletPool = Pool("PlayerBulletPool", w, BulletType.PlayerBullet, 20);
        player.mHealthBar = HealthBar("PlayerHealth", c);
        player.mGameOver = over;
        player.mMoveLeft = Control("LeftButton", c, ButtonType.Movement);
        player.mMoveRight = Control("RightButton", c, ButtonType.Movement);
        player.mShoot = Control("ShootButton", c, ButtonType.Shoot);
        Animator anim = player.GetComponent<Animator>();
        // The player adds Shoot before Walk, with its SpawnBullet event at 0.3. The enemy below
        // adds Walk before Shoot, with its event at 0.5.
        anim.AddRule("Shoot", true, "Shoot");
        anim.AddRule("Walk", true, "Walk");
        anim.AddEvent("Shoot", "SpawnBullet", 0.3f);

        AICharacter enemy = Character<AICharacter>("Enemy", w, 25, 8, -1.5f);
        enemy.mSpeed = 0.1f;
        enemy.bulletSpeed = 10;
        // The enemy holds the player's transform as its target.
        enemy.target = player.transform;
        enemy.bulletPool = Pool("EnemyBulletPool", w, BulletType.EnemyBullet, 10);
        enemy.mHealthBar = HealthBar("EnemyHealth", c);
        enemy.mGameOver = over;
        anim = enemy.GetComponent<Animator>();
        anim.AddRule("Walk", true, "Walk");
        anim.AddRule("Shoot", true, "Shoot");
        anim.AddEvent("Shoot", "SpawnBullet", 0.5f);

        // Both roots are activated only after all wiring is done.
        Make.Activate(canvas);
        Make.Activate(world);
    }
}
