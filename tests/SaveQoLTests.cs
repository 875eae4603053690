using System;
using System.IO;
using System.Text.RegularExpressions;
using MelonLoader;
using UnityEngine;
using Xunit;

// Runs the mod as the example host does, on a save folder of its own holding the live save and slots a and b.
// With two slots the panel numbers its controls 1 to 6 for the rows, 7 for the name field and 8 for Add Save;
// a window's controls follow from 9.
public class SaveQoLTests : IDisposable
{
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;
    private readonly StringWriter output = new StringWriter(); // all that was written, logs too
    private MelonMod mod;
    private string screen; // what the last pass drew

    public SaveQoLTests()
    {
        Console.SetOut(output);
        File.WriteAllText(SavePath("SaveFile.es3"), "live");
        File.WriteAllText(SavePath("SaveFile.es3.a"), "game a");
        File.WriteAllText(SavePath("SaveFile.es3.b"), "game b");
    }

    public void Dispose() => Directory.Delete(folder, true);

    private string SavePath(string name) => Path.Combine(folder, name);

    private void Start(string scene = "Main Menu")
    {
        mod = Program.Start(folder, scene);
        Pass();
    }

    private void Pass(int control = 0, string typed = null)
    {
        int from = output.GetStringBuilder().Length;
        GUILayout.BeginPass(control, typed);
        mod.OnGUI();
        screen = output.ToString().Substring(from);
    }

    // The number of a button in the slot's row, as the last pass drew it: the rows come in the folder's order.
    private int Button(string slot, string button) =>
        int.Parse(Regex.Match(screen, $@"(^|> ){slot} .*?\[(\d+) {button}\]", RegexOptions.Multiline).Groups[2].Value);

    [Fact]
    public void StartupListsTheSlotsAndMarksTheLastLoaded()
    {
        File.WriteAllText(SavePath("last.txt"), "B");
        Start();
        Assert.Matches(@"(?m)^a \[", screen);
        Assert.Contains("<color=green>>></color> b <color=green><<</color> [", screen);
        Assert.Equal("", File.ReadAllText(SavePath("previous.txt")));

        // A stored name whose slot is gone is logged and marks nothing.
        File.WriteAllText(SavePath("last.txt"), "gone");
        File.WriteAllText(SavePath("previous.txt"), "a");
        Start();
        Assert.Contains("[Warning] lastfilePath index not found", output.ToString());
        Assert.DoesNotContain(">>", screen);
    }

    [Fact]
    public void PanelIsDrawnOnlyInTheMainMenu()
    {
        Start("Level");
        Assert.Equal("", screen);
        Start();
        Assert.StartsWith("SMS Save QoL By IxriLio", screen);
        Assert.Matches(@"(?m)^a \[\d+ Rename\] \[\d+ Load\] \[\d+ X\]$", screen);
        Assert.Contains("[7 _] [8 Add Save]", screen);
    }

    [Fact]
    public void AddSaveCopiesTheLiveSaveIntoANewLoadedSlot()
    {
        Start();
        Pass(7, "c");
        Pass(8);
        Pass();
        Assert.Equal("live", File.ReadAllText(SavePath("SaveFile.es3.c")));
        Assert.Contains("> c <", screen);

        // An empty name, and one already listed in another letter case, add nothing.
        Pass(11);
        Pass(10, "A");
        Pass(11);
        Pass();
        Assert.Equal(3, Regex.Matches(screen, "Rename").Count);
        Assert.False(File.Exists(SavePath("SaveFile.es3.A")));
    }

    [Fact]
    public void LoadBacksUpTheLiveSaveAndCopiesTheChosenSlotOverIt()
    {
        // With no slot loaded before, the chosen slot is loaded and no slot is written.
        Start();
        Pass(Button("b", "Load"));
        Assert.Equal("game b", File.ReadAllText(SavePath("SaveFile.es3")));
        Assert.Equal("game a", File.ReadAllText(SavePath("SaveFile.es3.a")));
        Assert.Equal("game b", File.ReadAllText(SavePath("SaveFile.es3.b")));

        File.WriteAllText(SavePath("SaveFile.es3"), "live");

        File.WriteAllText(SavePath("last.txt"), "a");
        Start();
        Pass(Button("b", "Load"));
        Assert.Equal("live", File.ReadAllText(SavePath("SaveFile.es3.a")));
        Assert.Equal("game b", File.ReadAllText(SavePath("SaveFile.es3")));
        Assert.Equal("b", File.ReadAllText(SavePath("last.txt")));
        Assert.Equal("a", File.ReadAllText(SavePath("previous.txt")));
        Assert.Contains("SaveManager loaded SaveFile.es3: game b", screen);
    }

    [Fact]
    public void RenameMovesTheSlotsFile()
    {
        Start();
        Pass(Button("a", "Rename"));
        Pass(9, "c");
        Pass(10);
        Pass();
        Assert.Equal("game a", File.ReadAllText(SavePath("SaveFile.es3.c")));
        Assert.False(File.Exists(SavePath("SaveFile.es3.a")));
        Assert.Matches(@"(?m)^c \[", screen);

        // A name already listed changes nothing, and Cancel closes the window.
        Pass(Button("c", "Rename"));
        Pass(9, "B");
        Pass(10);
        Pass(Button("c", "Rename"));
        Pass(11);
        Pass();
        Assert.True(File.Exists(SavePath("SaveFile.es3.c")));
        Assert.False(File.Exists(SavePath("SaveFile.es3.B")));
        Assert.DoesNotContain("Rename Save", screen);
    }

    [Fact]
    public void DeleteAsksAndRemovesTheSlotKeepingTheLoadedMark()
    {
        // c is added after a and is loaded; with three slots the window's Yes is 12 and No 13.
        Start();
        Pass(7, "c");
        Pass(8);
        Pass(Button("a", "X"));
        Pass(13);
        Pass();
        Assert.True(File.Exists(SavePath("SaveFile.es3.a")));
        Assert.Matches(@"(?m)^a \[", screen);

        Pass(Button("a", "X"));
        Pass(12);
        Pass();
        Assert.False(File.Exists(SavePath("SaveFile.es3.a")));
        Assert.DoesNotMatch(@"(?m)^a \[", screen);
        Assert.Contains("> c <", screen);
    }
}
