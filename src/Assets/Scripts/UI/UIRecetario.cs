/*
 * Shows the user's saved recipes as cards and filters them by cooking category. In builds the
 * cards, shows all of them, subscribes the cancel and tab inputs and resets the filter index. The
 * tab handlers step the index through the categories, and FilterCategory toggles card visibility
 * and updates the title and message texts. Closing destroys the cards before Out, and OnDisable
 * removes the input handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using DAO;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIRecetario : UIGenericScreen
{
	public UIRecetarioItem recetaItem;
	public GameObject recetaSelectedSetParent;

	public Text sinRecetasText;


	public Text NecesarioCurso;

	public Text filterText;

	/// <summary>
	/// One below Carnivoros stands for the unfiltered view; the tab handlers move between it and
	/// Creativos.
	/// </summary>
	CocinaLibraryDAO.Gastronomia index = CocinaLibraryDAO.Gastronomia.Carnivoros - 1;

	private List<GameObject> recetaList;
	Cocina_recetas recetas;

	/// <summary>
	/// Removes exactly the handlers In adds, so a later In does not stack them.
	/// </summary>
	public override void OnDisable()
	{
		base.OnDisable();
		InputEventManager.OnCancel -= onClickClose;
		InputEventManager.OnTabRight -= RBClick;
		InputEventManager.OnTabLeft -= LBClick;
	}

	protected override void FillData()
	{
		recetaList = new List<GameObject>();

		recetas = new Cocina_recetas();
		recetas = CocinaLibraryDAO.GetUserRecetas();
		InstantiateAll();
		FilterCategory(-1);
	}

	private void InstantiateAll()
	{
		// Scrolls the content back to the top by zeroing its local Y.
		Vector3 scroll = recetaSelectedSetParent.transform.localPosition;
		recetaSelectedSetParent.transform.localPosition = new Vector3(scroll.x, 0, scroll.z);
		if (recetas.Count != 0)
		{
			sinRecetasText.gameObject.SetActive(false);

			// Each recipe gets its own copy of the template card, parented without keeping world
			// position so the layout places it. recetaList index i matches recetas index i.
			for (var i = 0; i < recetas.Count; i++)
			{
				var go = GameObject.Instantiate(recetaItem.gameObject, Vector3.zero, Quaternion.identity);
				go.transform.SetParent(recetaSelectedSetParent.transform, false);
				recetaList.Add(go);
				recetaList[i].GetComponent<UIRecetarioItem>().Init(recetas[i]);
			}
		}
		else
		{
			sinRecetasText.gameObject.SetActive(true);
		}
		// The course message starts hidden; FilterCategory decides afterwards whether it shows.
		NecesarioCurso.gameObject.SetActive(false);

		GamepadGUIController.instance.ResetPanel();
	}

	private void EstadoBotones()
	{
	}

	public void FilterCategory(int gastronomiaId)
	{
		Vector3 scroll = recetaSelectedSetParent.transform.localPosition;
		recetaSelectedSetParent.transform.localPosition = new Vector3(scroll.x, 0, scroll.z);

		CocinaLibraryDAO.Gastronomia id = (CocinaLibraryDAO.Gastronomia)(gastronomiaId);
		bool atLeastOne = false;
		for (var i = 0; i < recetaList.Count; i++)
		{
			// -1 shows every card; any other id shows only cards whose recipe category equals it.
			if (gastronomiaId == -1 || recetaList[i].GetComponent<UIRecetarioItem>().Receta.Id_gastronomia == gastronomiaId)
			{
				recetaList[i].SetActive(true);
				atLeastOne = true;
			}
			else
			{
				recetaList[i].SetActive(false);
			}
		}

		// Any id without a case, including -1, uses the all-categories title and needs no course.
		switch (id)
		{
			case CocinaLibraryDAO.Gastronomia.Carnivoros: filterText.text = LocaleManager.getLiteral("cook_genre_01"); enableTexts(atLeastOne, Courses.CourseType.None); break;
			case CocinaLibraryDAO.Gastronomia.Veggies: filterText.text = LocaleManager.getLiteral("cook_genre_02"); enableTexts(atLeastOne, Courses.CourseType.None); break;
			case CocinaLibraryDAO.Gastronomia.Pastalovers: filterText.text = LocaleManager.getLiteral("cook_genre_03"); enableTexts(atLeastOne, Courses.CourseType.Gastronomia_Pastalovers); break;
			case CocinaLibraryDAO.Gastronomia.PasionCupcake: filterText.text = LocaleManager.getLiteral("cook_genre_04"); enableTexts(atLeastOne, Courses.CourseType.Gastronomia_PasionCupcake); break;
			case CocinaLibraryDAO.Gastronomia.Healthies: filterText.text = LocaleManager.getLiteral("cook_genre_05"); enableTexts(atLeastOne, Courses.CourseType.Gastronomia_Healthies); break;
			case CocinaLibraryDAO.Gastronomia.Creativos: filterText.text = LocaleManager.getLiteral("cook_genre_06"); enableTexts(atLeastOne, Courses.CourseType.Gastronomia_Molecular); break;
			default: filterText.text = LocaleManager.getLiteral("cook_genre_00"); enableTexts(atLeastOne, Courses.CourseType.None); break;
		}
		GamepadGUIController.instance.ResetPanel();
	}

	public void enableTexts(bool atleastone, Courses.CourseType type)
	{
		// Card visibility is already set here; this only chooses between the no-recipes message
		// and the course-needed message, and the course message hides the other.
		if (type == Courses.CourseType.None || Game.instance.GetEngine().courses.HasCourse(type, Engine.Get().youtuber.GetID()))
		{
			//YOUTUBER HA HECHO EL CURSO O LA OPCIÓN NO NECESITA CURSO
			NecesarioCurso.gameObject.SetActive(false);
			NecesarioCurso.text = string.Empty;
			sinRecetasText.gameObject.SetActive(!atleastone);
		}
		else
		{
			//NO HA HECHO CURSO Y EL FILTRO LO NECESITA
			NecesarioCurso.gameObject.SetActive(true);
			NecesarioCurso.text = LocaleManager.getLiteral("_course_not_avaible");
			sinRecetasText.gameObject.SetActive(false);
		}

	}

	public void onClickClose()
	{
		// Close is ignored while the gamepad controller reports being inside an item of this
		// screen, or while a tutorial is running.
		if (GamepadGUIController.instance != null && GamepadGUIController.instance.InItem(gameObject))
			return;

		if (Engine.Get().tutorial.istutorialActive)
			return;
		foreach (GameObject a in recetaList)
		{
			Destroy(a);
		}

		Out();
	}

	public void RBClick()
	{
		// Steps right up to Creativos and stops there; from the unfiltered view the first press
		// selects Carnivoros.
		if (index < CocinaLibraryDAO.Gastronomia.Creativos)
		{
			index = (CocinaLibraryDAO.Gastronomia)index + 1;
			FilterCategory((int)index);
		}
	}

	public void LBClick()
	{
		// Stepping left from Carnivoros returns to the unfiltered view and passes -1 explicitly;
		// further presses there just reapply -1.
		if (index > CocinaLibraryDAO.Gastronomia.Carnivoros)
		{
			index = (CocinaLibraryDAO.Gastronomia)index - 1;
			FilterCategory((int)index);
		}
		else
		{

			if (index == CocinaLibraryDAO.Gastronomia.Carnivoros)
				index = (CocinaLibraryDAO.Gastronomia)index - 1;
			FilterCategory(-1);
		}
	}

	public override void In(delegate_InFinished callback = null)
	{
		base.In(null);
		FillData();
		if (callback != null) callback();
		InputEventManager.OnCancel += onClickClose;
		InputEventManager.OnTabRight += RBClick;
		InputEventManager.OnTabLeft += LBClick;
		// The index is reset after FillData has already shown every card, so the tabs start from
		// the unfiltered view.
		index = CocinaLibraryDAO.Gastronomia.Carnivoros - 1;
	}

	public override void Out(delegate_OutFinished callback = null)
	{
		base.Out(null);

		// The callback is skipped while the game is loading.
		if (!Game.instance.loading && callback != null) callback();
	}
}
