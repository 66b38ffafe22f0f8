/// <summary>
/// Internal contract for any effect fired by a parameterless Trigger call.
/// </summary>
interface IEffect
{
    void Trigger();
}
