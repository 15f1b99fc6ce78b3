/*
 * Drifts a cloud shadow sprite diagonally downward across the map every frame, leftward or
 * rightward. When the shadow leaves every camera's view, it hands itself to the parent
 * MapAnimationsController to be repositioned.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudShadowController : MonoBehaviour {

	[SerializeField]
	private tk2dSprite cloudShadowSprite;
	private float velocity;
	private MapAnimationsController mapAnimController;
	public bool rightToLeft;
	public List<float> mapBoundaries;

	private float minVelocity = 0.1f;
	private float maxVelocity = 0.3f;

	
	void Start ()
	{
		SetCloudShadowSprite();
		// Speed is picked once per object, between 0.1 and 0.3 world units per frame.
		velocity = Random.Range(minVelocity, maxVelocity);
		mapAnimController = gameObject.transform.parent.gameObject.GetComponent<MapAnimationsController>();
	}
	
	public void SetCloudShadowSprite()
	{
		// The integer Random.Range excludes its upper bound, so sprite ids 0, 1 or 2 are chosen.
		cloudShadowSprite.SetSprite(Random.Range(0,3));
		// X and Y scales are drawn separately, so shadows can be stretched unevenly.
		transform.SetScaleX(Random.Range(0.5f, 0.71f));
		transform.SetScaleY(Random.Range(0.5f, 0.71f));
	}

	void Update ()
	{
		if(rightToLeft)
		{
			transform.position +=  new Vector3(velocity*-1, velocity*-1, 0f);
		}else{
			transform.position += new Vector3(velocity, velocity*-1, 0f);
		}

		// Renderer.isVisible is false once no camera renders the object.
		if(!renderer.isVisible)
		{
			mapAnimController.GetCloudShadowSpawnPosition(gameObject,1);
		}
	}
}
