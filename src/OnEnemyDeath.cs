/// <summary>
/// Parameterless callback signature; IEnemy.AddToRoom receives one of these.
/// </summary>
public delegate void OnEnemyDeath();
