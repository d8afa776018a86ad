using UnityEngine;

namespace ZenFulcrum.EmbeddedBrowser
{
	/// <summary>
	/// When a page fails to load (status 404) we can show a *nice* page explaining that we failed to load 
	/// and explaining that we should unzip the file.
	/// </summary>
	[RequireComponent(typeof(Browser))]
	public class ExplainUnzip : MonoBehaviour
	{
		public void Start()
		{
			var browser = GetComponent<Browser>();
			browser.onLoad += data =>
			{
				// Only status 404 swaps in the help page. Other failures are left alone.
				if ((int)data["status"] == 404)
				{
					browser.LoadHTML(Resources.Load<TextAsset>("ExplainUnzip").text);
					if (HUDManager.Instance)
					{
						HUDManager.Instance.Pause();
					}
					// Set after Pause, so time runs at normal speed whatever Pause did to the
					// scale.
					Time.timeScale = 1;
				}
			};

			browser.onFetchError += data =>
			{
				if ((string)data["error"] == "ERR_ABORTED")
				{
					browser.QueuePageReplacer(() => { }, 1);
				}
			};
			
		}
	}
}
