/*
 * Fills one log row with the current level time and the command's icon and full name. When the
 * command name is unknown to the database, the row shows the raw name and no icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogItem : MonoBehaviour
{
    public Text time;
    public Image commandImage;
    public Text commandFullName;

    public void SetItem(string commandName) 
    {   
        Command thisCommand = CommandsDatabase.instance.GetCommand(commandName);
        time.text = TimeController.instance.GetTimeText("normal");
        if (thisCommand == null) {
            commandImage.enabled = false;
            commandFullName.text = commandName;
        } else {
            commandImage.sprite = Resources.Load<Sprite>("UI/Commands/" + thisCommand.CommandSlug);
            commandFullName.text = thisCommand.CommandName;
        }
    }
}
