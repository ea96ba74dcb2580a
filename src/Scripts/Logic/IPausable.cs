/// <summary>
/// Implemented by objects that react when the game pauses and resumes.
/// </summary>
public interface IPausable
{
    void OnPause();

    void OnResum();
}
