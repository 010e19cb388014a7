// Stand-in for the Kongregate SDK's user services (KongregateAPI.Services): nobody is signed in, so the
// player is a guest with no id, name or game auth token.
public class KongregateServices
{
    private string characterToken;

    public bool IsGuest()
    {
        return true;
    }

    public long GetUserId()
    {
        return 0;
    }

    public string GetUsername()
    {
        return null;
    }

    public string GetGameAuthToken()
    {
        return null;
    }

    public void SetCharacterToken(string characterToken)
    {
        this.characterToken = characterToken;
    }
}
