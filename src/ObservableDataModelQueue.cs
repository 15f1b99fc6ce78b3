/*
 * Concrete component types that fix the generic coroutine queue and event bases to
 * DataModelNotificationType.
 */
using UnityEngine;

public class ObservableDataModelQueue : CoroutineQueue.BaseCoroutineQueue<DataModelNotificationType>{
}

public class ObservableDataModelCBC : ParamEventCBC<DataModelNotificationType>{
}
