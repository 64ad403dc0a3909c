/*
 * Talks to the game server over HTTP through UnityWebRequest and UniRx. Each public call builds a
 * WWWForm and runs SendPostRequest as an observable coroutine. It then passes the response body to
 * a callback as an (error, data) pair. Most calls parse the body with FromJSON, while the version
 * calls pass the raw text. Network, HTTP and subscription failures all reach callers as the string
 * "unknown error" with null data; Transition discards both outcomes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;

public class API : MonoBehaviour
{
    /// <summary>
    /// Assigned in the constructor, so it refers to the most recently constructed component.
    /// </summary>
    public static API instance;
    const string URL = "http://127.0.0.1:4444/api/";
    string API_TOKEN;
    private GameManager m_gameManager;

    private GameManager gameManager
    {
        get
        {
            // Searches the scene only while the cached reference compares equal to null, which for
            // Unity objects includes destroyed ones.
            if (m_gameManager == null) m_gameManager = FindObjectOfType<GameManager>();
            return m_gameManager;
        }
    }

    private API() { instance = this; }

    /// <summary>
    /// Same protocol as SendPostRequest, but it issues a GET with optional headers and no body.
    /// </summary>
    IEnumerator SendGetRequest(string path, IObserver<UnityWebRequest> observer, CancellationToken cancel, Dictionary<string, string> headers = null)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(URL + path))
        {
            if (headers != null)
                foreach (var kvp in headers)
                {
                    www.SetRequestHeader(kvp.Key, kvp.Value);
                }

            // Cancellation is checked once, before sending; a cancelled request ends the coroutine
            // without any OnNext, OnError or OnCompleted.
            if (!cancel.IsCancellationRequested)
            {
                yield return www.SendWebRequest();
            }
            else
            {
                yield break;
            }

            if (www.isNetworkError || www.isHttpError)
            {
                observer.OnError(new Exception(www.error));
                yield break;
            }
            observer.OnNext(www);
            observer.OnCompleted();
        }
    }

    IEnumerator SendPostRequest(string path, IObserver<UnityWebRequest> observer, CancellationToken cancel, WWWForm form = null, Dictionary<string, string> headers = null)
    {
        using (UnityWebRequest www = UnityWebRequest.Post(URL + path, form))
        {
            if (headers != null)
                foreach (var kvp in headers)
                {
                    www.SetRequestHeader(kvp.Key, kvp.Value);
                }

            if (!cancel.IsCancellationRequested)
            {
                yield return www.SendWebRequest();
            }
            else
            {
                yield break;
            }

            // isHttpError covers server status codes in the error range, so a reply such as 500 is
            // reported as an error rather than passed on.
            if (www.isNetworkError || www.isHttpError)
            {
                observer.OnError(new Exception(www.error));
                yield break;
            }
            observer.OnNext(www);
            observer.OnCompleted();
        }
    }

    public void GetCategoriesVersion(GetCategoriesVersionCallback callback)
    {
        const string path = "GetCategoriesVersion";
        WWWForm form = new WWWForm();
        form.AddField("lang", GameManager.Settings.lang);

        Observable.FromCoroutine<UnityWebRequest>((observer, cancellation) => SendPostRequest(path, observer, cancellation, form))
       .Subscribe((responce) =>
       {
           var json = responce.downloadHandler.text;
           // The body is handed over unparsed as the version string, with a null error.
           callback.Invoke(null, json);
       }, (error) =>
       {
           callback.Invoke("unknown error", null);
       });
    }

    public void GetWordsVersion(GetWordsVersionCallback callback)
    {
        const string path = "GetWordsVersion";
        WWWForm form = new WWWForm();
        form.AddField("lang", GameManager.Settings.lang);

        Observable.FromCoroutine<UnityWebRequest>((observer, cancellation) => SendPostRequest(path, observer, cancellation, form))
       .Subscribe((responce) =>
       {
           var json = responce.downloadHandler.text;
           callback.Invoke(null, json);
       }, (error) =>
       {
           callback.Invoke("unknown error", null);
       });
    }

    public void GetWords(GetWordsCallback callback)
    {
        const string path = "GetWords";
        WWWForm form = new WWWForm();
        // Sends the locally stored word version for the current language along with the language
        // code.
        form.AddField("currentVersion", gameManager.settings.GetWordVersions(GameManager.Settings.lang));
        form.AddField("lang", GameManager.Settings.lang);

        Observable.FromCoroutine<UnityWebRequest>((observer, cancellation) => SendPostRequest(path, observer, cancellation, form))
                  .Subscribe((responce) =>
                  {
                      var json = responce.downloadHandler.text;
                      json.FromJSON<GetWordsResponce>((o) =>
                      {
                          // A null parse result becomes "unknown error" with null words; otherwise
                          // the error is null and the words array is passed through.
                          callback.Invoke(o == null ? "unknown error" : null, o?.words);
                      });
                  }, (error) =>
                  {
                      callback.Invoke("unknown error", null);
                  });
    }

    public void GetCategories(GetCategoriesCallback callback)
    {
        const string path = "GetCategories";
        WWWForm form = new WWWForm();
        form.AddField("currentVersion", gameManager.settings.GetCategoryVersions(GameManager.Settings.lang));
        form.AddField("lang", GameManager.Settings.lang);
        Observable.FromCoroutine<UnityWebRequest>((observer, cancellation) => SendPostRequest(path, observer, cancellation, form))
                       .Subscribe((responce) =>
                       {
                           var json = responce.downloadHandler.text;
                           json.FromJSON<GetCategoriesResponce>((o) =>
                           {
                               // Follows the same null-to-error rule as GetWords.
                               callback.Invoke(o == null ? "unknown error" : null, o?.categories);
                           });
                       }, (error) =>
                       {
                           callback.Invoke("unknown error", null);
                       });
    }

    public void CreateGame(CreateGameRequest requestData, CreateGameCallback callback)
    {
        const string path = "CreateGame";
        WWWForm form = new WWWForm();
        form.AddField("userId", requestData.userId);
        form.AddField("language", requestData.language);
        form.AddField("categotyIndex", requestData.categotyName);
        form.AddField("durationIndex", requestData.durationIndex);
        form.AddField("difficultyIndex", requestData.difficultyIndex);
        // The flag travels as 1 or 0 because the form field takes an integer.
        form.AddField("isOpen", requestData.isOpen ? 1 : 0);

        Observable.FromCoroutine<UnityWebRequest>((observer, cancellation) => SendPostRequest(path, observer, cancellation, form))
                  .Subscribe((responce) =>
                  {
                      var json = responce.downloadHandler.text;
                      json.FromJSON<CreateGameResponce>((o) =>
                      {
                          Debug.Log(o?.remoteGameId);
                          // A null parse result is reported as "unknown error"; otherwise the
                          // parsed response goes to the callback with a null error.
                          callback.Invoke(o == null ? "unknown error" : null, o);
                      });
                  }, (error) =>
                  {
                      callback.Invoke("unknown error", null);
                  });
    }

    public void CheckGameEvents(CheckGameEventRequest requestData, CheckGameEventsCallback callback)
    {
        const string path = "CheckGameEvents";
        WWWForm form = new WWWForm();
        form.AddField("userId", requestData.userId);
        form.AddField("remoteGameId", requestData.remoteGameId);


        Observable.FromCoroutine<UnityWebRequest>((observer, cancellation) => SendPostRequest(path, observer, cancellation, form))
                  .Subscribe((responce) =>
                  {
                      var json = responce.downloadHandler.text;
                      json.FromJSON<CheckGameEventResponce>((o) =>
                      {
                          // The error is null whenever the request itself succeeded, even if
                          // parsing gave null, so callers must check data before using it.
                          callback.Invoke(null, o);
                      });
                  }, (error) =>
                  {
                      callback.Invoke("unknown error", null);
                  });
    }

    public void MovePlayer(MoveRequest requestData, MovePlayerCallback callback)
    {
        const string path = "MovePlayer";
        WWWForm form = new WWWForm();
        form.AddField("playerId", requestData.playerId);
        form.AddField("word", requestData.word);
        form.AddField("wordId", requestData.wordId);
        form.AddField("remoteGameId", requestData.remoteGameId);
        Observable.FromCoroutine<UnityWebRequest>((observer, cancellation) => SendPostRequest(path, observer, cancellation, form))
                  .Subscribe((responce) =>
                  {
                      var json = responce.downloadHandler.text;
                      json.FromJSON<MoveResponce>((o) =>
                      {
                          // As in CheckGameEvents, a null parsed MoveResponce arrives with a null
                          // error.
                          callback.Invoke(null, o);
                      });
                  }, (error) =>
                  {
                      callback.Invoke("unknown error", null);
                  });
    }

    public void Transition(TransitionRequest requestData)
    {
        const string path = "Transition";
        WWWForm form = new WWWForm();
        form.AddField("playerId", requestData.playerId);
        form.AddField("timeStap", requestData.timeStap);

        // Fire-and-forget: both handlers are empty, so the caller learns nothing about the
        // outcome.
        Observable.FromCoroutine<UnityWebRequest>((observer, cancellation) => SendPostRequest(path, observer, cancellation, form))
                  .Subscribe(_ =>
                  {

                  }, __ =>
                  {

                  });
    }

    /// <summary>
    /// Except for AsyncResponce, each callback takes the error first; a null error marks success.
    /// </summary>
    public delegate void AsyncResponce(string responce, string error, Dictionary<string, string> headers = null);
    public delegate void GetCategoriesVersionCallback(string error, string version);
    public delegate void GetCategoriesCallback(string error, CategoriesResponce[] categories);
    public delegate void CheckGameEventsCallback(string error, CheckGameEventResponce data);
    public delegate void GetWordsVersionCallback(string error, string version);
    public delegate void GetWordsCallback(string error, WordsResponce[] words);
    public delegate void CreateGameCallback(string error, CreateGameResponce data);
    public delegate void MovePlayerCallback(string error, MoveResponce data);
}
