/*
 * Shows a relationship box beside player 0 during an in-person talk or a computer chat with a
 * friend. The box holds the friend's name, a bar and percentage toward the next level, a relation
 * icon and an arrow animation sized by level changes. Update calls CheckData each frame, which
 * hides the box during loading or off the active floor, fills it in one of two interaction
 * branches, and positions it. The box lingers two seconds after an interaction through
 * isDissmissing and a delayed Dismiss. Crossing a bar step in person can update channel morals.
 */
using System;
using System.Collections.Generic;
using DAO;
using UnityEngine;
using UnityEngine.UI;

public class UIBoxRelacioStatus:MonoBehaviour
{
    private YoutuberController youtuber;
    private Friend_data friendInteracting;
    public Image bar;
    
    public Text nameText;
    public Text hoverText;

    public GameObject[] iconsRelacions;
    public HoverRelations hoverRelations;

    public GameObject content;
    public GameObject detail;

    public Animator animatorArrow;
    public Sprite[] RealtionImages;
    
    /// <summary>
    /// While isDissmissing is true, a Dismiss call is pending and CheckData leaves the box visible.
    /// </summary>
    private bool isDissmissing;
    private bool isArrowStarted;
    private bool isArrowPositive = true;
    /// <summary>
    /// An arrowLastVal of 0 means no arrow animation has played yet, which lets the first one start
    /// without waiting.
    /// </summary>
    private int arrowLastVal=0;
    private float lastRelationValue;
    private float LastChangeTime;

    /// <summary>
    /// The previous_* fields cache the last shown percentage, icon index, mood-sprite friend and
    /// screen position, so unchanged values are not reapplied every frame.
    /// </summary>
    private string hoverTextLevel_previous = string.Empty;
    private int previousRelation_IconIndex = -1;
    private long previous_friend = -1;
    private Vector3 boxScreenPositioner_Previous = Vector3.zero;



    void Start()
    {
        if (hoverText != null)
        {
            hoverText.text = string.Empty;
        }

        // Resets the caches so the first CheckData writes the percentage, icon and position fresh.
        hoverTextLevel_previous = string.Empty;
        previousRelation_IconIndex = -1;
        boxScreenPositioner_Previous = Vector3.zero;
    }
    
    void Update()
    {
        CheckData();

    }
    private void startAnimArrows(float relDelta)
    {
        int val = 0;
        // The size of the change picks the arrow strength: under 0.01 is 1, under 0.03 is 2, and
        // anything else is 3. A delta of 0.02 plays AvatarSlideArrowUp2, -0.05 plays
        // AvatarSlideArrowDown3, and an exact zero plays the idle clip.
        if (Mathf.Abs(relDelta) < 0.01f)
        {
            val = 1;
        }
        else
        {
            if (Mathf.Abs(relDelta) < 0.03f)
            {
                val = 2;
            }
            else
            {
                val = 3;
            }
        }
        
        Boolean isPos = relDelta >= 0;

        // A new clip starts only when a second has passed since the last change, or none has
        // played yet, and the direction or strength differs from the current clip.
        if (LastChangeTime + 1 < Time.timeSinceLevelLoad || arrowLastVal == 0)
        {
            if (!isArrowStarted || isArrowPositive != isPos || arrowLastVal != (val))
            {
                string key = "AvatarSlideArrow" + (isPos ? "Up" : "Down") + val;
                if (relDelta == 0) { key = "AvatarSlideArrowIdle"; }
                animatorArrow.Play(key, 0, 0);
                isArrowStarted = true;
                isArrowPositive = isPos;
                arrowLastVal = val;
                LastChangeTime = Time.timeSinceLevelLoad;
            }
        }
    }

    public void CheckData()
    {
        if (Game.instance.loading || Game.instance.player == null || Game.instance.player[0] == null)
        {
            DisableCosmetic();
            return;
        }
        if (Game.instance.currentActiveFloor != Game.instance.player[0].currentFloor)
        {
            DisableCosmetic();
            return;
        }
        
        youtuber = Game.instance.player[0].youtuber;

        bool cameraIsMain = Game.instance != null && Game.instance.cameras != null && Game.instance.cameras.GetActiveCamera() == Game.instance.cameras.mainCamera;
        
        // Leaving the main camera clears the flag, so the box hides this frame instead of
        // lingering.
        if(!cameraIsMain)
        {
            isDissmissing = false;
        }
        
        // Each frame the box is hidden unless a Dismiss is pending, and an interaction branch
        // below turns it back on. While talking, every frame cancels and reschedules Dismiss. Once
        // talking stops, the box stays for 2 s, then Dismiss clears the flag and the next frame
        // hides the box.
        if (!isDissmissing)
        {
            DisableCosmetic();
        }
        
        if (youtuber == null || Game.instance.player[0].GetBipedbones() == null) { return; }

        if (cameraIsMain && Game.instance.player[0].currentState != null)
        {

            if (Game.instance.player[0].currentState is BasePlayerInteractionState ||
                (Game.instance.player[0].currentState is PlayerComputerUseState && youtuber.action == YoutuberController.YoutuberAction.ChatingFriend))
            {
                if (Game.instance.player[0].currentState is BasePlayerInteractionState)
                {
                    //Coloca la box y la abre
                    if (youtuber.currentFriendInteraction != null)
                    {
                        bool talkBarParticles = false;
                        if (friendInteracting == null || friendInteracting != youtuber.currentFriendInteraction)
                        {
                            // The name is refreshed only when the friend object differs by
                            // reference.
                            friendInteracting = youtuber.currentFriendInteraction;
                            nameText.text = FriendData.GetName(friendInteracting);
                        }

                        // Deactivating the whole GameObject stops Update and runs OnDisable, which
                        // cancels any queued Dismiss.
                        if (Game.instance.player[0].currentOrderQueue != null && Game.instance.player[0].currentOrderQueue.targetPlayer.sellsStuff)
                        {
                            if (this.gameObject.activeSelf)
                            {
                                gameObject.SetActive(false);
                            }

                            return;
                        }
                        else
                        {
                            // This runs only when the test above failed, so in effect it hides the
                            // box for a story NPC target.
                            if (Game.instance.player[0].currentOrderQueue != null && (Game.instance.player[0].currentOrderQueue.targetPlayer.sellsStuff || Game.instance.player[0].currentOrderQueue.targetPlayer.isStoryNPC))
                            {
                                if (this.gameObject.activeSelf)
                                {
                                    gameObject.SetActive(false);
                                }

                                return;
                            }
                        }


                        CancelInvoke("Dismiss");
                        isDissmissing = false;

                        // A stored level of zero counts as no previous reading, so no arrow plays
                        // for it.
                        if (lastRelationValue != 0)
                        {
                            startAnimArrows(youtuber.currentFriendInteraction.Level - lastRelationValue);
                        }
                        if (bar != null && hoverText != null)
                        {
                            float lastBarFillPercentage = bar.fillAmount;
                            bar.fillAmount = youtuber.currentFriendInteraction.Level / FriendData.GetNextLevel(youtuber.currentFriendInteraction);
                            string hoverLevelStr = ((int)((youtuber.currentFriendInteraction.Level / FriendData.GetNextLevel(youtuber.currentFriendInteraction)) * 100)) + "%";

                            if (hoverTextLevel_previous != hoverLevelStr)
                            {
                                hoverText.text = hoverLevelStr;
                                hoverTextLevel_previous = hoverLevelStr;
                            }


                            long nextLimit = 10;
                            if (DAOExcel.Game_balance.talk_percent_bar_value != null)
                            {
                                nextLimit = DAOExcel.Game_balance.talk_percent_bar_value.Value;
                            }

                            // Counts how many bar steps of nextLimit percent the old and new fills
                            // reach. With steps of 10, a fill going from 0.48 to 0.52 moves from 5
                            // to 6 steps and flags a crossing; a drop across a step flags one too.
                            int lastLimit = 0;
                            for (int i = 0; i < 100; i = i + (int)nextLimit)
                            {
                                if (lastBarFillPercentage < (i / 100.0f))
                                {
                                    break; ;
                                }
                                lastLimit++;
                            }
                            int currentLimit = 0;

                            for (int i = 0; i < 100; i = i + (int)nextLimit)
                            {
                                if (bar.fillAmount < (i / 100.0f))
                                {
                                    break; ;
                                }
                                currentLimit++;
                            }

                            if (lastLimit != currentLimit)
                            {
                                talkBarParticles = true;
                            }
                        }
                        lastRelationValue = youtuber.currentFriendInteraction.Level;
                        EnableCosmetic();
                        
                        if(talkBarParticles)
                        {
                            // If we have talk, let's gain karma and reputation mecanics since we are on the correct social net
                            List<Moral_system_actions_data> actionData = DAOExcel.Moral_system_actions_data.fillByType(MoralSystemDAO.Type.expose.ToString());
                            
                            Channel myChannel = ChannelDAO.getChannel();
                            
                            // The talk moral update applies only when the channel exists and has
                            // at least one subscriber.
                            if(myChannel != null && myChannel.Subscribers > 0)
                            {
                                ChannelDAO.UpdateMoral(myChannel, MoralSystemDAO.Action.talk);
                                talkBarParticles = false;
                            }
                        }
                    }
                }
                else if (Game.instance.player[0].currentState is PlayerComputerUseState && youtuber.action == YoutuberController.YoutuberAction.ChatingFriend
                    && youtuber.GetFriendChat() != null && Game.instance.player[0].currentOrderQueue != null && Game.instance.player[0].currentOrderQueue.order == EOrderActions.OA_ChatWithFriend)
                {
                    // In the computer chat branch the bar is updated before the arrow, and no step
                    // crossing or moral update is checked.
                    if (friendInteracting == null || friendInteracting != youtuber.GetFriendChat())
                    {
                        Debug.Log("BoxRelacio. 4");
                        friendInteracting = youtuber.GetFriendChat();
                        if (friendInteracting != null)
                        {
                            nameText.text = FriendData.GetName(friendInteracting);
                        }
                    }
                    CancelInvoke("Dismiss");
                    isDissmissing = false;
                    
                    if (bar != null && hoverText != null)
                    {
                        bar.fillAmount = youtuber.GetFriendChat().Level / FriendData.GetNextLevel(youtuber.GetFriendChat());

                        string hoverLevelStr = ((int)((youtuber.GetFriendChat().Level / FriendData.GetNextLevel(youtuber.GetFriendChat())) * 100)) + "%";
                        if (hoverTextLevel_previous != hoverLevelStr)
                        {
                            hoverText.text = hoverLevelStr;
                            hoverTextLevel_previous = hoverLevelStr;
                        }

                    }
                    EnableCosmetic();

                    Friend_data csfriend = youtuber.GetFriendChat();
                    if(csfriend != null)
                    {
                        if (lastRelationValue != 0)
                        {
                            startAnimArrows(csfriend.Level - lastRelationValue);
                        }

                        lastRelationValue = csfriend.Level;
                    }
                }

                int iconIndex = -1;
                if (iconsRelacions != null && friendInteracting != null)
                {
                    // Relation is used directly as the icon index when it fits the array; relation
                    // 8 maps to index 6, which is still checked against the array length before
                    // use.
                    if ((int)friendInteracting.Relation < iconsRelacions.Length || friendInteracting.Relation == 8)
                    {
                        iconIndex = (int)friendInteracting.Relation; 

                        if(friendInteracting.Relation == 8)
                        {
                            iconIndex = 6;
                        }

                        // Icons switch only when the index changes: all are turned off, then the
                        // matching one is turned on.
                        if (previousRelation_IconIndex != iconIndex)
                        {
                            foreach (GameObject icon in iconsRelacions)
                            {
                                if (icon.activeSelf)
                                {
                                    icon.SetActive(false);
                                }
                            }
                            if (iconIndex < iconsRelacions.Length && iconsRelacions[iconIndex] != null)
                            {
                                iconsRelacions[iconIndex].SetActive(true);
                            }
                            if (hoverRelations != null)
                            {
                                hoverRelations.relationYoutuber = (int)friendInteracting.Relation;
                            }

                            previousRelation_IconIndex = iconIndex;
                        }

                        // For a GoodFriends relation the icon takes the friend's mood sprite from
                        // RealtionImages once per friend, and previous_friend changes only here.
                        if (previous_friend != friendInteracting.Youtuber)
                        {
                            if (friendInteracting.Relation == (long)Relations.GoodFriends)
                            {
                                iconsRelacions[iconIndex].GetComponent<Image>().sprite = Engine.Get().collaborators.GetMoodSpriteByID(friendInteracting.Youtuber, RealtionImages);
                                previous_friend = friendInteracting.Youtuber;
                            }
                        }

                        hoverRelations.ActiveHover();
                        hoverRelations.gameObject.SetActive(true);
                    }
                }
            }
        }

        // Positioning runs only while content is shown. The box sits 1.4 units above the biped
        // root and 40 units right in parent space, and the step is skipped when the screen point
        // has not moved.
        Vector3 pos = Vector3.zero;
        if (Game.instance.cameras != null)
        {
            if (content.activeSelf)
            {
                pos = Game.instance.cameras.mainCamera.WorldToScreenPoint(Game.instance.player[0].GetBipedbones().transform.position + (Vector3.up * 1.4f));
                if(pos != boxScreenPositioner_Previous)
                {
                    Vector3 positioner;
                    RectTransformUtility.ScreenPointToWorldPointInRectangle(transform.parent as RectTransform, new Vector2(pos.x, pos.y), UISpawner.myCamera, out positioner);
                    (transform as RectTransform).anchoredPosition3D = (transform.parent.InverseTransformPoint(positioner)) + (Vector3.right * 40.0f);

                    boxScreenPositioner_Previous = pos;
                }
            }
        }

        // Schedules Dismiss 2 s out whenever none is pending; during an interaction this is
        // rearmed every frame after the branch cancels it.
        if (!isDissmissing)
        {
            isDissmissing = true;
            Invoke("Dismiss", 2f);
        }
    }

    private void EnableCosmetic()
    {
        
        if (content && (content.activeSelf == false))
        {
            content.SetActive(true);

        }
        if (detail && (detail.activeSelf == false))
        {
            detail.SetActive(true);
        }
    }

    private void DisableCosmetic()
    {
        if (content && (content.activeSelf==true))
        {
            content.SetActive(false);
                
        }
        if (detail && (detail.activeSelf==true))
        {
            detail.SetActive(false);
        }
    }

    public void Dismiss()
    {
        isDissmissing = false;
    }

    void OnDisable()
    {
        // Drops any queued Dismiss when the box is disabled.
        CancelInvoke("Dismiss");
    }

}
