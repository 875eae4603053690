// Plays the host's part: the loader creates the mod that MelonInfo names and starts it, then the engine
// runs one GUI pass, and one more for each line read: "click N", "type N TEXT", or any other line to draw again.
using System;
using System.Reflection;
using MelonLoader;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- FOLDER [SCENE]");
            return;
        }
        MelonMod mod = Start(args[0], args.Length > 1 ? args[1] : "Main Menu");
        string line = "";
        do
        {
            string[] words = line.Split(new[] { ' ' }, 3);
            int.TryParse(words.Length > 1 ? words[1] : "", out int control);
            if (words[0] == "click")
            {
                GUILayout.BeginPass(control);
            }
            else if (words[0] == "type")
            {
                GUILayout.BeginPass(control, words.Length > 2 ? words[2] : "");
            }
            else
            {
                GUILayout.BeginPass();
            }
            mod.OnGUI();
        }
        while ((line = Console.ReadLine()) != null);
    }

    /// <summary>Sets the save folder and the scene, then creates and starts the mod as the loader does.</summary>
    public static MelonMod Start(string folder, string scene)
    {
        Application.persistentDataPath = folder;
        Application.loadedLevelName = scene;
        MelonInfoAttribute info = Assembly.Load("SMS_SaveQoL").GetCustomAttribute<MelonInfoAttribute>();
        MelonMod mod = (MelonMod)Activator.CreateInstance(info.Type);
        mod.OnLateInitializeMelon();
        return mod;
    }
}
