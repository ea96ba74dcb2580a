using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The speech bubble over a player's head: SetOnce shows one emoticon of the list for some seconds.
/// While the component is disabled (the player is being placed) no bubble is shown.
/// </summary>
public class UIBubble : MonoBehaviour
{
    public GameObject bubble;
    public Image icon;
    public Sprite[] icons;
    public Animator animator;

    private float remainingTime;

    void Awake()
    {
        Hide();
    }

    public void SetOnce(int index, float time)
    {
        if (!enabled)
        {
            return;
        }

        if (icons != null && index >= 0 && index < icons.Length)
        {
            icon.sprite = icons[index];
            icon.enabled = true;
        }
        else
        {
            icon.enabled = false;
        }

        bubble.SetActive(true);
        if (animator != null)
        {
            animator.SetTrigger("show");
        }
        remainingTime = time;
    }

    void Update()
    {
        if (remainingTime <= 0f)
        {
            return;
        }

        remainingTime -= Time.deltaTime;
        if (remainingTime <= 0f)
        {
            Hide();
        }
    }

    void OnDisable()
    {
        Hide();
    }

    private void Hide()
    {
        remainingTime = 0f;
        if (bubble != null)
        {
            bubble.SetActive(false);
        }
    }
}
