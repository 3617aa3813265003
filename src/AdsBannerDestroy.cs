/*
 * Destroys its own GameObject as soon as the component wakes.
 */
using UnityEngine;
using UnityEngine.Advertisements;


public class AdsBannerDestroy : MonoBehaviour
{
	public bool isDestroy;


	void Awake ()
	{
		Destroy (gameObject);
	}
}
