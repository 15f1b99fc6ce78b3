/*
 * Holds the outcome of an asset bundle download: the local path taken from a REST response body,
 * or a DeNetworkError carrying a message when the download failed.
 */
using UnityEngine;
using System.Collections.Generic;
using BridaFen.Common.Singleton;
using System.Security.Cryptography;


public class DeNetworkAssetBundleDownload
{
    public string Endpoint;
    public string LocalPath;
    public string Hash;
    public DeNetworkError Error;
    
    public DeNetworkAssetBundleDownload()
    {
    }
    public DeNetworkAssetBundleDownload(RestResponse response)
    {
        // The response body is cast straight to string, so a body of any other type throws
        // InvalidCastException.
        LocalPath = (string)response.Body;
    }
    /// <summary>
    /// Builds a result with only Error set; Endpoint, LocalPath and Hash stay null.
    /// </summary>
    public static DeNetworkAssetBundleDownload valueOfError(string message)
    {
        DeNetworkAssetBundleDownload download = new DeNetworkAssetBundleDownload();
        download.Error = new DeNetworkError(message);
        return download;
    }
}
public class DeNetworkError
{
    public DeNetworkError(string message)
    {
        this.Message = message;
    }
    public string Message
    {
        set;
        get;
    }
}
public class DeNetworkResult
{
    public DeNetworkResult()
    {
    }
}
