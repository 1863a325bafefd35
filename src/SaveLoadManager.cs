using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System; //Exception
using System.IO; // FileSteam

/// <summary>
/// File layout: an int count, then count pairs of string key and int value; a count of -1 stands
/// for a null dictionary.
/// </summary>
public static class SaveLoadManager
{
    // Save Score 
    public static void SaveScore(IDictionary<string, int> playerScore)
    {
        //Application.persistentDataPath is a string, so if you wanted you can put that into debug.log if you want to know where save games are located
        FileStream saveFile = new FileStream(Application.persistentDataPath + "/score.save", FileMode.Create); //you can call it anything you want
        BinaryWriter writer = new BinaryWriter(saveFile);
        if (playerScore == null)
        {
            writer.Write(-1);
        }
        else
        {
            writer.Write(playerScore.Count);
            foreach (KeyValuePair<string, int> entry in playerScore)
            {
                writer.Write(entry.Key);
                writer.Write(entry.Value);
            }
        }
        writer.Flush();
        saveFile.Close();
    }

    // Load Score
    public static IDictionary<string, int> LoadScore()
    {
        IDictionary<string, int> playerScore = null;
        if (File.Exists(Application.persistentDataPath + "/score.save"))
        {
            FileStream saveFile = new FileStream(Application.persistentDataPath + "/score.save", FileMode.Open);
            try
            {
                BinaryReader reader = new BinaryReader(saveFile);
                int count = reader.ReadInt32();
                // A negative count, as written for null, loads as null rather than an empty
                // dictionary.
                if (count >= 0)
                {
                    playerScore = new Dictionary<string, int>();
                    for (int i = 0; i < count; i++)
                    {
                        string key = reader.ReadString();
                        // A duplicate key keeps the later value instead of throwing.
                        playerScore[key] = reader.ReadInt32();
                    }
                }
            }
            catch (Exception)
            {
                // An unreadable save file is treated as having no scores
                playerScore = null;
            }
            finally
            {
                saveFile.Close();
            }
        }
        else
        {
            // Without a save file the result holds key "1" with score 0, so callers get a
            // dictionary rather than null.
            playerScore = new Dictionary<string, int>();
            // A initializer is required in Dictionary because this will be called even not having save file 
            playerScore.Add("1", 0);
        }
        return playerScore;
    }
}
