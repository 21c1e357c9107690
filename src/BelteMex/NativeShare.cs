using UnityEngine;
using System;

namespace BelteMex
{
#if UNITY_ANDROID
    static class NativeShare
    {
        private const string ClassName = "com.cymenex.NativeShare";
        public static int shareQuality = 100;

        public enum AuthorizationStatus
        {
            NotDetermined = 0,
            Restricted = 1,
            Denied = 2,
            Authorized = 3
        }

        public static AuthorizationStatus GetAuthorizationStatus()
        {
            return AuthorizationStatus.Authorized;
        }

        public static void SavePhoto(Texture2D texture, Action<bool> completionHandler)
        {
            byte[] bytes = texture.EncodeToJPG(shareQuality);
            using (var jc = new AndroidJavaClass(ClassName))
            {
                completionHandler(jc.CallStatic<bool>("savePhoto", bytes));
            }
        }

        public static void SaveVideo(string path, Action<bool> completionHandler)
        {
            using (var jc = new AndroidJavaClass(ClassName))
            {
                completionHandler(jc.CallStatic<bool>("saveVideo", path));
            }
        }

        public static void SharePhoto(Texture2D texture, string caption)
        {
            byte[] bytes = texture.EncodeToJPG(shareQuality);
            using (var jc = new AndroidJavaClass(ClassName))
            {
                jc.CallStatic("sharePhoto", bytes, caption);
            }
        }

        public static void SharePhoto(byte[] bytes, string caption)
        {
            using (var jc = new AndroidJavaClass(ClassName))
            {
                jc.CallStatic("sharePhoto", bytes, caption);
            }
        }

        public static void ShareVideo(string path, string caption)
        {
        }

        public static void PlayShutterSound()
        {
            using (var jc = new AndroidJavaClass(ClassName))
            {
                jc.CallStatic("playShutterSound");
            }
        }
    }
#endif
}
