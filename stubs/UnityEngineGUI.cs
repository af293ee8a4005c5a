// Stand-in for the Unity engine's GUI (immediate-mode GUI, GUIText, GUITexture): nothing is drawn;
// each control of a frame is remembered for the show command, and a button is true when the frame's
// click falls inside it. Fonts and textures are names only: the art is a blank placeholder.
using System.Globalization;
using System.Linq;

namespace UnityEngine {

public static class GUI {
    public static GUISkin skin;

    /// <summary>Remembers the control; true when the frame's click falls inside (GUI y counts from the top).</summary>
    internal static bool Draw(string kind, Rect position, string text) {
        Engine.drawn.Add(string.Format(CultureInfo.InvariantCulture, "{0} \"{1}\" {2} click {3:0} {4:0}", kind,
            text.Replace("\n", "\\n"), position, position.x + position.width / 2, Screen.height - position.y - position.height / 2));
        return Engine.click && position.Contains(new Vector2(Engine.mouse.x, Screen.height - Engine.mouse.y));
    }

    public static void Label(Rect position, string text) => Draw("Label", position, text);
    public static void Box(Rect position, string text) => Draw("Box", position, text);
    public static bool Button(Rect position, string text) => Draw("Button", position, text);

    /// <summary>A click inside sets the value from its x.</summary>
    public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue) =>
        Draw("Scrollbar", position, value.ToString(CultureInfo.InvariantCulture))
            ? leftValue + (Engine.mouse.x - position.x) / position.width * (rightValue - leftValue)
            : value;
}

/// <summary>Rows of 30 pixels stacked from the top of the area.</summary>
public static class GUILayout {
    static Rect area;
    static int rows;

    public static void BeginArea(Rect screenRect) {
        area = screenRect;
        rows = 0;
    }

    public static void EndArea() { }
    public static void BeginVertical() { }
    public static void EndVertical() { }

    static Rect Row() => new Rect(area.x, area.y + 30 * rows++, area.width, 30);

    public static void Label(string text) => GUI.Draw("Label", Row(), text);

    /// <summary>The text typed this frame, if any, cut to maxLength.</summary>
    public static string TextField(string text, int maxLength) {
        text = Engine.typed ?? text;
        Engine.typed = null;
        if (text.Length > maxLength) text = text.Substring(0, maxLength);
        GUI.Draw("Field", Row(), text);
        return text;
    }
}

public class GUISkin : Object {
    public Font font;
    public GUIStyle box = new GUIStyle(), horizontalScrollbar = new GUIStyle(), horizontalScrollbarThumb = new GUIStyle();
}

public class GUIStyle {
    public float fixedHeight;
    public Vector2 contentOffset;

    /// <summary>10 pixels a character of the longest line, 20 a line.</summary>
    public Vector2 CalcSize(GUIContent content) {
        var lines = content.text.Split('\n');
        return new Vector2(lines.Max(l => l.Length) * 10, lines.Length * 20);
    }
}

public class GUIContent {
    public string text;
}

public class Font : Object {
    public Font(string name) { this.name = name; }
}

public class Texture2D : Object {
    public Texture2D(string name) { this.name = name; }
}

public class GUIText : Behaviour {
    public string text;
    public Font font;
    public Vector2 pixelOffset;
}

public class GUITexture : Behaviour {
    public Texture2D texture;
    public Rect pixelInset;

    /// <summary>Its viewport position and scale in screen pixels, plus pixelInset.</summary>
    public Rect GetScreenRect() {
        Vector3 p = transform.position, s = transform.localScale;
        return new Rect((p.x - s.x / 2) * Screen.width + pixelInset.x, (p.y - s.y / 2) * Screen.height + pixelInset.y,
            s.x * Screen.width + pixelInset.width, s.y * Screen.height + pixelInset.height);
    }
}

public struct Rect {
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public bool Contains(Vector2 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "[{0:0.#} {1:0.#} {2:0.#} {3:0.#}]", x, y, width, height);
}
}
