/// <summary>
/// Holds one team member's data; the constructor derives roleText and slug from the role. roleText
/// is the display label from GetRoleText, which returns null for any role it does not list. slug is
/// the enum name in lower case, so NPCRole.Leader gives "leader".
/// </summary>
public class NPC
{
    public int ID;
    public string name;
    public string job;
    public NPCRole role;
    public string roleText;
    public string slug;

    public NPC(int _id, string _name, string _job, NPCRole _role)
    {
        ID = _id;
        name = _name;
        job = _job;
        role = _role;
        roleText = GetRoleText(_role);
        slug = _role.ToString().ToLower();
    }

    string GetRoleText(NPCRole _role)
    {
        if (_role == NPCRole.Leader)
        {
            return "Team Leader";
        }
        else if (_role == NPCRole.Recorder)
        {
            return "Recorder";
        }
        else if (_role == NPCRole.Med)
        {
            return "Medications";
        }
        else if (_role == NPCRole.Airway)
        {
            return "Airway Management";
        }
        else if (_role == NPCRole.Compressor)
        {
            return "Chest Compressions";
        }
        else if (_role == NPCRole.Helper)
        {
            return "Helper";
        }
        else if (_role == NPCRole.Cardiologist)
        {
            return "Cardiologist";
        }
        else if (_role == NPCRole.Patient)
        {
            return "Not in the CPR team";
        }
        else
        {
            return null;
        }
        
    }
}
