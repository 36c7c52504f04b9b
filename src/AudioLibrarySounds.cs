/// <summary>
/// The sounds of the game's audio library.
/// </summary>
public enum AudioLibrarySounds
{
    ChairSit,
    CV_Give,
    CV_Table,
    CV_Accepted,
    CV_Rejected,
    Hired,
    OpenUI,
    Voice
}
