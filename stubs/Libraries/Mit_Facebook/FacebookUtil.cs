// Stand-in for Mit_Facebook.Utils.FacebookUtil (Facebook SDK wrapper helpers).
namespace Mit_Facebook.Utils
{
    public static class FacebookUtil
    {
        public static string GetGraphApiPictureUrl(string facebookId, int size)
        {
            return "https://graph.facebook.com/" + facebookId + "/picture?width=" + size + "&height=" + size;
        }
    }
}
