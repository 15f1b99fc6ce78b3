/*
 * Adds a lock state to a boost slot; unlocking also restores full sprite opacity and hides the
 * first child text mesh, while locking only shows the lock object.
 */
using UnityEngine;

public class BBSelectedBoostSlot : BBBaseBoostSlot
{
	[SerializeField]
	private GameObject _lock;

	[SerializeField]
	private bool _locked;

	public bool locked
	{
		get
		{
			return this._locked;
		}
		set
		{
			if (this._locked != value)
			{
				this._locked = value;
				if (this._lock != null)
				{
					this._lock.SetActive(this._locked);
				}
				if (!this._locked)
				{
					this._baseSprite.color = this._baseSprite.color.NewAlpha(1f);
					if (base.GetComponentInChildren<tk2dTextMesh>() != null)
					{
						base.GetComponentInChildren<tk2dTextMesh>().gameObject.SetActive(false);
					}
				}
			}
		}
	}
}
