/*
 * Sends captured data and images to remote storage under keys stamped with the current time. It
 * also reads model text bundled in streaming assets and builds data file paths under persistent
 * data. Awake sets both path fields, though LoadDataFileFromServer rebuilds its own.
 */
using System;
using System.IO;
using UnityEngine;
using LibUnitySVM.Extensions;

namespace SVMCapture
{
    public class SVMServerController : MonoBehaviour
    {
        public int numItems;

        const string DATAFILEPATH = @"/SVM/DataSets/Data.txt";
        const string MODELFILEPATH = @"/SVM/Models/capture_model.txt";

        SVMBucket txtBucket;

        string _dataPath;
        string _modelPath;

        // Use this for initialization
        private void Awake()
        {
            this._dataPath = Application.persistentDataPath + DATAFILEPATH;
            this._modelPath = Application.persistentDataPath + MODELFILEPATH;
        }

        // Save Data
        public void SaveDataFileToServer(string data)
        {
            // The timestamp has one-second resolution, so two saves in the same second produce the
            // same key.
            string timeString = DateTime.Now.ToString("yyyyMMddHHmmss");

            SVMBucketItem newBucketItem = new SVMBucketItem("Data/" + timeString + ".txt", data);
            newBucketItem.ReplaceOnS3();
        }

        // Save Image
        public void SaveImageFileToServer(Texture2D image)
        {
            string timeString = DateTime.Now.ToString("yyyyMMddHHmmss");

            SVMPNGBucketItem newBucketItem = new SVMPNGBucketItem("Images/" + timeString + ".png", image);
            newBucketItem.ReplaceOnS3();
        }

        public FileInfo LoadDataFileFromServer()
        {
            this._dataPath = Application.persistentDataPath + DATAFILEPATH;
            // This creates the folders and an empty file when missing, so the error below only
            // logs if creation did not produce the file.
            SVMFileUtilities.CreateDirectoriesIfMissing(this._dataPath);
            if (!File.Exists(this._dataPath))
            {
                Debug.LogError("Cannot find data file at " + this._dataPath);
            }

            return new FileInfo(this._dataPath);
        }

        public string LoadModelFile()
        {
            string modelText = String.Empty;
            string modelPath = Application.streamingAssetsPath + MODELFILEPATH;
            // On Android, streaming assets sit inside the package and cannot be read with File, so
            // WWW loads them there.
            if (Application.platform != RuntimePlatform.Android)
            {
                modelText = File.ReadAllText(modelPath);
            }
            else
            {
                WWW loadModelRequest = new WWW(modelPath);
                while (!loadModelRequest.isDone) { };

                if (loadModelRequest.error == null && !String.IsNullOrEmpty(loadModelRequest.text))
                    modelText = loadModelRequest.text;
                else
                    Debug.LogError("Couldn't get model text from " + modelPath);
            }

            // An empty string comes back when the Android request fails or returns no text.
            return modelText;
        }
    }
}
