/*
 * Runs the games list UI. The open button shows the list with a loading label and asks
 * LoadWireframes to load. The retrieved event hides the label, and choosing a game or pressing
 * close hides the list. The save button passes a reusable 169 by 169 RGBA32 texture to the
 * gameplay controller's SaveGame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class UIFetchGamesList : MonoBehaviour
{
    [SerializeField] private Button _uiButtonOpenGamesList;
    [SerializeField] private Button _uiButtonCloseGamesList;
    [SerializeField] private Text _uiTextLoading;
    [SerializeField] private GameObject _gamesListContainer;
    [SerializeField] private LoadWireframes _gameLoadController;
    [SerializeField] private Button _uiButtonSaveCurrentGame;

    Texture2D _saveTex;

    void Awake()
    {
        _uiButtonOpenGamesList.onClick.AddListener(OpenGamesList);
        _uiButtonCloseGamesList.onClick.AddListener(CloseGamesList);

        _uiButtonSaveCurrentGame.onClick.AddListener(SaveCurrentGame);

        _gameLoadController.OnGameListRetrieved += HandleGameListRetrieved;
        // Choosing a game closes the list through the same handler as the close button.
        _gameLoadController.OnGameSelected += CloseGamesList;

        // Created once here and reused on every save, with point filtering and no mipmaps.
        _saveTex = new Texture2D(169, 169, TextureFormat.RGBA32, false);
        _saveTex.filterMode = FilterMode.Point;
    }

    void SaveCurrentGame()
    {
        GameplayController.Instance.SaveGame(_saveTex);
    }

    void OpenGamesList()
    {
        _gamesListContainer.SetActive(true);
        _uiTextLoading.gameObject.SetActive(true);
        _gameLoadController.Load();
    }

    void HandleGameListRetrieved()
    {
        _uiTextLoading.gameObject.SetActive(false);
    }

    void CloseGamesList()
    {
        _gamesListContainer.SetActive(false);
    }
}
