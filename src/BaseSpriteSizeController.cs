/*
 * Keeps a width and a height, each a current value inside a min/max span, and leaves redrawing to
 * a subclass through updateView. Setters take either absolute sizes or fractions mapped onto the
 * span. Width or height calls on a disabled axis return without effect, but the min and max
 * setters ignore those flags. Single-axis setters redraw only when the value actually changes,
 * while SetValues and SetValuesPercent write both axes and then always redraw once.
 */
using UnityEngine;

public abstract class BaseSpriteSizeController : MonoBehaviour {
    [SerializeField]
	protected FloatMMCV width;
    [SerializeField]
	protected FloatMMCV height;
	
	[SerializeField]
	protected bool enableHorizontal = true;
	[SerializeField]
	protected bool enableVertical = true;
	
	/// <summary>
	/// Height is gated by enableVertical and width by enableHorizontal.
	/// </summary>
	public void SetHeightPercent(float percent){
		if(!enableVertical)
			return;	
		// The percent maps onto the span between min and max; for min 10, max
		// 30 and percent 0.5, the height is 20.
		SetHeight(height.Min + percent * height.MinMaxDiff);
	}
	
	public void SetHeight(float height){
		if(!enableVertical)
			return;		
		// An equal value returns here without calling updateView, so repeating a size costs no
		// redraw.
		if(this.height.Current != height){
			this.height.Current = height;
			updateView();
		}
	}

	public void SetMinMaxHeigth(float min, float max){
		height.Min = min;
		height.Max = max;
		updateView();
	}

	public void SetMaxHeight(float max){
		height.Max = max;
		updateView();
	}
	
	public void SetMinHeight(float min){
		height.Min = min;
		updateView();
	}
	
	public void SetWidthPercent(float percent){
		if(!enableHorizontal)
			return;
		SetWidth(width.Min + percent * width.MinMaxDiff);
	}
	
	public void SetWidth(float width){
		if(!enableHorizontal)
			return;
		if(this.width.Current != width){
			this.width.Current = width;
			updateView();
		}
	}
	
	public void SetMinMaxWidth(float min, float max){
		width.Min = min;
		width.Max = max;
		updateView();
	}
	
	public void SetMaxWidth(float max){
		width.Max = max;
		updateView();
	}
	
	public void SetMinWidth(float min){
		width.Min = min;
		updateView();
	}
	
	/// <summary>
	/// Both axes are written first and updateView runs once afterwards, even if nothing changed or
	/// both axes are disabled; for a width span of 10 to 30 and width 0.25, the width becomes 15.
	/// </summary>
	public void SetValuesPercent(float width, float height){		
		if(enableVertical && this.height.Current != this.height.Min + height * this.height.MinMaxDiff){
			this.height.Current = this.height.Min + height * this.height.MinMaxDiff;
		}
		if(enableHorizontal && this.width.Current != this.width.Min + width * this.width.MinMaxDiff){
			this.width.Current = this.width.Min + width * this.width.MinMaxDiff;
		}
		updateView();
	}
	
	public void SetValues(float width, float height){
		if(enableVertical && this.height.Current != height){
			this.height.Current = height;
		}
		if(enableHorizontal && this.width.Current != width){
			this.width.Current = width;
		}
		updateView();
	}
	
	public void SetMaxValues(float maxWidth, float  maxHeight){
		height.Max = maxHeight;
		width.Max = maxWidth;
		updateView();
	}
	
	public void SetMinValues(float minWidth, float minHeight){
		height.Min = minHeight;
		width.Min = minWidth;
		updateView();
	}
	
	/// <summary>
	/// Subclasses apply width.Current and height.Current to their visuals here, after the setters
	/// have changed them.
	/// </summary>
	protected abstract void updateView();
}
