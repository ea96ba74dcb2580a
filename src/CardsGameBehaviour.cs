/*
 * Animator state behaviour that runs the base enter logic, then checks whether the active popup is
 * a UIVideoCardsGame.
 */
using UnityEngine;

public class CardsGameBehaviour : StateMachineBehaviour
{

    public CardsGameBehaviour()
    {
    }

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        if (UIController.instance.activePopup != null && UIController.instance.activePopup as UIVideoCardsGame != null)
        {
        }
    }
}
