// Stand-in for the Unity engine: the application's folder and scene, set by whoever plays the host, and an
// immediate-mode GUI that draws each OnGUI pass as text on standard output. Positions, sizes, colours and
// styles are taken and not used.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath;
        public static string loadedLevelName;
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public struct Color
    {
        public Color(float r, float g, float b) { }
    }

    public struct Rect
    {
        public Rect(float x, float y, float width, float height) { }
    }

    public struct Vector2
    {
    }

    public class GUIContent
    {
        public static GUIContent none = new GUIContent();
    }

    public enum TextAnchor
    {
        MiddleCenter
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
    }

    public class GUISkin
    {
        public GUIStyle box = new GUIStyle();
    }

    public class GUILayoutOption
    {
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static Color backgroundColor;
        public static GUISkin skin = new GUISkin();

        public static void Box(Rect position, GUIContent content) { }

        public static void ModalWindow(int id, Rect clientRect, WindowFunction func, string text) => GUILayout.Window(id, clientRect, func, text);
    }

    public static class GUILayout
    {
        private static int controls; // buttons and text fields drawn so far in this pass
        private static int input; // the control that the host's input of this pass is for
        private static string typed; // the text typed into it; null for a click
        private static List<string> row; // the controls of the open horizontal group

        /// <summary>
        /// Called by the host before each pass: numbering starts again at 1, and control, where one is given,
        /// is clicked, or has typed typed into it, in this pass alone.
        /// </summary>
        public static void BeginPass(int control = 0, string typed = null)
        {
            controls = 0;
            input = control;
            GUILayout.typed = typed;
        }

        public static void BeginArea(Rect screenRect) { }

        public static void EndArea() { }

        public static void BeginVertical() { }

        public static void EndVertical() { }

        public static void BeginHorizontal() => row = new List<string>();

        public static void EndHorizontal()
        {
            Console.WriteLine(string.Join(" ", row));
            row = null;
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;

        public static void EndScrollView() { }

        public static void FlexibleSpace() { }

        public static GUILayoutOption Width(float width) => new GUILayoutOption();

        public static void Label(string text, GUIStyle style) => Draw(text);

        public static void Label(string text, params GUILayoutOption[] options) => Draw(text);

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            bool clicked = ++controls == input && typed == null;
            Draw("[" + controls + " " + text + "]");
            return clicked;
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            if (++controls == input && typed != null)
            {
                text = typed;
            }
            Draw("[" + controls + " " + text + "_]");
            return text;
        }

        public static void Window(int id, Rect screenRect, GUI.WindowFunction func, string text)
        {
            Console.WriteLine(text);
            func(id);
        }

        private static void Draw(string text)
        {
            if (row != null)
            {
                row.Add(text);
            }
            else
            {
                Console.WriteLine(text);
            }
        }
    }
}
