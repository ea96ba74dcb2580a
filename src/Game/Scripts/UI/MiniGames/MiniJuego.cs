using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mini game of a concert: balls come down one after another, each with a direction (1 right, 2 left, 3 up,
/// 4 down, 5 fire); the player presses it when the ball reaches the line. A long ball is held with fire until it
/// ends. The closer to its time, the more points. The buttons (MinigameConciertoHandler) call CheckPrecision.
/// </summary>
public class MiniJuego : MonoBehaviour
{
    public class Bola
    {
        public int direccion;
        public float tiempo;
        public float duracion;

        public bool EsLarga
        {
            get { return duracion > 0; }
        }
    }

    public delegate void OnJuegoTerminado(float puntuacion);

    public static MiniJuego instance;

    public Text puntuacionText;
    public Image barraProgreso;

    // seconds of the song, seconds between balls, seconds of margin to hit a ball
    public float duracion = 60f;
    public float tiempoEntreBolas = 1.2f;
    public float margen = 0.3f;

    // a whole concert scores from 0 to 1000 (ConcertDAO), shared among its balls
    const float puntuacionMaxima = 1000f;

    public List<Bola> bolas = new List<Bola>();
    public bool juegoIniciado = false;
    public bool esBolaPulsada = false;

    public float puntuacion = 0;
    public int aciertos = 0;
    public int fallos = 0;

    float tiempo = 0;
    int totalBolas = 0;
    float puntosPorBola = 0;
    OnJuegoTerminado callback;

    void Awake()
    {
        instance = this;

        foreach (MinigameConciertoHandler handler in GetComponentsInChildren<MinigameConciertoHandler>(true))
        {
            handler.SetMiniJuegoConcierto(this);
        }
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    // difficulty 0 (easy) to 2: more balls and less margin
    public void IniciarJuego(int dificultad, OnJuegoTerminado _callback)
    {
        callback = _callback;
        bolas.Clear();
        tiempo = 0;
        puntuacion = 0;
        aciertos = 0;
        fallos = 0;
        esBolaPulsada = false;

        float entreBolas = tiempoEntreBolas / (1f + dificultad * 0.5f);
        for (float t = 2f; t < duracion; t += entreBolas)
        {
            Bola bola = new Bola();
            bola.direccion = Random.Range(1, 6);
            bola.tiempo = t;
            bola.duracion = bola.direccion == 5 && Random.value < 0.5f ? entreBolas * 0.8f : 0f;
            bolas.Add(bola);
        }
        totalBolas = bolas.Count;
        puntosPorBola = totalBolas > 0 ? puntuacionMaxima / totalBolas : 0;

        juegoIniciado = true;
        ActualizarUI();
    }

    void Update()
    {
        if (!juegoIniciado)
            return;

        tiempo += Time.deltaTime;

        // the balls that went by without being hit
        while (bolas.Count > 0 && !esBolaPulsada && bolas[0].tiempo + margen < tiempo)
        {
            bolas.RemoveAt(0);
            fallos++;
        }

        if (esBolaPulsada && bolas.Count > 0 && bolas[0].tiempo + bolas[0].duracion + margen < tiempo)
        {
            // held for too long
            bolas.RemoveAt(0);
            esBolaPulsada = false;
            fallos++;
        }

        ActualizarUI();

        if (tiempo >= duracion || (bolas.Count == 0 && tiempo > 2f))
        {
            Terminar();
        }
    }

    public void CheckPrecision(int direccion, bool soltar)
    {
        if (!juegoIniciado || bolas.Count == 0)
            return;

        Bola bola = bolas[0];

        if (soltar)
        {
            if (esBolaPulsada && bola.EsLarga)
            {
                float diferencia = Mathf.Abs(tiempo - (bola.tiempo + bola.duracion));
                Puntuar(diferencia);
                bolas.RemoveAt(0);
                esBolaPulsada = false;
            }
            return;
        }

        float diff = Mathf.Abs(tiempo - bola.tiempo);
        if (diff > margen)
        {
            // too soon
            fallos++;
            return;
        }

        if (bola.direccion != direccion)
        {
            fallos++;
            bolas.RemoveAt(0);
            return;
        }

        if (bola.EsLarga)
        {
            esBolaPulsada = true;
            return;
        }

        Puntuar(diff);
        bolas.RemoveAt(0);
    }

    void Puntuar(float diferencia)
    {
        float precision = Mathf.Clamp01(1f - diferencia / margen);
        if (precision <= 0f)
        {
            fallos++;
            return;
        }
        aciertos++;
        puntuacion += puntosPorBola * (0.5f + 0.5f * precision);
    }

    // How well it goes: hits of the balls played so far
    public float GetPrecision()
    {
        int jugadas = aciertos + fallos;
        return jugadas > 0 ? (float)aciertos / jugadas : 1f;
    }

    void ActualizarUI()
    {
        puntuacionText.text = LocaleManager.formatNumber(puntuacion);
        barraProgreso.fillAmount = totalBolas > 0 ? 1f - (float)bolas.Count / totalBolas : 0f;
    }

    public void Terminar()
    {
        if (!juegoIniciado)
            return;

        juegoIniciado = false;
        esBolaPulsada = false;
        bolas.Clear();

        OnJuegoTerminado cb = callback;
        callback = null;
        if (cb != null)
        {
            cb(puntuacion);
        }
    }
}
