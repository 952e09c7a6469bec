using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SVMBucket
{
    /// <summary>
    /// Base address of the sync service; every entry in Endpoints starts with it.
    /// </summary>
    public const string Interface = @"http://s3-sync.example/";

    public static Dictionary<InterfaceEndpoint, string> Endpoints = new Dictionary<InterfaceEndpoint, string>()
    {
        { InterfaceEndpoint.VT, "http://s3-sync.example/svmtraining" },
        { InterfaceEndpoint.VTData, "http://s3-sync.example/svmtraining/data" },
        { InterfaceEndpoint.VTModel, "http://s3-sync.example/svmtraining/models" }
    };

    public enum InterfaceEndpoint
    {
        VT,
        VTData,
        VTModel
    }

    /// <summary>
    /// Filled by SVMBucketAccessor.FindAll from the endpoint's JSON array; keys are appended to
    /// path to form download URLs.
    /// </summary>
    public SVMBucketItem[] items;
    public SVMPNGBucketItem[] pngitems;

    public string interfaceEndpoint;
    public string path;

    public const string URLPrefix = @"https://training-bucket.example/";

    public enum SVMBucketName
    {
        VuforiaTraining
    }
    public static Dictionary<SVMBucketName, string> BucketPaths = new Dictionary<SVMBucketName, string>()
    {
        { SVMBucketName.VuforiaTraining, URLPrefix }
    };

    /// <summary>
    /// Throws KeyNotFoundException if either enum value has no entry in its dictionary.
    /// </summary>
    public SVMBucket(InterfaceEndpoint ep, SVMBucketName bucketName)
    {
        this.interfaceEndpoint = Endpoints[ep];
        this.path = BucketPaths[bucketName];
    }
}
