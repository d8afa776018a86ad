using UnityEngine;

namespace ZenFulcrum.EmbeddedBrowser
{
	/// <summary>
	/// When the browser opens a new window, a new 3D sphere will spawn
	/// with an attached browser.
	/// </summary>
	[RequireComponent(typeof(Browser))]
	public class BallBrowserSpawner : MonoBehaviour, INewWindowHandler
	{
		public Transform spawnPosition;
		public float size;
		public void Start()
		{
			var browser = GetComponent<Browser>();
			// Only windows opened after Start are routed to CreateBrowser.
			browser.SetNewWindowHandler(Browser.NewWindowAction.NewBrowser, this);
		}

		public Browser CreateBrowser(Browser parent)
		{
			var newGuy = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			newGuy.AddComponent<Rigidbody>();
			newGuy.transform.localScale = new Vector3(size, size, size);
			//stagger the spawns slightly so they don't ride on top of each other
			newGuy.transform.position = spawnPosition.position + Vector3.one * Random.value * .01f;

			var browser = newGuy.AddComponent<Browser>();
			// Without a UI handler, the ball's browser receives no input.
			browser.UIHandler = null;

			//lower the browser resolution so we can have more of them
			browser.Resize(110, 110);

			return browser;
		}
	}
}
