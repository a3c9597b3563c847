/// <summary>
/// Contract for any object that can take a float amount of damage.
/// </summary>
public interface IEnemyDamage
{
    void TakeDamage(float damage);
}
