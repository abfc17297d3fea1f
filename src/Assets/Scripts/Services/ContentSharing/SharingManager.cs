/*
 * Shares a captured frame through the Android share plugin. The RenderTexture is converted to a
 * Texture2D, encoded as PNG and handed over with the Android app link, and then the temporary
 * texture is destroyed. An analytics design event then records the share along with the session
 * count. TakeAndShareScreenshot triggers a new FramesRecorder capture and shares LastFrame from
 * the capture callback.
 */
#pragma warning disable 618

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using Assets.Scripts.Extentions;

namespace Assets.Scripts.Services.ContentSharing
{
    public class SharingManager : MonoSingleton<SharingManager>
    {
        [SerializeField] private string _iOSAppLink;
        [SerializeField] private string _androidAppLink;

        public void ShareScreenshot(RenderTexture renderTexture)
        {
            var texture = renderTexture.ToTexture2D();
            byte[] pngData = texture.EncodeToPNG();
            StuckPixel.SPAndroidShare.ShareByteArray(pngData, "Will Hero",_androidAppLink);
            Destroy(texture);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("ShareButton", (float)GameSettings.GameSessionsAmount);
        }

        public void TakeAndShareScreenshot()
        {
            FramesRecorder.Instance.TakeScreenshot(() =>
            {
                ShareScreenshot(FramesRecorder.Instance.LastFrame);
            });
        }
    }
}
