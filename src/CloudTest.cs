/*
 * Test component that asks the cloud service for a player record and logs each returned field.
 * SendRequest builds a GetPlayer command, starts Send as a coroutine and shows the waiting icon.
 * RequestComplete logs the raw reply and every key of every returned object, then hides the icon.
 */
using UnityEngine;
using System.Collections.Generic; 

public class CloudTest : MonoBehaviour {

    public GameObject waitingIcon;

    void Start() 
    {

        this.waitingIcon.SetActive(false);

    }

    void Update() {


        if (Input.GetMouseButtonUp(0)) {
        }
    }

    public void SendRequest() {
        Debug.Log("Sending request");
        List<KeyValuePair<string, object>> data = new List<KeyValuePair<string, object>>();
        data.Add(new KeyValuePair<string, object>("Command", "GetPlayer"));
        // Send adds another PlayerId from GameState when that value is non-zero, so the form can
        // carry the key twice.
        data.Add(new KeyValuePair<string, object>("PlayerId", 2));

        CloudRequest cloudRequest = new CloudRequest(data, RequestComplete);

        StartCoroutine(cloudRequest.Send());

        this.waitingIcon.SetActive(true);
    }

    void RequestComplete(CloudRequest request) 
    {

        Debug.Log("In callback. Returned: ");
        Debug.Log(request.ReturnData);
        Debug.Log("Has data? " + request.HasData);

        
        if (request.HasData) {
            
            foreach (Dictionary<string, object> player in request.Response) {
                Debug.Log("------START------");
                foreach (KeyValuePair<string, object> pair in player) {
                    // Null values are logged as NULL instead of calling ToString on them.
                    if (pair.Value != null) {
                        Debug.Log("\t" + pair.Key + ": " + pair.Value.ToString());
                    } else {
                        Debug.Log("\t" + pair.Key + ": NULL");
                    }
                }
                Debug.Log("------END------");
            }

        }

        this.waitingIcon.SetActive(false);


    }

}
