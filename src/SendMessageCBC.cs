using UnityEngine;

/// <summary>
/// Holds one message callback: the function name sent to the target object. Setting another
/// replaces it; without a target or a name, execution is a no-op.
/// </summary>
public class SendMessageCBC : MonoBehaviour, BaseCBC
{
    [SerializeField] protected GameObject target;
    [SerializeField] protected string function;

    public void SetCallback(GameObject target, string functionName)
    {
        this.target = target;
        function = functionName;
    }

    public void ExecuteCallback()
    {
        if (CanCallback(target, function))
        {
            target.SendMessage(function);
        }
    }

    public void ExecuteCallbackWithParam(object param)
    {
        if (CanCallback(target, function))
        {
            target.SendMessage(function, param);
        }
    }

    /// <summary>
    /// A live target and a function name are both needed.
    /// </summary>
    public static bool CanCallback(GameObject target, string functionName)
    {
        return target != null && !string.IsNullOrEmpty(functionName);
    }
}
