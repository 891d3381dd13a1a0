public interface IDamagable
{
    void TakeDamage(float damage);
}
