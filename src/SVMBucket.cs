/*
 * Models the entries of a storage bucket, as text items and as PNG items, and uploads them. Each
 * item's ReplaceOnS3 sends a PUT to the VTData endpoint with its content as a single binary form
 * field named by Key. It then logs whether the reply was 200 or 201. SVMBucket resolves its
 * endpoint and path strings from the GAME_BUCKET_URL environment variable and falls back to fixed
 * addresses when that variable is unset.
 */
using BestHTTP;
using System.Text;
using System;
using System.Net.Http;

using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

[Serializable]
public struct SVMBucketOwner
{
    public string DisplayName;
    public string ID;
    public SVMBucketOwner(string name, string id) { DisplayName = name; ID = id; }
}

[Serializable]
public struct SVMBucketItem
{
    public string txt;


    public string Key;
    public string LastModified;
    public string ETag;
    public int Size;
    public string StorageClass;

    public SVMBucketOwner Owner;
    /// <summary>
    /// Listing-style constructor: txt starts empty, so uploading such an item sends zero bytes
    /// until txt is set.
    /// </summary>
    public SVMBucketItem(string key, string modified, string etag, int size, string storage, SVMBucketOwner owner) { Key = key;  LastModified = modified; ETag = etag; Size = size; StorageClass = storage; Owner = owner; txt = string.Empty; }
    /// <summary>
    /// Builds a local item for upload: LastModified is the current local time as a string, Size is
    /// 0, ETag is empty and the owner is fixed.
    /// </summary>
    public SVMBucketItem(string fileName, string txt) {
        Key = fileName;
        this.txt = txt;
        LastModified = System.DateTime.Now.ToString();
        ETag = string.Empty;
        Size = 0;
        StorageClass = "STANDARD";
        Owner = new SVMBucketOwner("Scapes", "0");
        this.txt = txt;
    }
    public void ReplaceOnS3() {
        string url = SVMBucket.Endpoints[SVMBucket.InterfaceEndpoint.VTData];
        var request = new BestHTTP.HTTPRequest(new System.Uri(url),BestHTTP.HTTPMethods.Put,  (req, resp) => {
            // Only 200 or 201 counts as uploaded, and a null response, as on a failed connection,
            // counts as not uploaded.
            bool didUploadItem = resp != null && (resp.StatusCode == 201||resp.StatusCode == 200);
            Debug.Log("Did Upload = <color=cyan>" + didUploadItem + "</color>");

        });
        // Key serves as both the field name and the file name, and the text is sent as UTF-8
        // bytes.
        request.AddBinaryData(Key, System.Text.Encoding.UTF8.GetBytes(txt), Key, "text/plain");

        // Send returns before the reply arrives, and the callback above reports the outcome later.
        request.Send();
        Debug.Log("<color=red>" + request.Response + "</color>");
    }
}

public struct SVMPNGBucketItem
{
    public string Key;
    public string LastModified;
    public string ETag;
    public int Size;
    public string StorageClass;
    public SVMBucketOwner Owner;
    public Texture2D png;
    public SVMPNGBucketItem(string key, string modified, string etag, int size, string storage, SVMBucketOwner owner) {
        Key = key;
        LastModified = modified;
        ETag = etag;
        Size = size;
        StorageClass = storage;
        Owner = owner;
      
        // Starts with a 169 by 169 ARGB32 texture without mipmaps. Point filtering keeps the
        // pixels sharp when scaled, and clamping stops the edges from repeating.
        png = new Texture2D(169, 169, TextureFormat.ARGB32, false);
        png.filterMode = FilterMode.Point;
        png.wrapMode = TextureWrapMode.Clamp;
    }
    public SVMPNGBucketItem(string key, Texture2D png) {
        Key = key;
        LastModified = System.DateTime.Now.ToString();
        ETag = string.Empty;
        Size = 0;
        StorageClass = "STANDARD";
        Owner = new SVMBucketOwner("Scapes", "0");
        this.png = png;
    }
    public void ReplaceOnS3() {
        // Refuses to send without a Key, because Key names both the uploaded field and the file.
        if (string.IsNullOrEmpty(Key)) { Debug.LogError("No current game selected. Won't save."); return; }
        string url = SVMBucket.Endpoints[SVMBucket.InterfaceEndpoint.VTData];
        var request = new BestHTTP.HTTPRequest(new System.Uri(url),BestHTTP.HTTPMethods.Put,  (req, resp) => {
            bool didUploadItem = resp != null && (resp.StatusCode == 201||resp.StatusCode == 200);
            Debug.Log("Did Upload = <color=cyan>" + didUploadItem + "</color>");

        });
        request.AddBinaryData(Key, png.EncodeToPNG(), Key, "image/png");

        request.Send();
    }
}

[System.Serializable]
public class SVMBucket
{
    /// <summary>
    /// Read on every access, so a change to the environment variable takes effect for later
    /// lookups.
    /// </summary>
    public static string Interface => System.Environment.GetEnvironmentVariable("GAME_BUCKET_URL") ?? @"http://s3-sync.example/";

    /// <summary>
    /// Rebuilt on each access; for example, if the variable holds X/, VTData maps to
    /// X/svmtraining/data.
    /// </summary>
    public static Dictionary<InterfaceEndpoint, string> Endpoints => new Dictionary<InterfaceEndpoint, string>()
    {
        { InterfaceEndpoint.VT, Interface + "svmtraining" },
        { InterfaceEndpoint.VTData, Interface + "svmtraining/data" },
        { InterfaceEndpoint.VTModel, Interface + "svmtraining/models" }
    };

    public enum InterfaceEndpoint
    {
        VT,
        VTData,
        VTModel
    }

    public SVMBucketItem[] items;
    public SVMPNGBucketItem[] pngitems;

    public string interfaceEndpoint;
    public string path;

    /// <summary>
    /// Uses a files/ path under Interface only when the variable is set, and otherwise a fixed
    /// address.
    /// </summary>
    public static string URLPrefix => System.Environment.GetEnvironmentVariable("GAME_BUCKET_URL") != null ? Interface + "files/" : @"https://training-bucket.example/";

    public enum SVMBucketName
    {
        VuforiaTraining
    }
    public static Dictionary<SVMBucketName, string> BucketPaths => new Dictionary<SVMBucketName, string>()
    {
        { SVMBucketName.VuforiaTraining, URLPrefix }
    };

    /// <summary>
    /// Resolves both strings once, at construction. Every defined enum value has an entry, so only
    /// an out-of-range cast value makes either indexer throw KeyNotFoundException.
    /// </summary>
    public SVMBucket(InterfaceEndpoint ep, SVMBucketName bucketName)
    {
        this.interfaceEndpoint = Endpoints[ep];
        this.path = BucketPaths[bucketName];
    }
}
