/*
 * Asset holding a tutorial's name, enemy count and task list, with the tasks kept as
 * BinaryFormatter bytes in Data. Tasks are rebuilt from Data on first read, and Data changes only
 * when Serialize runs.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
 
[System.Serializable]
public class TutorialContainer : ScriptableObject
{
    [SerializeField]
    public byte[] Data;
	[SerializeField]
	public string TutorialName;
	[SerializeField]
	public int Enemies;
    private List<TutorialTask> _tasks;
 
    public List<TutorialTask> Tasks
    {
        get
        {
            // With empty Data, _tasks stays null, so this returns null and retries on every read.
            if (_tasks == null) Deserialize();
            return _tasks;
        }
		
		set{
			_tasks = value;
		}
    }
 
    public void OnEnable()
    {
        Deserialize();
        if (Tasks == null)
        {
            // Reached only when Data was empty, as with a new asset, which then gets an empty list
            // written back to Data.
            Tasks = new List<TutorialTask>();
            Serialize();
        }
    }
 
    public void Serialize()
    {
        var formatter = new BinaryFormatter();
        using (var ms = new MemoryStream())
        {
            formatter.Serialize(ms, Tasks);
            Data = ms.ToArray();
        }
    }
 
    public void Deserialize()
    {
        if (Data == null) Data = new byte[0];
        if (Data.Length <= 0)
        {
            return;
        }
        var formatter = new BinaryFormatter();
 
        using (var ms = new MemoryStream(Data))
        {
            Tasks = (List<TutorialTask>)formatter.Deserialize(ms);
        }
    }
}
