/*
 * Builds screen-space Rects for immediate-mode GUI, anchored at one of nine screen positions.
 * PositionFixed takes pixel sizes. PositionScaled turns screen fractions into pixels and delegates
 * to PositionFixed. The other overloads only unpack Vector2 arguments. It also offers two
 * GUIStyles that are built once and cached, plus a button style that is built fresh on each call.
 */
using DebugTools.GUI;
using UnityEngine;

namespace DebugTools.GUI
{
    public static class Utils
    {
        public enum AnchorType
        {
            TopLeft,
            TopCenter,
            TopRight,
            MiddleLeft,
            MiddleCenter,
            MiddleRight,
            BottomLeft,
            BottomCenter,
            BottomRight
        }

        public static Rect PositionFixed(Vector2 size, Vector2 offset, AnchorType type)
        {
            return PositionFixed(size.x, size.y, offset.x, offset.y, type);
        }

        public static Rect PositionFixed(float x, float y, Vector2 offset, AnchorType type)
        {
            return PositionFixed(x, y, offset.x, offset.y, type);
        }

        public static Rect PositionFixed(Vector2 size, float xOffset, float yOffset, AnchorType type)
        {
            return PositionFixed(size.x, size.y, xOffset, yOffset, type);
        }

        /// <summary>
        /// x and y are the width and height. Offsets push inward from the anchored edges: they are
        /// added for left and top and subtracted for right and bottom. Center anchors ignore the
        /// offset on that axis. For example, width 200 anchored right with offset 10 on a
        /// 1024-pixel screen gives posX = 1024 - 200 - 10 = 814.
        /// </summary>
        public static Rect PositionFixed(float x, float y, float xOffset, float yOffset, AnchorType type)
        {
            float posY = 0;
            float posX = 0;

            switch (type)
            {
                case AnchorType.TopCenter:
                case AnchorType.MiddleCenter:
                case AnchorType.BottomCenter:
                    // Screen.width is an int, so halving it truncates: a 1025-pixel width gives
                    // 512 before x / 2 is subtracted.
                    posX = Screen.width / 2 - x / 2;
                    break;
                case AnchorType.TopRight:
                case AnchorType.MiddleRight:
                case AnchorType.BottomRight:
                    posX = Screen.width - x - xOffset;
                    break;
                case AnchorType.TopLeft:
                case AnchorType.MiddleLeft:
                case AnchorType.BottomLeft:
                    posX = xOffset;
                    break;
            }

            switch (type)
            {
                case AnchorType.TopLeft:
                case AnchorType.TopCenter:
                case AnchorType.TopRight:
                    posY = yOffset;
                    break;
                case AnchorType.MiddleLeft:
                case AnchorType.MiddleCenter:
                case AnchorType.MiddleRight:
                    // This uses the same truncating halving as the horizontal center.
                    posY = Screen.height / 2 - y / 2;
                    break;
                case AnchorType.BottomLeft:
                case AnchorType.BottomCenter:
                case AnchorType.BottomRight:
                    posY = Screen.height - y - yOffset;
                    break;
            }

            return new Rect(posX, posY, x, y);
        }

        public static Rect PositionScaled(Vector2 size, Vector2 offset, AnchorType type)
        {
            return PositionScaled(size.x, size.y, offset.x, offset.y, type);
        }

        public static Rect PositionScaled(float x, float y, Vector2 offset, AnchorType type)
        {
            return PositionScaled(x, y, offset.x, offset.y, type);
        }

        public static Rect PositionScaled(Vector2 size, float xOffset, float yOffset, AnchorType type)
        {
            return PositionScaled(size.x, size.y, xOffset, yOffset, type);
        }

        /// <summary>
        /// Sizes become fractions of the screen, but offsets stay in pixels. Values over 1 are
        /// read as percentages and divided by 100 first, so 50 on a 1000-pixel width gives 500 pixels.
        /// </summary>
        public static Rect PositionScaled(float x, float y, float xOffset, float yOffset, AnchorType type)
        {
            // A value of exactly 1 stays a full-screen fraction, while 1.5 becomes 0.015, or 1.5
            // percent.
            if (x > 1) x = x / 100;
            if (y > 1) y = y / 100;

            x = Screen.width * x;
            y = Screen.height * y;

            return PositionFixed(x, y, xOffset, yOffset, type);
        }

        private static GUIStyle _minimumStyle;
        public static GUIStyle MinimumStyle
        {
            get
            {
                // The style is built on first access and then shared, so changes a caller makes to
                // it affect every later user.
                if (_minimumStyle == null) _minimumStyle = BuildBMinimumStyle();
                return _minimumStyle;
            }
        }

        /// <summary>
        /// Unlike the property, this returns a new style on every call.
        /// </summary>
        public static GUIStyle BuildBMinimumStyle()
        {
            return new GUIStyle
            {
                normal = { textColor = Color.white }
            };
        }

        private static GUIStyle _basicStyle;
        public static GUIStyle BasicStyle
        {
            get
            {
                if (_basicStyle == null) _basicStyle = BuildBasicStyle();
                return _basicStyle;
            }
        }

        /// <summary>
        /// Unlike BasicStyle, this returns a new uncached style on every call.
        /// </summary>
        public static GUIStyle BuildBasicStyle()
        {
            return new GUIStyle
            {
                fontSize = 20,
                fontStyle = FontStyle.Bold,
                normal = { textColor = Color.white }
            };
        }

        public static GUIStyle ButtonBasicStyle()
        {
            // A new copy of the current skin's button style is made on each call, with bold
            // 20-point white text laid over it.
            return new GUIStyle(UnityEngine.GUI.skin.button)
            {
                fontSize = 20,
                fontStyle = FontStyle.Bold,
                normal = { textColor = Color.white }
            };
        }
    }
}
