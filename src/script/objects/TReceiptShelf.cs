/*
 * Opens a circular menu from the recipe shelf with the recipe book and the create-recipe screen.
 * During the tutorial the menu is cut down to the create entry, and only while its objective is
 * active. Choosing create also completes that objective and removes the tutorial outline.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The recipe shelf of the cooking channel: the recipe book and the creation of new recipes
/// </summary>
public class TReceiptShelf : TActionObject
{
    /// <summary>
    /// Ids given to the menu entries and matched in OnActionClicked.
    /// </summary>
    const int ACTION_RECETARIO = 0;
    const int ACTION_CREAR_RECETA = 1;

    public override void Start()
    {
        base.Start();
        literalName = LocaleManager.getLiteral("receipt_shelf");
    }

    public override void ClickedObject(Vector3 world)
    {
        if (!Engine.Get().IsSelectedYoutuberInteractable())
        {
            return;
        }

        base.ClickedObject(world);
        if (!canDoClick)
        {
            return;
        }

        TutorialManager tutorial = Engine.Get().tutorial;
        List<UICircularMenu.MenuData> items = new List<UICircularMenu.MenuData>();
        // The recipe book entry is hidden for the whole tutorial.
        if (!tutorial.istutorialActive)
        {
            items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("recetario"), ACTION_RECETARIO, true));
        }
        // Outside the tutorial the create entry always shows; inside it, only while
        // AbreCrearReceta is the active objective, so the menu may be empty otherwise.
        if (!tutorial.istutorialActive || tutorial.IsActiveObjective(TutorialState.EObjective.AbreCrearReceta))
        {
            items.Add(new UICircularMenu.MenuData(LocaleManager.getLiteral("crear_receta"), ACTION_CREAR_RECETA, true));
        }
        UISpawner.CreateMenu(world, items.ToArray(), OnActionClicked, this);
    }

    private void OnActionClicked(int index)
    {
        NotClickedObject();
        if (index == -1)
        {
            return;
        }
        if (index == ACTION_RECETARIO)
        {
            UIController.instance.ShowScreen(UIController.EPopup.Recetario);
        }
        else if (index == ACTION_CREAR_RECETA)
        {
            UIController.instance.ShowScreen(UIController.EPopup.CrearReceta);
            // Completing the objective here keeps the tutorial step tied to actually opening the
            // create screen, not just to clicking the shelf.
            Engine.Get().tutorial.CompleteObjective(TutorialState.EObjective.AbreCrearReceta);
            OutlineObject myOutline = GetComponent<OutlineObject>();
            if (myOutline != null)
            {
                myOutline.DisableTutorialOutline();
            }
        }
    }
}
