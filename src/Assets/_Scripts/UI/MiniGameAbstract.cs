using UnityEngine;

/// <summary>
/// Base of the mini games of a video recording (UIVideoMiniGame): three rounds of roundTime seconds, four lives.
/// Each game gives points (AddPoints) and fails (AddFail); when the rounds end or the lives run out the game ends
/// and tells its points.
/// </summary>
public abstract class MiniGameAbstract : MonoBehaviour
{
    public delegate void OnGameEnded(float points);

    public int numRounds = 3;
    public float roundTime = 30f;
    public int maxFails = 4;
    public float maxPoints = 100f;

    protected int level;
    protected int round;
    protected float timeLeft;
    protected int fails;
    protected float points;
    protected bool started = false;

    OnGameEnded callback;

    public virtual void Init(int _level, OnGameEnded _callback)
    {
        level = _level;
        callback = _callback;
        round = 0;
        fails = 0;
        points = 0;
        timeLeft = roundTime;
        started = false;
    }

    public virtual void StartGame()
    {
        started = true;
        round = 1;
        timeLeft = roundTime;
        StartRound(round);
    }

    // Sets up the round: what the player has to do in it
    protected abstract void StartRound(int round);

    protected virtual void Update()
    {
        if (!started)
            return;

        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0)
        {
            if (round >= numRounds)
            {
                EndGame();
            }
            else
            {
                round++;
                timeLeft = roundTime;
                StartRound(round);
            }
        }
    }

    protected void AddPoints(float p)
    {
        points = Mathf.Min(maxPoints, points + p);
    }

    protected void AddFail()
    {
        fails++;
        if (fails >= maxFails)
        {
            EndGame();
        }
    }

    protected void EndGame()
    {
        if (!started)
            return;

        started = false;
        if (callback != null)
        {
            callback(points);
        }
    }

    public bool HasStarted()
    {
        return started;
    }

    public float GetPercentagePoints()
    {
        return maxPoints > 0 ? Mathf.Clamp01(points / maxPoints) : 0f;
    }

    public int GetRound()
    {
        return round;
    }

    public float GetTimeLeft()
    {
        return Mathf.Max(0f, timeLeft);
    }

    public int GetFails()
    {
        return fails;
    }
}
