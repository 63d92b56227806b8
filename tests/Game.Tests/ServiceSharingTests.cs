/*
 * Tests sharing the composited funny picture in two ways: natively through a recorded Android
 * share, or by logging in to Facebook and posting the image with its caption. Sharer() boots and
 * installs the picture. Share() starts the coroutine, steps two frames and returns what its
 * callback reported, or null if it has not reported yet.
 */
using System.IO;
using Facebook.Unity;
using UnityEngine;
using Xunit;
using ZalviZo;
using static ServiceFixture;

public class ServiceSharingTests : GameTest
{
	private static SocialSharer Sharer(Texture2D picture)
	{
		Boot();
		Set(FunnyPictureLogoCompositer.Instance, "m_funnyPicture", picture);
		Step();
		return SocialSharer.Instance;
	}

	private static bool? Share(SocialSharer sharer, bool native)
	{
		bool? result = null;
		sharer.StartCoroutine(sharer.ShareImageCoroutine("Look!", native, r => result = r));
		Step(2);
		return result;
	}

	[Fact]
	public void NativeShareWritesSharesAndDeletesItOnReturn()
	{
		Assert.True(Share(Sharer(new Texture2D(4, 3, TextureFormat.RGB24, false)), true));
		EtceteraAndroid.Share share = Assert.Single(EtceteraAndroid.Shares);
		// The native path writes a PNG under the persistent data path before sharing, and deletes
		// it when the app resumes after a pause.
		Assert.Equal(Application.persistentDataPath + "/TempFunnyPicture.png", share.Path);
		Assert.True(share.Caption == "Look!" && share.FileExisted && File.Exists(share.Path));

		EngineHost.SendApplicationPause(true);
		EngineHost.SendApplicationPause(false);
		Assert.False(File.Exists(share.Path));
	}

	[Fact]
	public void FacebookShareLogsInAndUploadsThePicture()
	{
		FB.AcceptNextLogIn("5", "Ann");
		Assert.True(Share(Sharer(new Texture2D(4, 3, TextureFormat.RGB24, false)), false));
		WWWForm photo = Assert.Single(FB.Photos.Values);
		Texture2D uploaded = new Texture2D(1, 1, TextureFormat.RGB24, false);
		// Decoding the uploaded bytes gives back the 4-pixel-wide picture, along with its caption.
		Assert.True(uploaded.LoadImage((byte[])photo.Fields["image"]) && uploaded.width == 4 && (string)photo.Fields["caption"] == "Look!");
	}

	[Fact]
	public void NoPictureOrNoFacebookLogInIsFalse()
	{
		SocialSharer sharer = Sharer(null);
		Assert.False(Share(sharer, true));
		Assert.Empty(EtceteraAndroid.Shares);

		Set(FunnyPictureLogoCompositer.Instance, "m_funnyPicture", new Texture2D(4, 3, TextureFormat.RGB24, false));
		// A declined login makes the share false, posts no photo and leaves Facebook no longer
		// logging in.
		Assert.False(Share(sharer, false));
		Assert.Contains("LogInWithPublishPermissions", FB.Calls);
		Assert.DoesNotContain("API POST me/photos", FB.Calls);
		Assert.False(FacebookManager.Instance.IsLoggingIn());
	}
}
