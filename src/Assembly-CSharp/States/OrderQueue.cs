using UnityEngine;
using DAO;

/// <summary>
/// An order given to a player: what to do (order), who does it or with whom (targetPlayer), on what (targetObject)
/// and where (targetPosition). PlayerStateManager keeps them in its actionQueue and, when one becomes current,
/// sets the wantedState the player enters once the walking state brings him to the target.
/// </summary>
public class OrderQueue
{
    public class JobData
    {
        public Jobs_data work;
        //remaining time of the job, in days
        public float remaining;
    }

    public int id;
    public EOrderActions order = EOrderActions.OA_None;

    public PlayerStateManager targetPlayer;
    public TObject targetObject;
    public Vector3 targetPosition;
    public bool hasTargetPosition = false;

    public EPlayerStates wantedState = EPlayerStates.PS_None;

    //paused orders stay in the queue but are not carried out
    public bool isActive = true;

    //interactions: true when the player who carries the order is the one who starts the interaction
    public bool playerIsActive = true;
    public PlayerTalkState.ETalkSubject talkSubject = PlayerTalkState.ETalkSubject.anything;
    public int talkAdequation = PlayerTalkState.ParseKindOfTalk(PlayerTalkState.EKindOfTalk.Appropiate);

    //videos: the youtuber whose working video the order is about
    public int id_youtuber_video;

    public JobData jobData;
    public Food_data foodToEat;
    public Friend_data friend;
    public PlayerTweetState.StateData tweetStatedata;
    public PlayerHouseCocinaState.StateData cocinaStatedata;

    //what the youtuber goes to do when he leaves through the door
    public YoutuberController.YoutuberAction exitDoorAction = YoutuberController.YoutuberAction.Idle;

    public OrderQueue(EOrderActions _order, PlayerStateManager _targetPlayer)
    {
        order = _order;
        targetPlayer = _targetPlayer;
        if (_targetPlayer != null)
        {
            targetPosition = _targetPlayer.transform.position;
        }
    }

    public OrderQueue(EOrderActions _order, PlayerStateManager _targetPlayer, TObject _targetObject) : this(_order, _targetPlayer)
    {
        targetObject = _targetObject;
        TActionObject actionObject = _targetObject as TActionObject;
        if (actionObject != null && actionObject.trStart != null)
        {
            targetPosition = actionObject.trStart.position;
        }
        else if (_targetObject != null)
        {
            targetPosition = _targetObject.transform.position;
        }
    }

    public OrderQueue(EOrderActions _order, PlayerStateManager _targetPlayer, TObject _targetObject, Vector3 _targetPosition) : this(_order, _targetPlayer, _targetObject)
    {
        targetPosition = _targetPosition;
        hasTargetPosition = true;
    }

    public OrderQueue(EOrderActions _order, PlayerStateManager _targetPlayer, TObject _targetObject, int _id_youtuber_video) : this(_order, _targetPlayer, _targetObject)
    {
        id_youtuber_video = _id_youtuber_video;
    }

    public OrderQueue(EOrderActions _order, PlayerStateManager _targetPlayer, TObject _targetObject, YoutuberController.YoutuberAction _exitDoorAction) : this(_order, _targetPlayer, _targetObject)
    {
        exitDoorAction = _exitDoorAction;
    }

    public OrderQueue(EOrderActions _order, PlayerStateManager _targetPlayer, int _id_youtuber_video) : this(_order, _targetPlayer)
    {
        id_youtuber_video = _id_youtuber_video;
    }

    public OrderQueue(EOrderActions _order, PlayerStateManager _targetPlayer, PlayerTweetState.StateData _tweetStatedata) : this(_order, _targetPlayer)
    {
        tweetStatedata = _tweetStatedata;
    }

    public OrderQueue(EOrderActions _order, PlayerStateManager _targetPlayer, PlayerHouseCocinaState.StateData _cocinaStatedata, TObject _targetObject) : this(_order, _targetPlayer, _targetObject)
    {
        cocinaStatedata = _cocinaStatedata;
    }

    public OrderQueue(EOrderActions _order, PlayerStateManager _targetPlayer, TObject _targetObject, bool _playerIsActive, PlayerTalkState.ETalkSubject _talkSubject, int _talkAdequation) : this(_order, _targetPlayer, _targetObject)
    {
        playerIsActive = _playerIsActive;
        talkSubject = _talkSubject;
        talkAdequation = _talkAdequation;
    }
}
