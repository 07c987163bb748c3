/*
 * Loads a cross-promotion banner at start. It sends a getbanner query and reads item_image and
 * item_link from the returned JSON, then downloads the image and shows it as a sprite on this
 * object's Image. The link replaces Link. OnClick sends a postback query, logs the result in a
 * coroutine, and opens Link without waiting. If the banner request fails, the error is logged and
 * the Image and Link keep their inspector values.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections.Generic;
using LitJson;
using ALRORIOTools;


public class JSON_CrossPromo : ALRORIOSingleton<JSON_CrossPromo> {

    public string apiURL;
    private string promo_image;
    private string promo_url;
    public string Link;
    public Sprite BackgroundTemp;
    public string apiKey;
    public int appID;

    public void OnClick()
    {
        // The query is built by plain concatenation, so apiURL must not already contain a query
        // string.
        WWW www_api = new WWW(apiURL + "?action=postback" + "&api_key=" + apiKey + "&app_id=" + appID);
        StartCoroutine(WaitForRequest(www_api));
        Application.OpenURL(Link);
    }

    IEnumerator Start()
    {
        WWW www = new WWW(apiURL + "?action=getbanner" + "&api_key=" + apiKey + "&app_id=" + appID);

        // Yielding a WWW suspends the coroutine until the download finishes.
        yield return www;

        if (www.error == null)
        {
            Debug.Log("Loaded following JSON string: " + www.text);
            JsonData jsonPromos = LitJson.JsonMapper.ToObject(www.text);
            promo_image = jsonPromos["item_image"].ToString();
            promo_url = jsonPromos["item_link"].ToString();

            WWW wwwImage = new WWW(promo_image);
            yield return wwwImage;
            // The rect covers the whole texture, and the pivot sits at its centre.
            BackgroundTemp = Sprite.Create(wwwImage.texture, new Rect(0f, 0f, wwwImage.texture.width,wwwImage.texture.height), new Vector2(0.5f, 0.5f));

            ProcessPromos(www.text, BackgroundTemp);

        }
        else
        {
            Debug.Log("ERROR: " + www.error);
        }
    }

    IEnumerator WaitForRequest(WWW wwwApi)
    {
        // This logs only success or failure; the postback response body is not used.
        yield return wwwApi;

            if (wwwApi.error == null)
            {
                Debug.Log("WWW Ok!: " + apiURL);
            }
            else
            {
                Debug.Log("WWW Error: " + apiURL);
            }
    }

    public void Draw()
    {

    }

    /// <summary>
    /// Assigns the downloaded sprite and link, so later clicks open the promoted link.
    /// </summary>
    private void ProcessPromos(string jsonString, Sprite Background )
    {
        Debug.Log("Decoded following JSON string: " + promo_image);
        Debug.Log("Decoded following JSON string: " + promo_url);
        BackgroundTemp = Background;
        Link = promo_url;
        this.GetComponent<Image>().sprite = BackgroundTemp;
    }

}
