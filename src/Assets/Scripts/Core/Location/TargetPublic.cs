// How a video or a market segment weighs the four axes of the audience.
[System.Serializable]
public class TargetPublic
{
    public float serious_humour;
    public float knowledge_entertainment;
    public float age;
    public float sex;

    public TargetPublic(float serious_humour, float knowledge_entertainment, float age, float sex)
    {
        this.serious_humour = serious_humour;
        this.knowledge_entertainment = knowledge_entertainment;
        this.age = age;
        this.sex = sex;
    }
}
