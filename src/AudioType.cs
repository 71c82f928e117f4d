/// <summary>
/// Names the sound clips chosen through AudioManager.instance.Play.
/// </summary>
public enum AudioType
{
    Theme,
    Click,
    CommandClick,
    Pop,
    Pop2,
    Success,
    Back,
    Magic1,
    Error,
    Excrete,
    Defib,
    Grunt,
    Theme2
}
