/*
 * Drives the player from on-screen buttons. Update polls the held buttons to move and to set the
 * Shoot animation flag. The static release event from ButtonCustomScript clears Walk or Shoot.
 * SpawnBullet launches pooled bullets upward. Enemy bullets lower health and end the round as a
 * loss, and the EndGame event stops both animations.
 */
using UnityEngine;
using Gamekit2D;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static UnityEngine.SceneManagement.SceneManager;

public class PlayerMovement : MonoBehaviour
{

    protected Rigidbody2D rb2d;
    protected Animator mAnim;
    public ButtonCustomScript mMoveLeft;
    public ButtonCustomScript mMoveRight;
    public ButtonCustomScript mShoot;

    GameObject shot;
    public Transform m_CurrentBulletLeftSpawnPoint;
    public Transform m_CurrentBulletRightSpawnPoint;
    public float fireRate;
    float nextFire;
    public BulletPool bulletPool;

    public float bulletSpeed = 5;
    public float mHealth = 100;
    public Slider mHealthBar;

    public ShooterGameOver mGameOver;
    public AudioClip mShootClip, mDeathClip;
    public float mSpeed = 3f;

    // Use this for initialization
    void OnEnable()
    {
        // Both subscriptions are undone in OnDisable; the button event is static, so a stale
        // handler would otherwise stay attached.
        mGameOver.EndGame += StopPlayerActions;
        rb2d = GetComponent<Rigidbody2D>();
        mAnim = GetComponent<Animator>();
        ButtonCustomScript.OnButtonRelease += HandleControls;
    }

    void OnDisable()
    {
        mGameOver.EndGame -= StopPlayerActions;
        ButtonCustomScript.OnButtonRelease -= HandleControls;
    }

    // Use this for initialization
    void Start()
    {
        shot = Resources.Load("Bullet") as GameObject;
    }


    void Update()
    {
        // Left wins when both move buttons are held; shooting is checked separately, so moving and
        // shooting can happen in the same frame.
        if (mMoveLeft.isPressed)
        {
            Movement(true);
        }
        else if (mMoveRight.isPressed)
        {
            Movement(false);
        }
        if (mShoot.isPressed)
        {
            Fire();
        }

    }

    void Movement(bool moveLeft)
    {
        GetComponent<SpriteRenderer>().flipX = moveLeft;
        mAnim.SetBool("Walk", true);
        // Moves a full mSpeed per frame with no time scaling, so the distance covered depends on
        // frame rate.
        rb2d.position = rb2d.position + (moveLeft ? Vector2.left * mSpeed : Vector2.right * mSpeed);
    }

    void Fire()
    {
        mAnim.SetBool("Shoot", true);
    }

    /// <summary>
    /// The spawn point is chosen by facing, and the bullet is sent straight up at bulletSpeed.
    /// </summary>
    public void SpawnBullet() {
        SoundManager.instance.PlayClip(mShootClip);
        if (GetComponent<SpriteRenderer>().flipX)  {
            var bullet = bulletPool.Pop(m_CurrentBulletRightSpawnPoint.position);
            bullet.rigidbody2D.velocity = new Vector2(0, bulletSpeed);
        }else {
            var bullet = bulletPool.Pop(m_CurrentBulletLeftSpawnPoint.position);
            bullet.rigidbody2D.velocity = new Vector2(0, bulletSpeed);
        }
    }

    void StopFiring()
    {
        mAnim.SetBool("Shoot", false);
    }

    void StopMovement()
    {
        mAnim.SetBool("Walk", false);
    }

    /// <summary>
    /// A Movement release stops walking whichever direction button was let go.
    /// </summary>
    void HandleControls(ButtonType mButtonType)
    {
        if (mButtonType == ButtonType.Movement)
        {
            StopMovement();
        }
        if (mButtonType == ButtonType.Shoot)
        {
            StopFiring();
        }
    }

    // On colliding with another object
    void OnTriggerEnter2D(Collider2D collider)
    {
        // Only enemy bullets cause damage.
        if (collider.gameObject.GetComponent<Bullet>() != null && collider.gameObject.GetComponent<Bullet>().mBulletType ==
            BulletType.EnemyBullet)
        {
            mHealth -= collider.gameObject.GetComponent<Bullet>().mDamange;
            // Assumes a maximum of 100, so 40 health shows as 0.4.
            mHealthBar.value = mHealth / 100;
            if (mHealth <= 0)
            {
                // Dieing animation
                mAnim.SetBool("Die", true);
                SoundManager.instance.PlayClip(mDeathClip);
                if (!mGameOver.gameOver)
                {
                    // False reports a loss; the gameOver check keeps the game-over screen from
                    // being triggered twice.
                    mGameOver.ShowGameOver(false);
                }
                
            }
        }
    }

    void StopPlayerActions()
    {
        StopMovement();
        StopFiring();
    }
}
