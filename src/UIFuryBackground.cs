/*
 * Scrolls a column of copies of a ray object upward inside a container, wrapping each one back to
 * the bottom to make a looping background. Start builds the copies and hides the container, Show
 * switches the container and the scroll flag together, and Update moves the copies only while that
 * flag is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFuryBackground : MonoBehaviour
{
    [SerializeField]
    private GameObject _furyContainer;
    
    [SerializeField]
    private GameObject _furyRays;
    
    [SerializeField]
    private int _furyRaysClonesTotal;
    
    [SerializeField]
    private float _velocity = 2000;
    
    private float _positionLimit = 1100;
    
    private bool _isEnabled;
    
    private List<GameObject> _furyRaysClones;
    
    
	private void Start()
	{
        GenerateClones();
        _furyContainer.SetActive(false);
	}

	private void Update()
	{
		if (_isEnabled)
        {
            UpdatePosition();
        }
	}
	
	/// <summary>
	/// ---  SHOW AND HIDE METHODS  ---
	/// </summary>
	public void Show(bool enable)
	{
		// Acting only on a change avoids repeated SetActive calls; the flag starts false, which
		// matches the container being hidden in Start.
		if (_isEnabled != enable)
		{
			_isEnabled = enable;
			_furyContainer.SetActive(enable);
		}
	}
	
	/// <summary>
	/// ---  CREATION METHODS  ---
	/// </summary>
	private void GenerateClones()
	{
		_furyRaysClones = new List<GameObject>();
		
		for (int i = 0; i < _furyRaysClonesTotal; i++)
		{
			GameObject clone = Instantiate(_furyRays) as GameObject;
			clone.transform.parent = _furyContainer.transform;
			// Copies are stacked one spacing apart, starting one spacing below the origin; with 3
			// copies they sit at -1100, 0 and 1100.
			clone.transform.localPosition = new Vector3(0, _positionLimit * (i - 1), 0);
			clone.SetActive(true);
			
			_furyRaysClones.Add(clone);
		}
	}
	
	private void UpdatePosition()
	{
		for (int i = 0; i < _furyRaysClonesTotal; i++)
		{
			_furyRaysClones[i].transform.localPosition += new Vector3(0, Time.deltaTime * _velocity, 0);
			// A copy that rises past spacing times (count - 1) jumps to one spacing below the
			// origin; with 3 copies it wraps above 2200 back to -1100.
			if (_furyRaysClones[i].transform.localPosition.y > _positionLimit * (_furyRaysClonesTotal - 1))
			{
				_furyRaysClones[i].transform.localPosition = new Vector3(
					_furyRaysClones[i].transform.localPosition.x, 
					-_positionLimit, 
					_furyRaysClones[i].transform.localPosition.z);
			}
		}
	}
}
