/*
 * Binds one Command to a list entry. SetItem stores the command and fills its name, description,
 * sprite and time, and pressing the entry closes the commands panel and passes the command's
 * callback name to the event handler.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UICommandItem : MonoBehaviour
{
    public Command command;
    public Text CommandName;
    public Text CommandDesc;
    public Image CommandImage;
    public Text CommandTime;
    public Button CommandButton;

    private void Start()
    {
        CommandButton = GetComponent<Button>();
    }

    public void SetItem(Command command)
    {
        this.command = command;
        SetupItemValues();
    }

    void SetupItemValues()
    {
        CommandName.text = command.CommandName;
        // The sprite is loaded from Resources at UI/Commands/ followed by the command's slug.
        CommandImage.sprite = Resources.Load<Sprite>("UI/Commands/" + command.CommandSlug);
        CommandDesc.text = command.CommandDesc;

        // A time of zero reads None; any other value gets an s suffix, so 5 reads 5s.
        if (command.CommandTime == 0)
        {
            CommandTime.text = "None";
        }
        else
        {
            CommandTime.text = command.CommandTime + "s";
        }
    }

    public void OnSelectCommandButton()
    {
        UICommands.instance.Hide();
        AudioManager.instance.Play(AudioType.CommandClick);
        UICommandsEventHandler.instance.MethodCaller(command.CallbackName);
    }
}
