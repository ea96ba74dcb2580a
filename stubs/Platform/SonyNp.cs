// Stand-in for the PlayStation NP toolkit namespace Sony.NP: the options screen only names the namespace (there is
// no PlayStation Network here), so it holds the sign-in states it reports.
namespace Sony.NP
{
    public enum SignInState
    {
        Unknown = 0,
        SignedOut = 1,
        SignedIn = 2
    }
}
