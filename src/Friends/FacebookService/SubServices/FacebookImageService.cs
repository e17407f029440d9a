/*
 * Downloads Facebook profile pictures, requested at 128 by 128, for the local player and each user
 * in usersPlayingGame, stores them in the ImageCachingService under the user's imageId and raises
 * onImageUpdate after each stored image. Every picture is fetched by its own coroutine, so
 * LoadAllPictures returns before any image has arrived.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using System.Text;

namespace Alsanor.Hex4
{
    [RequireComponent(typeof(FacebookService))]
    [RequireComponent(typeof(ImageCachingService))]
    public class FacebookImageService : MonoBehaviour
    {
        public event System.Action onImageUpdate = delegate {};

        static readonly Vector2 FACEBOOK_IMAGE_SIZE = new Vector2(128f, 128f);

        ImageCachingService _imageCachingService;
        FacebookService _facebookService;

        /// <summary>
        /// RequireComponent puts both services on the same GameObject; LoadAllPictures dereferences
        /// _facebookService.myself, so it must not run before myself has been set.
        /// </summary>
        void Awake()
        {
            _facebookService = GetComponent<FacebookService>();
            _imageCachingService = GetComponent<ImageCachingService>();
        }

        public void LoadAllPictures()
        {
            Log.Info("FACEBOOK : LOADING USER PICTURES ...");
            LoadPicture(_facebookService.myself.facebookId);
            for (int i = 0; i < _facebookService.usersPlayingGame.Count; i++)
            {
                LoadPicture(_facebookService.usersPlayingGame[i].facebookId);
            }
            Log.Info("FACEBOOK : LOADING USER PICTURES DONE");
        }

        void LoadPicture(string facebookId)
        {
            var url = string.Format("https://graph.facebook.com/{0}/picture?width={1}&height={2}&access_token={3}", 
                                    facebookId, (int)FACEBOOK_IMAGE_SIZE.x, (int)FACEBOOK_IMAGE_SIZE.y,
                                    AccessToken.CurrentAccessToken.TokenString);
            StartCoroutine(LoadPictureEnumerator(
                url, 
                (imageData) => {
                    // Answers shorter than 300 bytes are logged and dropped instead of cached; the
                    // logged URL is cut before &access_token= so the token stays out of the log.
                    if (imageData.Length < 300)
                    {
                        var loggableUrl = url.Substring(0, url.IndexOf("&access_token=", System.StringComparison.Ordinal));
                        Log.Info("FACEBOOK : Received invalid image from facebook,  url=" + loggableUrl +", size=" + imageData.Length + ", content=" + Encoding.Default.GetString(imageData));
                        return;
                    }
                    FacebookUser user;
                    // The image is cached only if the user is still in the users dictionary when
                    // the download finishes.
                    if (_facebookService.users.TryGetValue( facebookId, out user )) {
                        _imageCachingService.AddImage(user.imageId, imageData);
                        onImageUpdate();
                    }
                }));
        }

        IEnumerator LoadPictureEnumerator(string url, System.Action<byte[]> callback)
        {
            var www = new WWW(url);
            // The WWW request is yielded until it completes, then the callback receives the
            // response body bytes.
            yield return www;
            callback(www.bytes);
        }
    }
}
