/*
 * Keeps one persistent object that checks Firebase's dependencies at startup and stores the
 * default FirebaseApp when they are available.
 */
using Firebase;
using UnityEngine;

public class FirebaseScript : MonoBehaviour
{
    private static FirebaseScript instance;

    private FirebaseApp app;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            // Returning stops a duplicate from starting a second dependency check.
            return;
        }
        DontDestroyOnLoad(this);

        // The check is asynchronous, so app stays null until it completes and remains null if
        // dependencies are not available.
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
            var dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                 app = Firebase.FirebaseApp.DefaultInstance;
            }
            else
            {
                UnityEngine.Debug.LogError(System.String.Format(
                  "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                // Firebase Unity SDK is not safe to use here.
            }
        });
    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
