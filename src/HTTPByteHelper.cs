using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Provides a wrapper to help perform GET / POST webrequests,  synchronously & asynchronously 
/// On asychronous calls, returns to the sender via a 'delegate' (delegate method).
/// </summary>
public class HTTPByteHelper : HTTPHelper
{
    /// Synchronous methods
    ///

    /// <summary>
    /// Launches a public synchronous GET HttpWebRequest.
    /// </summary>
    /// <param name="url">url to post the request to</param>
    /// <param name="data">
    /// Dictionary of values <key uri param name , data>
    /// </param>
    /// <returns>bytes of the webserver operation result</returns>
    static public byte[] HTTPGetBytes( string url, Dictionary<string, string> data)
    {
        // Perform the almost common GET operation steps.
        AsyncHTTPRequest tmp = HTTPBaseGet(url, data);

        // Perform synchronous operation (the calling thread will block)
        try
        {
            // this will block the calling thread waiting for response
            HttpWebResponse response = (HttpWebResponse) tmp.httpreq.GetResponse();
            // Any failure, including an error status from the server, yields null.
            return BytesProcessEndRequest( response);
        }
        catch (Exception ex)
        {
            Log.Error(">>>HTTPByteHelper.HTTPGetBytes: Error:: " + ex.ToString());
            return null;
        }
    }

    /// <summary>
    /// Synchronous callback to know everything is ready.
    /// </summary>
    /// <param name="asynchronousResult">outdated</param>
    static protected void ByteProcessRequest(IAsyncResult asynchronousResult)
    {
        // Completion handler for BeginGetResponse; AsyncState must be an AsyncHTTPRequest with
        // ByteCallback set, and the callback runs on the thread completing the request.
        AsyncHTTPRequest pair = (AsyncHTTPRequest)asynchronousResult.AsyncState;
        HttpWebRequest req = pair.httpreq;
        try
        {
            // this will block the calling thread waiting for response
            HttpWebResponse response = (HttpWebResponse)req.EndGetResponse(asynchronousResult);
            ByteProcessRequest(response, pair.ByteCallback);
        }
        catch (Exception ex)
        {
            Log.Error(">>>HTTPByteHelper.ByteProcessRequest: Error: " + ex.ToString());
            // Failure reaches the callback as null with false.
            pair.ByteCallback(null, false);
        }
    }

    /// <summary>
    /// To process a web response synchronously
    /// </summary>
    /// <param name="response"></param>
    /// <param name="Callback"></param>
    static protected void ByteProcessRequest(HttpWebResponse response, ReceiveByte Callback)
    {
        byte[] ret = BytesProcessEndRequest(response);
        // Always reports true; failures are handled before this point.
        Callback(ret, true);
    }

    /// <summary>
    /// Receive the web response and returns a byte array.
    /// </summary>
    /// <param name="response">response received</param>
    /// <returns></returns>
    static public byte[] BytesProcessEndRequest(HttpWebResponse response)
    {
        Stream streamresp = response.GetResponseStream();
        BinaryReader reader = new BinaryReader(streamresp);
        MemoryStream ms = new MemoryStream();
        int blockSize = 512;
        // Reads 512-byte blocks until ReadBytes returns an empty array at end of stream, then
        // copies them into an array of the exact length.
        byte[] buffer = reader.ReadBytes(blockSize);
        while (buffer.Length > 0)
        {
            ms.Write(buffer, 0, buffer.Length);
            buffer = reader.ReadBytes(blockSize);
        }
        byte[] dataArray = new byte[ms.Length];
        ms.Position = 0;
        ms.Read(dataArray, 0, dataArray.Length);
        ms.Close();
        reader.Close();
        streamresp.Close();
        return dataArray;
    }
}
