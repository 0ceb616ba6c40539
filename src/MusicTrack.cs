/// <summary>
/// Four named music tracks: boss, menu, in-game and death.
/// </summary>
public enum MusicTrack
{
    Boss,
    Menu,
    Game,
    Dead,
}
