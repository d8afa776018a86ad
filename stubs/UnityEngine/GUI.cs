// Stand-in for the immediate-mode GUI. OnGUI is never called here (there is no screen to draw
// on), so these calls only have to keep the code that uses them compiling and harmless: a button
// is never pressed, a text area returns its text, a window keeps its rectangle.
namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static bool Button(Rect position, string text) => false;
        public static string TextArea(Rect position, string text) => text;
        public static void DragWindow(Rect position) { }
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) => clientRect;
    }
}
