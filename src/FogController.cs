/*
 * Controls one fog patch covering a map zone. Awake makes sure an animation handler exists. Start
 * then begins a floating animation after a random delay of up to 2 seconds, so the fogs do not bob
 * in step. SetUnlockLevel attaches a "Level N" label. UnLock stops the float and deactivates the
 * fog, and after that it blocks any further label creation.
 */
using UnityEngine;
using System.Collections;

public class FogController: MonoBehaviour {
	public string Name;
	public int Gids;
	public float CoordX;
	public float CoordY;
	public float Height;
	public float Width;

	[SerializeField]
	private tk2dSprite fogSprite;

    [SerializeField]
    private GameObject fogLevel;

    [SerializeField]
    private GameObject fogCenter;
    
	/// <summary>
	/// Set once by UnLock and never reset, which makes UnLock and SetUnlockLevel no-ops afterwards.
	/// </summary>
	private bool _unlocked = false;

    /// <summary>
    /// Null until SetUnlockLevel has run.
    /// </summary>
    private tk2dTextMesh levelTextMesh;
    
   

	private HotweenAnimationHandler hotweenHandler;

	void Awake()
	{
		if (hotweenHandler == null) {
			hotweenHandler = gameObject.EnsureComponent< HotweenAnimationHandler >();
		}
	}


	void Start()
	{
		StartCoroutine(playFloatingAnim());
	}

	IEnumerator playFloatingAnim()
	{
		yield return new WaitForSeconds(Random.Range(0f,2f));
		hotweenHandler.PlayAnimation(gameObject, HotweenAnimator.AnimationType.Floating);
	}
	

	
   public void UnLock()
   {
		if (_unlocked) return;
		// The flag is set before the animation stops, so a repeated call returns at the guard
		// above.
		_unlocked = true;
		hotweenHandler.StopAnimation(gameObject, HotweenAnimator.AnimationType.Floating);
		gameObject.SetActive(false);
   }
	
    //zone text
	public void  SetUnlockLevel(int level)
	{
		if (_unlocked) return;
		
        // Every call creates a new label from the fogLevel prefab, so calling it twice before
        // unlocking gives two labels.
        GameObject levelText = (GameObject)Instantiate(fogLevel);
		levelTextMesh = levelText.GetComponent<tk2dTextMesh>();
        
		levelTextMesh.text = "Level " + level;
		
		levelTextMesh.scale = new Vector3(1.8f, 1.8f, 0);
		
		levelTextMesh.Commit();
		
		// The scale is set before parenting. Assigning transform.parent keeps the world transform,
		// so the label keeps unit world scale whatever the fog's own scale is.
		levelText.transform.SetScale(1f, 1f, 1f);
		
		levelText.transform.parent = gameObject.transform;
       
		// This is set after parenting, so the position is relative to the fog.
		levelText.transform.localPosition = new Vector3 (0f, 252.1213f, -2f);
	}

	public void setNameValue(string value) {
		this.Name = value;
	}
    
	public tk2dSprite FogSprite {
        get { return this.fogSprite; }
    }
    
    public GameObject FogCenter {
        get { return this.fogCenter; }
    }

	public tk2dTextMesh FogLevel {
		get { return this.levelTextMesh; }
	}

	public void setGidsValue(int value) {
		this.Gids = value;
	}

	public void setCoordXValue(float value) {
		this.CoordX = value;
	}

	public void setCoordYValue(float value) {
		this.CoordY = value;
	}

	public void setHeightValue(float value) {
		this.Height = value;
	}

	public void setWidthValue(float value) {
		this.Width = value;
	}
}
