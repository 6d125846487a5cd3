/*
 * Holds named boolean flags behind a single shared instance. Awake reads the list of keys from a
 * JSON file in StreamingAssets and sets each one to false. After that only those keys exist; the
 * methods below set, clear or read them, and unknown keys are reported rather than added.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class FlagManager : MonoBehaviour
{
    [SerializeField]
    private string fileName = "flags.json";

    [System.Serializable]
    public class FlagsData
    {
        public FlagDataItem[] flags;
    }

    [System.Serializable]
    public class FlagDataItem
    {
        public string key;
    }

    /// <summary>
    /// The key set is fixed after Awake, since no method adds keys.
    /// </summary>
    private Dictionary<string, bool> flagsDictionnary;

    public static FlagManager Instance { get; private set; }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debug.Log("PAS NOOORMAAAALEUH");
            DestroyImmediate(this);
        }

        var path = Path.Combine(Application.streamingAssetsPath, fileName);
        flagsDictionnary = new Dictionary<string, bool>();
        // Without the file the dictionary stays empty, so every check returns false and logs an
        // error.
        if (File.Exists(path))
        {
            byte[] data = File.ReadAllBytes(path);
            string dataSTR = Encoding.UTF8.GetString(data);
            FlagsData flagsdata = JsonUtility.FromJson<FlagsData>(dataSTR);
            for (int i = 0; i < flagsdata.flags.Length; i++)
            {
                // Dictionary.Add throws if the file lists the same key twice.
                flagsDictionnary.Add(flagsdata.flags[i].key, false);
            }
        }
        foreach (var key in flagsDictionnary.Keys)
        {
            Debug.Log("/" + key + "/");
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ValidateFlag(string key)
    {
        if (flagsDictionnary.ContainsKey(key))
        {
            flagsDictionnary[key] = true;
            return;
        }
        Debug.LogError("key validation failed, key not present : " + key);
    }

    public void UnValidateFlag(string key)
    {
        if (flagsDictionnary.ContainsKey(key))
        {
            flagsDictionnary[key] = false;
            return;
        }
        Debug.LogError("key Unvalidation failed, key not present : " + key);
    }

    /// <summary>
    /// Unlike the two methods above, this reports through its return value rather than a log: true
    /// only if the key exists, whatever value was written.
    /// </summary>
    public bool SetFlag(string key, bool b)
    {
        if (flagsDictionnary.ContainsKey(key))
        {
            flagsDictionnary[key] = b;
        }
        return flagsDictionnary.ContainsKey(key);
    }

    /// <summary>
    /// An unknown key reads as false, the same as an unset flag. The two cases differ only in the
    /// error log.
    /// </summary>
    public bool CheckFlag(string key)
    {
        Debug.Log("try: " + key + " result: " + flagsDictionnary.ContainsKey(key));
        if (flagsDictionnary.ContainsKey(key)) { return flagsDictionnary[key]; }

        Debug.LogError("key check failed, key not present : " + key);
        return false;
    }
}
