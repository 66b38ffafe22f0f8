/// <summary>
/// Parameterless callback signature with no return value, shaped like OnEnemyDeath.
/// </summary>
public delegate void OnRoomClear();
