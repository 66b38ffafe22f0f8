/// <summary>
/// Enemy categories, Melee or Ranged, reported by each IEnemy through EnemyType.
/// </summary>
public enum EnemyType
{
    Melee,
    Ranged,
}
