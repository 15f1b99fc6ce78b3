/// <summary>
/// Carries a unit notice: its type, the UnitData and the sending UnitController.
/// </summary>
public struct UnitNotificationData
    {
        public UnitNotificationType type;
        public UnitData             data;
        public UnitController       sender;
    }
