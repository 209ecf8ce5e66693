/*
 * Places IMGUI elements by fractions of the screen size instead of pixels.
 */
namespace Velrono.Unity.UI
{
    using UnityEngine;

    public class GUIExtention
    {
        /// <summary>
        /// On a 1920×1080 screen, makeRect(0.5f, 0.25f, 0.5f, 0.1f) gives x 960, y 270, width 960,
        /// height 108.
        /// </summary>
        public static Rect makeRect(float x, float y, float width, float height)
        {
            return new Rect(
                Screen.width * x,
                Screen.height * y,
                Screen.width * width,
                Screen.height * height);
        }
        
        /// <summary>
        /// r holds fractions, not pixels; makeRect scales it before the button is drawn.
        /// </summary>
        public static bool Button(Rect r, string label)
        {
            return GUI.Button(makeRect(r.x, r.y, r.width, r.height), label);
        }
    }
}
