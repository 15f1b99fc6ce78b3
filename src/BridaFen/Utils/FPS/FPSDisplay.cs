/*
 * Shows FPSMeter's average, minimum and maximum FPS as colored boxes under a reset button in the
 * bottom-right corner of the screen. Start subscribes to the meter's update event and copies the
 * three values locally on each update. It scales sizes from a 960-pixel reference width. Each
 * OnGUI pass enlarges the skin's fonts, draws, and then restores the fonts.
 */
using UnityEngine;

namespace BridaFen.Utils.FPS {
    public class FPSDisplay : MonoBehaviour {
        float _currentFPS = 0;
        float _minFPS = float.MaxValue;
        float _maxFPS = float.MinValue;
        int _oldFontSize = 0;
        float _guiScale = 1f;
        int _fontSize = 18;

        void Start() {
            FPSMeter.instance.onFPSUpdate += updateValues;
            // For example, a 1920-pixel-wide screen gives a scale of 2, so the 18-point font
            // becomes 36 and the button becomes 400 by 60.
            _guiScale = Screen.width * 1f / 960f;
            _fontSize = Mathf.RoundToInt(_fontSize * _guiScale);
        }

        void updateValues() {
            _currentFPS = FPSMeter.CurrentFPS;
            _minFPS = FPSMeter.MinFPS;
            _maxFPS = FPSMeter.MaxFPS;
        }

        void OnGUI() {
            configureStyle();

            // The flexible spaces before the vertical group push the button and boxes to the right
            // and bottom edges of the full-screen area.
            GUILayout.BeginArea(new Rect(0f, 0f, Screen.width, Screen.height));
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            GUILayout.BeginVertical();
            GUILayout.FlexibleSpace();

            // Resetting makes the meter set both min and max to the current average.
            if (GUILayout.Button("Reset FPS", GUILayout.Width(200f * _guiScale), GUILayout.Height(30f * _guiScale))) {
                FPSMeter.ResetMinMax();
            }
            drawFPS("{0:#.##} AVG FPS", _currentFPS);
            drawFPS("{0:#.##} MIN FPS", _minFPS);
            drawFPS("{0:#.##} MAX FPS", _maxFPS);

            GUILayout.EndVertical();
            GUILayout.EndHorizontal();
            GUILayout.EndArea();

            restoreStyle();
        }

        void configureStyle() {
            // Only the box font size is saved; restoreStyle writes it back to both box and button.
            _oldFontSize = GUI.skin.box.fontSize;
            GUI.skin.box.fontSize = _fontSize;
            GUI.skin.button.fontSize = _fontSize;
        }

        void restoreStyle() {
            GUI.skin.box.fontSize = _oldFontSize;
            GUI.skin.button.fontSize = _oldFontSize;
        }

        void drawFPS(string text, float value) {
            Color oldColor = GUI.color;
            // The bands do not overlap: up to 10 is red, above 10 up to 25 is yellow, and above 25
            // is green. So 25 shows yellow and 25.5 shows green.
            if (value <= 10f) {
                GUI.color = Color.red;
            }
            if (10f < value && value <= 25f) {
                GUI.color = Color.yellow;
            }
            if (25f < value) {
                GUI.color = Color.green;
            }
            GUILayout.Box(string.Format(text, value));
            // Restoring the previous color keeps the tint from leaking into later GUI calls.
            GUI.color = oldColor;
        }
    }
}
