/*
 * Floats a progress box above the first player found taking a course or composing music, showing a
 * name, an icon, a percentage and a fill bar. Update picks that player each frame and hides the
 * box during loading, during pause, or while UIController reports a visible screen. It rechecks
 * show or hide only every half second and repositions the box every frame. Show refreshes the bar
 * on each call but fills in the name and icon only when the canvas turns on.
 */
using DAO;
using UnityEngine;
using UnityEngine.UI;

public class UIBoxCourseStatus:MonoBehaviour
{
    public Image bar;
    
    public Text nameText;
    public Canvas thisCanvas;

    public Animator animatorArrow;
    public Image courseImage;
    public Text progressText;
    
    public Sprite createMusicIcon;
    public Color colorMusicIcon;
    
    private float lastPopupChecked;
    private PlayerStateManager playerStudying;

    void Start()
    {
        thisCanvas.enabled = false;

    }

    void Update()
    {
        if (Game.instance.loading || Engine.Get().game_paused)
        {
            Hide();
            return;
        }
        if (Engine.Get().youtuber == null) { return; }
        // The target is searched again every frame, so the box follows whichever listed player is
        // first found coursing or creating music.
        playerStudying = null;
        foreach(PlayerStateManager player in Game.instance.player){
            if (player == null || player.youtuber == null) { continue; }
            if (player.youtuber.action==YoutuberController.YoutuberAction.Coursing)
            {
                playerStudying = player;
                break;
            }
            else if (player.youtuber.action == YoutuberController.YoutuberAction.CreateMusic)
            {
                playerStudying = player;
                break;
            }
        }
        
        // A player on a floor above the active one hides the box at once, without waiting for the
        // half-second check.
        if (thisCanvas.enabled && playerStudying != null && playerStudying.currentFloor > Game.instance.currentActiveFloor && Game.instance.cameras.mainCamera.isActiveAndEnabled)
        {
            Hide();
            return;
        }
        
        // Show and hide decisions are throttled to one per 0.5 s; lastPopupChecked starts at zero,
        // so the first check runs once Time.time passes half a second.
        if (Time.time - lastPopupChecked > 0.5f)
        {
            if (playerStudying == null || UIController.instance.IsThereScreenVisible())
            {
                Hide();
            }
            else
            {
                if (playerStudying != null && playerStudying.currentFloor <= Game.instance.currentActiveFloor && Game.instance.cameras.mainCamera.isActiveAndEnabled)
                {
                    Show(playerStudying.youtuberID);
                }
            }

            lastPopupChecked = Time.time;
        }
        
        if (playerStudying != null)
        {
            // The anchor point is 1.6 units above the biped root and 20 pixels to the right,
            // mapped through the UI camera into the parent rect.
            Vector3 pos = Game.instance.cameras.mainCamera.WorldToScreenPoint(playerStudying.GetBipedbones().transform.position + (Vector3.up * 1.6f));
            pos.x += 20.0f;
            Vector3 positioner;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(transform.parent as RectTransform, new Vector2(pos.x,pos.y), UISpawner.myCamera, out positioner);
            (transform as RectTransform).anchoredPosition3D = transform.parent.InverseTransformPoint(positioner);
        }

    }

    private void Show(int yid)
    {
        if (playerStudying != null && playerStudying.youtuber.action == YoutuberController.YoutuberAction.Coursing)
        {
            float progress = Engine.Get().courses.GetActualProgress(yid);
            bar.fillAmount = progress;
            progressText.text = ((int)(progress * 100.0f)) + "%";

            
            if (!thisCanvas.enabled)
            {
                Course_state courseState = Engine.Get().courses.GetActualCourseState(yid);
                if (courseState == null)
                {
                    // Without a course state the canvas stays off, though the bar and percentage
                    // were already updated.
                    return;
                }
                string name = Engine.Get().courses.GetLocalizedName((Courses.CourseType)courseState.Course_type);
                nameText.text = LocaleManager.Truncate(name, 22, "...");
                
                courseImage.sprite = Engine.Get().courses.GetCourseIcon((Courses.CourseType)courseState.Course_type);
                courseImage.color = Color.white;

                thisCanvas.enabled = true;
                animatorArrow.Play("AvatarSlideArrowUp2", 0, 0);
            }
        }
        else if (playerStudying != null && playerStudying.youtuber.action == YoutuberController.YoutuberAction.CreateMusic)
        {
            float totalTime = playerStudying.youtuber.GetCreateMusicTime();
            // Progress is the elapsed share of the composing time, so a total of 60 with 15
            // remaining gives 0.75, shown as 75%.
            var progress = 1.0f - (playerStudying.youtuber.GetCreateCompositionRemainingTime() / (totalTime > 0 ? totalTime : 0));
            
            bar.fillAmount = progress;
            progressText.text = ((int)(progress * 100.0f)) + "%";
            
            if (!thisCanvas.enabled)
            {
                string name = LocaleManager.getLiteral("_progress_box_create_music"); 
                nameText.text = LocaleManager.Truncate(name, 22, "...");
                
                courseImage.sprite = createMusicIcon;
                courseImage.color = colorMusicIcon;

                thisCanvas.enabled = true;
                animatorArrow.Play("AvatarSlideArrowUp2", 0, 0);
            }
        }
    }

    private void Hide()
    {
        if (thisCanvas.enabled)
        {
            // Hide only acts while the canvas is on; it clears playerStudying, which Update
            // reassigns on the next frame anyway.
            playerStudying = null;
            thisCanvas.enabled = false;            
        }
    }
}
