using UnityEngine;

namespace Soomla.Store.Iridescence
{
	// Handles the SOOMLA game store
	// This is an example object to tie it into the scene and get it started
	// It could also act as a listener to the Store events
	public class InitStore : MonoBehaviour
	{
	
		/// <summary>
		/// DontDestroyOnLoad keeps this object across scene loads, so the store is initialised once
		/// from the first scene.
		/// </summary>
		void Start()
		{
			DontDestroyOnLoad(this);
			
			// Stores information about all in-game assets to be stored
			SoomlaStore.Initialize(new GameAssets());

			//Start the service, and process all unverified transactions
			SoomlaStore.StartIabServiceInBg();
		}

	}
}
