/*
 * Names two fit modes under BridaFen.Common.Screen: FitWidth is 0 and FitHeight is 1.
 */
namespace BridaFen.Common.Screen
    {
    public enum AspectFit
        {
            FitWidth = 0,
            FitHeight = 1
        }
    }
