/*
 * Two-value BulletType enum; PlayerBullet is zero, hence the default.
 */
namespace Gamekit2D
{
	public enum BulletType
	{
		PlayerBullet,
		EnemyBullet
	}
}
