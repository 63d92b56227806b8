/*
 * Shares a composited picture either through the Android native share intent or by uploading it to
 * the Facebook photos endpoint, and reports the result through a callback. ShareImageCoroutine
 * must run as a coroutine; it waits for the composite and then takes one path. The native path
 * writes a temporary PNG, which OnApplicationPause deletes when the app resumes.
 */
using System;
using System.Collections;
using ZalviZo;
using Facebook.Unity;
using UnityEngine;

public class SocialSharer : Singleton<SocialSharer>
{
    [SerializeField]
    private Diffusion m_diffusionPrefab;

    private bool m_shareCancelledOrError;

    private bool m_shareSucceeded;
    private static string s_tempFileName = "TempFunnyPicture.png";

    /// <summary>
    /// Temporary file waiting for deletion; null when there is none.
    /// </summary>
    private string m_sharedImagePath;

    public IEnumerator ShareImageCoroutine(string caption, bool doNativeShare, Action<bool> callback)
    {
        Texture2D funnyTexture = null;
        yield return StartCoroutine(Singleton<FunnyPictureLogoCompositer>.Instance.GetFunnyPictureComposite(tex => funnyTexture = tex));

        bool success = false;
        // Both share paths report through this; if the composite texture is null it stays false.
        Action<bool> successCallback = result => success = result;

        if (funnyTexture != null)
        {
            string pathToImage = Application.persistentDataPath + "/" + s_tempFileName;
            byte[] funnyBytes = funnyTexture.EncodeToPNG();

            if (doNativeShare)
            {
                // The native intent is given a file path, so the PNG goes to persistent storage
                // first; the Facebook path sends the bytes directly.
                FileSystem.Provider.WriteAllBytes(pathToImage, FileSystem.FileType.SaveData, funnyTexture.EncodeToPNG());
            }

            if (doNativeShare)
            {
                ShareNativeAndroid(caption, pathToImage, successCallback);
            }         
            else
            {
                yield return StartCoroutine(ShareWithFacebookAPI(caption, funnyBytes, successCallback));
            }
            UnityEngine.Object.Destroy(funnyTexture);

            if (doNativeShare)
            {
                // The share target reads the temporary file after the intent is launched, so it is
                // deleted when the app comes back from the share.
                m_sharedImagePath = pathToImage;
            }
        }
        callback(success);
    }

    private void OnApplicationPause(bool paused)
    {
        // paused false means the app has returned to the foreground.
        if (!paused && m_sharedImagePath != null)
        {
            FileSystem.Provider.Delete(m_sharedImagePath, FileSystem.FileType.SaveData);
            m_sharedImagePath = null;
        }
    }

    private void ShareNativeAndroid(string caption, string imagePath, Action<bool> successCallback)
    {
        EtceteraAndroid.shareImageWithNativeShareIntent(imagePath, caption);

        //Don't check for cancel or errors here.
        successCallback(true);
    }

    private IEnumerator ShareWithFacebookAPI(string caption, byte[] funnyBytes, Action<bool> successCallback)
    {
        if(!FB.IsLoggedIn)
        {
            // If a login is needed it is started here, and the loop below waits while it is in
            // progress before login is checked again.
            Singleton<UserManager>.Instance.DoFacebookLogIn(null, true);
        }

        while(Singleton<FacebookManager>.Instance.IsLoggingIn())
        {
            yield return null;
        }

        if(FB.IsLoggedIn)
        {
            string apiReq = "me/photos";

            WWWForm formData = new WWWForm();
            formData.AddBinaryData("image", funnyBytes, "FunnyPicture.png");
            formData.AddField("caption", caption);

            FacebookAPIWaiter apiWaiter = new FacebookAPIWaiter(apiReq, formData);

            // Polled once per frame until the request completes.
            while(!apiWaiter.IsDone())
            {
                yield return null;
            }

            successCallback(apiWaiter.WasSuccess());
        }
        else
        {
            // A declined or failed login reports failure.
            successCallback(false);
        }
    }
}
