/*
 * Gives concrete, non-generic names to the parameterized callback manager, action and event types,
 * all fixed to UserActionEventType.
 */
namespace Tutorial
{
    public class UserActionsActionCBC : ParamActionCBC<UserActionEventType>
    {
    }

    public class UserActionsEventCBC : ParamEventCBC<UserActionEventType>
    {
    }

    public class UserActionsCallbackManager : ParamCallbackManager<UserActionEventType,UserActionsActionCBC,UserActionsEventCBC>
    {
    }
}
