/*
 * A view controller whose model holds an optional click action. CreateDataModel builds that model,
 * and the model property exposes the base model as this concrete type. Click invokes the action
 * when one is set.
 */
using System;
using UnityEngine;

public class FightPromptController : AbstractViewController<FightPromptController.DataModel> {
    public static FightPromptController.DataModel CreateDataModel(Action clickAction = null) {
        return new FightPromptController.DataModel() {
            clickAction = clickAction
        };
    }

    public new FightPromptController.DataModel model {
        get { return base.model; }
        set { base.model = value; }
    }

    /// <summary>
    /// A null click action makes a click do nothing.
    /// </summary>
    private void Click() {
        if (model.clickAction != null) {
            model.clickAction();
        }
    }

    public class DataModel : ViewModel {
        public Action clickAction;
    }
}
