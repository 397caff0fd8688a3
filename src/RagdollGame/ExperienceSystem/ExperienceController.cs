/*
 * Keeps two integers from SettingsController, PlayerExperience and PlayerExperienceLastRecord, in
 * text files under Application.persistentDataPath. Start reads each file into its settings field
 * by reference, or creates the file holding the field's current value, then sets _isInited;
 * quitting or pausing the app writes both values back. Paths are plain concatenation of directory
 * and file name, so any separator has to come from the file names set in settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using RagdollGame.SettingsSystem;

namespace RagdollGame.ExperienceSystem
{
    public class ExperienceController : MonoBehaviour
{
	private SettingsController _settingsControllerComponent = null;
	private string _experienceFileName;
	private string _experienceFileDirectory;
	private string _experienceLastRecordFileName;
	private string _experienceLastRecordFileDirectory;
	/// <summary>
	/// Stays false until both files are handled in Start, so a quit or pause before that writes
	/// nothing over stored values.
	/// </summary>
	private bool _isInited;

    private void Start()
    {
        Debug.Log("Experience controller started.");
        _settingsControllerComponent = GameObject.Find("SettingsController").GetComponent<SettingsController>();

        _experienceFileName = _settingsControllerComponent.ExperienceFileName;
        _experienceFileDirectory = Application.persistentDataPath;
        _experienceLastRecordFileName = _settingsControllerComponent.ExperienceLastRecordFileName;
        _experienceLastRecordFileDirectory = Application.persistentDataPath;

        Debug.Log("INFO: Application.persistentDataPath = " + _experienceFileDirectory);

        InitExperienceIOFile(ref _settingsControllerComponent.PlayerExperience, _experienceFileDirectory, _experienceFileName);
        InitExperienceIOFile(ref _settingsControllerComponent.PlayerExperienceLastRecord, _experienceLastRecordFileDirectory, _experienceLastRecordFileName);

        _isInited = true;
    }

    private IEnumerator OnApplicationQuit()
    {
        yield return StartCoroutine(SaveData());
    }

    private IEnumerator OnApplicationPause()
    {
        yield return StartCoroutine(SaveData());
    }

    /// <summary>
    /// ref lets the number read from the file land straight in the settings field. A missing file
    /// is created with the field's current value, which then serves as the starting value.
    /// </summary>
    private void InitExperienceIOFile(ref int value, string directory, string fileName)
    {
        Debug.Log("Init experience io file.");
        if (!File.Exists(directory + fileName))
        {
            Debug.Log("Create file.");
            Directory.CreateDirectory(directory);
            StreamWriter streamWriter = new StreamWriter(File.Create(directory + fileName));
            streamWriter.WriteLine(value.ToString());
            streamWriter.Flush();
            streamWriter.Close();
        }
        else
        {
            Debug.Log("Read file.");
            StreamReader streamReader = new StreamReader(directory + fileName);
            // A file that is empty or not an integer reads as 0, so the reader is closed and Start
            // goes on to set _isInited.
            Int32.TryParse(streamReader.ReadLine(), out value);
            streamReader.Close();
        }
    }

    private IEnumerator SaveExperience(int value, string directory, string fileName)
    {
        // File.Create overwrites any existing file, so it ends up holding only the new number.
        StreamWriter streamWriter = new StreamWriter(File.Create(directory + fileName));
        streamWriter.WriteLine(value.ToString());
        streamWriter.Flush();
        streamWriter.Close();
        Debug.Log("Save file.");

        yield return null;
    }

    private IEnumerator SaveData()
    {
        if (_isInited)
        {
            // A coroutine runs up to its first yield inside StartCoroutine, so each file is fully
            // written at its call; waiting only on the second leaves nothing of the first pending.
            StartCoroutine(SaveExperience(_settingsControllerComponent.PlayerExperience, _experienceFileDirectory, _experienceFileName));
            yield return StartCoroutine(SaveExperience(_settingsControllerComponent.PlayerExperienceLastRecord, _experienceLastRecordFileDirectory, _experienceLastRecordFileName));
        }
    }
}
}
