/// <summary>
/// Behaviour comes entirely from Enemy.
/// </summary>
public class EnemyDogZ : Enemy
{
}
