/// <summary>
/// App-level event ids on EventMgr. Several are raised elsewhere under other names or as bare
/// numbers (202, 203, 304, 3001, 3002, 3003, 3007), so the values must stay as they are.
/// </summary>
public static class EventCode
{
    public const int APP_PREPARE_FINISH = 202;
    public const int APP_GOTOLOGIN = 203;
    public const int ONLINE_START = 303;
    public const int ONLINE_END = 304;
    public const int KNOWLEDGEPOINTWINDOW_OPEN = 3001;
    public const int LOADINGKNOWLEDGEPOINT = 3002;
    public const int KNOWLEDGEPOINTWINDOW_EXIT = 3003;
    public const int CKNOWLEDGEPOINTWINDOW_EXIT = 3004;
    public const int INITKNOWLEDGEPOINTLOADING = 3005;
    public const int LOADINGKNOWLEDGEPOINTVALUE = 3007;
    public const int LOADINGKNOWLEDGEPOINTPROGRESS = 3008;
    public const int KNOWLEAGE_POINT_ERROR = 3011;
    public const int KNOWLEDGE_AB_LOAD_TIMEOUT = 3012;
    public const int KNOWLEDGEPOINTWINDOW_READY = 3013;
}
