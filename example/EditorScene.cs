// The host's level editor: the objects the scene would hold, the prefabs it loads and their animation events.
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class EditorScene
{
    /// <summary>The level the editor opens (Editor.SelectedLevel); Main sets it from `--editor NAME`.</summary>
    public static string SelectedLevel = "TestLevel";

    /// <summary>Registered with Engine.RegisterScene(2, Build).</summary>
    public static void Build()
    {
        // A perspective camera above the front edge of the 8x8 grid, looking down at its centre at 65 degrees.
        var camera = new GameObject("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(-5.45f, 32.6f, -22.35f);
        camera.transform.rotation = Quaternion.Euler(65f, 0f, 0f);
        camera.GetComponent<Camera>().fieldOfView = 60f;

        var editor = new GameObject("Editor").AddComponent<Editor>();
        editor.SelectedLevel = SelectedLevel;
        editor.NewLevel = !File.Exists(Path.Combine(Resources.Root, "Levels/" + SelectedLevel + ".bytes"));
    }

    const string Usage = "  scene 2: cell I J K [right] | gui LABEL | type LABEL|X,Y TEXT\n";

    /// <summary>A scene-specific typed command; null when the words are not one of this scene's.</summary>
    public static string Command(string[] words)
    {
        switch (words[0])
        {
            case "cell":   // cell I J K [right]: press over that grid cell, aimed through Camera.main
                int i, j, k;
                if (words.Length < 4 || !int.TryParse(words[1], out i) || !int.TryParse(words[2], out j) || !int.TryParse(words[3], out k)) return Usage;
                return PressCell(i, j, k, words.Length > 4 && words[4] == "right");
            case "gui":    // gui LABEL: press the OnGUI button with that label
                string label = string.Join(" ", words.Skip(1));
                if (!GUI.Drawn.Any(d => d.Kind == "Button" && d.Text == label)) return "  no button \"" + label + "\"\n";
                GUI.Press(label);
                break;
            case "type":   // type LABEL|X,Y TEXT: fill the text area under that label, or at that point
                string target = string.Join(" ", words.Skip(1).Take(words.Length - 2));
                Rect? area = words.Length < 3 ? null : FindTextArea(target);
                if (area == null) return "  no text area \"" + target + "\"\n";
                GUI.Type(area.Value.center.x, area.Value.center.y, words[words.Length - 1]);
                break;
            default:
                return null;
        }
        Engine.Frame();
        Engine.Frame();   // the next pass draws the panel as the press or typing left it
        return "";
    }

    /// <summary>Press (left, or right) and release the mouse over the centre of cell (i,j,k)'s collider.</summary>
    static string PressCell(int i, int j, int k, bool right)
    {
        Editor editor = Object.FindObjectOfType<Editor>();
        Vector3 centre = editor.GeneratedLevelStartPos + new Vector3(i * 3.5f, k * 1.8f + 0.8664582f, j * 3.5f);
        Vector3 screen = Camera.main.WorldToScreenPoint(centre);
        RaycastHit hit;
        string what = Physics.Raycast(Camera.main.ScreenPointToRay(screen), out hit) ? Describe(hit.collider.gameObject) : "nothing";
        Host.Tap(screen, right ? 1 : 0);
        return (right ? "  right" : "  left") + " press over " + what + "\n";
    }

    static string Describe(GameObject hit)
    {
        EditingBlock cell = hit.GetComponent<EditingBlock>();
        if (cell == null) return hit.name;
        return "cell " + cell.BlockCoords.i + "," + cell.BlockCoords.j + "," + cell.BlockCoords.k + " (" + cell.BlockType + ")";
    }

    /// <summary>The text area at point "X,Y", or the nearest one below the label with that text.</summary>
    static Rect? FindTextArea(string target)
    {
        var areas = GUI.Drawn.Where(d => d.Kind == "TextArea").Select(d => d.Rect).ToList();
        string[] xy = target.Split(',');
        float x, y;
        if (xy.Length == 2 && Host.Number(xy[0], out x) && Host.Number(xy[1], out y))
            return areas.Where(r => r.Contains(new Vector2(x, y))).Select(r => (Rect?)r).FirstOrDefault();
        var label = GUI.Drawn.FirstOrDefault(d => d.Kind == "Label" && d.Text == target);
        if (label == null) return null;
        return areas.Where(r => r.x == label.Rect.x && r.y > label.Rect.y).OrderBy(r => r.y).Select(r => (Rect?)r).FirstOrDefault();
    }

    /// <summary>Adds this scene's part of the `show` output.</summary>
    public static void Show(StringBuilder sb)
    {
        Editor editor = Object.FindObjectOfType<Editor>();
        if (editor == null || editor.CurrentLevel == null) return;
        Level l = editor.CurrentLevel;
        sb.AppendLine("editor: level " + editor.SelectedLevel + (editor.NewLevel ? " (new)" : "") + ", selected block " + editor.SelectedBlock);
        sb.AppendLine("map (rows j=7..0, columns i=0..7; . vacant, -1 empty floor):");
        for (int k = 0; k < 4; k++)
        {
            bool vacant = true;
            for (int i = 0; i < 8; i++) for (int j = 0; j < 8; j++) vacant &= l.Map[i, j, k] == -2;
            sb.AppendLine(" layer k=" + k + (vacant ? ": vacant" : ":"));
            for (int j = 7; j >= 0 && !vacant; j--)
            {
                sb.Append("  j" + j + ":");
                for (int i = 0; i < 8; i++) sb.Append((l.Map[i, j, k] == -2 ? "." : l.Map[i, j, k].ToString()).PadLeft(4));
                sb.AppendLine();
            }
        }
        Robot(sb, "blue", l.BlueCoddy, l.BlueCoddyPosition, l.BlueCoddy_Rotate, l.BlueCoddy_Main, l.BlueCoddy_Proc1, l.BlueCoddy_Proc2, l.BlueCoddy_Proc3, l.BlueCoddy_IF_A, l.BlueCoddy_IF_B, l.BlueCoddy_FOR);
        Robot(sb, "red", l.RedCoddy, l.RedCoddyPosition, l.RedCoddy_Rotate, l.RedCoddy_Main, l.RedCoddy_Proc1, l.RedCoddy_Proc2, l.RedCoddy_Proc3, l.RedCoddy_IF_A, l.RedCoddy_IF_B, l.RedCoddy_FOR);
        Robot(sb, "green", l.GreenCoddy, l.GreenCoddyPosition, l.GreenCoddy_Rotate, l.GreenCoddy_Main, l.GreenCoddy_Proc1, l.GreenCoddy_Proc2, l.GreenCoddy_Proc3, l.GreenCoddy_IF_A, l.GreenCoddy_IF_B, l.GreenCoddy_FOR);
        sb.AppendLine("stars: " + string.Join(" ", l.Stars.Select(Coords)));
        sb.AppendLine("blocks to create: " + string.Join(" ", l.BlocksForCreation.Select(Coords)));
        sb.AppendLine("camera look: " + l.CameraLookX + " " + l.CameraLookY + " " + l.CameraLookZ + ", background " + l.BackGroundType);
        sb.AppendLine("allowed: Forward " + l.AllowMethod_Forward + ", Left " + l.AllowMethod_Left + ", Right " + l.AllowMethod_Right
            + ", Sleep " + l.AllowMethod_Sleep + ", Jump " + l.AllowMethod_Jump + ", Use " + l.AllowMethod_Use
            + ", PickUp " + l.AllowMethod_PickUp + ", Create " + l.AllowMethod_Create);
        sb.AppendLine("buttons: " + string.Join(" | ", GUI.Drawn.Where(d => d.Kind == "Button").Select(d => d.Text)));
        sb.AppendLine("text areas: " + string.Join(" | ", GUI.Drawn.Where(d => d.Kind == "TextArea").Select(d =>
            AreaLabel(d.Rect) + " @" + d.Rect.center.x + "," + d.Rect.center.y + " = " + d.Text)));
    }

    static void Robot(StringBuilder sb, string colour, bool present, MapCoords at, int rotate, int main, int p1, int p2, int p3, int ifA, int ifB, int cicle)
    {
        sb.AppendLine(colour + " robot: " + (present ? "at " + Coords(at) + " rotate " + rotate : "none")
            + "; Main " + main + " Proc1 " + p1 + " Proc2 " + p2 + " Proc3 " + p3 + " IF-A " + ifA + " IF-B " + ifB + " FOR " + cicle);
    }

    static string Coords(MapCoords c)
    {
        return c == null ? "-" : c.i + "," + c.j + "," + c.k;
    }

    /// <summary>The label drawn just above a text area (same x), as `type` finds it.</summary>
    static string AreaLabel(Rect area)
    {
        var label = GUI.Drawn.Where(d => d.Kind == "Label" && d.Rect.x == area.x && d.Rect.y < area.y).OrderBy(d => area.y - d.Rect.y).FirstOrDefault();
        return label == null ? "?" : label.Text;
    }
}
