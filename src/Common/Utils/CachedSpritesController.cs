/*
 * Loads images from http(s) URLs as sprites, optionally through a file cache under the persistent
 * data path. GetSprite starts a coroutine on the singleton. With caching on, it first tries a file
 * derived from the URL. Only when that file is missing or unreadable does it download the URL,
 * hand the sprite to the callback and write the texture to that file. Sprites span the full
 * texture with a centred pivot.
 */
using UnityEngine;
using UnityEngine.Events;
using H.Framework.Utils;
using System.Collections;
using System.IO;

namespace H.Common.Utils {
    public class CachedSpritesController : Singleton<CachedSpritesController> {
        public void GetSprite(string url, UnityAction<Sprite> onSpriteFetched, bool useCache) {
            StartCoroutine (FetchSpriteFromUrl(url, onSpriteFetched, useCache));
        }

        IEnumerator FetchSpriteFromUrl(string url, UnityAction<Sprite> onSpriteFetched, bool useCache) {
            if (!url.StartsWith("http") && !url.StartsWith("https")) {
                // Anything not starting with http is dropped without calling the callback.
                yield break;
            }

            string filePath = useCache ? PrepareLocalPath(url) : url;
            if (useCache && File.Exists(filePath)) {
                using WWW localDownloadingProcess = new WWW("file://" + filePath);
                yield return localDownloadingProcess;
                // Each read of texture makes a new texture, so it is read once.
                Texture2D localTexture = string.IsNullOrEmpty(localDownloadingProcess.error) ? localDownloadingProcess.texture : null;
                if (localTexture != null) {
                    Sprite sprite = CreateSpriteFromTexture(localTexture);
                    onSpriteFetched(sprite);
                    yield break;
                }
            }
            
            using WWW downloadingProcess = new WWW(url);
            yield return downloadingProcess;
            Texture2D texture = string.IsNullOrEmpty(downloadingProcess.error) ? downloadingProcess.texture : null;
            // A failed download calls nothing, so the caller may never hear back.
            if (texture != null) {
                Sprite sprite = CreateSpriteFromTexture(texture);
                onSpriteFetched(sprite);
                if (useCache) {
                    SaveTextureInLocalData(texture, filePath);
                }
            }
        }

        private string PrepareLocalPath(string url) {
            // Every occurrence of https, http, colons and double slashes is removed, not only the
            // scheme, and the part after the last '?' is cut unless the '?' comes first. For
            // example, an https URL to host/img/a.png?v=2 maps to DorraniaCache/host/img/a.png.
            string path = url.Replace("https", string.Empty).Replace("http", string.Empty).Replace(":", string.Empty).Replace("//", string.Empty);
            int queryCharacterPosition = path.LastIndexOf("?");
            if (queryCharacterPosition > 0) {
                path = path.Substring(0, queryCharacterPosition);
            }
            path = Application.persistentDataPath + "/DorraniaCache/" + path;

            return path;
        }

        private Sprite CreateSpriteFromTexture(Texture2D texture) {
            return Sprite.Create (texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f,0.5f));
        }

        private void SaveTextureInLocalData(Texture2D texture, string path) {
            // The last segment is the file name, so only earlier segments become directories. An
            // absolute path gives an empty first segment, so the accumulated path still starts
            // with a slash.
            string[] directories = path.Split('/');
            string directoryAcc = directories[0];

            for (int i = 1; i < directories.Length - 1; i++) {
                directoryAcc += "/" + directories[i];
                if (!Directory.Exists(directoryAcc)) {
                    Directory.CreateDirectory(directoryAcc);
                }
            }

            byte[] bytes;
            // The format follows the name: .jpg or jpeg anywhere in the path gives JPEG, and
            // anything else PNG.
            if (path.Contains(".jpg") || path.Contains("jpeg")) {
                bytes = texture.EncodeToJPG();
            }
            else {
                bytes = texture.EncodeToPNG();
            }
            
            File.WriteAllBytes(path, bytes);
        }
    }
}
