using UnityEngine;

namespace ZenFulcrum.EmbeddedBrowser
{
	/// <summary>
	/// A simple coin. Uses OnTriggerEnter the attach to the player dude and increment the coin count.
	/// </summary>
	public class CoinPickup : MonoBehaviour
	{
		public float spinSpeed = 20;
		Transform coinVis;
		public bool isMassive;

		public void Start()
		{
			// Needs a child named "Vis". Update uses it every frame.
			coinVis = transform.Find("Vis");
		}

		public void Update()
		{
			// spinSpeed is in degrees per second, about the world up axis.
			coinVis.transform.rotation *= Quaternion.AngleAxis(Time.deltaTime * spinSpeed, Vector3.up);
		}

		public void OnTriggerEnter(Collider other)
		{
			var inv = other.GetComponent<PlayerInventory>();
			if (!inv) return;

			// A massive coin loads the browse level instead of counting as a coin.
			if (isMassive) HUDManager.Instance.LoadBrowseLevel(false);
			else inv.AddCoin();


			// The coin is removed in both cases, so it acts only once.
			Destroy(gameObject);
		}
	}
}
