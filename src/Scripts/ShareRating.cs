/*
 * Opens community and store pages, shares the store link through Android's share sheet, and posts
 * a score to a Google Play Games leaderboard. Sharing waits for the end of the frame before
 * calling into Java. Ranking reports the score only after authentication succeeds.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class ShareRating : MonoBehaviour {

    private static string ENG_SUBJECT = "City Miner";
    private static string KOR_SUBJECT = "도시광부";
    private static string APP_ID = "com.example.app";

    /// <summary>
    /// The share body is the store page for APP_ID, built once when the component is created.
    /// </summary>
    private string sendBody = "https://play.google.com/store/apps/details?id=" + APP_ID;
    private string marketUrl = "market://details?id=com.example.app";
    private string myBlogUrl = "https://community.example/cityminer/";
    private string naverCafe = "https://cafe.example/appcenter/";
    private string rankingBoardId = "YOUR_LEADERBOARD_ID";

    public void OpenBlog() {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
        // Korean players get the cafe page, and every other language gets the blog page.
        if (DataManager.Instance.configData.language.CompareTo("Korean") == 0) {
            Application.OpenURL(naverCafe);
        }
        else {
            Application.OpenURL(myBlogUrl);
        }
    }

    public void OpenFacebook() {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
        Application.OpenURL(myBlogUrl);
    }

    public void OpenNaverCafe() {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
        Application.OpenURL(naverCafe);
    }

    public void ShareButton() {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
        StartCoroutine(ShareAndroidText());
    }

    public void RatingButton() {
        SoundManager.Instance.EfxEnviroment(EnviromentClip.CLICK);
        Application.OpenURL(marketUrl);
    }

    private IEnumerator ShareAndroidText() {
        // Builds an ACTION_SEND intent of type text/plain with a subject chosen by language and
        // the store link as its text. It wraps the intent in a chooser and starts it from Unity's
        // current activity; these AndroidJava calls work only on an Android player.
        yield return new WaitForEndOfFrame();

        string subject = ENG_SUBJECT;
        if (DataManager.Instance.configData.language.CompareTo("Korean") == 0) {
            subject = KOR_SUBJECT;
        }

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), sendBody);
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");
        currentActivity.Call("startActivity", jChooser);
    }

    public void OnRankingButtonClick() {
        // The Play Games platform is activated before authenticating so that Social calls go
        // through it.
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(AuthenticateHandler);
    }

    private void AuthenticateHandler(bool isSuccess) {
        if (isSuccess) {
            // The score is the PlayerPrefs Level value, or 1 when unset. The leaderboard opens
            // only after the report succeeds, and a failure at either step does nothing.
            int score = PlayerPrefs.GetInt("Level", 1);
            Social.ReportScore(score, rankingBoardId, (bool success) => {
                if (success) {
                   PlayGamesPlatform.Instance.ShowLeaderboardUI(rankingBoardId);
                }
            });
        }
    }
}
