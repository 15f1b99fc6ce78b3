/*
 * As soon as the object wakes, fills each container with a power-up slot of random type and random
 * quantity. It instantiates one prefab per container and gives each slot the display name of its
 * type.
 */
using System;
using UnityEngine;


public class PowerUpsDisplayController : MonoBehaviour
{
	[SerializeField] GameObject powerUpsPrefab;
	[SerializeField] private Transform[] powerUpsContainers;


	void Awake()
	{
		FillWithRandom();

	}

	public void FillWithRandom()
	{
		for(int i = 0; i < powerUpsContainers.Length; i++)
		{
			// The int form of Random.Range excludes its upper bound, so amounts run 0 to 10 and
			// types 0 to 4. Every case below is reachable, and None is always replaced.
			int amount = UnityEngine.Random.Range(0, 11);
			int randomType = UnityEngine.Random.Range(0, 5);
			BBPieceType pieceType = BBPieceType.None;
			string title = string.Empty;
			switch(randomType)
			{
				case 0:
					pieceType = BBPieceType.ScrollHorizontalLineDestroyer;
					title = "Fire Scroll";
				break;
				case 1:
					pieceType = BBPieceType.ScrollVerticalLineDestroyer;
					title = "Ice Scroll";
				break;
				case 2:
					pieceType = BBPieceType.ScrollHVLineDestroyer;
					title = "Lightning Scroll";
				break;
				case 3:
					pieceType = BBPieceType.ScrollExplosive;
					title = "Bomb";
				break;
				case 4:
					pieceType = BBPieceType.ScrollPrism;
					title = "Prism";
				break;
			}

			PowerUpItemController slot = addSlot(pieceType, i);
			slot.SetInventoryQuantity(amount);
			slot.SetDisplayName(title);
		}
	}

	private PowerUpItemController addSlot(BBPieceType type, int slot)
	{
		// Each call makes a new child of the container and leaves any existing children in place.
		GameObject instance = Instantiate(powerUpsPrefab) as GameObject;
		instance.transform.parent = powerUpsContainers[slot].transform;
		instance.transform.Zero();

		PowerUpItemController component = instance.GetComponent<PowerUpItemController>();
		component.SetPieceType(type);

		return component;

	}




}
