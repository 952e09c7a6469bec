using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The bucket's list: Load fetches the listing (and the training data's texts) through SVMBucketAccessor, then each image
/// as a thumbnail button (UIWireframeLoader) under the container; a pick raises OnGameSelected.
/// </summary>
public class LoadWireframes : MonoBehaviour
{
    public event Action OnGameListRetrieved;
    public event Action OnGameSelected;

    public SVMBucketAccessor accessor;
    public Transform container;
    public GameObject wireframePrefab;
    [HideInInspector]
    public SVMBucket bucket;

    public void Load()
    {
        foreach (Transform child in container)
        {
            Destroy(child.gameObject);
        }
        bucket = new SVMBucket(SVMBucket.InterfaceEndpoint.VT, SVMBucket.SVMBucketName.VuforiaTraining);
        StartCoroutine(accessor.FindAll(bucket, () => StartCoroutine(LoadImages())));
    }

    IEnumerator LoadImages()
    {
        foreach (SVMBucketItem item in bucket.items ?? new SVMBucketItem[0])
        {
            if (!item.Key.EndsWith(".png")) continue;
            var request = new WWW(bucket.path + item.Key);
            yield return request;
            var png = new Texture2D(169, 169);
            png.LoadImage(request.bytes);
            var loader = Instantiate(wireframePrefab, container).GetComponent<UIWireframeLoader>();
            loader.Init(new SVMPNGBucketItem(item.Key, png));
            loader.OnSelect += ui => OnGameSelected?.Invoke();
        }
        OnGameListRetrieved?.Invoke();
    }
}
