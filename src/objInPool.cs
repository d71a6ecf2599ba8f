/// <summary>
/// Base class for objects kept in a poolContainer.
/// </summary>
public class objInPool
{
    public bool IsInUse = false;
}
