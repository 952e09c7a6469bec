/*
 * Coroutines that fetch a bucket listing over HTTP, overwrite the bucket's fields from it, then
 * download the text of each item whose key contains "Data/". FindAll waits for FillTXTs to finish.
 * It calls the callback whether the listing request succeeded or failed.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

public class SVMBucketAccessor : MonoBehaviour {

    public IEnumerator FindAll(SVMBucket bucket, Action callback)
    {
        WWW req = new WWW(bucket.interfaceEndpoint);
        yield return req;
        if (req.error == null)
        {
            // (char)34 is the double quote. The bare JSON array becomes {"items":[...]}, which
            // JsonUtility can map onto the bucket's items field.
            string new_text = "{" + (char)(34) + "items" + (char)(34) + @":" + req.text + "}";
            JsonUtility.FromJsonOverwrite(new_text, bucket);

            yield return StartCoroutine(FillTXTs(bucket));
        }
        else
        {
            Debug.LogError("Couldn't get info from S3 Microservice");
        }

        callback();
    }

    public IEnumerator FillTXTs(SVMBucket bucket)
    {
        for (int i = 0; i < bucket.items.Length; i++)
        {
            Debug.Log(i + " out of " + bucket.items.Length);
            string url = bucket.path + bucket.items[i].Key;
            // Other items are skipped, and their txt keeps whatever it held before.
            if (bucket.items[i].Key.Contains("Data/"))
            {
                WWW req = new WWW(url);
                yield return req;
                if (req.error == null)
                {
                    bucket.items[i].txt = req.text;
                }
                else
                {
                    // A failed download is only logged; the loop goes on to the next item.
                    Debug.LogError("Couldn't get file from Bucket");
                }
            }

        }
    }

}
