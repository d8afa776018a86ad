// Stand-ins for UnityWebRequest's download and upload handlers and WWWForm. DownloadHandlerBuffer
// keeps the received bytes (data) and their UTF-8 text; DownloadHandlerAssetBundle turns them into
// an AssetBundle (see stubs/UnityEngine/AssetBundle.cs for the stand-in bundle format) named after
// the URL's file name; UploadHandlerRaw sends its bytes with its contentType.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public abstract class DownloadHandler
    {
        byte[] m_Data;

        public byte[] data => GetData();
        public string text => GetText();

        protected virtual byte[] GetData() => m_Data ?? Array.Empty<byte>();

        protected virtual string GetText()
        {
            byte[] d = GetData();
            int skip = d.Length >= 3 && d[0] == 0xEF && d[1] == 0xBB && d[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(d, skip, d.Length - skip);
        }

        // Called on the main thread when the request ends.
        internal virtual void Receive(byte[] bytes, UnityWebRequest request, bool success) => m_Data = bytes;

    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        readonly string m_Url;

        internal DownloadHandlerAssetBundle(string url) { m_Url = url; }

        public AssetBundle assetBundle { get; private set; }

        protected override byte[] GetData() => throw new NotSupportedException("Raw data access is not supported for asset bundles");

        protected override string GetText() => throw new NotSupportedException("String access is not supported for asset bundles");

        internal override void Receive(byte[] bytes, UnityWebRequest request, bool success)
        {
            if (!success) return;
            string path = m_Url ?? "";
            int cut = path.IndexOfAny(new[] { '?', '#' });
            if (cut >= 0) path = path.Substring(0, cut);
            assetBundle = AssetBundle.Open(bytes, Path.GetFileName(path.Replace('\\', '/')), m_Url);
        }

        public static AssetBundle GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerAssetBundle)?.assetBundle;
    }

    public abstract class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }
}
