/// <summary>
/// A Defence boost stacks on the running one; a Normal boost replaces it.
/// </summary>
public enum BoostState
{
    Normal,
    Defence
}
