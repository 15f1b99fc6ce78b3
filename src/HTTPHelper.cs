using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Text;
using System.Collections.Generic;

public class HTTPHelper
{
    /// Delegates
    ///
    public delegate void ReceiveString(string response, bool _isOK);
    public delegate void ReceiveDictionary(Dictionary<string, string> response, bool _isOK);
    public delegate void ReceiveByte(byte[] response, bool _isOK);


    public HTTPHelper()
    {
    }

    public static void SetCertificateValidationCallBack() {
        // Delegate.Combine appends this validator to any callback already set instead of replacing
        // it, so calling this twice adds it twice.
        System.Net.ServicePointManager.ServerCertificateValidationCallback = (System.Net.Security.RemoteCertificateValidationCallback)System.Delegate.Combine(System.Net.ServicePointManager.ServerCertificateValidationCallback, new System.Net.Security.RemoteCertificateValidationCallback(ValidateRemoteCertificate));
    }

    private static bool ValidateRemoteCertificate(Object sender, X509Certificate certificate, X509Chain chain, System.Net.Security.SslPolicyErrors policyErrors)
    {
        // Accepts a certificate only when no SSL policy errors were reported.
        return policyErrors == System.Net.Security.SslPolicyErrors.None;
    }

    /// <summary>
    /// Launches a public synchronous HEAD HttpWebRequest.
    /// </summary>
    /// <param name="url">url to post the request to</param>
    /// <param name="data">
    /// Dictionary of values <key uri param name , data>
    /// </param>
    /// <returns>headers of the webserver operation result</returns>
    static public Dictionary<string, string> HTTPHead(string url, Dictionary<string, string> data)
    {
        // Any failure, including an error status, returns null.
        AsyncHTTPRequest pair = HTTPBaseHead(url, data);
        try
        {
            // this will block the calling thread waiting for response
            HttpWebResponse response = (HttpWebResponse)pair.httpreq.GetResponse();
            // build dictionary
            Dictionary<string, string> returnDict = new Dictionary<string, string>(response.Headers.Count);
            for (int i = 0; i < response.Headers.Count; i++)
            {
                string name = response.Headers.GetKey(i);
                string value = response.Headers.Get(i);
                // WebHeaderCollection keeps one entry per name, with repeated values merged, so
                // Add does not meet a duplicate key.
                returnDict.Add(name, value);
            }
            return returnDict;
        }
        catch (Exception ex)
        {
            Log.Error(">>>HTTPHelper.HTTPHead: Error:: " + ex.ToString());
            return null;
        }
    }
    static public void HTTPHead(string url, Dictionary<string, string> data, ReceiveDictionary Callback)
    {
        AsyncHTTPRequest pair = HTTPBaseHead(url, data);
        pair.HeaderCallback = Callback;
        // ProcessHeader runs on the thread that completes the request, not Unity's main thread, so
        // Callback must not touch Unity objects.
        pair.httpreq.BeginGetResponse(new AsyncCallback(ProcessHeader), pair);
    }

    static public AsyncHTTPResponse<Dictionary<string, string>> AsyncHTTPHead(string url, Dictionary<string, string> data)
    {
        AsyncHTTPResponse<Dictionary<string, string>> ret = new AsyncHTTPResponse<Dictionary<string, string>>();
        HTTPHead(url, data, delegate(Dictionary<string, string> response, bool _isOK)
        {
            // _isOK is stored as ready: a failed request never turns ready true, error stays
            // false, and data is null.
            ret.setState(response, _isOK);
        });

        return ret;
    }

    /// <summary>
    /// Helper method to create Head Request from params
    /// </summary>
    /// <param name="url"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    static protected AsyncHTTPRequest HTTPBaseHead(string url, Dictionary<string, string> data)
    {
        // Query parameters are appended to HEAD requests too; prepareGet returns an empty string
        // for null or empty data.
        url += prepareGet(data);
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
        req.Method = "HEAD";
        return new AsyncHTTPRequest(req, null);
    }

    /// <summary>
    /// Launches a public synchronous POST HttpWebRequest.
    /// </summary>
    /// <param name="url">url to post the request to</param>
    /// <param name="data">
    /// Dictionary of values key uri, data
    /// </param>
    /// <returns>text of the webserver operation result</returns>
    static public string HTTPPost(string url, Dictionary<string, string> data)
    {
        // Perform the almost common HEADER operation steps.
        AsyncHTTPRequest pair = HTTPPostBase(url, data);
        // Errors while opening or writing the request stream are not caught here and reach the
        // caller; only response errors become an empty string.
        HttpWebRequest req = pair.httpreq;

        // This is the only thing that changes
        Stream stream = req.GetRequestStream();
        stream.Write(pair.postData, 0, pair.postData.Length);
        stream.Close();

        // Perform synchronous operation (the calling thread will block)
        try
        {
            // this will block the calling thread waiting for response
            HttpWebResponse response = (HttpWebResponse)req.GetResponse();
            return ProcessEndRequest(response);
        }
        catch (Exception ex)
        {
            Log.Error(">>>HTTPHelper.HTTPPost:: Error:" + ex.ToString());
            return string.Empty;
        }
    }

    /// <summary>
    /// Launches a public 'ready state' POST HttpWebRequest which is returned wrapped in a ReadyState.
    /// </summary>
    /// <param name="url">url to post the request to</param>
    /// <param name="data">
    /// Dictionary of values <key uri param name , data>
    /// </param>
    /// <returns>text of the webserver operation result</returns>
    static public AsyncHTTPResponse<string> AsyncHTTPPost(string url, Dictionary<string, string> data)
    {
        AsyncHTTPResponse<string> ret = new AsyncHTTPResponse<string>();
        HTTPPost(url, data, delegate(string response, bool _isOK)
        {
            // On failure ready stays false, and data holds the exception message.
            ret.setState(response, _isOK);
        });

        return ret;
    }

    /// <summary>
    /// Launches a public asynchronous POST HttpWebRequest.
    /// </summary>
    /// <param name="url">url to post the request to</param>
    /// <param name="data">Dictionary of values <key uri param name , data></param>
    /// <param name="Callback">
    /// The delegate to call back (with the response string) when the web request line returns a result 
    /// </param>
    static public void HTTPPost(string url, Dictionary<string, string> data, ReceiveString Callback)
    {
        // Perform the almost common HEADER operation steps.
        AsyncHTTPRequest pair = HTTPPostBase(url, data);
        pair.Callback = Callback;
        // The body is written in sendPostRequest once the stream is ready; the response is then
        // awaited on that same thread.
        pair.httpreq.BeginGetRequestStream(new AsyncCallback(sendPostRequest), pair);
    }

    /// <summary>
    /// Create internal HTTPPost detail object.
    /// </summary>
    /// <param name="url"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    static protected AsyncHTTPRequest HTTPPostBase(string url, Dictionary<string, string> data)
    {
        byte[] paramsb = preparePost(data);
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
        // set parameters for the POST request 
        req.Method = "POST";
        // ContentLength must equal the number of body bytes written, so it is taken from the same
        // array.
        req.ContentType = "application/x-www-form-urlencoded";
        req.ContentLength = paramsb.Length;
        return new AsyncHTTPRequest(req, paramsb);
    }

    /// <summary>
    /// Convert the data in a string of uri GET parametres for the HTTP Request using the 'key - value' system 
    /// </summary>
    /// <param name="data">
    /// Dictionary of values <key uri param name , data>
    /// </param>
    /// <returns>
    /// A 'as uri params'-compliant, form-urlencoded string of the fors 'method call' 
    /// </returns>
    static protected byte[] preparePost(Dictionary<string, string> data)
    {
        string param = string.Empty;
        if (data != null)
        {
            foreach (KeyValuePair<string, string> keyValue in data)
            {
                // Keys and values go in as given, without URL escaping, so callers must escape
                // them. {a:1, b:2} gives "a=1&b=2".
                param += keyValue.Key + "=" + keyValue.Value + "&";
            }
        }

        if (data != null && data.Count > 0)
        {
            // Drops the trailing "&"; with no entries nothing was added, and the body is empty.
            param = param.Substring(0, param.Length - 1);
        }
        ASCIIEncoding encoding = new ASCIIEncoding();
        // ASCII encoding turns any non-ASCII character into '?', so values must already be
        // percent-encoded.
        return encoding.GetBytes(param);
    }

    /// <summary>
    /// Internal call from HTTPPost [Async version]
    /// </summary>
    /// <param name="asynchronousResult"></param>
    static protected void sendPostRequest(IAsyncResult asynchronousResult)
    {
        // Get objects, retrieve them
        AsyncHTTPRequest pair = (AsyncHTTPRequest)asynchronousResult.AsyncState;
        HttpWebRequest  req = pair.httpreq;
        byte[] paramsb = pair.postData;
        try
        {
            // 
            Stream stream = req.EndGetRequestStream(asynchronousResult);
            stream.Write(paramsb, 0, paramsb.Length);
            stream.Close();
            // this will block the calling thread waiting for response
            HttpWebResponse response = (HttpWebResponse)req.GetResponse();
            ProcessRequest(response, pair.Callback);
        }
        catch (Exception ex)
        {
            Log.Error(">>>HTTPHelper.sendPostRequest:: " + ex.ToString());
            // On failure the callback gets the exception message rather than a body, so it must
            // check _isOK first.
            pair.Callback(ex.Message, false);
        }
    }

    /// Synchronous methods
    ///

    /// <summary>
    /// Launches a public synchronous GET HttpWebRequest.
    /// </summary>
    /// <param name="url">url to post the request to</param>
    /// <param name="data">
    /// Dictionary of values <key uri param name , data>
    /// </param>
    /// <returns>text of the webserver operation result</returns>
    static public string HTTPGet(string url, Dictionary<string, string> data)
    {
        // Perform the almost common GET operation steps.
        AsyncHTTPRequest pair = HTTPBaseGet(url, data);

        // Perform synchronous operation (the calling thread will block)
        try
        {
            // this will block the calling thread waiting for response
            HttpWebResponse response = (HttpWebResponse)pair.httpreq.GetResponse();
            // An empty body and a failure both give an empty string; the error goes only to the
            // log.
            return ProcessEndRequest(response);
        }
        catch (Exception ex)
        {
            Log.Error(">>>HTTPHelper.HTTPGet: Error:: " + ex.ToString());
            return string.Empty;
        }
    }

    /// Asynchronous methods
    /// 

    /// <summary>
    /// Launches a public asynchronous GET HttpWebRequest.
    /// </summary>
    /// <param name="url">url to post the request to</param>
    /// <param name="data">
    /// Dictionary of values <key uri param name , data>
    /// </param>
    /// <param name="Callback">The method to call back (with the response string) when the web request line returns a result </param>
    static public void HTTPGet(string url, Dictionary<string, string> data, ReceiveString Callback)
    {
        // Perform the almost common GET operation steps.
        AsyncHTTPRequest pair = HTTPBaseGet(url, data);
        pair.Callback = Callback;
        // ProcessRequest runs on the thread completing the request, not Unity's main thread.
        pair.httpreq.BeginGetResponse(new AsyncCallback(ProcessRequest), pair);
    }

    static public AsyncHTTPResponse<string> AsyncHTTPGet(string url, Dictionary<string, string> data)
    {
        AsyncHTTPResponse<string> ret = new AsyncHTTPResponse<string>();
        HTTPGet(url, data, delegate(string response, bool _isOK)
        {
            // As in AsyncHTTPPost, ready turns true only on success.
            ret.setState(response, _isOK);
        });

        return ret;
    }

    /// <summary>
    /// Helper method to create Get Request from params
    /// </summary>
    /// <param name="url"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    static protected AsyncHTTPRequest HTTPBaseGet(string url, Dictionary<string, string> data)
    {
        url += prepareGet(data);
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
        return new AsyncHTTPRequest(req, null);
    }

    
    /// <summary>
    /// Convert the data in a string of uri GET parametres for the HTTP Request using the 'key - value' system 
    /// </summary>
    /// <param name="data">
    /// Dictionary of values <key uri param name , data>
    /// </param>
    /// <returns>
    /// A 'as uri params'-compliant urlencoded string of the fors 'method call' 
    /// </returns>
    static protected string prepareGet(Dictionary<string, string> data)
    {
        // {a:1, b:2} gives "?a=1&b=2"; values are not escaped.
        string param = "?";
        if( data != null ) {
            foreach (KeyValuePair<string, string> keyValue in data)
            {
                param += keyValue.Key + "=" + keyValue.Value + "&";
            }
        }
            // Removes the trailing "&", or with no entries the lone "?", so empty data adds
            // nothing to the URL.
            param = param.Substring(0, param.Length - 1);
        return param;
    }

    // Methods for obtaining the response

    /// <summary>
    /// Perform a synchronous operation and return the web response
    /// </summary>
    /// <param name="url"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    static protected HttpWebResponse HTTPGetResponse(string url, Dictionary<string, string> data)
    {
        // Perform the almost common GET operation steps.
        AsyncHTTPRequest pair = HTTPBaseGet(url, data);

        // Perform synchronous operation (the calling thread will block)
        try
        {
            // this will block the calling thread waiting for response
            HttpWebResponse response = (HttpWebResponse)pair.httpreq.GetResponse();
            // The caller owns the response and must close it; null means the request failed.
            return response;
        }
        catch (Exception ex)
        {
            Log.Error(">>>HTTPHelper.HTTPGetResponse: Error:: " + ex.ToString());
            return null;
        }
    }

    static protected void ProcessHeader(IAsyncResult asynchronousResult)
    {
        AsyncHTTPRequest pair = (AsyncHTTPRequest)asynchronousResult.AsyncState;
        HttpWebRequest req = pair.httpreq;
        try
        {
            // this will block the calling thread waiting for response
            HttpWebResponse response = (HttpWebResponse)req.EndGetResponse(asynchronousResult);
            // build dictionary
            Dictionary<string, string> returnDict = new Dictionary<string, string>(response.Headers.Count);
            for (int i = 0; i < response.Headers.Count; i++)
            {
                string name = response.Headers.GetKey(i);
                string value = response.Headers.Get(i);
                returnDict.Add(name, value);
            }
            pair.HeaderCallback(returnDict, true);
        }
        catch (Exception ex)
        {
            Log.Error(">>>HTTPHelper.ProcessHeader:: Error: " + ex.ToString());
            pair.HeaderCallback(null, false);
        }
    }


    /// <summary>
    /// Synchronous callback to know everything is ready.
    /// </summary>
    /// <param name="asynchronousResult">outdated</param>
    static protected void ProcessRequest(IAsyncResult asynchronousResult)
    {
        AsyncHTTPRequest pair = (AsyncHTTPRequest)asynchronousResult.AsyncState;
        HttpWebRequest req = pair.httpreq;
        try
        {
            // this will block the calling thread waiting for response
            HttpWebResponse response = (HttpWebResponse)req.EndGetResponse(asynchronousResult);
            // An exception thrown by the callback itself is caught below as well, so the callback
            // can be called a second time with false.
            ProcessRequest(response, pair.Callback);
        }
        catch (Exception ex)
        {
            Log.Error(">>>HTTPHelper.ProcessRequest:: Error: " + ex.ToString());
            pair.Callback(ex.Message, false);
        }
    }
    
    /// <summary>
    /// To process a web response synchronously
    /// </summary>
    /// <param name="response"></param>
    /// <param name="Callback"></param>
    static protected void ProcessRequest(HttpWebResponse response, ReceiveString Callback)
    {
        string ret = ProcessEndRequest(response);
        Callback(ret, true);
    }

    /// <summary>
    /// Receive the web response and returns a string.
    /// </summary>
    /// <param name="response">response received</param>
    /// <returns></returns>
    static public string ProcessEndRequest(HttpWebResponse response)
    {
        Stream streamresp = response.GetResponseStream();
        // StreamReader detects the encoding from a byte order mark and otherwise reads UTF-8.
        StreamReader streamread = new StreamReader(streamresp);
        string resp = streamread.ReadToEnd();
        streamread.Close();
        streamresp.Close();
        // Closes the reader, the stream and the response, so the response cannot be read again.
        response.Close();
        return resp;
    }
}
