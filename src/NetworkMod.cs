/*
 * Queues form requests and runs them one at a time as coroutines, handing each reply to one of
 * three callbacks. The Request overloads only enqueue an IRequest enumerator; Update starts the
 * next one when no WWW and no task are active and the time scale is not zero; IRequest waits for
 * the download, classifies the text, then clears the shared state so Update can start the next.
 * AddForm builds the forms, the host properties build the base URL, and CancelRequest empties the
 * queue.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class NetworkMod : MonoBehaviour
{
    #region System Singleton

    /// <summary>
    /// Filled on first Instance access with a new GameObject marked DontDestroyOnLoad, so the queue
    /// and any running request survive scene changes.
    /// </summary>
    protected static NetworkMod _instance;

    public static NetworkMod Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("Network Mod").AddComponent<NetworkMod>();

                DontDestroyOnLoad(_instance.gameObject);
            }

            return _instance;
        }
    }

    /// <summary>
    /// Static, and while non-null it marks a request in flight and keeps Update from starting
    /// another.
    /// </summary>
    private static WWW _currentWWW;

    /// <summary>
    /// 请求地址，不带Http前缀
    /// </summary>
    protected string _myHostAddr = "denmark/unity3D";
    /// <summary>
    /// Host of the game's server, set from the command line
    /// </summary>
    public static string ServerHost = "203.0.113.10";
    /// <summary>
    /// unity3D后的 数据请求和上传目录，开头要加/如:/wood
    /// </summary>
    protected string _myHostGamesDir = "/livelotte";
    /// <summary>
    /// unity3D后的 数据请求和上传目录，开头要加/如:/wood
    /// </summary>
    protected string _myHostAdminDir = "/adminlotte";
    /// <summary>
    /// 请求url前缀
    /// </summary>
    public string MyHostAddr
    {
        get
        {
            return _myHostAddr;
        }
    }
    /// <summary>
    /// 请求Http
    /// </summary>
    public string MyHostAddrHttp
    {
        get
        {
            return 
                "Http://" + ServerHost + "/" + _myHostAddr;
        }
    }

    public string MyHostGamesAddr
    {
        get
        {
            // Joins the host address, the games directory and a trailing slash, so callers append
            // a bare script name such as player.php.
            return MyHostAddrHttp + _myHostGamesDir + "/";
        }
    }

    public string MyHostAdminAddr
    {
        get
        {
            // Nests the admin directory inside the games directory rather than beside it, ending
            // in /livelotte/adminlotte/.
            return MyHostAddrHttp + _myHostGamesDir + _myHostAdminDir + "/";
        }
    }

    public WWWForm AddForm(params object[] obj)
    {
        WWWForm result = new WWWForm();
        
        foreach (object item in obj)
        {
            // The key, an empty part between '-' and '>', then the whole value
            string[] Temp = item.ToString().Split("->".ToCharArray(), 3);

            // Worked example: "NO->5~3" splits into NO, an empty part and 5~3, and is added as
            // 5-3; "P->a b" is added as a%20b. Because the key ends at the first '-' or '>', later
            // dashes stay in the value.
            if (Temp[0] == "TT" || Temp[0] == "NO")
            {
                result.AddField(Temp[0], NetworkMod.Instance.RevertMinus(Temp[2]));
            }
            else if (Temp[0] == "CT" || Temp[0] == "P")
            {
                result.AddField(Temp[0], NetworkMod.Instance.URI_Encode(Temp[2]));
            }
            else
            {
                result.AddField(Temp[0], Temp[2]);
            }
        }

        return result;
    }

    #endregion

    #region Work Logic

    //请求是否成功
    public delegate void OnSuccessRequest(string str);

    public delegate void OnFailedRequest(string str);

    public delegate void OnNullValueReturn(string str);

    public WWW currentWWW
    {
        get
        {
            return _currentWWW;
        }
        // Setting null, as IRequest does when finished, is what lets Update dequeue the next task.
        set
        {
            if (_currentWWW != null)
            {
                _currentWWW = null;
            }

            _currentWWW = value;
        }
    }

    #region Public

    #region 网络请求Request

    /// <summary>
    /// Without a NullValueDelegate, a blank or markup reply calls no callback at all.
    /// </summary>
    public void Request(ModWWW wwwUrl, OnSuccessRequest FinishDelegate, OnFailedRequest FailedDelegate)
    {
        Request(true, wwwUrl, FinishDelegate, FailedDelegate, null);
    }

    public void Request(ModWWW wwwUrl, OnSuccessRequest FinishDelegate, OnFailedRequest FailedDelegate, OnNullValueReturn NullValueDelegate)
    {
        Request(true, wwwUrl, FinishDelegate, FailedDelegate, NullValueDelegate);
    }

    /// <summary>
    /// No-loading requests add no ArrQNeedLoadingTask entry and do not print the WWW error on a
    /// network failure.
    /// </summary>
    public void RequestNoLoading(ModWWW wwwUrl, OnSuccessRequest FinishDelegate, OnFailedRequest FailedDelegate)
    {
        Request(false, wwwUrl, FinishDelegate, FailedDelegate, null);
    }

    public void RequestNoLoading(ModWWW wwwUrl, OnSuccessRequest FinishDelegate, OnFailedRequest FailedDelegate, OnNullValueReturn NullValueDelegate)
    {
        Request(false, wwwUrl, FinishDelegate, FailedDelegate, NullValueDelegate);
    }

    #endregion

    #endregion

    #region Private

    /// <summary>
    /// FIFO of pending IRequest enumerators; Update takes them in the order Request added them.
    /// </summary>
    private Queue<IEnumerator> AutoQTask = new Queue<IEnumerator>();
    /// <summary>
    /// Holds one true per queued request that wants loading; IRequest removes one from the front
    /// when such a request ends, and CancelRequest empties it.
    /// </summary>
    private List<bool> ArrQNeedLoadingTask = new List<bool>();

    private IEnumerator CurrentTask = null;

    protected bool isRequestCancelled = false;

    /// <summary>
    /// Because IRequest is an iterator, none of its body runs here; the WWW is only created when
    /// Update starts the coroutine.
    /// </summary>
    protected void Request(bool isNeedLoading, ModWWW wwwUrl, OnSuccessRequest FinishDelegate, OnFailedRequest FailedDelegate, OnNullValueReturn NullValueDelegate)
    {
        if (isNeedLoading)
        {
            ArrQNeedLoadingTask.Add(true);
        }

        AutoQTask.Enqueue(IRequest(isNeedLoading, wwwUrl, FinishDelegate, FailedDelegate, NullValueDelegate));
    }

    private bool isBolehRequest()
    {
        // Only starting is blocked while paused; a running coroutine keeps polling, since yield
        // return null resumes every frame regardless of time scale.
        if (Time.timeScale == 0)
        {
            return false;
        }

        return true;
    }

    private void Update()
    {
        if (isBolehRequest())
        {
            if (this.AutoQTask.Count > 0 && currentWWW == null && CurrentTask == null)
            {
                CurrentTask = AutoQTask.Dequeue();

                //开始并持续IRequest协同线程
                StartCoroutine(CurrentTask);
            }
        }
    }

    #region 网络请求 迭代线程

    private IEnumerator IRequest(bool isNeedLoading, ModWWW wwwRequest, OnSuccessRequest FinishD, OnFailedRequest FailedD, OnNullValueReturn NullValueD)
    {
        currentWWW = new WWW(wwwRequest.URL, wwwRequest.FormData);

        while (!currentWWW.isDone)
        {
            yield return null;
        }

        #region 强制终止请求判断流程 - 中途取消请求

        // Set by CancelRequest while this task ran: the finished download is dropped with no
        // callback, and the flag is reset for later requests.
        if (isRequestCancelled)
        {
            isRequestCancelled = false;

            currentWWW.Dispose();
            currentWWW = null;
            CurrentTask = null;

            yield break;
        }

        #endregion

        //请求发生错误,即断网.后台Sever没有开启.
        if (currentWWW.error != null)
        {
            #region 连不上主机，隐藏请求标记
            if (isNeedLoading)
            {
                    print(currentWWW.error.ToString());
                }
            #endregion

            // Failed gets a fixed message, not the WWW error text.
            if (FailedD != null)
            {
                FailedD("Network Request Time Out");
            }

            if (isNeedLoading && ArrQNeedLoadingTask.Count > 0)
            {
                ArrQNeedLoadingTask.RemoveAt(0);
                ArrQNeedLoadingTask.TrimExcess();
            }

            if (ArrQNeedLoadingTask.Count <= 0)
            {
                ArrQNeedLoadingTask.Clear();
            }

            currentWWW.Dispose();
            currentWWW = null;
            CurrentTask = null;

            yield break;
        }

        //在接受处理过程中 发生错误
        if (currentWWW.text.Contains("Error") || currentWWW.text.Contains("ERROR") || currentWWW.text.Contains("Failed")) //错误返回流程
        {

            // The error test runs first, so a reply such as "<b>Login Failed</b>" goes to Failed,
            // URI-decoded, not to the null-value branch.
            if (FailedD != null)
            {
                string ErrorStr = currentWWW.text;

                //解码后，返回错误字符串
                FailedD(URI_Decode(ErrorStr));
            }
        }
        else if (currentWWW.text.Trim() == string.Empty || (currentWWW.text.Contains("<") && currentWWW.text.Contains("/") && currentWWW.text.Contains(">")))
        {
            // Blank text, or any text holding '<', '/' and '>' such as an HTML page, goes to
            // NullValueD raw, without URI decoding.
            if (NullValueD != null)
            {
                //返回处理变量
                NullValueD(currentWWW.text);
            }
        }
        else //处理过程顺利完成 返回处理完成量
        {
            if (FinishD != null)
            {
                FinishD(URI_Decode(currentWWW.text));
            }
        }

        #region 正常接受服务器处理，隐藏请求标记

        if (isNeedLoading)
        {
            if (ArrQNeedLoadingTask.Count > 0)
            {
                ArrQNeedLoadingTask.RemoveAt(0);
                ArrQNeedLoadingTask.TrimExcess();
            }

            if (ArrQNeedLoadingTask.Count <= 0)
            {
                ArrQNeedLoadingTask.Clear();
            }
        }

        #endregion

        // Clearing both fields lets Update start the next queued task on a later frame.
        currentWWW.Dispose();
        currentWWW = null;
        CurrentTask = null;
    }

    #endregion

    #endregion

    #endregion

    #region Structure Tools 具体结构
    /// <summary>
    /// 屏蔽负号
    /// </summary>
    public string ChangeMinus(string text)
    {
        text = text.Replace('-', '~');

        return text;
    }
    /// <summary>
    /// 复原负号
    /// </summary>
    public string RevertMinus(string text)
    {
        text = text.Replace('~', '-');

        return text;
    }

    public string URI_Decode(string text)
    {
        // '+' is turned into a space first, since UnescapeDataString leaves it alone: "a+b%21"
        // becomes "a b!".
        text = text.Replace('+', ' ');

        return Uri.UnescapeDataString(text);
    }

    public string URI_Encode(string text)
    {
        text = Uri.EscapeDataString(text);

        return text;
    }
    #endregion

    #region Pre-request Canceled

    public void CancelRequest()
    {
        if (AutoQTask.Count > 0 || CurrentTask != null)
        {
            // Queued tasks are dropped unstarted, so their callbacks never run; the flag is set
            // only when a task is running, whose download still completes before IRequest discards
            // it.
            isRequestCancelled = CurrentTask != null;
            AutoQTask.Clear();
            AutoQTask.TrimExcess();

            ArrQNeedLoadingTask.Clear();
            ArrQNeedLoadingTask.TrimExcess();
        }
    }

    #endregion
}
