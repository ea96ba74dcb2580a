/*
 * Static tuning tables for markets. Audience and CPM arrays have one entry per MarketLanguages
 * value, in enum order. The five-entry weight and reference tables are indexed by the segment that
 * getReferenceSegment returns. LifeFeature groups objectives under one integer id.
 */
using UnityEngine;
using System.Collections.Generic;
using DAO;


[System.Serializable]
public class MarketData
{
    public const float ViewsFactor = 0.0005f;
    public const float OrganicViewsFactor = 0.002f;
    public const float SuscriptionPerViewFactor = 50f;

    public enum MarketLanguages
    {
        English, Spanish, Chinese
    }
    /// <summary>
    /// Index 0 is English, 1 is Spanish and 2 is Chinese, in MarketLanguages declaration order.
    /// </summary>
    public static float[] PotentialAudience = new float[] { 800, 550, 1500 };
    public static float[] MarketCPM = new float[] { 1.6f, 1.4f, 1.2f };

    public static TargetPublic market_weight = new TargetPublic(0.7f, 0.7f, 0.3f, 0.55f);
    public static TargetPublic[] cpm_weight = new TargetPublic[] {
        new TargetPublic(0.9f,0.7f,0.2f,0.4f),
        new TargetPublic(0.8f,0.6f,0.4f,0.5f),
        new TargetPublic(0.6f,0.5f,0.6f,0.6f),
        new TargetPublic(0.4f,0.6f,0.8f,0.7f),
        new TargetPublic(0.3f,0.7f,1f,0.9f)
    };
    public static float[] reference_values = new float[] { 0.1f, 0.3f, 0.5f, 0.7f, 0.9f };
    /// <summary>
    /// Maps a 0–1 value onto five segments 0–4, which line up with cpm_weight and reference_values.
    /// Examples: 0.35 → 3 → 1; 1.0 → 10 → 5, clamped to 4.
    /// </summary>
    public static int getReferenceSegment(float value)
    {
        value = Mathf.Clamp(value, 0f, 1f);
        int result = (int)(value * 10);
        return Mathf.Clamp(result / 2, 0, 4);
    }
    
}

public class LifeFeature
{
    public int id;

    public List<Mission_life_data> objectives;

    public LifeFeature(int _id)
    {
        id = _id;
        objectives = new List<Mission_life_data>();
    }

}
