/*
 * Static relay for two game events. The raise methods invoke an event only when it has
 * subscribers, and Reset drops all subscribers, because static events outlive the scene objects
 * that subscribe to them.
 */
using UnityEngine;

public class CurrentLevelEventHandler : MonoBehaviour {

  public delegate void GoalEventHandler();
  public static event GoalEventHandler OnEnterArrestCycle;
  public static event GoalEventHandler OnCommandExecuted;

  public static void EnterArrestCycle() {
    if(OnEnterArrestCycle != null) {
      OnEnterArrestCycle();
    }
  }

  public static void CommandExecuted() {
    if(OnCommandExecuted != null) {
      OnCommandExecuted();
    }
  }

  public static void Reset() {
    OnEnterArrestCycle = null;
    OnCommandExecuted = null;
  }
}
