/*
 * Fills one recipe card with its category color and icon, name, star rating, up to four ingredient
 * slots with quality colors and icons, and a thumbnail. Init stores the recipe, sets the palette,
 * then fills the UI. DefaultUI must run before FillData because ShowQuality reads the colors it
 * sets.
 */
using UnityEngine;
using DAO;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIRecetarioItem : MonoBehaviour
{
    private Cocina_ingrediente_data ingrediente1;
    private Cocina_ingrediente_data ingrediente2;
    private Cocina_ingrediente_data ingrediente3;
    private Cocina_ingrediente_data ingrediente4;

    public Image categoriaImage;
    public Image categoriaIcon;

    public Image recetaImage;
    public Text recetaNameText;
    public Image[] recetaRate;


    public GameObject[] ingredientActive;

    public Image[] ingredientQuality;
    public Image[] ingredientIcon;

    Color32 qualityCommonColor;
    Color32 qualityRareColor;
    Color32 qualityEpicColor;

    Color32 starActive;
    Color32 starDisabled;

    int id;
    public int Id { get => id; set => id = value; }

    Cocina_receta receta;
    public Cocina_receta Receta { get => receta; set => receta = value; }

    public void Init(Cocina_receta _receta)
    {
        Receta = _receta;
        DefaultUI();
        FillData();
    }

    private void DefaultUI()
    {
        gameObject.SetActive(true);
        qualityCommonColor = new Color32(30, 255, 0, 255); //verde
        qualityRareColor = new Color32(0, 112, 255, 255); //azul
        qualityEpicColor = new Color32(163, 53, 238, 255); //púrpura
        starActive = new Color32(255, 255, 255, 255);
        starDisabled = new Color32(0, 0, 0, 100);
    }

    private Color32 ShowQuality(int ingredientQuality)
    {
        Color32 colorToReturn;
        // Quality 2 maps to epic purple and 1 to rare blue; every other value, including 0 and
        // negatives, maps to common green.
        if (ingredientQuality == 2)
        {
            colorToReturn = qualityEpicColor;
        }
        else if (ingredientQuality == 1)
        {
            colorToReturn = qualityRareColor;
        }
        else
        {
            colorToReturn = qualityCommonColor;
        }

        return colorToReturn;
    }

    private void FillData()
    {
        // Category ids below 25 are raised to 25 on the held recipe before the color and sprite
        // lookups.
        if (receta.Id_gastronomia < 25)
            receta.Id_gastronomia = 25;
        categoriaImage.color = CocinaLibraryDAO.GetColorGastronomia(receta.Id_gastronomia);
        categoriaIcon.sprite = CocinaLibraryDAO.GetGenereSprite(receta.Id_gastronomia);

        recetaNameText.text = receta.Name;

        int starsActive = CocinaLibraryDAO.getNumStarsRating((int)receta.Valoracion);

        // Stars whose index is below the rating count get the active color and the rest get the
        // dimmed one, so 3 stars on five images lights indices 0 to 2.
        for(var i = 0; i < recetaRate.Length; i++)
        {
            if (i < starsActive)
            {
                recetaRate[i].color = starActive;
            }
            else
            {
                recetaRate[i].color = starDisabled;
            }
        }

        // startingIndex is the slot of the first ingredient, and each later ingredient goes one
        // slot lower. With a fourth id, slots 3,2,1,0 are used; with a third id but no fourth,
        // slots 2,1,0; otherwise slots 1,0.
        int startingIndex = 3;
        if (receta.Id_ingrediente4 > 0)
        {
            startingIndex = 3;
        }
        else if (receta.Id_ingrediente3 > 0)
        {
            startingIndex--;
        }
        else
        {
            startingIndex -= 2;
        }

        if (receta.Id_ingrediente1 > 0)
        {
            ingrediente1 = IngredienteDAO.getById(receta.Id_ingrediente1);
        }
        if (receta.Id_ingrediente2 > 0)
        {
            ingrediente2 = IngredienteDAO.getById(receta.Id_ingrediente2);
        }
        if (receta.Id_ingrediente3 > 0)
        {
            ingrediente3 = IngredienteDAO.getById(receta.Id_ingrediente3);
        }
        if (receta.Id_ingrediente4 > 0)
        {
            ingrediente4 = IngredienteDAO.getById(receta.Id_ingrediente4);
        }

        // Slots fill right to left, so ingredient 1 lands in the highest used slot.
        if (ingrediente1 != null)
        {
            ingredientActive[startingIndex].SetActive(true);
            ingredientQuality[startingIndex].color = ShowQuality((int)ingrediente1.Calidad);
            ingredientIcon[startingIndex].sprite = IngredienteDAO.getIngredientIcon(ingrediente1.Id);
        }
        if (ingrediente2 != null)
        {
            ingredientActive[startingIndex - 1].SetActive(true);
            ingredientQuality[startingIndex - 1].color = ShowQuality((int)ingrediente2.Calidad);
            ingredientIcon[startingIndex - 1].sprite = IngredienteDAO.getIngredientIcon(ingrediente2.Id);
        }
        if (ingrediente3 != null)
        {
            ingredientActive[startingIndex - 2].SetActive(true);
            ingredientQuality[startingIndex - 2].color = ShowQuality((int)ingrediente3.Calidad);
            ingredientIcon[startingIndex - 2].sprite = IngredienteDAO.getIngredientIcon(ingrediente3.Id);
        }
        else
        {
            // When ingredients 3 and 4 are both absent, startingIndex is 1 and slots 2 and 3 stay
            // unused, so slot 2 is hidden here.
            ingredientActive[2].SetActive(false);
        }

        if (ingrediente4 != null)
        {
            ingredientActive[startingIndex - 3].SetActive(true);
            ingredientQuality[startingIndex - 3].color = ShowQuality((int)ingrediente4.Calidad);
            ingredientIcon[startingIndex - 3].sprite = IngredienteDAO.getIngredientIcon(ingrediente4.Id);
        }
        else
        {
            // When Id_ingrediente4 is not positive, startingIndex is at most 2, so slot 3 is never
            // filled and is hidden.
            ingredientActive[3].SetActive(false);
        }

        CaratulaGenerator.Instance.GetCaratulaForReceta(receta, null, delegate (Texture tex, object data)
        {
            // The rect drops the top 28 pixel rows of the returned texture, since Unity rects
            // start at the bottom-left. The sprite uses a bottom-left pivot at 128 pixels per
            // unit.
            Sprite thumbnailSpr = Sprite.Create((Texture2D)tex, new Rect(0f, 0f, tex.width, tex.height - 28), new Vector2(0f, 0f), 128f);
            if (thumbnailSpr != null)
            {
                recetaImage.sprite = thumbnailSpr;
            }
        }, true);
    }
}
