/*
 * Posts a form of key-value pairs to a fixed web endpoint and hands the reply back through a
 * callback. Callers fill RequestData, run Send as a coroutine and check HasData, HadError and
 * Error in OnComplete. Response parses ReturnData as a JSON array of dictionaries once and caches
 * it. Send adds the stored player id and password hash before computing the request hash, so the
 * hash covers them.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

public class CloudRequest : MonoBehaviour
{

    public delegate void Complete(CloudRequest request);

    private string httpError;

    private Dictionary<string, object>[] response;

    public Complete OnComplete;

    public List<KeyValuePair<string, object>> RequestData = new List<KeyValuePair<string, object>>();

    public string ReturnData { get; set; }

    /// <summary>
    /// True only when the first response object has a non-null ERROR entry; reading Response here
    /// parses the reply if that has not happened yet.
    /// </summary>
    public bool HadError
    {
        get {
            if (HasData && Response[0].ContainsKey("ERROR") && Response[0]["ERROR"] != null) {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// A transport error takes precedence over a server ERROR entry.
    /// </summary>
    public string Error 
    {
        get {
            if (httpError != null) {
                return httpError;
            }
            if (HasData && Response[0].ContainsKey("ERROR")) {
                return Response[0]["ERROR"].ToString();
            }
            return "Unknown error with CloudRequest.";
        }
    }

    /// <summary>
    /// A cached response counts as data; otherwise the raw reply must be longer than two
    /// characters, so a reply of [] counts as no data.
    /// </summary>
    public bool HasData 
    {
        get {
            if (this.response != null) {
                return true;
            }
            return ReturnData != null && ReturnData.Length > 2;
        }
    }

    /// <summary>
    /// Each call appends PlayerId and PasswordHash again, so call it once per object. On a
    /// transport error only httpError is set and ReturnData stays as it was; OnComplete fires in
    /// both cases.
    /// </summary>
    public IEnumerator Send() 
    {

        WWWForm form = new WWWForm();

        if (GameState.PlayerId != 0) {
            RequestData.Add(new KeyValuePair<string, object>("PlayerId", GameState.PlayerId));
        }

        if (GameState.PasswordHash != null) {
            RequestData.Add(new KeyValuePair<string, object>("PasswordHash", GameState.PasswordHash));
        } else {
            Debug.Log("Password hash was null!");
        }

        form.AddField("RequestHash", this.RequestHash);

        foreach (KeyValuePair<string, object> pair in this.RequestData) {

            // Ints use the integer overload of AddField; every other value is converted with
            // ToString, so a null value throws here.
            if (pair.Value is int) {
                form.AddField(pair.Key, (int)pair.Value);
            } else {
                form.AddField(pair.Key, pair.Value.ToString());
            }

        }

        WWW request = new WWW("https://cloudgames.example/cloudrequest.aspx", form);

        yield return request;

        if (!String.IsNullOrEmpty(request.error)) {
            this.httpError = request.error;
        } else {
            ReturnData = request.text;
        }

        if (OnComplete != null) {
            OnComplete(this);
        }
    }

    public CloudRequest() 
    {

    }

    public CloudRequest(int playerId, string passwordHash, List<KeyValuePair<string, object>> data, Complete callBack) : this(playerId, passwordHash, data) 
    {
        if (callBack != null) {
            OnComplete = callBack;
        }
    }

    /// <summary>
    /// A null callback leaves OnComplete unset, and Send then skips notification.
    /// </summary>
    public CloudRequest(List<KeyValuePair<string, object>> data, Complete callBack) 
    {
        this.RequestData = data;

        if (callBack != null) {
            OnComplete = callBack;
        }
    }

    public CloudRequest(int userId, string passwordHash, List<KeyValuePair<string, object>> data) : this(userId, passwordHash)
    {
        this.RequestData = data;
    }

    public CloudRequest(int playerId, string passwordHash) : this()
    {

    }

    /// <summary>
    /// Concatenates every non-null value in list order, appends the entry count, and passes the
    /// result through Utility.MD5 twice. For example, the values GetPlayer and 2 give GetPlayer22
    /// before hashing, so any change in order or values changes the hash.
    /// </summary>
    public string RequestHash {
        get {
            string dataString = string.Empty;
            
            foreach (KeyValuePair<string, object> entry in RequestData) {
                if (entry.Value != null) {
                    dataString += entry.Value.ToString();
                }
            }

            dataString += RequestData.Count.ToString();
            
            dataString = Utility.MD5(dataString);
            return Utility.MD5(dataString);
        }
    }

    /// <summary>
    /// Parsed lazily and cached; a reply that is not a JSON array of objects makes JsonConvert
    /// throw.
    /// </summary>
    public Dictionary<string, object>[] Response {
        get {
            if (this.response == null) {
                response = JsonConvert.DeserializeObject<Dictionary<string, object>[]>(this.ReturnData);
            }
            return response;
        }
        set {
            this.response = value;
        }
    }



}
