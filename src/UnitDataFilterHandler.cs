/*
 * Keeps an ordered list of filters tied to one shared reference pack and runs values through them
 * in sequence. Filters are built from a FilterTypes value via ConvertToClassType and Activator,
 * get a back-reference to this handler, and go in at the front or the back. Order matters because
 * application walks the list from index 0 or from the end, depending on ApplyType. Output
 * application threads the pack through each filter and returns the last result, while input
 * application threads a float or bool through each filter along with the reference pack. Lookup
 * and removal by type match the exact runtime type, so subclasses of a mapped class never match.
 */
using UnityEngine;
using System.Collections.Generic;
using UnitDataPackFilters;

public class UnitDataFilterHandler : MonoBehaviour {
	
	#region Public Stuff
	#region Internal References
	private UnitDataPack _refPack;
	private ApplyType defaultApply;
	private List<BaseFilter> filterList = new List<BaseFilter>();
	#endregion
	
	public List<BaseFilter> FilterList { get { return filterList; } }
	/// <summary>
	/// Creates an empty pack the first time it is read, so filters never receive null; assigning
	/// null makes the next read create a fresh pack.
	/// </summary>
	public UnitDataPack ReferencePack { get { if(_refPack == null) { _refPack = new UnitDataPack(); } return _refPack; } set { _refPack = value; } }
	
	#region Public Functions
	#region Get Functions
	/// <summary>
	/// ConvertToClassType is re-evaluated on every iteration, and the comparison is exact type
	/// equality rather than assignability.
	/// </summary>
	public bool Contains(FilterTypes type){
		for(int i = 0; i < filterList.Count; i++)
			if(filterList[i].GetType() == ConvertToClassType(type))
				return true;
		
		return false;
	}
	
	/// <summary>
	/// Returns the front-most match, which after PushFilter calls is the most recently pushed one;
	/// returns null when none matches.
	/// </summary>
	public BaseFilter GetFilter(FilterTypes type){
		for(int i = 0; i < filterList.Count; i++)
			if(filterList[i].GetType() == ConvertToClassType(type))
				return filterList[i];
		
		return null;
	}
	
	public ApplyType DefaultApplyType { get { return defaultApply; } set { defaultApply = value; } }
	#endregion
	
	#region Add Functions
	//Add to front
	public void PushFilter(FilterTypes type){
		// CreateInstance needs a public parameterless constructor on the mapped class; an unmapped
		// enum value produces a plain BaseFilter.
		PushFilter(System.Activator.CreateInstance(ConvertToClassType(type)) as BaseFilter);
	}
	
	//To Front
	public void PushFilter(BaseFilter filter){
		//register handler reference
		filter.SetFilterHandlerReference(this);
		
		//add at the toop of the list
		filterList.Insert(0, filter);
	}
	
	//Add to end
	public void AddFilter(FilterTypes type){
		AddFilter(System.Activator.CreateInstance(ConvertToClassType(type)) as BaseFilter);
	}
	
	//To end
	public void AddFilter(BaseFilter filter){
		//register handler reference
		filter.SetFilterHandlerReference(this);
		
		//add at the end of the list
		filterList.Add(filter);
	}
	
	/// <summary>
	/// Unlisted enum values fall back to BaseFilter, so Contains and the remove calls then match
	/// only plain BaseFilter instances.
	/// </summary>
	public System.Type ConvertToClassType(FilterTypes type){	
		switch(type){
		case FilterTypes.ByPass: return typeof(ByPassFilter);
		case FilterTypes.Normalize: return typeof(NormalizeFilter);
		case FilterTypes.HPInputBoost: return typeof(HPBoostInputFilter);
		case FilterTypes.HPOutputBoost: return typeof(HPBoostOutputFilter);
		case FilterTypes.PowerBoost: return typeof(PowerBoostFilter);
		case FilterTypes.PowerBuff: return typeof(PowerBuffFilter);
		case FilterTypes.SpeedBoost: return typeof(SpeedBoostFilter);
		case FilterTypes.SpeedBuff: return typeof(SpeedBuffFilter);
		case FilterTypes.CurseInput: return typeof(CurseInputFilter);
		case FilterTypes.CurseOutput: return typeof(CurseOutputFilter);
		case FilterTypes.DeadInput: return typeof(DeadInputFilter);
		case FilterTypes.DeadOutput: return typeof(DeadOutputFilter);
		default: return typeof(BaseFilter);
		}
	}
	#endregion
	
	#region Remove Functions
	//Remove first occurance
	public bool RemoveFilter(BaseFilter filter){
		// List.Remove compares with Equals and removes only the first occurrence, counting from
		// the front.
		return filterList.Remove(filter);
	}
	
	public bool RemoveFirstFilter(FilterTypes type){
		return RemoveFirstFilter(ConvertToClassType(type));
	}
	
	public bool RemoveLastFilter(FilterTypes type){
		return RemoveLastFilter(ConvertToClassType(type));
	}
	
	/// <summary>
	/// Scans front to back and removes only the front-most filter of exactly this type.
	/// </summary>
	public bool RemoveFirstFilter(System.Type filterType){
		if(filterList.Count == 0)
			return false;
		
		for(int i = 0; i < filterList.Count; i++)
			if(filterList[i].GetType() == filterType){
				filterList.RemoveAt(i);
				return true;
			}
		
		return false;
	}
	
	public bool RemoveLastFilter(System.Type filterType){
		if(filterList.Count == 0)
			return false;
		
		// Scans from the end, so it removes the back-most match, which after AddFilter calls is
		// the most recently added one.
		for(int i = filterList.Count-1; i >= 0; i--)
			if(filterList[i].GetType() == filterType){
				filterList.RemoveAt(i);
				return true;
			}
		
		return false;
	}
	
	/// <summary>
	/// Returns false when the list is already empty, so the result tells whether anything was
	/// cleared.
	/// </summary>
	public bool RemoveAllFilters(){
		if(filterList.Count == 0)
			return false;
		
		filterList.Clear();
		return true;
	}
	
	public bool RemoveAllFilters(FilterTypes type){
		return RemoveAllFilters(ConvertToClassType(type));
	}
	
	public bool RemoveAllFilters(System.Type filterType){
		if(filterList.Count == 0)
			return false;
		
		bool toReturn = false;
		
		// Walks backward so RemoveAt never shifts an unvisited element. Going forward over [A, A,
		// B] would remove A at index 0, move the second A into index 0, then check index 1 (B) and
		// skip that A.
		for(int i = filterList.Count-1; i >= 0; i--)
			if(filterList[i].GetType() == filterType){
				filterList.RemoveAt(i);
				toReturn = true;
			}
		
		return toReturn;
	}
	#endregion
	
	#region Applications
	#region Outputs
	public UnitDataPack ApplyOutputFilter(){
		return ApplyOutputFilter(defaultApply);
	}
	
	public UnitDataPack ApplyOutputFilter(ApplyType applyType){
		switch(applyType){
		case ApplyType.FIFO: return applyOutputFilter_TopDown();
		case ApplyType.FILO: return applyOutputFilter_BottomUp();
		// An unrecognised ApplyType yields null rather than the reference pack.
		default: return null;
		}
	}
	
	private UnitDataPack applyOutputFilter_TopDown(){
		// Each filter receives the previous filter's result. With [X, Y], FIFO gives Y(X(pack))
		// and FILO gives X(Y(pack)); an empty list returns ReferencePack itself.
		UnitDataPack toReturn = ReferencePack;
		
		for(int i = 0; i < filterList.Count; i++)
			toReturn = filterList[i].ApplyOutputFilter(toReturn);
		
		return toReturn;
	}
	
	private UnitDataPack applyOutputFilter_BottomUp(){
		UnitDataPack toReturn = ReferencePack;
		
		for(int i = filterList.Count-1; i >= 0; i--)
			toReturn = filterList[i].ApplyOutputFilter(toReturn);
		
		return toReturn;
	}
	#endregion
	
	#region Inputs
	public void ApplyInputFilter(UnitDataPack.PropertyName name, float value){
		ApplyInputFilter(defaultApply, name, value);
	}
	
	public void ApplyInputFilter(UnitDataPack.PropertyName name, bool value){
		ApplyInputFilter(defaultApply, name, value);
	}
	
	/// <summary>
	/// An unrecognised ApplyType falls through the switch and does nothing.
	/// </summary>
	public void ApplyInputFilter(ApplyType applyType, UnitDataPack.PropertyName name, float value){
		switch(applyType){
		case ApplyType.FIFO: applyInputFilter_TopDown(name, value); break;
		case ApplyType.FILO: applyInputFilter_BottomUp(name, value); break;
		}
	}
	
	public void ApplyInputFilter(ApplyType applyType, UnitDataPack.PropertyName name, bool value){
		switch(applyType){
		case ApplyType.FIFO: applyInputFilter_TopDown(name, value); break;
		case ApplyType.FILO: applyInputFilter_BottomUp(name, value); break;
		}
	}
	
	private void applyInputFilter_TopDown(UnitDataPack.PropertyName name, float value){
		// The chained value is never returned, so only what the filters do with ReferencePack
		// during their calls persists.
		float toReturn = value;
		
		for(int i = 0; i < filterList.Count; i++)
			toReturn = filterList[i].ApplyInputFilter(ReferencePack, name, toReturn);	
	}
	
	private void applyInputFilter_TopDown(UnitDataPack.PropertyName name, bool value){
		bool toReturn = value;
		
		for(int i = 0; i < filterList.Count; i++)
			toReturn = filterList[i].ApplyInputFilter(ReferencePack, name, toReturn);
	}
	
	private void applyInputFilter_BottomUp(UnitDataPack.PropertyName name, float value){
		float toReturn = value;
		
		for(int i = filterList.Count-1; i >= 0; i--)
			toReturn = filterList[i].ApplyInputFilter(ReferencePack, name, toReturn);
	}
	
	private void applyInputFilter_BottomUp(UnitDataPack.PropertyName name, bool value){
		bool toReturn = value;
		
		for(int i = filterList.Count-1; i >= 0; i--)
			toReturn = filterList[i].ApplyInputFilter(ReferencePack, name, toReturn);
	}
	#endregion
	#endregion
	#endregion
	#endregion
	
	#region Custom Types
	/// <summary>
	/// FIFO walks from index 0 to the end and FILO walks from the end to index 0. Because
	/// PushFilter inserts at index 0, FIFO runs the most recently pushed filter first.
	/// </summary>
	public enum ApplyType{
		FIFO,
		FILO
	}
	#endregion
}
