/*
 * Drives an enemy character with a behaviour tree ticked from FixedUpdate until the round ends.
 * TestVisibleTarget and MoveTowardsTarget share one horizontal-distance threshold of 15 units.
 * Within it, the tree takes the branch that clears Walk, sets the Shoot animation flag and waits 2
 * seconds; beyond it, MoveTowardsTarget walks toward the target. Player bullets lower mHealth;
 * reaching zero reports a player win to ShooterGameOver. The EndGame event from ShooterGameOver
 * clears both animation flags.
 */
using System;
using BTAI;
using Gamekit2D;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static UnityEngine.SceneManagement.SceneManager;

public class AICharacter : MonoBehaviour
{
    public float mSpeed = 3f;
    public Transform target;
    // Bools for 'boss/enemy' Animations
    Animator animator;
    /// <summary>
    /// Behaviour tree built in OnEnable; it advances only through the Tick call in FixedUpdate.
    /// </summary>
    BTAI.Root ai;
    Rigidbody2D rb2d;
    float nextFire;
    GameObject shot;
    public Transform m_CurrentBulletLeftSpawnPoint;
    public Transform m_CurrentBulletRightSpawnPoint;
    public float fireRate;
    public BulletPool bulletPool;
    public float bulletSpeed = 5;
    public float mHealth = 100;
    public Slider mHealthBar;
    public ShooterGameOver mGameOver;
    public AudioClip mShootClip, mDeathClip;

    void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable so a disabled enemy no longer reacts to
        // EndGame.
        mGameOver.EndGame += StopPlayerActions;
        rb2d = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        // this is the ai brain
        ai = BT.Root(); // The Root Root node returns Running until the tree is stopped

        // The branch is gated by TestVisibleTarget, and MoveTowardsTarget is listed after it.
        ai.OpenBranch(

            // An "Action Node" is how we enter the tree if a sequence (when true) is true,
            // then we will perform some functionality .. attack.
            BT.If(TestVisibleTarget).OpenBranch(
                BT.Call(StopMovement),
                BT.Call(Fire),
                BT.Wait(2.0f)
            ),
            BT.Call(MoveTowardsTarget)
        );
    }

    void OnDisable()
    {
        mGameOver.EndGame -= StopPlayerActions;
    }


    void MoveTowardsTarget()
    {
        // Moves only when more than 15 units away, the same threshold under which
        // TestVisibleTarget reports false. Example: target at x=20 and self at x=0 gives a gap of
        // 20, so it faces right and steps right.
        if (Mathf.Abs(target.position.x - transform.position.x) > 15)
        {
            bool targetOnLeft = false;
            if (target.position.x < transform.position.x)
            {
                targetOnLeft = true;
            }
            GetComponent<SpriteRenderer>().flipX = targetOnLeft;
            animator.SetBool("Walk", true);
            // Steps a full mSpeed per call with no time scaling; with mSpeed 3 the enemy moves 3
            // units on each call.
            rb2d.position = rb2d.position + (targetOnLeft ? Vector2.left * mSpeed : Vector2.right * mSpeed);
        }
    }

    void StopMovement()
    {
        animator.SetBool("Walk", false);
    }

    void StopFiring()
    {
        animator.SetBool("Shoot", false);
    }

    bool TestVisibleTarget()
    {
        if (Mathf.Abs(target.position.x - transform.position.x) > 15)
        {
            return false; // false if not visible
        }

        return true; // true if visible
    }

    void Shoot()
    {
        animator.SetBool("Walk", false);
    }

    void Fire()
    {
        animator.SetBool("Shoot", true);
    }

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Stops ticking the tree once ShowGameOver has set gameOver, which freezes the AI.
    /// </summary>
    void FixedUpdate()
    {
        if (!mGameOver.gameOver)
        {
            ai.Tick();
        }
    }

    /// <summary>
    /// Picks the spawn point from the sprite's facing; both branches send the bullet downward at
    /// bulletSpeed and flip it vertically.
    /// </summary>
    public void SpawnBullet()
    {
        SoundManager.instance.PlayClip(mShootClip);
        if (GetComponent<SpriteRenderer>().flipX)
        {
            var bullet = bulletPool.Pop(m_CurrentBulletLeftSpawnPoint.position);
            bullet.rigidbody2D.velocity = new Vector2(0, -bulletSpeed);
            bullet.spriteRenderer.flipY = true;
        }
        else
        {
            var bullet = bulletPool.Pop(m_CurrentBulletRightSpawnPoint.position);
            bullet.rigidbody2D.velocity = new Vector2(0, -bulletSpeed);
            bullet.spriteRenderer.flipY = true;
        }     
       
    }

    // On colliding with another object
    void OnTriggerEnter2D(Collider2D collider)
    {
        // Only player bullets cause damage; enemy bullets pass without effect.
        if (collider.gameObject.GetComponent<Bullet>() != null && collider.gameObject.GetComponent<Bullet>().mBulletType == BulletType.PlayerBullet)
        {
            mHealth -= collider.gameObject.GetComponent<Bullet>().mDamange;
            // Assumes a maximum of 100, so 75 health shows as 0.75 on the slider.
            mHealthBar.value = mHealth / 100;
            if (mHealth <= 0 && !mGameOver.gameOver)
            {
                // Dieing animation
                animator.SetBool("Die", true);
                SoundManager.instance.PlayClip(mDeathClip);
                if (!mGameOver.gameOver)
                {
                    // Passing true reports the enemy's death as a player win.
                    mGameOver.ShowGameOver(true);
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
