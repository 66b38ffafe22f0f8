/// <summary>
/// Enemy contract: kill, register a room death callback, activate, report its type.
/// </summary>
public interface IEnemy
{
    void Kill();

    void AddToRoom(OnEnemyDeath onDeath);

    EnemyType EnemyType { get; }

    void ActivateEnemy();
}
