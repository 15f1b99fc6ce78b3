/*
 * Boost slot that shows a number by activating its quantity slot and setting the text.
 */
using UnityEngine;

public class BBSelectorBoostSlot : BBBaseBoostSlot
{
	[SerializeField]
	private GameObject _quantitySlot;

	[SerializeField]
	private tk2dTextMesh _quantity;

	public void DisplayQuantity(int qty)
	{
		this._quantitySlot.SetActive(true);
		this._quantity.text = qty.ToString();
	}
}
