// The engine's part: loads the scene and the "Player" prefab as Unity's scene and prefab would hold them,
// feeds each line of standard input to its frames and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using Survival.Management;
using Survival.Networking;
using Survival.Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Survival.Example;

/// <summary>
/// Builds one scene and steps it from text commands, one input line at a time, printing the screen
/// after each line.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Counts the chat panel children that Screen has already printed. Only children past this
    /// count are new, so Load zeroes it whenever the scene is rebuilt.
    /// </summary>
    private static int ChatLines;

    public static void Main()
    {
        Load();
        string line;
        // Reads until end of input. Each line's frames run before the next line is read, and the
        // line's screen text is written without an added newline because Screen already ends with
        // one.
        while ((line = Console.ReadLine()) != null)
            Console.Write(Play(line));
    }

    // The scene: the UI, the managers, the ground, NetworkManager, and the "Player" prefab.
    public static void Load()
    {
        // Destroys every object from an earlier load, so Load can build a fresh scene. Static
        // state such as Time.frameCount and GameManager's player table is not cleared by this.
        Engine.Reset();
        ChatLines = 0;

        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        UIManager ui = canvas.AddComponent<UIManager>();
        Set(ui, "ChatBox", Child(canvas, "ChatBox").AddComponent<TMP_InputField>());
        Set(ui, "ChatPanel", Child(canvas, "ChatPanel"));
        // The chat text template is an asset, so it stays out of the frame passes and
        // FindObjectsOfType; only copies made of it by Object.Instantiate are in the scene.
        Set(ui, "TextObject", Engine.Asset("TextObject").AddComponent<TMP_Text>().gameObject);
        foreach (string name in new[] { "VideoSettingsButton", "AudioSettingsButton", "ControlsButton" })
            Set(ui, name, Child(canvas, name).AddComponent<Button>());
        // The menus start inactive. Screen lists a direct child of the canvas whose name ends in
        // Menu only while it is active.
        foreach (string name in new[] { "ControlsMenu", "VideoSettingMenu", "AudioSettingMenu", "PauseMenu", "InventoryMenu" })
            Set(ui, name, Child(canvas, name, false));
        foreach (string name in new[] { "HealthBar", "HungerBar", "ScreenOverlay" })
            Set(ui, name, Child(canvas, name).AddComponent<Image>());

        GameObject game = new GameObject("GameManager");
        // Two spawn points, at x=0 and x=4 and one unit up. GameManager picks one with
        // Random.Range, whose generator is seeded with 0, so every run spawns the same way.
        Set(game.AddComponent<GameManager>(), "SpawnPoints", new[] { Child(game, "SpawnA", true, new Vector3(0, 1, 0)).transform, Child(game, "SpawnB", true, new Vector3(4, 1, 0)).transform });
        GameObject audio = new GameObject("AudioManager");
        audio.AddComponent<AudioSource>();
        Set(audio.AddComponent<AudioManager>(), "Sounds", new[] { new AudioClip { name = "AmbientNature" } });
        new GameObject("PlayerInventory").AddComponent<PlayerInventory>();
        GameObject ground = new GameObject("Ground");
        ground.transform.position = new Vector3(0, -0.5f, 0);
        // A box 1000 by 1 by 1000 centred at y=-0.5 has its top at y=0. A player collider 0.8 tall
        // dropped from a spawn at y=1 comes to rest with its centre at y=0.4.
        ground.AddComponent<Collider>().size = new Vector3(1000, 1, 1000);
        Set(new GameObject("NetworkManager").AddComponent<NetworkManager>(), "Username", "Alice");

        // The prefab is an asset, so AddComponent sends no Awake to its behaviours. They get Awake
        // only when PhotonNetwork spawns a copy into the scene.
        GameObject player = Engine.Asset("Player");
        player.tag = "Player";
        // The order in which components are added matters: frame passes, messages and GetComponent
        // all go through them in that order.
        player.AddComponent<PhotonView>();
        player.AddComponent<Collider>().size = new Vector3(0.5f, 0.8f, 0.5f);
        player.AddComponent<Rigidbody>();
        player.AddComponent<PlayerBase>();
        PlayerState state = player.AddComponent<PlayerState>();
        player.AddComponent<PlayerConfiguration>();
        PlayerMovement movement = player.AddComponent<PlayerMovement>();
        // The camera child starts inactive, 0.3 above the player's centre.
        movement.MainCamera = Child(player, "Camera", false, new Vector3(0, 0.3f, 0)).AddComponent<Camera>();
        Child(player, "Nameplate").AddComponent<Canvas>();
        PlayerSetup setup = player.AddComponent<PlayerSetup>();
        PlayerShoot shoot = player.AddComponent<PlayerShoot>();
        shoot.playerWeapon = new PlayerWeapon();
        // The mask holds only the bit of the layer that NameToLayer returns for RemotePlayer.
        Set(shoot, "mask", new LayerMask { value = 1 << LayerMask.NameToLayer("RemotePlayer") });
        state.ActiveComponents = new Behaviour[] { movement, shoot };
        Set(setup, "PlayerComponents", new Behaviour[] { player.AddComponent<PlayerUI>(), player.AddComponent<PlayerChatbox>(), shoot, player.AddComponent<PlayerAudio>() });
    }

    // Runs the frames of one input line; returns what the screen shows after them, then the new chat lines.
    public static string Play(string line)
    {
        string[] words = line.Split(' ');
        Dictionary<string, float> inputs = new Dictionary<string, float>();
        string typed = "";
        // Every command other than an input line runs one frame with nothing held, which releases
        // whatever the previous line held.
        int frames = 1;
        UIManager ui = UIManager.Instance;

        // The first word picks the command. A line that starts with none of join, move, type or
        // click is read as inputs.
        switch (words[0])
        {
            case "join":
                // join NAME X Y Z: another player with that nickname spawns from the Player prefab
                // at that position.
                PhotonNetwork.Join(words[1], "Player", Position(words));
                break;
            case "move":
                // move NAME X Y Z: the first view whose owner has that nickname receives the
                // position with no rotation, as an owner's update would arrive. First throws if no
                // view matches.
                Object.FindObjectsOfType<PhotonView>().First(v => v.owner.NickName == words[1]).Receive(Position(words), Quaternion.identity);
                break;
            case "type":
                // Takes the text after "type ", which is fed as Input.inputString for this line's
                // single frame.
                typed = line.Substring(5);
                break;
            case "click":
                (words[1] == "Video" ? ui.GetVideoSettingsButton() : words[1] == "Audio" ? ui.GetAudioSettingsButton() : ui.GetControlsButton()).onClick.Invoke();
                break;
            default:
                // Input lines read NAME[=VALUE],...[*FRAMES]. For example, "Vertical=0.5,Jump*3"
                // runs three frames with Vertical at 0.5 and Jump at 1, and an empty line runs one
                // frame holding nothing.
                string[] parts = line.Split('*');
                frames = parts.Length > 1 ? int.Parse(parts[1]) : 1;
                foreach (string[] input in parts[0].Split(',').Where(i => i.Trim() != "").Select(i => i.Split('=')))
                    inputs[input[0].Trim()] = input.Length > 1 ? Number(input[1]) : 1;
                break;
        }

        for (int i = 0; i < frames; i++)
        {
            // The same set is fed every frame, so GetButtonDown is true only in a line's first
            // frame, the one where the previous line's set becomes the "before" set.
            Input.Feed(inputs, typed);
            Engine.Frame();
        }

        return Screen(ui);
    }

    /// <summary>
    /// Builds one text line with the time, then for each active PhotonView either the local
    /// player's full state or a remote player's name, position and health, then the open menus and
    /// the cursor, followed by each chat line added since the last call.
    /// </summary>
    private static string Screen(UIManager ui)
    {
        // Time.time is frames × 0.02, so t=1.00 after 50 frames.
        string screen = $"t={Time.time:F2}";
        foreach (PhotonView view in Object.FindObjectsOfType<PhotonView>())
        {
            PlayerState state = view.GetComponent<PlayerState>();
            // Yaw comes from the body and pitch from the camera child; the bar fill amounts are
            // shown beside the raw values.
            screen += view.isMine ? $" you {view.transform.position} yaw={view.transform.eulerAngles.y:F0} pitch={view.GetComponent<PlayerMovement>().MainCamera.transform.eulerAngles.x:F0}"
                + $" health={state.currentHealth:F1} ({ui.GetHealthBar().fillAmount:F2}) hunger={state.currentHunger:F1} ({ui.GetHungerBar().fillAmount:F2})"
                : $" | {view.owner.NickName} {view.transform.position} health={state.currentHealth:F1}";
        }
        // Only direct children of the canvas count, and each is judged by its own active flag.
        IEnumerable<GameObject> open = ui.transform.Cast<Transform>().Select(t => t.gameObject).Where(g => (g.name.EndsWith("Menu") || g.name == "ScreenOverlay") && g.activeSelf);
        screen += $" open=[{string.Join(",", open.Select(m => m.name))}] cursor={(Cursor.visible ? "shown" : "hidden")},{Cursor.lockState}\n";
        // Prints only the panel's children past those already shown, so it relies on new chat
        // lines being appended at the end and none being removed.
        foreach (Transform text in ui.GetChatPanel().transform.Cast<Transform>().Skip(ChatLines))
        {
            screen += text.GetComponent<TMP_Text>().text + "\n";
            ChatLines++;
        }
        return screen;
    }

    /// <summary>
    /// Uses the invariant culture, so "0.5" parses with a dot in any locale.
    /// </summary>
    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>
    /// Words 2 to 4 are x, y and z.
    /// </summary>
    private static Vector3 Position(string[] words) => new Vector3(Number(words[2]), Number(words[3]), Number(words[4]));

    private static GameObject Child(GameObject parent, string name, bool active = true, Vector3 position = default)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = position;
        // The active flag is set after parenting. A behaviour added to a child created inactive
        // gets no Awake from AddComponent.
        child.SetActive(active);
        return child;
    }

    // Sets a serialized field, as the inspector does.
    private static void Set(object target, string field, object value) => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
