/*
 * A gift box that, while the delivery system is in state 0, offers to open the box and, for a
 * delivered game, to make an unboxing video. Opening calls Open on the shared box. The unboxing
 * entry cancels the player's current video work, adds a new gaming unboxing video, and queues a
 * create-video order for it. GetCameraWebcamController exposes the unboxing webcam.
 */
using System.Collections.Generic;
using UnityEngine;

public class TBoxGift : TActionObject
{
    public BoxPresent box;
    public CameraWebCamRealtimeRT cameraWebUnboxing;
    List<EOrderActions> actions;
    public override void Start()
    {
        base.Start();
        literalName = LocaleManager.getLiteral("regalo");
    }
    public override void ClickedObject(Vector3 world)
    {
        base.ClickedObject(world);
        if (Game.instance.GetEngine().deliverySystem.state == 0)
        {
            List<UICircularMenu.MenuData> items = new List<UICircularMenu.MenuData>();

            VideoMaker currentVideoMaker = Engine.Get().GetMyYoutuberWorkingVideo();
            // Opening is enabled when there is no working video, when the video is automatic, or
            // when it is neither recording nor editing. For example, a manual video that is
            // Recording disables it.
            bool enabled = currentVideoMaker == null || currentVideoMaker.data.Automatic == 1 || !(currentVideoMaker.status.Equals(VideoMaker.EState.Recording) || currentVideoMaker.status.Equals(VideoMaker.EState.Editing));
            // An unboxing video already in progress also disables opening.
            if (enabled && currentVideoMaker != null && currentVideoMaker.videoType == VideoMaker.VideoType.Game_Unboxing)
            {
                enabled = false;
            }
            //Que no m'esperi a que el jugador acabi amb el que esta creant
            enabled = enabled || (currentVideoMaker != null && currentVideoMaker.PlayerManager != null && currentVideoMaker.PlayerManager.currentStateEnum == EPlayerStates.PS_Idle);
            items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("OA_BoxOpen"), 1, enabled));
            // The unboxing entry, id 115, needs channel type 0, a delivered GAME item, the
            // Unboxing talent, and either no working video or a status that allows a new one.
            if ((int)Engine.GetChannelType() == 0
                && Game.instance.GetEngine().deliverySystem.currentItem != null
                && Game.instance.GetEngine().deliverySystem.currentItem.type == DeliverySystem.Item.TYPE.GAME)
            {
                if (Engine.Get().talentController.talentTree.getProgress(TalentTree.TalentType.Unboxing))
                {
                    if (currentVideoMaker == null || VideoMaker.CanCreateNewVideo(currentVideoMaker.status))
                        items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("video_type_game_unboxing"), 115));
                }
            }
            UISpawner.CreateMenu(world, items.ToArray(), OnActionClicked, this);
        }
    }
    private void OnActionClicked(int index)
    {
        NotClickedObject();
        if (index == -1)
        {
            return;
        }
        if (index == 115)//Game unboxing
        {
            int game_id = Game.instance.GetEngine().deliverySystem.currentItem.referenceDataGame;
            DAO.Gaming_game data = GamingGameLibraryDAO.GetGameForID(game_id);
            // The current working video is cancelled first, then any create-video order, so the
            // new video starts from a cleared state.
            Engine.Get().CancelCurrentWorkingVideo(Game.instance.player[0].youtuber.GetID());

            // Find returns only the first queued create-video order; the running one is handled
            // separately below.
            OrderQueue itemFound = Game.instance.player[0].actionQueue.Find(a => a.order == EOrderActions.OA_CreateVideo);
            if (itemFound != null)
            {
                Game.instance.player[0].CancelCurrentAction(itemFound.id);
            }
            if (Game.instance.player[0].currentOrderQueue != null && Game.instance.player[0].currentOrderQueue.order == EOrderActions.OA_CreateVideo)
            {
                Game.instance.player[0].CancelCurrentAction();
            }
            VideoMaker new_video_game = new VideoMakerGaming(VideoMaker.VideoType.Game_Unboxing, (int)ChannelDAO.getChannel(ChannelDAO.ChannelType.Gaming).Id, Engine.Get().youtuber.GetID(), data);
            Game.instance.GetEngine().videoMaker.Add(new_video_game);
            // The new video is added to the engine list and advanced one step before its order is
            // queued.
            new_video_game.NextStep();
            OrderQueue orderQueue = new OrderQueue(EOrderActions.OA_CreateVideo, Game.instance.player[0], this);
            orderQueue.playerIsActive = true;
            Game.instance.player[0].EnqueueAction(orderQueue);
        }
        // Index 1 opens the shared box held by Game, not a field of this object.
        if (index == 1)
        {
            Game.instance.box.Open();
        }
    }

    /// <summary>
    /// Returns the unboxing webcam assigned in the inspector.
    /// </summary>
    public override CameraWebCamRealtimeRT GetCameraWebcamController()
    {
        return cameraWebUnboxing;
    }
}
