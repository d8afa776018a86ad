namespace obterix
{
    /// <summary>
    /// A lasting object that runs coroutines for code that is not a component itself.
    /// </summary>
    public class VCoroutineMgr : VUnityInstance<VCoroutineMgr>
    {
        protected override void _OnCreate()
        {
            DontDestroyOnLoad();
        }
    }
}
