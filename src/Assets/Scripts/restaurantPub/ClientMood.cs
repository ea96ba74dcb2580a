/*
 * Describes one kind of client reaction: name, minimum patience, points modifier, combo-chain
 * flag, id, reaction value and rest-score multiplier. It also holds a Maching that tests whether a
 * served order fits this mood. The static tables are shared by all instances.
 */
using System.Collections.Generic;

public class ClientMood
{
	/// <summary>
	/// Four slots, zero-filled until assigned elsewhere.
	/// </summary>
	public static float[] RestoPointsModifiers = new float[4];

	public static float[] BaseScoreMulti = new float[4];

	/// <summary>
	/// Starts empty.
	/// </summary>
	public static List<KeyValuePair<float, int>> ReactionValues = new List<KeyValuePair<float, int>>();

	private string m_name;

	private float m_patienceMin;

	private float m_pointsModifier;

	private bool m_comboChain;

	public Maching Matcher;

	public int Id;

	public int Reaction;

	private float m_restScoreMulti;

	public ClientMood(string name, float patienceMin, float pointsModifier, bool comboChain, Maching matchingPredicate, int id, int reaction = 0, float restScoreMulti = 0f)
	{
		this.m_name = name;
		this.m_patienceMin = patienceMin;
		this.m_pointsModifier = pointsModifier;
		this.m_comboChain = comboChain;
		this.Matcher = matchingPredicate;
		this.Reaction = reaction;
		this.Id = id;
		// Assigned through the property, which only stores the value.
		this.RestScoreMulti = restScoreMulti;
	}

	public string Name
	{
		get
		{
			return this.m_name;
		}
		set
		{
			this.m_name = value;
		}
	}

	public float PatienceMin
	{
		get
		{
			return this.m_patienceMin;
		}
		set
		{
			this.m_patienceMin = value;
		}
	}

	public float PointsModifier
	{
		get
		{
			return this.m_pointsModifier;
		}
		set
		{
			this.m_pointsModifier = value;
		}
	}

	public bool ComboChain
	{
		get
		{
			return this.m_comboChain;
		}
		set
		{
			this.m_comboChain = value;
		}
	}

	public float RestScoreMulti
	{
		get
		{
			return this.m_restScoreMulti;
		}
		set
		{
			this.m_restScoreMulti = value;
		}
	}
}
