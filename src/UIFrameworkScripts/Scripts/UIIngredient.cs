using UnityEngine;

/// <summary>
/// The ingredient a selected slot of the recipe creation shows (UISelectedIngredientItem.ingredient).
/// The slot draws the ingredient with its own images, so the ingredient holds nothing of its own.
/// </summary>
public class UIIngredient : MonoBehaviour
{
}
