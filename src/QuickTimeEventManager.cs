/// <summary>
/// The quick time events an interactable object can ask for.
/// </summary>
public static class QuickTimeEventManager
{
    public enum QuickTimeEvents { NONE, MANIVELA }
}
