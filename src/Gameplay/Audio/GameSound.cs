namespace Gameplay.Audio
{
    /// <summary>
    /// The game's sounds; a name is also the key of its clip.
    /// </summary>
    public enum GameSound
    {
        WINDOW_SLIDE_IN, DOOR_OPEN, DOOR_CLOSE
    }
}
