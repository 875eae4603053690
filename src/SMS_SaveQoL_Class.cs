using MelonLoader;
using UnityEngine;
using System.IO;
using System;
using MyBox;
using System.Collections.Generic;
using System.Linq;
[assembly: MelonInfo(typeof(SMS_SaveQoL.SMS_SaveQoL_Class), "SMS_SaveQoL", "1.0.0", "IxriLio")]

namespace SMS_SaveQoL
{
    public class SMS_SaveQoL_Class : MelonMod
    {
        public override void OnLateInitializeMelon()
        {
            // Get the paths of all files starting with "SaveFile.es3."
            string[] saveFiles = Directory.GetFiles(Application.persistentDataPath, "SaveFile.es3.*");

            // Iterate through the saveFiles array and do something with each file path
            foreach (string saveFile in saveFiles)
            {
                // One bad file name is logged and skipped, so the other slots still load.
                try
                {
                    // Find the index of "SaveFile.es3." within the file name
                    int startIndex = Path.GetFileName(saveFile).IndexOf("SaveFile.es3.", StringComparison.OrdinalIgnoreCase);

                    // Add the substring after "SaveFile.es3." to the itemList
                    AddItem(Path.GetFileName(saveFile).Substring(startIndex + 13), false); // 13 = "SaveFile.es3." length
                }
                catch (Exception e)
                {
                    MelonLogger.Error("An error occurred: " + e.Message);
                }
            }
            string lastfilePath = Path.Combine(Application.persistentDataPath, "last.txt");
            // Check if the file exists
            if (File.Exists(lastfilePath))
            {
                // The stored name is matched against the slots read from disk just above, so this
                // must run after the directory scan. A name whose file has since vanished, or an
                // empty file, leaves the index at -1.
                if (FindIndexByName(ReadFromFile(lastfilePath)) != -1)
                {
                    selectedItemIndex = FindIndexByName(ReadFromFile(lastfilePath));
                }
                else
                {
                    MelonLogger.Warning("lastfilePath index not found");
                }
            }
            else
            {
                // If the file doesn't exist, create it
                WriteToFile(lastfilePath, "");
            }


            string previousfilePath = Path.Combine(Application.persistentDataPath, "previous.txt");
            // Check if the file exists
            if (File.Exists(previousfilePath))
            {
                if (FindIndexByName(ReadFromFile(previousfilePath)) != -1)
                {
                    previousselectedItemIndex = FindIndexByName(ReadFromFile(previousfilePath));
                }
                else
                {
                    MelonLogger.Warning("lastfilePath index not found");
                }
            }
            else
            {
                // If the file doesn't exist, create it
                WriteToFile(previousfilePath, "");
            }
        }

        public override void OnGUI()
        {
            if (Application.loadedLevelName == "Main Menu")
            {
                DrawMenu();
            }
        }

        private Vector2 scrollPosition;

        private void DrawMenu()
        {
            GUI.backgroundColor = new Color(0.8f, 0.8f, 0.8f);
            GUI.Box(new Rect(10, 10, 390, 500), GUIContent.none);

            GUILayout.BeginArea(new Rect(10, 10, 390, 500));
            GUILayout.BeginVertical();

            //Title
            GUIStyle boxStyle = GUI.skin.box;
            // GUI.skin.box is a shared style object, so this also re-centres every other box drawn
            // with the skin.
            boxStyle.alignment = TextAnchor.MiddleCenter;
            GUILayout.Label("SMS Save QoL By IxriLio", boxStyle);

            // The slot list scrolls inside the fixed 390x500 area, so the add row below stays in
            // view however many slots exist.
            scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(390));


            // Existing items
            for (int i = 0; i < itemList.Length; i++)
            {
                GUILayout.BeginHorizontal();
                // Check if this item is the currently selected one
                if (selectedItemIndex == i)
                {
                    // Apply highlighting
                    GUILayout.Label($"<color=green>>></color> {itemList[i]} <color=green><<</color>", GUILayout.Width(220));
                }
                else
                {
                    // Apply default label
                    GUILayout.Label(itemList[i], GUILayout.Width(220));
                }
                if (GUILayout.Button("Rename", GUILayout.Width(60)))
                {
                    showRenamePopup = true;
                    renameItemIndex = i;
                }
                if (GUILayout.Button("Load", GUILayout.Width(40)))
                {
                    load = true;
                    // The old selection is kept so that Load can back the live save up into that
                    // slot. Pressing Load twice before Load runs makes the previous index equal to
                    // the new one.
                    previousselectedItemIndex = selectedItemIndex;
                    selectedItemIndex = i;
                }

                if (GUILayout.Button("X", GUILayout.Width(20)))
                {
                    // Show confirmation dialog
                    showDeleteConfirmation = true;
                    itemToDeleteIndex = i;
                }
                GUILayout.EndHorizontal();
            }

            GUILayout.EndScrollView();

            GUILayout.EndVertical();


            // New item input
            GUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            // newItemName is shared with the rename window, so text typed here also shows up
            // there. Both clear it after use.
            newItemName = GUILayout.TextField(newItemName, GUILayout.Width(290));
            if (GUILayout.Button("Add Save", GUILayout.Width(100)))
            {
                AddItem(newItemName,true);
                newItemName = "";
            }

            GUILayout.EndHorizontal();

            GUILayout.EndArea();
            // Load runs after EndArea, outside the layout, so the file copying happens after this
            // frame's panel has been laid out.
            if (load)
            {
                Load();
            }

            // Show confirmation dialog
            if (showDeleteConfirmation)
            {
                DrawDeleteConfirmation();
            }
            // Show rename pop-up
            if (showRenamePopup)
            {
                DrawRenamePopup();
            }
        }

        /// <summary>
        /// Runs on the OnGUI pass that sets load, and does nothing unless selectedItemIndex points
        /// inside itemList. The live save is backed up only when previousselectedItemIndex points at
        /// a slot; after a fresh start, or once that slot is deleted, it is -1 and the chosen slot is
        /// loaded with no backup.
        /// </summary>
        private void Load()
        {
            //Set Previous to Current
            //Set Current to Selected
            if (selectedItemIndex >= 0 && selectedItemIndex < itemList.Length)
            {
                // Define the file path
                string previousfilePath = Path.Combine(Application.persistentDataPath, "previous.txt");

                // Ensure that the selected item exists in the list before writing to the file
                if (previousselectedItemIndex >= 0 && previousselectedItemIndex < itemList.Length)
                {
                    // Write the previous selected item to the file
                    WriteToFile(previousfilePath, itemList[previousselectedItemIndex]);
                }
                // Define the file path
                string lastfilePath = Path.Combine(Application.persistentDataPath, "last.txt");

                // Ensure that the selected item exists in the list before writing to the file
                if (selectedItemIndex >= 0 && selectedItemIndex < itemList.Length)
                {
                    // Write the selected item to the file
                    WriteToFile(lastfilePath, itemList[selectedItemIndex]);
                }







                ///Backup

                if (previousselectedItemIndex >= 0 && previousselectedItemIndex < itemList.Length)
                {
                    // Get the file path for the source file
                    string currentsaveFile = Path.Combine(Application.persistentDataPath, "SaveFile.es3");

                    // Get the file path for the destination file
                    string previousDestination = Path.Combine(Application.persistentDataPath, "SaveFile.es3." + itemList[previousselectedItemIndex]);

                    // Backup step: the live save is copied over the previous slot's file before
                    // the chosen slot is copied in, so the progress being replaced is kept under
                    // the slot the player last loaded. Swapping the two steps would write the
                    // chosen slot over the live save first, and the backup would then hold the
                    // chosen slot instead.
                    WriteToFile(previousDestination, File.ReadAllText(currentsaveFile));
                }






                ///Load

                // Get the file path for the selected save file
                string selectedsaveFile = Path.Combine(Application.persistentDataPath, "SaveFile.es3." + itemList[selectedItemIndex]);

                // Get the file path for the destination file
                string destination = Path.Combine(Application.persistentDataPath, "SaveFile.es3");

                // The chosen slot's file is copied over the live save file, and only then does
                // the game reload from disk, so SaveManager.Load reads the slot that was
                // picked.
                WriteToFile(destination, File.ReadAllText(selectedsaveFile));


                Singleton<SaveManager>.Instance.Load();
                // Cleared only after a load that went through, so a load that is skipped
                // because the selected index is out of range stays pending.
                load = false;
            }
        }

        /// <summary>
        /// Names are compared case-insensitively and duplicates are ignored. When New is true the
        /// live save is copied into a new slot file and that slot becomes selected. Startup passes
        /// false because the file is already on disk.
        /// </summary>
        private void AddItem(string newItem,bool New)
        {
            // Check if the new item is not null or empty
            if (!string.IsNullOrEmpty(newItem))
            {
                // Check if an item with the same name already exists
                bool nameExists = itemList.Any(item => item.ToLower() == newItem.ToLower());


                if (!nameExists)
                {
                    if (New)
                    {
                        // Get the file path for the source file
                        string currentsaveFile = Path.Combine(Application.persistentDataPath, "SaveFile.es3");

                        // Get the file path for the destination file
                        string destination = Path.Combine(Application.persistentDataPath, "SaveFile.es3." + newItem);

                        // File.Copy throws if the destination already exists. The case-insensitive
                        // name check above normally stops that.
                        File.Copy(currentsaveFile, destination);
                    }

                    // Create a new list from the existing items list
                    List<string> _itemList = new List<string>(itemList);

                    // Add the new item to the list
                    _itemList.Add(newItem);

                    // Assign the new list back to the itemList array
                    itemList = _itemList.ToArray();
                    if (New)
                    {
                        // The slot becomes the current selection but is not written to last.txt;
                        // only Load does that.
                        selectedItemIndex = FindIndexByName(newItem);
                    }
                }
            }
        }

        private void DrawDeleteConfirmation()
        {
            // Create a modal window
            GUI.ModalWindow(0, new Rect(Screen.width / 2 - 150, Screen.height / 10 - 75, 300, 150), DoDeleteConfirmation, "Delete Confirmation");
        }

        private void DoDeleteConfirmation(int windowID)
        {
            // itemToDeleteIndex is set by the X button in the same frame that turns this window
            // on, so it is valid here.
            GUILayout.Label("Are you sure you want to delete this Save(" + itemList[itemToDeleteIndex] + ")?");

            GUILayout.BeginHorizontal();

            if (GUILayout.Button("Yes"))
            {
                DeleteItem(itemToDeleteIndex);
                showDeleteConfirmation = false;
            }

            if (GUILayout.Button("No"))
            {
                showDeleteConfirmation = false;
            }

            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Removes the slot's file and its list entry. selectedItemIndex and
        /// previousselectedItemIndex are shifted so that they keep pointing at the same slots; one that
        /// pointed at the removed slot becomes -1, no slot loaded, as on a fresh start.
        /// </summary>
        private void DeleteItem(int index)
        {
            if (index >= 0 && index < itemList.Length)
            {
                // Get the file path for the item to be deleted
                string fileToDelete = Path.Combine(Application.persistentDataPath, "SaveFile.es3." + itemList[index]);

                // Delete the file
                File.Delete(fileToDelete);

                // Create a new list from the existing items list
                List<string> _itemList = new List<string>(itemList);

                // Remove the item
                _itemList.RemoveAt(index);

                // Assign the new list back to the itemList array
                itemList = _itemList.ToArray();

                // An index past the removed entry moves up by one; one on it becomes -1
                selectedItemIndex = selectedItemIndex == index ? -1 : selectedItemIndex > index ? selectedItemIndex - 1 : selectedItemIndex;
                previousselectedItemIndex = previousselectedItemIndex == index ? -1 : previousselectedItemIndex > index ? previousselectedItemIndex - 1 : previousselectedItemIndex;
            }
        }

        private void DrawRenamePopup()
        {
            Rect windowRect = new Rect(Screen.width / 2 - 150, Screen.height / 10 - 75, 300, 150);
            // Rename uses a plain window while delete uses a modal one, so the slot list stays
            // clickable while rename is open.
            GUILayout.Window(1, windowRect, DoRenamePopup, "Rename Save");
        }

        private void DoRenamePopup(int windowID)
        {
            GUILayout.Label("Enter new name:");
            newItemName = GUILayout.TextField(newItemName);

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Rename", GUILayout.Width(100)))
            {
                RenameItem(renameItemIndex);
                showRenamePopup = false;
                newItemName = "";
            }
            if (GUILayout.Button("Cancel", GUILayout.Width(100)))
            {
                showRenamePopup = false;
                newItemName = "";
            }
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Renaming copies the file under the new name and then deletes the old one. The list entry
        /// changes only after both steps succeed. The name check is case-insensitive, so changing
        /// only the letter case of a slot is refused. last.txt and previous.txt still hold the old
        /// name, so a renamed selection is not restored on the next start.
        /// </summary>
        private void RenameItem(int index)
        {
            if (index >= 0 && index < itemList.Length)
            {
                string oldName = itemList[index];
                string newName = newItemName;

                // Check if an item with the same name already exists
                bool nameExists = itemList.Any(item => item.ToLower() == newName.ToLower());

                if (!nameExists && !string.IsNullOrEmpty(newName))
                {
                    // Get the file path for the item under its old name
                    string oldNamePath = Path.Combine(Application.persistentDataPath, "SaveFile.es3." + oldName);
                    // Get the file path for the item under its new name
                    string newNamePath = Path.Combine(Application.persistentDataPath, "SaveFile.es3." + newName);

                    File.Copy(oldNamePath, newNamePath);

                    // Delete the file
                    File.Delete(oldNamePath);

                    // Rename the item
                    itemList[index] = newName;
                }
            }
        }

        private string ReadFromFile(string filePath)
        {
            using (StreamReader reader = new StreamReader(filePath))
            {
                return reader.ReadToEnd();
            }
        }

        private void WriteToFile(string filePath, string content)
        {
            // Passing false truncates the file, so the new content fully replaces what was there
            // before.
            using (StreamWriter writer = new StreamWriter(filePath, false))
            {
                writer.Write(content);
            }
        }

        private string[] itemList = new string[0]; // List of items
        private bool load = false;
        private int previousselectedItemIndex = -1; // Index of the previously selected item
        private int selectedItemIndex = -1; // Index of the selected item
        private string newItemName = ""; // New item input

        private bool showDeleteConfirmation = false;
        private int itemToDeleteIndex = -1;

        private bool showRenamePopup = false;
        private int renameItemIndex = -1;
        /// <summary>
        /// Matching ignores letter case, the same as the duplicate checks in AddItem and
        /// RenameItem. It returns -1 when there is no match, and callers check for that.
        /// </summary>
        private int FindIndexByName(string name)
        {
            // Convert the name to lowercase to ensure case-insensitive comparison
            string lowerCaseName = name.ToLower();

            // Loop through the itemList to find the index of the item with the specified name
            for (int i = 0; i < itemList.Length; i++)
            {
                // Convert the item name to lowercase for case-insensitive comparison
                string lowerCaseItem = itemList[i].ToLower();

                // Compare the lowercase item name with the lowercase search name
                if (lowerCaseItem == lowerCaseName)
                {
                    // Return the index if a match is found
                    return i;
                }
            }

            // Return -1 if no item with the specified name is found
            return -1;
        }
    }
}
