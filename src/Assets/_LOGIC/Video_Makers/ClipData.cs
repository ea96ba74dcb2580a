using DAO;
using UnityEngine;

// A clip recorded in the cards game: the action card played, the situation it was played in, its picture and its
// edit points. in_val / out_val say which of the NUM_LABELS edit points the clip has at its start and at its end
// ('1' it has it); in_col / out_col are how the editor paints them once the clips are put in order:
// 'v' matched, 'r' left loose, 'a' opening the video, 'n' nothing to say.
public class ClipData
{
    public const int NUM_LABELS = 4;

    const int POINTS_MATCH = 2;
    const int POINTS_LOOSE = -1;
    const int POINTS_CLEAN_START_END = 2;

    public Action_card card;
    public Texture texture;
    public int cost;

    public long Skill_points;
    public long Skill2_points;

    public CardsDAO.SituationModifier modifier1;
    public CardsDAO.SituationModifier modifier2;

    public string in_val;
    public string out_val;
    public char[] in_col;
    public char[] out_col;

    public ClipData(Action_card _card, Texture _texture = null, CardsDAO.SituationModifier _modifier1 = null, CardsDAO.SituationModifier _modifier2 = null)
    {
        card = _card;
        texture = _texture;
        modifier1 = _modifier1;
        modifier2 = _modifier2;

        cost = (int)Mathf.Max(1, card.Energy_cost);
        Skill_points = card.Skill_points;
        Skill2_points = card.Skill2_points;

        in_val = RandomLabels();
        out_val = RandomLabels();
        if (in_val.IndexOf('1') < 0 && out_val.IndexOf('1') < 0)
        {
            char[] outs = out_val.ToCharArray();
            outs[Random.Range(0, NUM_LABELS)] = '1';
            out_val = new string(outs);
        }
        in_col = new string('n', NUM_LABELS).ToCharArray();
        out_col = new string('n', NUM_LABELS).ToCharArray();
    }

    static string RandomLabels()
    {
        char[] labels = new char[NUM_LABELS];
        for (int i = 0; i < NUM_LABELS; i++)
        {
            labels[i] = Random.Range(0, 2) == 1 ? '1' : '0';
        }
        return new string(labels);
    }

    // The situation the clip was recorded in changes the points of the skill it names
    public void ApplyBonus()
    {
        Skill_points = Modified(card.Skill, card.Skill_points);
        Skill2_points = Modified(card.Skill2, card.Skill2_points);
    }

    long Modified(long skill, long points)
    {
        if (skill <= 0)
            return points;
        if (modifier1 != null && modifier1.skill == skill)
            return modifier1.CalculateSkillModified(points);
        if (modifier2 != null && modifier2.skill == skill)
            return modifier2.CalculateSkillModified(points);
        return points;
    }

    // This clip followed by next: each end point that meets a start point of the next clip scores, each end point
    // left loose costs.
    public int getCombinationPoints(ClipData next)
    {
        int points = 0;
        for (int i = 0; i < NUM_LABELS; i++)
        {
            bool outs = out_val[i] == '1';
            bool ins = next.in_val[i] == '1';

            if (outs && ins)
            {
                points += POINTS_MATCH;
                out_col[i] = 'n';
                next.in_col[i] = 'v';
            }
            else if (outs)
            {
                points += POINTS_LOOSE;
                out_col[i] = 'r';
                next.in_col[i] = 'n';
            }
            else
            {
                out_col[i] = 'n';
                next.in_col[i] = 'n';
            }
        }
        return points;
    }

    // The clip opening the video: a clip with no start points opens it cleanly, each start point is left open
    public int getStartingClipPoints()
    {
        int open = 0;
        for (int i = 0; i < NUM_LABELS; i++)
        {
            if (in_val[i] == '1')
            {
                in_col[i] = 'a';
                open++;
            }
            else
            {
                in_col[i] = 'n';
            }
        }
        return open == 0 ? POINTS_CLEAN_START_END : open * POINTS_LOOSE;
    }

    // The clip closing the video: a clip with no end points closes it cleanly, each end point is left loose
    public int getEndingClipPoints()
    {
        int open = 0;
        for (int i = 0; i < NUM_LABELS; i++)
        {
            if (out_val[i] == '1')
            {
                out_col[i] = 'r';
                open++;
            }
            else
            {
                out_col[i] = 'n';
            }
        }
        return open == 0 ? POINTS_CLEAN_START_END : open * POINTS_LOOSE;
    }
}
