// Stand-in for Mit_Facebook.Utils.FacebookUtil (Facebook SDK wrapper helpers); the Graph API is not here, so its address is a loopback setting.
namespace Mit_Facebook.Utils
{
    public static class FacebookUtil
    {
        // Host setting: where the Graph API's profile pictures are asked for.
        public static string GraphApiBaseUrl = "http://127.0.0.1/graph/";

        public static string GetGraphApiPictureUrl(string facebookId, int size)
        {
            return GraphApiBaseUrl + facebookId + "/picture?width=" + size + "&height=" + size;
        }
    }
}
