/*
 * xUnit tests that each drive the example scene through text lines handed to Scene.Play, then
 * check the state of players, UI, audio and config. Each test starts with Scene.Load, and most go
 * through Start or JoinBob to get past the fade-in. The assembly attribute turns off parallel runs
 * because tests share the static player registry in GameManager, the console writer and the config
 * file on disk.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Survival.Example;
using Survival.Inventory;
using Survival.Management;
using Survival.Player;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Survival.Tests;

// One test a job, through the example's scene and its input lines.
public class JobTests
{
    /// <summary>
    /// GameManager keys players by the uint network ID, so the Photon ID is cast the same way; an
    /// unregistered ID gives null and GetComponent then throws.
    /// </summary>
    private static PlayerState Local => GameManager.GetPlayer((uint)PhotonNetwork.player.ID).GetComponent<PlayerState>();

    /// <summary>
    /// The text of each child of the chat panel, in sibling order.
    /// </summary>
    private static string[] Chat => UIManager.Instance.GetChatPanel().transform.Cast<Transform>().Select(t => t.GetComponent<TMP_Text>().text).ToArray();

    /// <summary>
    /// Hands the lines to Scene.Play one at a time, in order.
    /// </summary>
    private static void Play(params string[] lines) => Array.ForEach(lines, line => Scene.Play(line));

    // Loads the scene and plays until the fade-in has gone and input is allowed.
    private static PlayerState Start()
    {
        Scene.Load();
        // The first test finds the overlay still up after 95 and gone after 105, so 103 is past
        // the fade-in.
        Play("*103");
        return Local;
    }

    // Starts, and has Bob join 5 units in front of the local player.
    private static PlayerState JoinBob()
    {
        Vector3 at = Start().transform.position;
        // Coordinates are formatted with F0 and so rounded to whole units, which puts Bob about,
        // not exactly, 5 units ahead.
        Play($"join Bob {at.x:F0} 0.4 {at.z + 5:F0}");
        // Single throws unless exactly one PlayerState is not the local player's.
        return Object.FindObjectsOfType<PlayerState>().Single(p => !p.photonView.isMine);
    }

    [Fact]
    public void StartRegistersThePlayerFadesInPlaysAmbienceAndAnnouncesTheJoin()
    {
        Scene.Load();
        Play("*95");
        Assert.Equal("Alice", Local.GetComponent<PlayerBase>().DisplayName);
        Assert.False(UIManager.Instance.GetScreenOverlay().IsDestroyed());
        Play("*10");
        Assert.True(UIManager.Instance.GetScreenOverlay().IsDestroyed());
        AudioSource audio = AudioManager.Instance.GetComponent<AudioSource>();
        Assert.Equal((true, true, "AmbientNature"), (audio.isPlaying, audio.loop, audio.clip.name));
        Assert.Equal(new[] { "[INFO]: Alice has joined the game!" }, Chat);
    }

    [Fact]
    public void MoveAlongTheFacingFasterWithSprintTurnAndTiltNotWhileTheOverlayStands()
    {
        Scene.Load();
        Play("Vertical=1 *50");
        Transform body = Local.transform;
        // The first 50 steps of Vertical=1 happen while the overlay stands, so start is still
        // where the player spawned; the next 53 steps bring the total to 103.
        Vector3 start = body.position;
        Play("*53", "Vertical=1 *50");
        // Rounding z to 3 places absorbs float drift: 50 walking steps move 2 units along z.
        Assert.Equal((start.x, start.z + 2), (body.position.x, (float)Math.Round(body.position.z, 3)));
        // After a 90 degree turn, forward is +x, and 50 sprinting steps cover 3 units instead of
        // 2.
        Play("Mouse X=90, Mouse Y=-100", "Vertical=1, Sprint *50");
        Assert.Equal(start.x + 3, body.position.x, 3);
        Assert.Equal(90, body.eulerAngles.y, 3);
        Assert.Equal(65, Local.GetComponent<PlayerMovement>().MainCamera.transform.eulerAngles.x, 3);
    }

    [Fact]
    public void JumpLiftsFromTheGroundOnlyAndLandsBack()
    {
        Rigidbody body = Start().GetComponent<Rigidbody>();
        float ground = body.transform.position.y;
        Play("Jump", "*5");
        Assert.True(body.transform.position.y > ground);
        float rising = body.velocity.y;
        // A second Jump in the air must not add upward speed, so the speed only keeps falling.
        Play("Jump");
        Assert.True(body.velocity.y < rising);
        Play("*50");
        Assert.Equal(ground, body.transform.position.y);
    }

    [Fact]
    public void ARemoteCopyIsDisabledOnRemoteLayersAndGlidesWhileTheLocalPlayerIsWritten()
    {
        PlayerState bob = JoinBob();
        Assert.All(new Behaviour[] { bob.GetComponent<PlayerUI>(), bob.GetComponent<PlayerChatbox>(), bob.GetComponent<PlayerShoot>(), bob.GetComponent<PlayerAudio>() }, b => Assert.False(b.enabled));
        GameObject[] objects = { bob.gameObject, bob.GetComponent<PlayerMovement>().MainCamera.gameObject, bob.GetComponentInChildren<Canvas>().gameObject };
        int remote = LayerMask.NameToLayer("RemotePlayer");
        // The body and camera go to the RemotePlayer layer, while the canvas stays on layer 0.
        Assert.Equal(new[] { remote, remote, 0 }, objects.Select(o => o.layer));
        Assert.False(objects[1].activeSelf);

        Vector3 at = bob.transform.position;
        Play($"move Bob {at.x:F0} 0.4 {at.z + 3:F0}");
        // One step after the move line, Bob is partway along the 3 units, neither still nor
        // arrived.
        Assert.InRange(bob.transform.position.z, at.z + 0.1, at.z + 2.9);
        Play("*100");
        Assert.Equal(at.z + 3, bob.transform.position.z, 3);
        // The first value written to the local photonView stream is the player's position.
        Assert.Equal(Local.transform.position, (Vector3)Local.photonView.Sent.ReceiveNext());
    }

    [Fact]
    public void LeftClickDamagesThePlayerInSightWithinRangeOnly()
    {
        PlayerState bob = JoinBob();
        Play("LeftClick");
        // One hit takes 100 health down to 90.
        Assert.Equal(90, bob.currentHealth);
        // Facing away misses, and facing back with Bob moved 100 units off is out of range, so
        // health stays at 90.
        Play("Mouse X=180", "LeftClick", "Mouse X=180", $"move Bob {bob.transform.position.x:F0} 0.4 {bob.transform.position.z + 100:F0}", "*100", "LeftClick");
        Assert.Equal(90, bob.currentHealth);
    }

    [Fact]
    public void TenHitsKillAndThreeSecondsLaterThePlayerRespawnsAsKDoesForTheLocalPlayer()
    {
        PlayerState bob = JoinBob();
        for (int i = 0; i < 10; i++)
            Play("LeftClick", "");
        Assert.True(bob.IsDead);
        Assert.False(bob.GetComponent<Collider>().enabled || bob.ActiveComponents.Any(c => c.enabled));
        // Damage to a dead player leaves health at 0 rather than below it.
        bob.ApplyDamage(10);
        Assert.Equal(0, bob.currentHealth);
        // The kill comes on the tenth LeftClick line; the empty line after it, 148 steps and one
        // more empty line make the 150 steps before the respawn.
        Play("*148");
        Assert.True(bob.IsDead);
        Play("");
        Assert.True(bob.GetComponent<Collider>().enabled && bob.ActiveComponents.All(c => c.enabled));
        Assert.Equal((false, 100f, 1f, 0f), (bob.IsDead, bob.currentHealth, bob.transform.position.y, bob.transform.position.z));

        PlayerState local = Local;
        Play("K");
        Assert.True(local.IsDead);
        Play("*150");
        // Respawn restores hunger as well as health.
        Assert.Equal((false, 100f, 100f), (local.IsDead, local.currentHealth, local.currentHunger));
    }

    [Fact]
    public void HungerFallsTheBarsFollowAndAnEmptyStomachDrainsHealthToDeath()
    {
        PlayerState player = Start();
        UIManager ui = UIManager.Instance;
        float hunger = player.currentHunger;
        Play("*50");
        Assert.Equal(hunger - 0.5f, player.currentHunger, 3);
        // Each bar fill is the value over 100, so 30 damage out of 100 gives 0.7.
        Assert.Equal(player.currentHunger / 100, ui.GetHungerBar().fillAmount);
        player.ApplyDamage(30);
        Assert.Equal(0.7f, ui.GetHealthBar().fillAmount);
        player.currentHunger = 0;
        Play("*50");
        // With hunger at 0, 50 steps drain 0.5 health: 70 becomes 69.5.
        Assert.Equal(69.5f, player.currentHealth, 3);
        Assert.Equal(0, ui.GetHungerBar().fillAmount);
        Assert.Equal(0.695, ui.GetHealthBar().fillAmount, 3);
        // At 0.01 health a step, 0.005 is gone in one step, which kills the player.
        player.currentHealth = 0.005f;
        Play("");
        Assert.True(player.IsDead);
    }

    [Fact]
    public void ReturnFocusesTheEmptyBoxAndSendsTheTypedLine()
    {
        Transform body = Start().transform;
        TMP_InputField box = UIManager.Instance.GetChatBox();
        Play("Return", "");
        Vector3 at = body.position;
        Play("Vertical=1 *10");
        // While the box is focused, ten steps of Vertical=1 leave the body still, and the chat
        // holds only the join line.
        Assert.Equal((true, at, 1), (box.isFocused, body.position, Chat.Length));
        Play("type héllo", "Return");
        // The sent line keeps non-ASCII text, and the box is emptied and unfocused.
        Assert.Equal(("[Alice]: héllo", 2, "", false), (Chat.Last(), Chat.Length, box.text, box.isFocused));
    }

    [Fact]
    public void CancelInventoryAndSettingsButtonsOpenMenusShowTheCursorAndStopMovement()
    {
        Transform body = Start().transform;
        UIManager ui = UIManager.Instance;
        Play("Cancel", "");
        Assert.Equal((true, true, CursorLockMode.None), (ui.GetPauseMenu().activeSelf, Cursor.visible, Cursor.lockState));
        Vector3 at = body.position;
        Play("Vertical=1 *10", "Cancel");
        // Movement is blocked while the pause menu is open, and a second Cancel closes it and
        // locks the cursor again.
        Assert.Equal((at, false, false, CursorLockMode.Locked), (body.position, ui.GetPauseMenu().activeSelf, Cursor.visible, Cursor.lockState));
        Play("Inventory");
        Assert.True(ui.GetInventoryMenu().activeSelf);
        Play("", "Inventory");
        GameObject[] menus = { ui.GetInventoryMenu(), ui.GetAudioSettingsMenu(), ui.GetControlsMenu(), ui.GetVideoSettingsMenu() };
        string open = "";
        foreach (string button in new[] { "Audio", "Controls", "Video" })
        {
            Play("click " + button);
            open += string.Concat(menus.Select(m => m.activeSelf ? 1 : 0)) + " ";
        }
        // Each group gives the state of inventory, audio, controls and video; the buttons open
        // their menus without closing earlier ones.
        Assert.Equal("0100 0110 0111 ", open);
    }

    [Fact]
    public void ConfigSetsFieldOfViewAndFrameRateAndIgnoresUnknownNames()
    {
        PlayerState player = Start();
        Camera camera = player.GetComponent<PlayerMovement>().MainCamera;
        Assert.Equal((75f, 60), (camera.fieldOfView, Application.targetFrameRate));
        // The shipped config is put back in finally, so later tests read the same file.
        string path = Path.Combine(AppContext.BaseDirectory, "config.cfg"), shipped = File.ReadAllText(path);
        File.WriteAllText(path, "Unknown=5\nFieldOfView=90\nLockFrameRate=30");
        try
        {
            player.GetComponent<PlayerConfiguration>().SetConfigProperties();
        }
        finally
        {
            File.WriteAllText(path, shipped);
        }
        Assert.Equal((90f, 30), (camera.fieldOfView, Application.targetFrameRate));
    }

    [Fact]
    public void InventoryHoldsTwentyItemsStoresNoDefaultItemAndRemoves()
    {
        Scene.Load();
        PlayerInventory inventory = PlayerInventory.Instance;
        // Add accepts a default item but does not store it.
        Assert.True(inventory.Add(new Item { IsDefaultItem = true }));
        Assert.Empty(inventory.Items);
        Item first = new Item();
        for (int i = 0; i < 20; i++)
            Assert.True(inventory.Add(i == 0 ? first : new Item()));
        // The 21st item is refused.
        Assert.False(inventory.Add(new Item()));
        inventory.Remove(first);
        Assert.Equal(19, inventory.Items.Count);
        Assert.DoesNotContain(first, inventory.Items);
    }

    [Fact]
    public void RegistryFindsPlayersByIdAnswersNullForUnknownOnesAndUnregistersDisabledOrDestroyedOnes()
    {
        PlayerSetup setup = Start().GetComponent<PlayerSetup>();
        uint id = (uint)PhotonNetwork.player.ID;
        Assert.Equal(id, GameManager.GetPlayer(id).PlayerID);
        TextWriter output = Console.Out, log = new StringWriter();
        Console.SetOut(log);
        // CmdSetUsername is private, so it is called through reflection with an unknown ID while
        // the console is captured to read its message.
        typeof(PlayerSetup).GetMethod("CmdSetUsername", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(setup, new object[] { id + 1, "Nobody" });
        Console.SetOut(output);
        Assert.Null(GameManager.GetPlayer(id + 1));
        Assert.Contains("Player was not found...", log.ToString());

        setup.enabled = false;
        // Disabling PlayerSetup takes the player out of the registry.
        Assert.Null(GameManager.GetPlayer(id));
        setup.enabled = true;
        // Registered again by hand, so the destroy check starts from a registered player.
        GameManager.RegisterPlayer(id, setup.GetComponent<PlayerBase>());
        Object.Destroy(setup.gameObject);
        Assert.Null(GameManager.GetPlayer(id));
    }
}
