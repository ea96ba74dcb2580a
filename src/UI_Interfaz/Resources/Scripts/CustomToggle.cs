/*
 * Drives a two-option toggle from a Direction of -1 (first option) or 1 (second option).
 * Checkmarks and label colors are redrawn whenever Direction or Interactable is set. A nonzero
 * DirectionInteractable forces Direction to its value and blocks presses.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomToggle : MonoBehaviour {
    public GameObject[] checkmarks;
    public Text[] labels;
    public Color colorLabelDefault;
    public Color colorLabelDisabled;
    public Color colorLabelActive;

    private int _directionInteractable;

    private int _direction = -1;
    public int Direction
    {
        get { return _direction; }
        set
        {
            _direction = value;
            RecalculateVisuals();
        }
    }

    private bool _interactable = true;
    public bool Interactable
    {
        get { return _interactable; }
        set
        {
            _interactable = value;
            RecalculateVisuals();
        }
    }


    public int DirectionInteractable
    {
        get
        {
            return _directionInteractable;
        }
        set
        {
            // Stored before Direction is set, so RecalculateVisuals already sees the lock; 0
            // clears the lock without forcing a direction.
            _directionInteractable = value;
            if (_directionInteractable != 0)
            {
                this.Direction = _directionInteractable;
            }
            
        }
    }

    private void Awake()
    {
        RecalculateVisuals();
    }

    public void OnButtonPress()
    {
        // Presses are ignored when the toggle is not interactable or while a direction is forced.
        if (!_interactable || _directionInteractable != 0)
            return;

        // Flips between -1 and 1; a Direction of 0 stays 0.
        Direction *= -1;
    }

    private void RecalculateVisuals()
    {
        checkmarks[0].SetActive(false);
        checkmarks[1].SetActive(false);

        labels[0].color = colorLabelDefault;
        labels[1].color = colorLabelDefault;

        // Any Direction other than -1 or 1 leaves both checkmarks off.
        if (_direction == -1)
        {
            checkmarks[0].SetActive(true);
            labels[0].color = colorLabelActive;
        }
        else if (_direction == 1)
        {
            checkmarks[1].SetActive(true);
            labels[1].color = colorLabelActive;
        }

        // A lock on one option dims the other option's label, overriding its color.
        if (this.DirectionInteractable == 1)
        {
            labels[0].color = colorLabelDisabled;
        }
        else if (this.DirectionInteractable == -1)
        {
            labels[1].color = colorLabelDisabled;
        }
    }
}
