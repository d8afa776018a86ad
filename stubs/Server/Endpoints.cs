// The stand-in server's endpoint groups; each registers its routes on the server.
namespace StandIn.Server
{
    public static class Endpoints
    {
        public static void Register(ApiServer server)
        {
            AccountApi.Register(server);
            UserApi.Register(server);
            LessonApi.Register(server);
            BookApi.Register(server);
            ShopApi.Register(server);
            QaApi.Register(server);
            GameApi.Register(server);
            CardApi.Register(server);
        }
    }
}
