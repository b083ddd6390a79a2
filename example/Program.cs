// The host: starts the game and turns typed lines (look, click N, wait S, quit) into frames and taps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    private static readonly List<Button> s_buttons = new List<Button>();

    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            if (words[0] == "quit")
                break;
            Console.WriteLine(Command(words));
        }
    }

    /// <summary>
    /// Registers the scenes, loads IntroScene and runs its first second.
    /// </summary>
    public static void Start()
    {
        Scenes.Register();
        Engine.LoadScene(NAMES.SCENE_INTRO);
        Engine.RunSeconds(1f);
    }

    public static string Command(string[] words)
    {
        float value = 0f;
        if (words.Length > 1)
            float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        switch (words[0])
        {
            case "look":
                return Look();
            case "click":
                return Click((int)value);
            case "wait":
                Engine.RunSeconds(value);
                return "waited " + value.ToString(CultureInfo.InvariantCulture) + " s";
            default:
                return "commands: look, click N, wait S, quit";
        }
    }

    /// <summary>
    /// Taps button N of the last picture, then runs one second.
    /// </summary>
    public static string Click(int n)
    {
        if (n < 1 || n > s_buttons.Count)
            return "no button " + n + ": look first";
        Button button = s_buttons[n - 1];
        if (!Reachable(button))
            return "button " + n + " is gone: look again";
        button.onClick.Invoke();
        Engine.RunSeconds(1f);
        return "clicked " + n + " (" + button.name + ")";
    }

    /// <summary>
    /// What a tap reaches: an interactable button, active, under no Animator in state "Hide", and
    /// inside the open dialog when one is open.
    /// </summary>
    public static bool Reachable(Button button)
    {
        if (!button || !button.interactable || !button.gameObject.activeInHierarchy)
            return false;
        Transform dialog = OpenDialog();
        bool covered = dialog != null;
        for (Transform t = button.transform; t != null; t = t.parent)
        {
            Animator animator = t.GetComponent<Animator>();
            if (animator != null && animator.state == "Hide")
                return false;
            if (t == dialog)
                covered = false;
        }
        return !covered;
    }

    /// <summary>
    /// The last open dialog in scene order: it covers the screen and catches the taps meant for
    /// what lies behind it.
    /// </summary>
    private static Transform OpenDialog()
    {
        Transform open = null;
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            foreach (MonoBehaviour dialog in root.GetComponentsInChildren<MonoBehaviour>())
            {
                if ((dialog is UIDialogBase || dialog is UIDialogPurchase) && dialog.GetComponent<Animator>().state == "Show")
                    open = dialog.transform;
            }
        }
        return open;
    }

    /// <summary>
    /// The picture of the loaded scene: one line per object that shows something, indented under
    /// its parents; what is under an Animator in state "Hide" is off screen and left out.
    /// </summary>
    public static string Look()
    {
        s_buttons.Clear();
        StringBuilder picture = new StringBuilder("== " + SceneManager.GetActiveScene().name + " ==\n");
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            Draw(root, 0, picture);
        return picture.ToString().TrimEnd();
    }

    private static void Draw(GameObject go, int depth, StringBuilder picture)
    {
        if (!go.activeSelf)
            return;
        Animator animator = go.GetComponent<Animator>();
        if (animator != null && animator.state == "Hide")
            return;
        List<string> parts = new List<string>();
        Button button = go.GetComponent<Button>();
        if (button != null && Reachable(button))
        {
            s_buttons.Add(button);
            parts.Add("[" + s_buttons.Count + "]");
        }
        else if (button != null)
            parts.Add("[-]");
        if (button != null && button.colors.normalColor.r < 1f)
            parts.Add("(grey)");
        Text text = go.GetComponent<Text>();
        if (text != null)
            parts.Add("\"" + text.text + "\"");
        Image image = go.GetComponent<Image>();
        if (image != null)
            parts.Add("image:" + (image.sprite != null ? image.sprite.name : "none"));
        if (animator != null)
            parts.Add("<" + animator.state + ">");
        double turned = Math.Round(360f - go.transform.localEulerAngles.z) % 360;
        if (parts.Count > 0 && turned != 0)
            parts.Add("turned " + turned + "°");
        if (parts.Count > 0)
        {
            picture.Append(' ', depth * 2).Append(go.name).Append(' ').AppendLine(string.Join(" ", parts));
            depth++;
        }
        foreach (Transform child in go.transform)
            Draw(child.gameObject, depth, picture);
    }
}
