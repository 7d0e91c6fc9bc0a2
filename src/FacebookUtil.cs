/// <summary>
/// Facebook helpers for friends outside this player's data centre.
/// </summary>
public static class FacebookUtil
{
    public static string GetGraphApiPictureUrl(string facebookId, int size)
    {
        return "https://graph.facebook.com/" + facebookId + "/picture?width=" + size + "&height=" + size;
    }
}
