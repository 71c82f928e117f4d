/// <summary>
/// In physician mode, the evaluation modal hides diagnosis and icon text.
/// </summary>
public enum GameMode
{
    normal,
    physician
}
