using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

/// <summary>
/// Carried as AsyncState through the Begin/End calls; postData is null for GET and HEAD, and only
/// the callback matching the request kind is set.
/// </summary>
public class AsyncHTTPRequest
{
    public HttpWebRequest httpreq;
    public byte[] postData;
    public HTTPHelper.ReceiveDictionary HeaderCallback;
    public HTTPHelper.ReceiveString Callback;
    public HTTPHelper.ReceiveByte ByteCallback;

    public AsyncHTTPRequest(HttpWebRequest req, byte[] post)
    {
        httpreq = req;
        postData = post;
    }
}
#region AsyncResponse

/// <summary>
/// Structure for returning data of an asynchronous request, or no data yet.
/// </summary>
/// <typeparam name="T"></typeparam>
public class AsyncHTTPResponse<T>
{
    // Locks for synchronized access
    object myLock;

    #region Getters/Setters

    // MyData
    T myData;
    public T data
    {
        get { return myData; }

        protected set
        {
            lock (myLock)
            {
                myData = value;
            }
        }
    }

    // errored
    bool Error;
    public bool error
    {
        get { return Error; }

        protected set
        {
            lock (myLock)
            {
                Error = value;
            }
        }
    }

    // ready - the data is available
    bool Ready;
    public bool ready
    {
        get { return Ready; }

        protected set
        {
            lock (myLock)
            {
                Ready = value;
            }
        }
    }
    #endregion

    /// <summary>
    /// Filled by a request callback on another thread while callers poll ready; only the writes
    /// take the lock.
    /// </summary>
    public AsyncHTTPResponse()
    {
        myLock = new object();
        error = false;
        ready = false;
    }

    /// <summary>
    /// Set the state. ready, and error
    /// </summary>
    /// <param name="_data"></param>
    /// <param name="_ready"></param>
    /// <param name="_error"></param>
    public void setState(T _data, bool _ready, bool _error)
    {
        data = _data;
        ready = _ready;
        error = _error;
    }

    /// <summary>
    /// Leaves error untouched, so it stays false from the constructor.
    /// </summary>
    public void setState(T _data, bool _ready)
    {
        data = _data;
        ready = _ready;
    }

    public void setState(bool _ready, bool _error)
    {
        error = _error;
        ready = _ready;
    }
}
#endregion
