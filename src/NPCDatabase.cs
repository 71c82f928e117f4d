/*
 * Holds a fixed roster of eight NPCs, built in Awake, and returns the first one that has a
 * requested role.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCDatabase : MonoBehaviour {
  public static NPCDatabase instance;

  private List<NPC> NPCs = new List<NPC>();

  private void Awake() {
    if (instance != null && instance != this) {
      Destroy(gameObject);
    } else {
      instance = this;
    }
    BuildDatabase();
  }

  private void BuildDatabase() {
    NPCs.Add(new NPC(1, "Dr. Apple", "Physician", NPCRole.Leader));
    NPCs.Add(new NPC(2, "Banana", "Nurse", NPCRole.Recorder));
    NPCs.Add(new NPC(3, "Cherry", "Nurse", NPCRole.Med));
    NPCs.Add(new NPC(4, "Coconut", "Nurse", NPCRole.Airway));
    NPCs.Add(new NPC(5, "Mango", "EMT", NPCRole.Compressor));
    NPCs.Add(new NPC(6, "Kiwi", "EMT", NPCRole.Helper));
    NPCs.Add(new NPC(7, "Dr. Papaya", "Cardiologist", NPCRole.Cardiologist));
    NPCs.Add(new NPC(8, "Pineapple", "Patient", NPCRole.Patient));
  }

  /// <summary>
  /// Linear search in insertion order; each role appears only once in the roster. A role with no
  /// entry logs a warning and returns null, so callers must handle null.
  /// </summary>
  public NPC GetNPC(NPCRole role) {
    foreach(NPC npc in NPCs) {
      if (npc.role == role) {
        return npc;
      }
    }

    Debug.LogWarning("Couldn't find person with the role: " + role);
    return null;
  }
}
