/*
 * A MonoBehaviour that gets model text from the SVMServerController on the same object and parses
 * it on a background thread. It also forwards captured data to that controller and keeps a running
 * concatenation and count. Init performs the load and the parse, and the model field stays null
 * until the thread assigns it.
 */
using System;
using UnityEngine;
using LibUnitySVM;
using System.IO;
using System.Threading;

namespace SVMCapture
{
    [RequireComponent(typeof(SVMServerController))]
    public class SVMController : MonoBehaviour
    {
        [HideInInspector]
        public int numCaptures = 0;
        [HideInInspector] public string modelText;

        [HideInInspector]
        public SVMServerController svmServerController;

        string _totalData = String.Empty;

        public SVMModel model = null;

        // Use this for initialization
        void Start()
        {
            svmServerController = GetComponent<SVMServerController>();
        }

        Thread _loadModelThread;
        /// <summary>
        /// Init may run before Start, so it looks up the component itself when the field is still
        /// null.
        /// </summary>
        public void Init()
        {
            if (svmServerController == null)
            {
                svmServerController = GetComponent<SVMServerController>();
            }
        
            // The file is read synchronously before the thread starts, so modelText is already set
            // when parsing begins.
            LoadModel();
            _loadModelThread = new Thread(new ThreadStart(CreateModelObject));
            _loadModelThread.Start();
        }

        private void OnDestroy()
        {
            // This only drops the reference; a parse still running goes on to completion.
            if (_loadModelThread != null)
                _loadModelThread = null;
        }

        public FileInfo dataFileInfo { get; private set; }
        public void SaveData(string data)
        {
            svmServerController.SaveDataFileToServer(data);
            // Each chunk is sent to the server and also appended to the local total, one capture
            // per call.
            _totalData += data;
            numCaptures++;
        }

        public FileInfo modelFileInfo { get; private set; }
        public void LoadModel()
        {
            modelText = svmServerController.LoadModelFile();
        }

        public void CreateModelObject()
        {
            model = new SVMModel(modelText);
            if (model == null)
                Debug.LogError("Unable to load capture data");
        }
    }
}
