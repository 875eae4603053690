// Stand-in for the game's SaveManager: Load reads the live save again, as the game reloads it.
using System;
using System.IO;
using MyBox;
using UnityEngine;

public class SaveManager : Singleton<SaveManager>
{
    public void Load()
    {
        using (StreamReader reader = new StreamReader(Path.Combine(Application.persistentDataPath, "SaveFile.es3")))
        {
            Console.WriteLine("SaveManager loaded SaveFile.es3: " + reader.ReadLine());
        }
    }
}
