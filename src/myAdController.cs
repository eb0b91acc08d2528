/*
 * Keeps one persistent instance reachable through _AdController and forwards ad, rewarded-video
 * and exit requests to the current Android activity through JNI. When pingce is true, the native
 * calls are skipped: showVideo calls the Mainmenu or Gameover reward handler directly, and exit
 * quits through Application.Quit.
 */
using UnityEngine;

public class myAdController : MonoBehaviour {
public static myAdController _AdController;
public bool pingce;
        public int RewaredVideoCase;
        private void Awake()
        {
                // A later copy, such as the one in a reloaded scene, destroys itself at once so
                // the first instance and its static reference survive. DontDestroyOnLoad carries
                // the first instance across scene changes.
                if (_AdController)
                {
                        DestroyImmediate(gameObject);
                }
                else
                {
                        DontDestroyOnLoad(gameObject);
                        _AdController = this;
                }
        }
        void Start () {

        }
	
	// Update is called once per frame
	void Update () {
		
	}
    public void ShowAD()
    {
        Debug.LogWarning("ShowAD");
        if(!pingce){
            // The using blocks release the Java references after each call; the activity must
            // define a method with this exact name.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                        jo.Call("ShowAD");
            }
        }
    }

    public void ShowChangeSceneAD()
    {
        Debug.LogWarning("ShowChangeSceneAD");
      if(!pingce){
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                        jo.Call("ShowChangeSceneAD");
            }
      }
    }

    public void showVideo(string type)
    {
        Debug.LogWarning("showVideo:" + type);
        if (!pingce)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
            jo.Call("showVideo", type);
            }
        }
        else
        {
        
            // Types other than "coin", "star" and "gameover" do nothing. Each handler needs its
            // component active in the scene, or FindObjectOfType returns null and the call throws.
            if (type.Equals("coin"))
            {
                FindObjectOfType<Mainmenu>().androidVideoCallBack(type);
            }
            else if (type.Equals("star"))
            {
                FindObjectOfType<Mainmenu>().androidVideoCallBack(type);
            }
            else if (type.Equals("gameover"))
            {
                FindObjectOfType<Gameover>().HandleVideoRewarded();
            }
        }
    }



    public void exit()
    {
                Debug.LogWarning("exit");
        // The inverse check from the other methods: Application.Quit runs only when pingce is
        // true, and otherwise the activity handles exit.
        if(pingce)
        {
            Application.Quit();
        }
        else
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
            jo.Call("exit");
            }
        }
        
        
    }

}
