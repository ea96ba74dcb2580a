using DAO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The restaurant of a cooking challenge. While the service lasts clients arrive with an order (a main dish of the
/// challenge, its toppings or just a drink) and wait for it as long as their patience lets them. Each dish served
/// is judged by the moods in order (Perfect, WrongToppings, ...): the first that matches gives the client's reaction
/// and the points. At the end the score is kept in the challenge (Cocina_desafio_data.Puntuacion).
/// </summary>
public class DesafioCocina : PlaceEvent
{
    public class Cliente
    {
        public OrderData order;
        public float waited;
    }

    public static DesafioCocina Instance;
    public static bool m_isThereRival = false;

    static Cocina_desafio_data desafioData;

    public float serviceTime = 180f;
    public float clientEvery = 12f;
    public float clientPatience = 40f;
    public float pointsPerOrder = 100f;
    public int maxClientsWaiting = 4;
    public int numToppings = 4;

    public List<Cliente> clients = new List<Cliente>();
    public List<ClientMood> moods = new List<ClientMood>();
    public float score = 0;
    public int combo = 0;

    List<int> platos = new List<int>();
    float timeLeft = 0;
    float nextClient = 0;
    bool countingDown = false;
    bool ended = false;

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

        moods.Clear();
        moods.Add(new ClientMood("Perfect", 0.5f, 1f, true, new Perfect(), 0, 3, 1f));
        moods.Add(new ClientMood("WrongToppings", 0.3f, 0.5f, false, new WrongToppings(), 1, 2, 0.5f));
        moods.Add(new ClientMood("WrongMainXOrToppings", 0.2f, 0.25f, false, new WrongMainXOrToppings(), 2, 1, 0.25f));
        moods.Add(new ClientMood("WrongMainAndToppings", 0f, 0f, false, new WrongMainAndToppings(), 3, 0, 0f));
        moods.Add(new ClientMood("WrongMain", 0f, 0f, false, new WrongMain(), 4, 0, 0f));

        platos.Clear();
        if (desafioData != null && !string.IsNullOrEmpty(desafioData.Platos))
        {
            foreach (string plato in desafioData.Platos.Split(','))
            {
                int id;
                if (int.TryParse(plato.Trim(), out id) && id >= 0)
                {
                    platos.Add(id);
                }
            }
        }
        if (platos.Count == 0)
        {
            platos.Add(0);
            platos.Add(1);
            platos.Add(2);
        }

        clients.Clear();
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
                clients.RemoveAt(i);
                combo = 0;
            }
        }

        nextClient -= dt;
        if (nextClient <= 0 && clients.Count < maxClientsWaiting)
        {
            clients.Add(NewClient());
            nextClient = clientEvery;
        }

        if (timeLeft <= 0)
        {
            EndDesafio();
        }
    }

    Cliente NewClient()
    {
        Cliente client = new Cliente();
        client.order = new OrderData();
        client.waited = 0;

        if (Random.value < 0.2f)
        {
            client.order.Drink = true;
            client.order.Toppings.Add(-1);
            return client;
        }

        client.order.Main = platos[Random.Range(0, platos.Count)];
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

    // The first client gets the dish: how he takes it (null if nobody waits)
    public ClientMood Serve(CookedOrderData cooked)
    {
        if (!countingDown || clients.Count == 0 || cooked == null)
            return null;

        Cliente client = clients[0];
        clients.RemoveAt(0);

        ClientMood mood = moods.Find(m => m.Matcher.Matches(cooked, client.order));
        if (mood == null)
        {
            combo = 0;
            return null;
        }

        int difficulty = desafioData != null ? (int)desafioData.Dificultad : 0;
        float multi = difficulty >= 0 && difficulty < ClientMood.BaseScoreMulti.Length && ClientMood.BaseScoreMulti[difficulty] > 0 ? ClientMood.BaseScoreMulti[difficulty] : 1f;
        float patience = 1f - 0.5f * Mathf.Clamp01(client.waited / clientPatience);
        float comboMulti = mood.ComboChain ? 1f + 0.1f * combo : 1f;

        score += pointsPerOrder * mood.PointsModifier * patience * comboMulti * multi;
        combo = mood.ComboChain ? combo + 1 : 0;

        return mood;
    }

    public void Debug_EndDesafio()
    {
        EndDesafio();
    }

    void EndDesafio()
    {
        if (ended)
            return;

        ended = true;
        countingDown = false;
        clients.Clear();

        if (desafioData != null)
        {
            desafioData.Puntuacion = score;
            desafioData.Save();
        }

        StartCoroutine(cEnd());
    }
}
