/*
 * Keeps the player's coin count in a one-line text file under the app's persistent data folder.
 * Start fetches the shared SettingsController and loads the count straight into its PlayerCoins
 * field, creating the file with the starting coins if it is absent. When the app quits or pauses,
 * the current PlayerCoins is written back, but only after Start has finished loading.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using RagdollGame.SettingsSystem;

namespace RagdollGame.CurrencySystem
{
    public class CurrencyController : MonoBehaviour
    {
		private SettingsController _settingsControllerComponent;
		private string _fileName;
		private string _fileDirectory;
		private bool _isInited;

        // Use this for initialization
        void Start()
        {
            Debug.Log("Currency controller started.");

			_settingsControllerComponent = GameObject.Find("SettingsController").GetComponent<SettingsController>();

            // The path is built by plain concatenation of the directory and the file name, so any
            // separator must be part of CurrencyFileName.
            _fileName = _settingsControllerComponent.CurrencyFileName;
			_fileDirectory = Application.persistentDataPath;

            Debug.Log("INFO: Application.persistentDataPath = " + _fileDirectory);

            // Passed by ref so that the loaded or starting value lands directly in the settings
            // object the rest of the game reads.
            InitCurrency(ref _settingsControllerComponent.PlayerCoins, _fileDirectory, _fileName);
			_isInited = true;
        }

        IEnumerator OnApplicationQuit()
        {
            yield return StartCoroutine(SaveData());
        }

        IEnumerator OnApplicationPause()
        {
            yield return StartCoroutine(SaveData());
        }

        private void InitCurrency(ref int value, string directory, string fileName)
        {
            Debug.Log("Init currency started.");
            //check if the file exists and if so, load it
            if (!File.Exists(directory + fileName))
            {
                Debug.Log("Create file.");
                // CreateDirectory does nothing if the folder already exists; the new file then
                // gets StartCoinsValue both in memory and on disk.
                Directory.CreateDirectory(directory);

                StreamWriter streamWriter = new StreamWriter(File.Create(directory + fileName));
  
				//Player base coins

				value = _settingsControllerComponent.StartCoinsValue;
				streamWriter.WriteLine(value.ToString());

				streamWriter.Flush();
				streamWriter.Close();
            }
            else
            {
                Debug.Log("Read file.");
                //in other case load it
                StreamReader streamReader = new StreamReader(directory + fileName);

                // An empty or non-numeric first line reads as 0 coins, so the reader is closed and
                // Start goes on.
                int.TryParse(streamReader.ReadLine(), out value);

                streamReader.Close();
            }
        }

		/// <summary>
		/// File.Create empties any existing file, so each save replaces the whole file with one
		/// line. The write happens before the first yield, as soon as the coroutine starts.
		/// </summary>
		private IEnumerator SaveCurrency(int value, string directory, string fileName)
		{
			//create file
			StreamWriter streamWriter = new StreamWriter(File.Create(directory + fileName));

			//Save player coins
			streamWriter.WriteLine(value.ToString());

			streamWriter.Flush();
			streamWriter.Close();
			Debug.Log("Save file.");

			yield return null;
		}

        private IEnumerator SaveData()
        {
			// Saving is skipped until Start has loaded the coins, so an early quit or pause does
			// not overwrite the file with a value that was never loaded.
			if(_isInited)
			{
				yield return StartCoroutine(SaveCurrency(_settingsControllerComponent.PlayerCoins, _fileDirectory, _fileName));
			}
        }
    }

}
