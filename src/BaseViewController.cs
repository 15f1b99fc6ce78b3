/*
 * Base for view components bound to an ObservableDataModel. Awake links a model that is already
 * assigned, and each model notification is routed to SetView, to UpdateView or, for any other
 * type, to onSpecialNotify.
 */
using UnityEngine;

public abstract class BaseViewController : MonoBehaviour
{
	protected abstract ObservableDataModel getDatamodel();
	protected abstract void setDatamodel(ObservableDataModel datamodel);
	
	protected virtual void Awake() {
		ObservableDataModel model = this.getDatamodel();
		if (model != null) {
			LinkDataModel(model);
		}
	}
	
	/// <summary>
	/// This can also be called later for a view that starts without a model, because Awake links
	/// only a non-null model.
	/// </summary>
	public void LinkDataModel(ObservableDataModel model) {
		model.Subscribe(this.onNotify);
		this.setDatamodel(model);
	}
	
	protected void onNotify(DataModelNotificationType type) {
		switch(type) {
		case DataModelNotificationType.SetView:
			this.SetView();
			break;
		case DataModelNotificationType.UpdateView:
			this.UpdateView();
			break;
		default:
			this.onSpecialNotify(type);
			break;
		}
	}
	
	public abstract void SetView();
	
	protected abstract void UpdateView();
	
	protected virtual void onSpecialNotify(DataModelNotificationType type) {

	}
}
