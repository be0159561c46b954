/*
 * Loading screen that loads Loading.NextScene in the background, holds back its activation and
 * draws a progress bar with a percentage label.
 */
using UnityEngine;

public class Loading : GameCtrlBase
{
    public static string NextScene = string.Empty;
    private AsyncOperation async=null;
    private int progress = 1640;

    void Start()
    {
        this["role"+Random.Range(1,5)].target.gameObject.SetActive(true);
        LoadingScene();
    }

    void Update()
    {
        if (async!=null)
        {
            // Up to 90% loaded, the bar width is 20 + progress * 1800, which is 1640 at 0.9. After
            // that it grows by 2 per frame from 1640, and the scene activates when the width
            // reaches 1820, about 90 frames later.
            if (async.progress<0.9f)
            {
                this["loading"].Set(20+(int)(async.progress * 1800));
            }
            else
            {
                progress +=2;
                this["loading"].Set(progress);
                if (progress==1820)
                {
                    async.allowSceneActivation = true;
                }
            }    
        }
        this["loadinglabel"].Set(Mathf.Round(this["loading"].target.GetComponent<UISprite>().width / 1820f*100)+"%");
    }

    void LoadingScene()
    {
        async = Application.LoadLevelAsync(NextScene);
        async.allowSceneActivation = false;
    }

    /// <summary>
    /// 跳转场景
    /// </summary>
    public static void EnterLoadingScene()
    {
        Application.LoadLevel("Loading");
    }
}
