using UnityEngine;
using UnityEngine.UI;
using DAO;

/// <summary>
/// An effect of the video editor (Video_editor_effects): dragged onto the timeline it adds its improvement to
/// its skill and spends its render points; dragged off, it is taken away again.
/// </summary>
public class UIVideoEditorEffectsItem : MonoBehaviour
{
    public Text nameText;
    public Text improvementText;
    public Text renderPointsText;
    public Image skillIcon;
    public Sprite[] skillIcons;
    public GameObject disabledImage;

    [HideInInspector]
    public UIVideoEditor editor;
    [HideInInspector]
    public Video_editor_effects effect;

    private DragHandler dragHandler;

    public void Init(Video_editor_effects _effect, UIVideoEditor _editor)
    {
        effect = _effect;
        editor = _editor;
        dragHandler = GetComponent<DragHandler>();

        nameText.text = LocaleManager.getLiteral("video_effect_" + effect.Id);
        improvementText.text = "+" + effect.Improvement;
        renderPointsText.text = effect.Render_points.ToString();
        if (effect.Skill > 0 && effect.Skill <= skillIcons.Length)
        {
            skillIcon.sprite = skillIcons[effect.Skill - 1];
        }
        CheckCanBuy();
    }

    /// <summary>
    /// An effect on the timeline stays available; another one needs its render points free
    /// </summary>
    public bool isAvailable()
    {
        if (editor == null || effect == null)
        {
            return false;
        }
        if (editor.videoManager.HasEffect(this))
        {
            return true;
        }
        return effect.Render_points <= editor.videoManager.GetRestingRenderPoints();
    }

    public void CheckCanBuy()
    {
        bool available = isAvailable();
        disabledImage.SetActive(!available);
        if (dragHandler != null)
        {
            dragHandler.enabled = available;
        }
    }
}
