/*
 * Base for the drug commands. RunEvaluation routes a press to the arrest, brady or tachy handler,
 * and subclasses override those they use.
 */
using UnityEngine;

public class BaseCommand : MonoBehaviour
{

  public bool gotStar;
  /// <summary>
  /// These are read from the controller singletons when the component is created.
  /// </summary>
  public ArrestController arCtrl = ArrestController.instance;
  public CommandsController cmdCtrl = CommandsController.instance;
  public BradyController brCtrl = BradyController.instance;
  public TachyController taCtrl = TachyController.instance;
  public Patient pt = Patient.instance;

  private void Start()
  {

  }

  public void ResetStar()
  {
    gotStar = false;
  }

  public virtual void RunEvaluation()
  {
    // Checked in the order arrest, brady, tachy; if none applies, the press does nothing.
    if (CurrentLevelController.instance.IsInArrestAlgorithm())
      StandardArrestCommand();
    else if (CurrentLevelController.instance.IsInBradyAlgorithm())
      StandardBradyCommand();
    else if (CurrentLevelController.instance.IsInTachyAlgorithm())
      StandardTachyCommand();
  }

  public virtual void StandardArrestCommand() { }

  public virtual void StandardBradyCommand() { }

  public virtual void StandardTachyCommand() { }

}
