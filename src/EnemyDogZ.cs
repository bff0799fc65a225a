/// <summary>
/// Behaviour comes entirely from Enemy; its none state does nothing.
/// </summary>
public class EnemyDogZ : Enemy
{
    protected override void OnNoneState()
    {
    }
}
