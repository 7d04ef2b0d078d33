using UnityEngine;

namespace Gamekit2D
{
    /// <summary>
    /// Who fired it and how much health a hit takes. The characters read both when it enters them.
    /// </summary>
    public class Bullet : MonoBehaviour
    {
        public BulletType mBulletType;
        public float mDamange = 10;
        // Seconds a fired bullet flies before it goes back to its pool.
        public float mLifeTime = 3f;
        [HideInInspector]
        public BulletObject bulletPoolObject;

        float mTimer;
        bool mHit;

        void OnEnable()
        {
            mTimer = 0;
            mHit = false;
        }

        void Update()
        {
            mTimer += Time.deltaTime;
            if ((mHit || mTimer >= mLifeTime) && bulletPoolObject != null)
            {
                bulletPoolObject.ReturnToPool();
            }
        }

        /// <summary>
        /// A bullet ends at the first character of the other side. It leaves on the next Update, so
        /// the character still gets this hit; passing its own shooter does not end it.
        /// </summary>
        void OnTriggerEnter2D(Collider2D collider)
        {
            if (mBulletType == BulletType.PlayerBullet)
            {
                mHit |= collider.GetComponent<AICharacter>() != null;
            }
            else
            {
                mHit |= collider.GetComponent<PlayerMovement>() != null;
            }
        }
    }
}
