/// <summary>
/// Callback signature taking one int index and returning nothing.
/// </summary>
public delegate void OnAnimationFinished(int index);
