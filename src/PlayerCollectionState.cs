/// <summary>
/// Opens the collection shelf view. Entry checks the exact runtime type name of the order's target:
/// TCollectionGames starts the first camera transition, and any other type starts the second. It
/// also records which collection was opened. The state lasts while the action is PA_Collection.
/// Exit hides all screens only for consoles and always starts the closing camera transition. With
/// no order queue, no transition starts and collection keeps its prior value.
/// </summary>
public class PlayerCollectionState : BasePlayerState
{
    public PlayerCollectionState(PlayerStateManager m) : base(m)
    {
    }

    public override void OnEnterState()
    {
        if (this.manager.currentOrderQueue != null)
        {
            if (typeof(TCollectionGames).ToString() == this.manager.currentOrderQueue.targetObject.GetType().ToString())
            {
                Game.instance.GetEngine().gamesShelf.StartFirstCameraTransition();
                this.collection = PlayerCollectionState.CollectioType.Games;
            }
            else
            {
                Game.instance.GetEngine().gamesShelf.StartSecondCameraTransition();
                this.collection = PlayerCollectionState.CollectioType.Consoles;
            }
        }
    }

    public override void OnExitState()
    {
        if (this.collection == PlayerCollectionState.CollectioType.Consoles)
        {
            UIController.instance.HideAllScreens();
        }
        Game.instance.GetEngine().gamesShelf.StartCloseCameraTransition();
    }

    public override void OnUpdate()
    {
        if (this.manager.currentAction != EPlayerActions.PA_Collection)
        {
            this.manager.ChangeState(EPlayerStates.PS_Idle);
        }
    }

    public PlayerCollectionState.CollectioType collection;

    public enum CollectioType
    {
        Games,
        Consoles
    }
}
