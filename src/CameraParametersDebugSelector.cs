/*
 * Lists camera parameter files from the Resources "ardata" folder whose names mention one of three
 * resolutions in a dropdown, and copies the chosen file to persistent data through DeviceHandler
 * on each selection change.
 */
using System.Collections.Generic;
using UnityEngine;
using DeviceUtilities;
using UnityEngine.UI;

[RequireComponent(typeof(Dropdown))]
public class CameraParametersDebugSelector : MonoBehaviour
{
    private Dropdown _dropdown;
    /// <summary>
    /// Index i here matches dropdown option i, since the dropdown is filled from this list in the
    /// same order.
    /// </summary>
    private List<string> _options;

    private void Awake()
    {
        _dropdown = GetComponent<Dropdown>();
    }

    private void Start()
    {
        TextAsset[] dataFiles = Resources.LoadAll<TextAsset>("ardata");

        _options = new List<string>(dataFiles.Length);

        foreach (var file in dataFiles)
        {
            string filename = file.name;
            // Names containing none of the three resolution strings are skipped.
            if (!filename.Contains("640x480") && !filename.Contains("1280x720") && !filename.Contains("864x480")) continue;
            _options.Add(filename);
        }

        _dropdown.ClearOptions();
        _dropdown.AddOptions(_options);
    }

    private void OnEnable()
    {
        _dropdown.onValueChanged.AddListener(SaveSelectedFileToPersistentData);
    }

    private void OnDisable()
    {
        _dropdown.onValueChanged.RemoveListener(SaveSelectedFileToPersistentData);
    }

    private void SaveSelectedFileToPersistentData(int index)
    {
        string filename = _options[index];
        DeviceHandler.SaveFileFromResourcesToPersistentData(filename);
    }
}
