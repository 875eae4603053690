// Stand-in for MelonLoader, the mod loader that hosts the mod in the game: only what the mod and its host call.
using System;

namespace MelonLoader
{
    /// <summary>The base of a mod: the loader calls OnLateInitializeMelon once, the engine OnGUI on every GUI pass.</summary>
    public abstract class MelonMod
    {
        public virtual void OnLateInitializeMelon() { }

        public virtual void OnGUI() { }
    }

    /// <summary>Writes the mod's log lines to standard output with their level.</summary>
    public static class MelonLogger
    {
        public static void Error(string message) => Console.WriteLine("[Error] " + message);

        public static void Warning(string message) => Console.WriteLine("[Warning] " + message);
    }

    /// <summary>Names the class of the mod that the assembly holds, which the loader creates.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class MelonInfoAttribute : Attribute
    {
        public MelonInfoAttribute(Type type, string name, string version, string author)
        {
            Type = type;
            Name = name;
            Version = version;
            Author = author;
        }

        public Type Type { get; }
        public string Name { get; }
        public string Version { get; }
        public string Author { get; }
    }
}
