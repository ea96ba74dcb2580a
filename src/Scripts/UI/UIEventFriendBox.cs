/*
 * One row of the friend picker: Fill shows a youtuber's name, photo and relationship progress, and
 * OnclickButtonAdd passes that youtuber back to the owning UIEventScreen, which stores it in the
 * event.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIEventFriendBox : MonoBehaviour
{
    public Image imageFace;
    public Text textName;
    public Image friendBar;
    public Image[] relationImages;

    public UIEventScreen uievent;

    private int id;
    private YoutuberController youtuber;

    public IEnumerator Fill(int youIndex)
    {

        id = youIndex;

        youtuber = YoutuberDAO.GetYoutuberController(id);

        //Ponemos nombre
        textName.text = youtuber.name;

        DAO.Friend_data friendData = FriendData.GetByYoutuber(youIndex);

        // The bar and icon are only updated for a Relation above 0. At 0 the bar empties and icons
        // left from a previous fill stay as they were. relationImages is indexed by Relation, so
        // it needs an entry for each value.
        if (friendData.Relation > 0)
        {
            double percent = (friendData.Level) / FriendData.GetNextLevel(friendData);
            //Poner la barra de relaciones
            friendBar.fillAmount = (float)percent;
            //Poner la imagen de relacion
            string inde = friendData.Relation.ToString();
            if (friendData.Relation == 3)
            {
                //Añadimos el sufijo del sexo S (XM_M) o N (XF_F)
                inde += "_" + YoutuberDAO.GetYoutuberController((int)friendData.Youtuber).avatar.sex;
            }

            for (int i = 0; i < relationImages.Length; i++)
            {
                relationImages[i].gameObject.SetActive(false);
            }
            relationImages[friendData.Relation].gameObject.SetActive(true);
        }
        else
        {
            friendBar.fillAmount = 0;
        }

        Game.instance.youtubeGen.GetPhoto(youtuber, delegate (Sprite s, Object d)
        {
            if (imageFace != null) imageFace.sprite = s;
        });

        yield break;
    }

    public void OnclickButtonAdd()
    {
        uievent.buttonAddFriendClicked(youtuber);

    }
}
