// Stand-in for the Facebook SDK for Unity (FB, FacebookDelegate, FBResult): there is no Facebook here, so
// the player is never logged in, a login answers through its callback with an error, and nothing goes
// over the network.
namespace Facebook
{
    public delegate void FacebookDelegate(FBResult result);
}

public class FBResult
{
    public FBResult(string text, string error)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }

    public string Error { get; private set; }
}

public static class FB
{
    public static bool IsLoggedIn
    {
        get { return false; }
    }

    public static string AccessToken
    {
        get { return ""; }
    }

    public static void Login(string scope, Facebook.FacebookDelegate callback)
    {
        if (callback != null)
            callback(new FBResult("", "Facebook is not available"));
    }

    public static void Logout()
    {
    }
}
