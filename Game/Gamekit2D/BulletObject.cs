using UnityEngine;

namespace Gamekit2D
{
    /// <summary>
    /// One pooled bullet: its instance with the components the shooters set after Pop.
    /// </summary>
    public class BulletObject : PoolObject<BulletPool, BulletObject, Vector2>
    {
        public Rigidbody2D rigidbody2D;
        public SpriteRenderer spriteRenderer;

        protected override void SetReferences()
        {
            rigidbody2D = instance.GetComponent<Rigidbody2D>();
            spriteRenderer = instance.GetComponent<SpriteRenderer>();
            instance.GetComponent<Bullet>().bulletPoolObject = this;
        }

        /// <summary>
        /// Placed at the spawn point and shown. The shooter sets velocity and flip afterwards, so a
        /// reused bullet starts unflipped.
        /// </summary>
        public override void WakeUp(Vector2 position)
        {
            instance.transform.position = position;
            spriteRenderer.flipY = false;
            instance.SetActive(true);
        }

        public override void Sleep()
        {
            rigidbody2D.velocity = Vector2.zero;
            instance.SetActive(false);
        }
    }
}
