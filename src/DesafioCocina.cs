using DAO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The restaurant of a cooking challenge. While the service lasts clients arrive with an order (a main dish of the
/// challenge, its toppings or just a drink) and wait for it as long as their patience lets them. On the counter the
/// player puts a dish and its toppings, or a drink (a dish left there too long gets overcooked), and serves it to the
/// client he clicks. Each dish served is judged by the moods in order (Perfect, WrongToppings, ...): the first that
/// matches gives the client's reaction and the points. At the end the score is kept in the challenge
/// (Cocina_desafio_data.Puntuacion), and a recorded one gives the channel its video.
/// </summary>
public class DesafioCocina : PlaceEvent
{
    /// <summary>
    /// A waiting client: his order and the seconds he has waited, which are compared with
    /// clientPatience.
    /// </summary>
    public class Cliente
    {
        public OrderData order;
        public float waited;
    }

    /// <summary>
    /// Set in Awake and cleared in OnDestroy only by the same instance, so an old restaurant never
    /// clears a newer one.
    /// </summary>
    public static DesafioCocina Instance;
    public static bool m_isThereRival = false;

    static Cocina_desafio_data desafioData;

    public float serviceTime = 180f;
    public float clientEvery = 12f;
    public float clientPatience = 40f;
    public float pointsPerOrder = 100f;
    public int maxClientsWaiting = 4;
    public int numToppings = 4;
    public float overcookTime = 20f;

    [Header("Restaurant")]
    public Text timeText;
    public Text scoreText;
    public Text reactionText;
    public Text dishText;
    public Text[] orderTexts;   // a seat's client and his order
    public Text[] mainTexts;    // the counter's buttons of the challenge's dishes

    public List<Cliente> clients = new List<Cliente>();
    public List<ClientMood> moods = new List<ClientMood>();
    public float score = 0;
    public int combo = 0;

    List<int> platos = new List<int>();
    float timeLeft = 0;
    float nextClient = 0;
    bool countingDown = false;
    bool ended = false;
    CookedOrderData dish;
    float dishTime = 0;

    public bool IsCountingDown
    {
        get { return countingDown; }
    }

    public float TimeLeft
    {
        get { return Mathf.Max(0f, timeLeft); }
    }

    public static void SetDesafioData(Cocina_desafio_data data)
    {
        desafioData = data;
        // There is a rival only when the challenge has a score to beat above 0.
        m_isThereRival = data != null && data.Puntuacion_a_superar > 0;
    }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public override IEnumerator cSetup()
    {
        yield return StartCoroutine(base.cSetup());

        // Order matters: Serve takes the first mood that matches the dish, so Perfect is tried
        // before the wrong ones.
        moods.Clear();
        moods.Add(new ClientMood("Perfect", 0.5f, 1f, true, new Perfect(), 0, 3, 1f));
        moods.Add(new ClientMood("WrongToppings", 0.3f, 0.5f, false, new WrongToppings(), 1, 2, 0.5f));
        moods.Add(new ClientMood("WrongMainXOrToppings", 0.2f, 0.25f, false, new WrongMainXOrToppings(), 2, 1, 0.25f));
        moods.Add(new ClientMood("WrongMainAndToppings", 0f, 0f, false, new WrongMainAndToppings(), 3, 0, 0f));
        moods.Add(new ClientMood("WrongMain", 0f, 0f, false, new WrongMain(), 4, 0, 0f));

        platos.Clear();
        if (desafioData != null)
        {
            // Negative dish ids are left out.
            platos.AddRange(DesafioDAO.GetDesafioPlatos(desafioData).FindAll(p => p >= 0));
        }
        // Without challenge data or dishes, dishes 0, 1 and 2 are used, so NewClient always has
        // one to pick.
        if (platos.Count == 0)
        {
            platos.Add(0);
            platos.Add(1);
            platos.Add(2);
        }

        // Buttons beyond the dishes are hidden; OnButtonMain also ignores their slots.
        for (int i = 0; i < mainTexts.Length; i++)
        {
            mainTexts[i].gameObject.SetActive(i < platos.Count);
            mainTexts[i].text = i < platos.Count ? FoodName(platos[i]) : string.Empty;
        }
        reactionText.text = string.Empty;

        clients.Clear();
        dish = null;
        score = 0;
        combo = 0;
        timeLeft = serviceTime;
        nextClient = 0;
        ended = false;
        countingDown = true;
    }

    public override void Update()
    {
        base.Update();

        // Service time, patience and overcooking all stop while the game is loading or paused.
        if (!countingDown || Game.instance == null || Game.instance.loading || Engine.Get().game_paused)
            return;

        float dt = Time.deltaTime;
        timeLeft -= dt;

        // clients tired of waiting go away
        for (int i = clients.Count - 1; i >= 0; i--)
        {
            clients[i].waited += dt;
            if (clients[i].waited > clientPatience)
            {
                // The loop runs backwards so a removal does not skip the next client. A client who
                // leaves breaks the combo.
                clients.RemoveAt(i);
                combo = 0;
            }
        }

        nextClient -= dt;
        // At most one new client per frame, and none while maxClientsWaiting are seated. The timer
        // keeps going below 0, so a seat that frees up is filled at once.
        if (nextClient <= 0 && clients.Count < maxClientsWaiting)
        {
            clients.Add(NewClient());
            nextClient = clientEvery;
        }

        // Drinks never overcook; a dish does once it has been on the counter longer than
        // overcookTime seconds (20 by default).
        if (dish != null && !dish.Drink)
        {
            dishTime += dt;
            dish.Overcooked = dishTime > overcookTime;
        }

        ShowService();

        if (timeLeft <= 0)
        {
            EndDesafio();
        }
    }

    void ShowService()
    {
        // Rounded up so the clock reads 00:00 only at the very end: e.g. 125.3 s shows 02:06.
        int seconds = Mathf.CeilToInt(TimeLeft);
        timeText.text = (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
        scoreText.text = Mathf.FloorToInt(score).ToString();
        for (int i = 0; i < orderTexts.Length; i++)
        {
            // Seat i shows clients[i]. The list shifts when a client leaves, so the seats
            // renumber, and OnButtonClient uses the same index.
            orderTexts[i].text = i < clients.Count ? OrderName(clients[i].order.Drink, clients[i].order.Main, clients[i].order.Toppings) : string.Empty;
        }
        dishText.text = dish == null ? string.Empty : OrderName(dish.Drink, dish.Main, dish.Toppings)
            + (dish.Overcooked ? " (" + LocaleManager.getLiteral("cook_minigame_overcooked") + ")" : string.Empty);
    }

    static string FoodName(int plato)
    {
        return LocaleManager.getLiteral("cook_minigame_food_" + plato);
    }

    static string OrderName(bool drink, int main, List<int> toppings)
    {
        if (drink)
        {
            return LocaleManager.getLiteral("cook_minigame_drink");
        }
        string name = FoodName(main);
        foreach (int topping in toppings)
        {
            // -1 marks no topping and is not shown.
            if (topping >= 0)
            {
                name += " + " + LocaleManager.getLiteral("cook_minigame_topping_" + topping);
            }
        }
        return name;
    }

    // The counter: a dish of the challenge, its toppings, a drink, or the bin
    public void OnButtonMain(int slot)
    {
        // slot is an index into platos, matching the counter button's position.
        if (!countingDown || slot >= platos.Count)
            return;

        // A new dish replaces the one on the counter and restarts the overcook timer.
        dish = new CookedOrderData();
        dish.Main = platos[slot];
        dishTime = 0;
    }

    public void OnButtonTopping(int topping)
    {
        // Each topping is added once, and never to a drink.
        if (dish != null && !dish.Drink && !dish.Toppings.Contains(topping))
        {
            dish.Toppings.Add(topping);
        }
    }

    public void OnButtonDrink()
    {
        if (!countingDown)
            return;

        dish = new CookedOrderData();
        dish.Drink = true;
        dish.Main = -1;
    }

    public void OnButtonBin()
    {
        dish = null;
    }

    // The dish on the counter goes to the client of the seat clicked
    public void OnButtonClient(int seat)
    {
        if (dish == null)
            return;

        ClientMood mood = Serve(seat, dish);
        // A null mood keeps the dish on the counter. Either nobody waits in that seat, or no mood
        // matched, and in that case the client has already left.
        if (mood != null)
        {
            dish = null;
            reactionText.text = LocaleManager.getLiteral("cook_minigame_mood_" + mood.Name);
        }
    }

    Cliente NewClient()
    {
        Cliente client = new Cliente();
        client.order = new OrderData();
        client.waited = 0;

        // One client in five orders a drink.
        if (Random.value < 0.2f)
        {
            client.order.Drink = true;
            client.order.Main = -1;
            // An order without toppings holds a single -1, as drinks do.
            client.order.Toppings.Add(-1);
            return client;
        }

        client.order.Main = platos[Random.Range(0, platos.Count)];
        // Zero to two topping draws (the integer Random.Range excludes its max). Repeats are
        // dropped, so fewer may be added.
        int toppings = Random.Range(0, 3);
        for (int i = 0; i < toppings; i++)
        {
            int topping = Random.Range(0, numToppings);
            if (!client.order.Toppings.Contains(topping))
            {
                client.order.Toppings.Add(topping);
            }
        }
        if (client.order.Toppings.Count == 0)
        {
            client.order.Toppings.Add(-1);
        }
        return client;
    }

    // The client of the seat gets the dish: how he takes it (null if nobody waits there)
    public ClientMood Serve(int seat, CookedOrderData cooked)
    {
        if (!countingDown || seat < 0 || seat >= clients.Count || cooked == null)
            return null;

        Cliente client = clients[seat];
        // The client leaves whatever the dish.
        clients.RemoveAt(seat);

        ClientMood mood = moods.Find(m => m.Matcher.Matches(cooked, client.order));
        if (mood == null)
        {
            combo = 0;
            return null;
        }

        int difficulty = desafioData != null ? (int)desafioData.Dificultad : 0;
        // Difficulty picks a multiplier from BaseScoreMulti. An index outside the array, or a
        // value of 0 or less, gives 1.
        float multi = difficulty >= 0 && difficulty < ClientMood.BaseScoreMulti.Length && ClientMood.BaseScoreMulti[difficulty] > 0 ? ClientMood.BaseScoreMulti[difficulty] : 1f;
        // Patience goes from 1 when served at once down to 0.5 at clientPatience; e.g. 20 of 40 s
        // gives 0.75.
        float patience = 1f - 0.5f * Mathf.Clamp01(client.waited / clientPatience);
        float comboMulti = mood.ComboChain ? 1f + 0.1f * combo : 1f;

        // e.g. 100 points × Perfect 1 × patience 0.75 × combo 2 (1.2) × multi 1 = 90.
        score += pointsPerOrder * mood.PointsModifier * patience * comboMulti * multi;
        // Only ComboChain moods extend the combo; any other mood resets it to 0.
        combo = mood.ComboChain ? combo + 1 : 0;

        return mood;
    }

    public void Debug_EndDesafio()
    {
        EndDesafio();
    }

    void EndDesafio()
    {
        // cEnd guards itself too; this only avoids starting a second coroutine.
        if (!ended)
        {
            StartCoroutine(cEnd());
        }
    }

    // The service is over or the player leaves: the score is kept
    public override IEnumerator cEnd()
    {
        // The body runs once, but base.cEnd is returned on every call.
        if (!ended)
        {
            ended = true;
            countingDown = false;
            clients.Clear();
            dish = null;
            ShowService();

            if (desafioData != null)
            {
                // The score is kept even when the player leaves before the time is up.
                desafioData.Puntuacion = score;
                desafioData.Save();

                // the recording bought with it: the vlog of the event, as no cooking video is made without a recipe
                if (desafioData.Grabar_video != 0)
                {
                    AutomaticVideoCreator.MakeRecordedAtEvent(new VideoMakerGeneric(VideoMaker.VideoType.Vlog, (int)ChannelDAO.getChannel().Id, Engine.Get().youtuber.GetID()));
                }
            }
        }
        return base.cEnd();
    }
}
