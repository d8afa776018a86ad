// Stand-in for UniWebView's safe-browsing view (the system's in-app browser). No browser opens
// here: Show logs the URL that it would open.
public class UniWebViewSafeBrowsing
{
    readonly string m_Url;

    UniWebViewSafeBrowsing(string url) { m_Url = url; }

    public static UniWebViewSafeBrowsing Create(string url) => new UniWebViewSafeBrowsing(url);

    public void Show() => UnityEngine.Debug.Log("UniWebViewSafeBrowsing: open " + m_Url);
}
